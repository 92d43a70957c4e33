// Stand-in for the app's plugins, whose real code needs an Android device: Xamarin.Essentials
// (Connectivity, SecureStorage), Plugin.FirebasePushNotification, FFImageLoading and Dmax.Dialog.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Widget;
using Host;

namespace Xamarin.Essentials
{
    public enum NetworkAccess { None = 1, Internet = 4 }

    public static class Connectivity
    {
        /// <summary>
        /// Only None or Internet, set by the Offline switch, whereas Xamarin.Essentials can also
        /// report Unknown, Local and ConstrainedInternet.
        /// </summary>
        public static NetworkAccess NetworkAccess => Device.Offline ? NetworkAccess.None : NetworkAccess.Internet;
    }

    // Keeps its keys in a file in the device's data folder (the app's home folder).
    public static class SecureStorage
    {
        static readonly object gate = new();
        /// <summary>
        /// Values sit there as plain JSON, whereas Xamarin.Essentials encrypts them with a key from
        /// the Android KeyStore.
        /// </summary>
        static string StorePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "secure_storage.json");

        static Dictionary<string, string> Read() =>
            File.Exists(StorePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(StorePath)) : new();

        static T Change<T>(Func<Dictionary<string, string>, T> change)
        {
            lock (gate)
            {
                var keys = Read();
                var result = change(keys);
                File.WriteAllText(StorePath, JsonSerializer.Serialize(keys));
                return result;
            }
        }

        public static Task<string> GetAsync(string key) { lock (gate) return Task.FromResult(Read().GetValueOrDefault(key)); }
        /// <summary>
        /// A null value is stored here, whereas Xamarin.Essentials throws ArgumentNullException.
        /// </summary>
        public static Task SetAsync(string key, string value) => Task.FromResult(Change(keys => keys[key] = value));
        public static bool Remove(string key) => Change(keys => keys.Remove(key));
    }
}

namespace Plugin.FirebasePushNotification
{
    public class FirebasePushNotificationTokenEventArgs : EventArgs
    {
        public FirebasePushNotificationTokenEventArgs(string token) => Token = token;
        public string Token { get; }
    }

    public class FirebasePushNotificationDataEventArgs : EventArgs
    {
        public FirebasePushNotificationDataEventArgs(IDictionary<string, object> data) => Data = data;
        public IDictionary<string, object> Data { get; }
    }

    public class FirebasePushNotificationResponseEventArgs : FirebasePushNotificationDataEventArgs
    {
        public FirebasePushNotificationResponseEventArgs(IDictionary<string, object> data, string identifier) : base(data) => Identifier = identifier;
        public string Identifier { get; }
    }

    public static class CrossFirebasePushNotification
    {
        public static FirebasePushNotificationManager Current { get; internal set; } = new();
    }

    public class FirebasePushNotificationManager
    {
        public static string DefaultNotificationChannelId { get; set; }
        public static string DefaultNotificationChannelName { get; set; }
        public string Token { get; private set; }
        public event EventHandler<FirebasePushNotificationTokenEventArgs> OnTokenRefresh;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationReceived;
        public event EventHandler<FirebasePushNotificationDataEventArgs> OnNotificationOpened;
        public event EventHandler<FirebasePushNotificationResponseEventArgs> OnNotificationAction;

        public static void Initialize(Context context, bool resetToken, bool createDefaultNotificationChannel = true, bool autoRegistration = true)
        {
            var current = CrossFirebasePushNotification.Current;
            if (createDefaultNotificationChannel)
                Device.Record($"notification channel {DefaultNotificationChannelId} \"{DefaultNotificationChannelName}\"");
            if (autoRegistration && (resetToken || current.Token == null))
            {
                // The token is a random local GUID, and no Firebase registration takes place.
                current.Token = Guid.NewGuid().ToString("N");
                current.OnTokenRefresh?.Invoke(current, new FirebasePushNotificationTokenEventArgs(current.Token));
            }
        }

        // An intent that carries a tapped notification's data raises OnNotificationOpened with it.
        public static void ProcessIntent(Activity activity, Intent intent, bool enableDelayedResponse = true)
        {
            var current = CrossFirebasePushNotification.Current;
            if (intent?.Extras.Count > 0)
                current.OnNotificationOpened?.Invoke(current, new FirebasePushNotificationDataEventArgs(new Dictionary<string, object>(intent.Extras)));
        }
    }
}

namespace FFImageLoading
{
    public class ImageService
    {
        public static ImageService Instance { get; } = new ImageService();
        public FFImageLoading.Work.TaskParameter LoadUrl(string url) => new FFImageLoading.Work.TaskParameter(url);
    }
}

namespace FFImageLoading.Extensions
{
    public static class ImageExtensions { }
}

namespace FFImageLoading.Work
{
    public enum ImageSource { Filepath, CompiledResource = 3 }

    public class TaskParameter
    {
        readonly string url;
        string errorPlaceholder;
        internal TaskParameter(string url) => this.url = url;
        public TaskParameter LoadingPlaceholder(string path, ImageSource source = ImageSource.Filepath) => this;
        public TaskParameter ErrorPlaceholder(string path, ImageSource source = ImageSource.Filepath) { errorPlaceholder = path; return this; }
        /// <summary>
        /// Nothing is downloaded: the view only keeps the address, the error placeholder is used
        /// only for an empty address rather than a failed load, and the loading placeholder is
        /// ignored.
        /// </summary>
        public void Into(ImageView imageView) => imageView.Image = string.IsNullOrEmpty(url) ? errorPlaceholder : url;
    }
}

namespace Dmax.Dialog
{
    public class SpotsDialog : AlertDialog
    {
        public class Builder
        {
            public Builder SetContext(Context context) => this;
            public Builder SetCancelable(bool cancelable) => this;
            public Builder SetTheme(int themeResId) => this;
            public AlertDialog Build() => new SpotsDialog();
        }
    }
}
