using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Host;
using obreto.Droid;
using Xamarin.Essentials;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace obreto.Tests
{
    // Each test runs the app on the stand-in device as the start does, against the school server replacement.
    public class AppTests
    {
        static readonly string School = StartSchool();

        static string StartSchool()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            SchoolServer.Start($"http://127.0.0.1:{port}/");
            return $"http://127.0.0.1:{port}";
        }

        static string Launch(string data = null, string school = null, bool offline = false)
        {
            Environment.SetEnvironmentVariable("SCHOOL_SERVER", school ?? School);
            Device.Offline = offline;
            data ??= Directory.CreateTempSubdirectory().FullName;
            Device.Launch(typeof(App).Assembly, data);
            return data;
        }

        static string Do(string touch) => Device.Execute(touch);
        static void Shows<T>() => Assert.True(Device.WaitFor(() => Device.Top is T), "the screen is " + Device.Top);
        static void Saw(string text) => Assert.True(Device.WaitFor(() => Device.Saw(text)), "never saw " + text);
        static int Count(string text) { lock (Device.Log) return Device.Log.Count(l => l.Contains(text)); }

        static string SignIn(string user, string password)
        {
            var data = Launch();
            Do("type txt_login_username " + user);
            Do("type txt_login_password " + password);
            Do("tap btn_login");
            Shows<MainActivity>();
            Saw("page load https://www.school.example/home.aspx");
            return data;
        }

        [Fact]
        public void AppStartCreatesThePushChannelAndShowsTheLauncher()
        {
            Launch();
            Saw("notification channel FirebasePushNotificationChannel \"General\"");
            Saw("screen InitialActivity");
            Shows<LoginActivity>();
        }

        [Fact]
        public void LauncherWarnsWhenOfflineOrTheSchoolCannotBeReached()
        {
            Launch(offline: true);
            Saw("toast: Internet connection failed.");
            Launch(school: "http://127.0.0.1:1");
            Saw("toast: Couldn't connect to the school, Check the Url!");
            Assert.False(Device.Top is LoginActivity);
        }

        [Fact]
        public void StoredSessionOutlivesARestartAndOpensTheMainScreen()
        {
            var data = SignIn("sara", "sara-2026");
            Launch(data);
            Shows<MainActivity>();
            Saw("page load https://www.school.example/home.aspx");
            Assert.False(Device.Saw("screen LoginActivity"));
        }

        [Fact]
        public void LoginScreenShowsTheSchoolsNameLogoAndColours()
        {
            Launch();
            var screen = Do("screen");
            Assert.Contains("lbl_school_name \"Obreto International School\"", screen);
            Assert.Contains("img_school_logo image https://www.school.example/images/logo.png", screen);
            Assert.Contains("login_base_layout gradient #1E3A5F #1E3A5F", screen);
            Assert.Contains("btn_login \"Login\" text colour #F2C14E", screen);
        }

        [Fact]
        public void SignInWarnsOnEmptyFieldsAndWrongPasswordsAndOpensTheMainScreen()
        {
            Launch();
            Do("type txt_login_username sara");
            Do("tap btn_login");
            Saw("toast: Empty Username or Password!");
            Do("type txt_login_password wrong");
            Do("tap btn_login");
            Saw("toast: Invalid Username or Password!");
            Assert.True(Device.Top is LoginActivity);
            Do("type txt_login_password sara-2026");
            Do("tap btn_login");
            Shows<MainActivity>();
        }

        [Fact]
        public void SkipSignsInAsGuestWhoseLogoutItemReadsLogin()
        {
            Launch();
            Do("tap btn_skip");
            Shows<MainActivity>();
            Assert.Contains("item nav_logout \"Login\"", Do("screen"));
        }

        [Fact]
        public void MainScreenShowsTheUserAndOnlyTheAccountsPages()
        {
            SignIn("sara", "sara-2026");
            var screen = Do("screen");
            Assert.Contains("titleimg \"Sara Haddad\"", screen);
            Assert.Contains("subtitle \"Grade 8 - Student\"", screen);
            Assert.Contains("imageView image https://www.school.example/photos/sara.jpg", screen);
            Assert.Contains("nav_view Ltr, items in #F2C14E", screen);
            Assert.Contains("item nav_timetable \"My Timetable\"", screen);
            Assert.DoesNotContain("nav_news", screen);
            Saw("status bar colour #14507A");
        }

        [Fact]
        public void ArabicAccountGetsRightToLeftAndItsHomeCodeInAnyCase()
        {
            SignIn("omar", "omar-2026");
            Assert.Contains("nav_view Rtl", Do("screen"));
            Do("tap btn_open_drawer");
            Assert.Contains("drawer_layout open at the end", Do("screen"));
            Assert.False(Device.Saw("app crashed"));
        }

        [Fact]
        public void TappedNotificationPageOpensOnceWithTheToken()
        {
            SignIn("sara", "sara-2026");
            Do("notify targetpage=https://www.school.example/news.aspx");
            Saw("page load https://www.school.example/news.aspx [Authorization: Basic c2FyYTpzYXJhLTIwMjY=]");
            Do("back");
            Assert.True(Device.WaitFor(() => Count("page load https://www.school.example/home.aspx") == 2));
            Assert.Equal(1, Count("news.aspx"));
        }

        [Fact]
        public void DrawerItemsOpenTheirPagesAndTheButtonTogglesTheDrawer()
        {
            SignIn("sara", "sara-2026");
            Do("menu nav_timetable");
            Saw("page load https://www.school.example/timetable.aspx [Authorization: Basic");
            Do("tap btn_open_drawer");
            Assert.Contains("drawer_layout open at the start", Do("screen"));
            Do("tap btn_open_drawer");
            Assert.Contains("drawer_layout closed", Do("screen"));
        }

        [Fact]
        public async System.Threading.Tasks.Task LogoutRemovesTheSessionAndShowsTheLoginScreen()
        {
            SignIn("sara", "sara-2026");
            Do("menu nav_logout");
            Shows<LoginActivity>();
            Assert.Null(await SecureStorage.GetAsync("oauth_token"));
        }

        [Fact]
        public void BackReloadsHomeFromAnotherPageAndLeavesFromHome()
        {
            SignIn("sara", "sara-2026");
            Do("link https://www.school.example/other.aspx");
            Do("back");
            Assert.True(Device.WaitFor(() => Count("page load https://www.school.example/home.aspx") == 2));
            Assert.Single(Device.Stack);
            Do("back");
            Saw("app moved to the background");
        }

        [Fact]
        public void MeetingLinksNeedTheirAppBrowserLinksLeaveAndOthersStay()
        {
            SignIn("sara", "sara-2026");
            Do("link zoomus://zoom.us/join?confno=1");
            Do("link msteams://teams.example/l/meetup");
            Assert.False(Device.Saw("intent leaves the app"));
            Do("install us.zoom.videomeetings");
            Do("link zoomus://zoom.us/join?confno=1");
            Saw("intent leaves the app: android.intent.action.VIEW zoomus://zoom.us/join?confno=1");
            Do("link https://www.school.example/fees.aspx?eskooltarget=browser");
            Saw("intent leaves the app: android.intent.action.VIEW https://www.school.example/fees.aspx?eskooltarget=browser");
            Do("link https://www.school.example/other.aspx");
            Saw("page load https://www.school.example/other.aspx");
        }

        [Fact]
        public void UploadHandsThePickedFileBackToThePage()
        {
            SignIn("sara", "sara-2026");
            Do("upload");
            Saw("intent for a result: android.intent.action.CHOOSER android.intent.extra.TITLE=[File Chooser]");
            var file = Path.GetTempFileName();
            Do("pick " + file);
            Saw("page received file://" + file);
            Do("upload");
            Do("pick");
            Saw("page received nothing");
        }

        [Fact]
        public void ImagesCanBeSavedAndSharedAndInvalidUrlsWarn()
        {
            SignIn("sara", "sara-2026");
            Do("hold https://www.school.example/photos/trip.jpg");
            Saw("context menu: Save, Share");
            Do("choose Save");
            Saw("download: https://www.school.example/photos/trip.jpg");
            Do("choose Share");
            Saw("android.intent.action.SEND text/plain android.intent.extra.TEXT=[https://www.school.example/photos/trip.jpg]");
            Do("hold trip.jpg");
            Do("choose Save");
            Saw("toast: Sorry.. Something Went Wrong.");
        }
    }
}
