// Stand-in for the Android device: it launches the app, runs its one UI thread and its activity stack,
// inflates layouts and menus from Resources/, records what a person sees or what leaves the app, and
// takes one touch at a time (Execute). The data folder (database, secure storage) is the app's home folder.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using Plugin.FirebasePushNotification;

namespace Host
{
    public static class Device
    {
        static BlockingCollection<Action> queue;
        static Thread uiThread;
        static Type resource, launcher;
        static MenuBuilder contextMenu;
        internal static int Dialogs;
        internal static (Android.Support.V4.App.Fragment Fragment, int Code)? Pending;
        public static readonly List<Activity> Stack = new();
        public static readonly List<string> Log = new();
        public static readonly HashSet<string> Installed = new(), Granted = new();
        public static bool Offline, Background;
        public static event Action<string> Recorded;
        public static Activity Top => Stack.LastOrDefault();

        public static void Launch(Assembly app, string dataFolder)
        {
            queue?.CompleteAdding();
            Directory.CreateDirectory(dataFolder);
            Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(dataFolder));
            Stack.Clear();
            lock (Log) Log.Clear();
            Installed.Clear();
            Granted.Clear();
            Background = false;
            Dialogs = 0;
            Pending = null;
            CrossFirebasePushNotification.Current = new FirebasePushNotificationManager();
            resource = app.GetTypes().First(t => t.Name == "Resource");
            launcher = app.GetTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var looper = queue = new BlockingCollection<Action>();
            uiThread = new Thread(() =>
            {
                SynchronizationContext.SetSynchronizationContext(new Looper(looper));
                foreach (var work in looper.GetConsumingEnumerable())
                    try { work(); } catch (Exception e) { Record("app crashed: " + e); }
            }) { IsBackground = true };
            uiThread.Start();
            Post(() =>
            {
                var type = app.GetTypes().First(t => t.IsDefined(typeof(ApplicationAttribute)));
                ((Application)Activator.CreateInstance(type, IntPtr.Zero, JniHandleOwnership.DoNotTransfer)).OnCreate();
                Start(launcher, new Intent());
            });
        }

        sealed class Looper(BlockingCollection<Action> looper) : SynchronizationContext
        {
            public override void Post(SendOrPostCallback d, object state) { if (!looper.IsAddingCompleted) looper.Add(() => d(state)); }
        }

        public static void Post(Action work) => queue.Add(work);

        public static T Run<T>(Func<T> work)
        {
            if (Thread.CurrentThread == uiThread) return work();
            var done = new TaskCompletionSource<T>();
            Post(() => { try { done.SetResult(work()); } catch (Exception e) { done.SetException(e); } });
            return done.Task.GetAwaiter().GetResult();
        }

        static void Run(Action work) => Run(() => { work(); return 0; });

        internal static void Start(Type activity, Intent intent) => Post(() =>
        {
            var started = (Activity)Activator.CreateInstance(activity);
            started.Intent = intent;
            Stack.Add(started);
            Background = false;
            Record("screen " + activity.Name);
            // Only OnCreate is called, whereas Android goes on to onStart and onResume.
            started.OnCreate(null);
        });

        public static void Record(string what)
        {
            lock (Log) Log.Add(what);
            Recorded?.Invoke(what);
        }

        public static bool Saw(string text) { lock (Log) return Log.Any(l => l.Contains(text)); }

        public static bool WaitFor(Func<bool> done, int milliseconds = 5000)
        {
            for (var end = DateTime.Now.AddMilliseconds(milliseconds); DateTime.Now < end; Thread.Sleep(50))
                if (Run(done)) return true;
            return false;
        }

        // Waits until the top screen has a layout, no progress dialog shows and nothing happened for half a second.
        public static void Settle()
        {
            int seen = -1;
            var quiet = DateTime.Now;
            WaitFor(() =>
            {
                if (Log.Count != seen) (seen, quiet) = (Log.Count, DateTime.Now);
                return Top?.Content != null && Dialogs == 0 && DateTime.Now - quiet > TimeSpan.FromMilliseconds(500);
            });
        }

        internal static int Id(string name) => (int)resource.GetNestedType("Id").GetField(name).GetValue(null);
        internal static string Name(int id, string kind = "Id") =>
            resource.GetNestedType(kind).GetFields().FirstOrDefault(f => (int)f.GetValue(null) == id)?.Name;

        static string Attribute(XElement element, string name) => element.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;
        static string Reference(XElement element, string name) => Attribute(element, name)?.Split('/')[1];
        static XElement Load(string folder, string name) => XElement.Load(Path.Combine(AppContext.BaseDirectory, "Resources", folder, name + ".xml"));

        internal static View Inflate(int layout) => Build(Load("layout", Name(layout, "Layout")));

