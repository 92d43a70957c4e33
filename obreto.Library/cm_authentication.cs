using System;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading.Tasks;
using obreto.Library.tables;
using Xamarin.Essentials;

namespace obreto.Library
{
    /// <summary>
    /// Talks to the school's server: fetches the school's details, signs a user in and tells whether a
    /// session is stored. The session token is kept under "oauth_token" in SecureStorage.
    /// </summary>
    public class cm_authentication
    {
        static readonly HttpClient http = new HttpClient();

        // SCHOOL_SERVER (a base address such as http://127.0.0.1:5080) points the school's host elsewhere,
        // for example at the replacement server on this machine.
        static string Address(string schoolUrl, string path) =>
            (Environment.GetEnvironmentVariable("SCHOOL_SERVER") ?? "https://" + schoolUrl) + path;

        public async Task<bool> IsAuthenticatedAsync() => !string.IsNullOrEmpty(await SecureStorage.GetAsync("oauth_token"));

        public async Task<bool> Connect(string schoolUrl)
        {
            try
            {
                var school = await http.GetFromJsonAsync<tbl_school_info>(Address(schoolUrl, "/api/school"));
                new DBRepository().SaveSchool(school);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        public async Task<bool> Login(string username, string password, string schoolUrl, string deviceType, string pushToken)
        {
            try
            {
                var answer = await http.PostAsJsonAsync(Address(schoolUrl, "/api/login"), new { username, password, deviceType, pushToken });
                if (!answer.IsSuccessStatusCode)
                    return false;
                var session = await answer.Content.ReadFromJsonAsync<Session>();
                await SecureStorage.SetAsync("oauth_token", session.token);
                new DBRepository().SaveUser(session.user);
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        class Session
        {
            public string token { get; set; }
            public tbl_user_info user { get; set; }
        }
    }
}
