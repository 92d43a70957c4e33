// Replacement for the school's web server (www.school.example), on loopback only. It serves the school's
// details and signs accounts in from school.json: GET /api/school, POST /api/login {username, password}.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public static class SchoolServer
{
    public static void Main(string[] args)
    {
        var prefix = args.FirstOrDefault() ?? "http://127.0.0.1:5080/";
        Start(prefix);
        Console.WriteLine("school server listening on " + prefix);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string prefix)
    {
        var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "school.json")));
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
                try { Answer(listener.GetContext(), data); } catch (Exception) { }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Answer(HttpListenerContext context, JsonNode data)
    {
        var school = data["school"];
        var site = "https://" + (string)school["schoolUrl"];
        JsonNode answer = null;
        var status = 404;
        if (context.Request.Url.AbsolutePath == "/api/school")
        {
            answer = school.DeepClone();
            answer["logoUrl"] = site + (string)school["logoUrl"];
        }
        else if (context.Request.Url.AbsolutePath == "/api/login" && context.Request.HttpMethod == "POST")
        {
            var request = JsonNode.Parse(new StreamReader(context.Request.InputStream).ReadToEnd());
            string username = (string)request["username"], password = (string)request["password"];
            var account = data["accounts"].AsArray().FirstOrDefault(a => (string)a["userName"] == username && (string)a["password"] == password);
            status = 401;
            if (account != null)
            {
                var user = account.DeepClone();
                user.AsObject().Remove("password");
                user.AsObject().Remove("menu");
                if ((string)account["photo"] != "") user["photo"] = site + (string)account["photo"];
                user["menuItems"] = new JsonArray(account["menu"].AsArray().Select(code =>
                {
                    var page = data["pages"][((string)code).ToLower()];
                    return (JsonNode)new JsonObject { ["code"] = (string)code, ["name"] = (string)page[0], ["webviewUrl"] = site + (string)page[1] };
                }).ToArray());
                answer = new JsonObject { ["token"] = Convert.ToBase64String(Encoding.UTF8.GetBytes(username + ":" + password)), ["user"] = user };
            }
        }
        var body = Encoding.UTF8.GetBytes(answer?.ToJsonString() ?? "{}");
        context.Response.StatusCode = answer == null ? status : 200;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }
}