        static View Build(XElement element)
        {
            var tag = element.Name.LocalName.Split('.').Last();
            // A tag with no matching view class throws InvalidOperationException from First,
            // whereas Android's inflater throws InflateException.
            var view = (View)Activator.CreateInstance(typeof(View).Assembly.GetTypes().First(t => t.Name == tag && typeof(View).IsAssignableFrom(t)));
            if (Reference(element, "id") is string id) view.Id = Id(id);
            // The text attribute is taken as written, so a @string reference stays as its raw
            // text, whereas Android resolves it.
            if (view is TextView text) text.Text = Attribute(element, "text") ?? "";
            if (view is NavigationView navigation)
            {
                navigation.AddView(Build(Load("layout", Reference(element, "headerLayout"))));
                foreach (var item in Load("menu", Reference(element, "menu")).Descendants().Where(e => e.Name.LocalName == "item"))
                    navigation.Items.Add(0, Id(Reference(item, "id")), 0, Attribute(item, "title")).SetVisible(Attribute(item, "visible") != "false");
            }
            foreach (var child in element.Elements()) ((ViewGroup)view).AddView(Build(child));
            return view;
        }

        static T Find<T>(string id) where T : View
        {
            if (!WaitFor(() => Top?.FindViewById(Id(id)) is T)) throw new InvalidOperationException($"no {id} on the screen");
            return Run(() => (T)Top.FindViewById(Id(id)));
        }

        static string Screen()
        {
            var screen = new StringBuilder($"[{Top?.GetType().Name}]{(Background ? " in the background" : "")}\n");
            void Walk(View view, string indent)
            {
                if (view.Id != 0) screen.Append($"{indent}{view.GetType().Name} {Name(view.Id)} {view.Describe()}\n");
                foreach (var child in (view as ViewGroup)?.Children ?? new()) Walk(child, indent + "  ");
            }
            if (Top?.Content != null) Walk(Top.Content, "");
            return screen.ToString();
        }

        // One touch: the words are those of the start (stubs/Device); each waits for the view it needs.
        public static string Execute(string line)
        {
            var words = line.Trim().Split(' ', 3);
            string argument = words.ElementAtOrDefault(1) ?? "", rest = words.ElementAtOrDefault(2) ?? "";
            switch (words[0])
            {
                case "screen":
                    Settle();
                    return Run(Screen);
                case "type":
                    var field = Find<EditText>(argument);
                    Run(() => field.Text = rest);
                    break;
                case "tap":
                    var button = Find<View>(argument);
                    Run(button.PerformClick);
                    break;
                case "menu":
                    var navigation = Find<NavigationView>("nav_view");
                    if (!WaitFor(() => navigation.Items.Items.Any(i => i.Visible && i.ItemId == Id(argument))))
                        throw new InvalidOperationException($"no {argument} in the drawer");
                    Run(() => navigation.Listener.OnNavigationItemSelected(navigation.Menu.FindItem(Id(argument))));
                    break;
                case "back":
                    Run(() => Top.OnBackPressed());
                    break;
                case "link":
                    var page = Find<WebView>("webview");
                    Run(() => { if (!page.Client.ShouldOverrideUrlLoading(page, new Request(argument))) page.LoadUrl(argument); });
                    break;
                case "hold":
                    page = Find<WebView>("webview");
                    Run(() =>
                    {
                        // Every hold reports an image under the finger, whereas on a device the
                        // hit type is that of whatever was pressed.
                        page.Hit = new WebView.HitTestResult { Type = HitTestResult.ImageType, Extra = argument };
                        contextMenu = new MenuBuilder();
                        page.ContextMenuOwner?.OnCreateContextMenu(contextMenu, page, null);
                        Record("context menu: " + string.Join(", ", contextMenu.Items.Select(i => i.Title)));
                    });
                    break;
                case "choose":
                    var chosen = contextMenu?.Items.FirstOrDefault(i => i.Title == line.Trim().Substring(7)) ?? throw new InvalidOperationException("no such menu item");
                    Run(() => chosen.Listener.OnMenuItemClick(chosen));
                    break;
                case "upload":
                    page = Find<WebView>("webview");
                    // The chooser gets null for its parameters, whereas Android passes a
                    // FileChooserParams.
                    Run(() => page.Chrome.OnShowFileChooser(page, new PageUpload(), null));
                    break;
                case "pick":
                    var (fragment, code) = Pending ?? throw new InvalidOperationException("no file was asked for");
                    Pending = null;
                    var picked = argument == "" ? null : new Intent { Data = Android.Net.Uri.Parse("file://" + Path.GetFullPath(argument)) };
                    Run(() => fragment.OnActivityResult(code, picked == null ? 0 : -1, picked));
                    break;
                case "notify":
                    var tap = new Intent();
                    foreach (var pair in line.Trim().Split(' ').Skip(1)) tap.Extras[pair.Split('=')[0]] = pair.Substring(pair.IndexOf('=') + 1);
                    Record("notification tapped");
                    Start(launcher, tap);
                    break;
                case "install":
                    Installed.Add(argument);
                    break;
                case "offline":
                case "online":
                    Offline = words[0] == "offline";
                    break;
                default:
                    return "words: screen, type ID TEXT, tap ID, menu ID, back, link URL, hold URL, choose TITLE, upload, pick [PATH], notify KEY=VALUE, install PACKAGE, offline, online, quit\n";
            }
            return "";
        }

        sealed class Request(string url) : IWebResourceRequest
        {
            public Android.Net.Uri Url { get; } = Android.Net.Uri.Parse(url);
        }

        sealed class PageUpload : Java.Lang.Object, IValueCallback
        {
            public void OnReceiveValue(Java.Lang.Object value) => Record("page received " + (value?.ToString() ?? "nothing"));
        }
    }
}
