// Stand-in for Android.App and Android.Content: the application, activities, dialogs, downloads,
// intents, packages and permissions, run on the device in Device.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.OS;
using Android.Views;
using Host;

namespace Android.App
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ApplicationAttribute : Attribute { }
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute { public bool MainLauncher; public string Theme; }

    public class Application : Context
    {
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        public virtual void OnCreate() { }
    }

    public class Activity : Context
    {
        internal View Content;
        public Intent Intent { get; set; }
        public Window Window { get; } = new Window();
        public LayoutInflater LayoutInflater { get; } = new LayoutInflater();
        protected internal virtual void OnCreate(Bundle savedInstanceState) { }
        public void SetContentView(int layoutResID) => Content = Device.Inflate(layoutResID);
        public View FindViewById(int id) => Content?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        /// <summary>
        /// Removes the activity from the stack at once without calling any lifecycle method,
        /// whereas Android runs onPause, onStop and onDestroy.
        /// </summary>
        public void Finish() => Device.Stack.Remove(this);
        public void RunOnUiThread(Action action) => Device.Post(action);
        /// <summary>
        /// Does nothing here, whereas Android plays the two given animations.
        /// </summary>
        public void OverridePendingTransition(int enterAnim, int exitAnim) { }
        public virtual void OnBackPressed() => Finish();
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public bool MoveTaskToBack(bool nonRoot)
        {
            Device.Background = true;
            Device.Record("app moved to the background");
            return true;
        }
    }

    public class Dialog : Java.Lang.Object
    {
        public void Show() { Device.Dialogs++; Device.Record("progress dialog shown"); }
        public void Dismiss() { Device.Dialogs--; Device.Record("progress dialog dismissed"); }
    }
    public class AlertDialog : Dialog { }

    public enum DownloadVisibility { VisibleNotifyCompleted = 1 }
    public class DownloadManager : Java.Lang.Object
    {
        public long Enqueue(Request request)
        {
            Device.Record("download: " + request.Uri);
            // Only records the address and returns the log length as the id, and no file is
            // downloaded, unlike on Android.
            return Device.Log.Count;
        }
        public class Request : Java.Lang.Object
        {
            internal readonly Android.Net.Uri Uri;
            public Request(Android.Net.Uri uri) => Uri = uri;
            public void AllowScanningByMediaScanner() { }
            public Request SetNotificationVisibility(DownloadVisibility visibility) => this;
        }
    }
}

namespace Android.Content
{
    using Android.Content.PM;

    public abstract class Context : Java.Lang.Object
    {
        public const string DownloadService = "download";
        public PackageManager PackageManager { get; } = new PackageManager();
        /// <summary>
        /// Any service other than download gives null here, whereas Android returns that service.
        /// </summary>
        public Java.Lang.Object GetSystemService(string name) => name == DownloadService ? new Android.App.DownloadManager() : null;
        /// <summary>
        /// The id is ignored and an empty drawable comes back, whereas Android loads that resource.
        /// </summary>
        public Android.Graphics.Drawables.Drawable GetDrawable(int id) => new Android.Graphics.Drawables.Drawable();
        public void StartActivity(Type type) => Device.Start(type, new Intent());
        // Intents made from an action go to other apps: the device records them as leaving the app.
        public void StartActivity(Intent intent) => Device.Record("intent leaves the app: " + intent);
    }

    public class Intent : Java.Lang.Object
    {
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraText = "android.intent.extra.TEXT";
        readonly string action;
        string type;
        readonly List<string> categories = new();
        internal readonly Dictionary<string, object> Extras = new();
        public Android.Net.Uri Data { get; set; }
        public Intent() { }
        public Intent(string action, Android.Net.Uri uri = null) { this.action = action; Data = uri; }
        public Intent AddCategory(string category) { categories.Add(category); return this; }
        public Intent SetType(string type) { this.type = type; return this; }
        public Intent PutExtra(string name, Java.Lang.Object value) { Extras[name] = value; return this; }
        public Intent PutExtra(string name, string value) { Extras[name] = value; return this; }
        public static Intent CreateChooser(Intent target, string title)
        {
            var chooser = new Intent("android.intent.action.CHOOSER");
            chooser.Extras["android.intent.extra.TITLE"] = title;
            return chooser.PutExtra("android.intent.extra.INTENT", target);
        }
        public override string ToString() => string.Join(" ", new object[] { action, type, Data }.Concat(categories)
            .Concat(Extras.Select(e => $"{e.Key}=[{e.Value}]")).Where(x => x != null));
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    public class PackageInfo : Java.Lang.Object { }
    public class PackageManager : Java.Lang.Object
    {
        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            Device.Installed.Contains(packageName) ? new PackageInfo() : throw new NameNotFoundException();
        public class NameNotFoundException : Exception { }
    }
}

namespace Android.Content.Res
{
    public class ColorStateList : Java.Lang.Object
    {
        internal readonly int DefaultColor;
        /// <summary>
        /// Keeps only the first colour, whereas Android keeps a colour for each state.
        /// </summary>
        public ColorStateList(int[][] states, int[] colors) => DefaultColor = colors[0];
    }
}
