/*
 * Launcher activity that decides where the app starts. It first sets up push-notification
 * handlers. When the device has internet, it asks cm_authentication whether a session exists and
 * opens MainActivity if so. Otherwise it connects to the school host off the UI thread and opens
 * LoginActivity on success. A notification opened with a "targetpage" value stores that page
 * through DBRepository as the start URL, and failures end in a toast with this activity left open.
 */
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.OS;
using Android.Widget;
using obreto.Library;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Plugin.FirebasePushNotification;

namespace obreto.Droid
{
    [Preserve(AllMembers = true)]
    [Activity(MainLauncher = true, Theme = "@style/SplashTheme")]
    public class InitialActivity : Activity
    {
        public cm_authentication oauth;
        bool connected;
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            // Hands the launching intent to the push plugin so that a notification carried in it
            // can be processed.
            FirebasePushNotificationManager.ProcessIntent(this, Intent, true);
            CrossFirebasePushNotification.Current.OnTokenRefresh += (s, p) => { };
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) => {};
            CrossFirebasePushNotification.Current.OnNotificationOpened += (s, p) =>
            {
                try
                {
                    // The page is saved only when the key exists and its value is non-null; any
                    // exception, such as from the database write, goes to the console so the
                    // handler does not crash.
                    if (p.Data.ContainsKey("targetpage") && p.Data["targetpage"] != null)
                        new DBRepository().SetStartUrl(p.Data["targetpage"].ToString());
                }
                catch (Exception w)
                {
                    Console.Write(w.Message);
                }
            };
            CrossFirebasePushNotification.Current.OnNotificationAction += (s, p) => {
                if (!string.IsNullOrEmpty(p.Identifier))
                {
                    foreach (var data in p.Data){
                    }
                }
            };

            if (Connectivity.NetworkAccess == NetworkAccess.Internet)
            {
                oauth = new cm_authentication();
                // Returning users skip login, and Finish takes this splash off the back stack so
                // Back does not return to it.
                if (await oauth.IsAuthenticatedAsync())
                {
                    StartActivity(typeof(MainActivity));
                    Finish();
                }
                else
                {
                    // Connect runs on a worker task and stores its result in the connected field
                    // for the continuation to read; the continuation posts to the UI thread
                    // because starting activities and showing toasts need it.
                    await Task.Run(async () =>
                    {
                        oauth = new cm_authentication();
                        connected = await oauth.Connect("www.school.example");
                    }).ContinueWith(fn =>
                    {
                        RunOnUiThread(() => {
                        Console.WriteLine(connected);
                        if (connected)
                        {
                            StartActivity(typeof(LoginActivity));
                            Finish();
                        }
                        else
                        {
                            Toast.MakeText(this, "Couldn't connect to the school, Check the Url!", ToastLength.Long).Show();
                        }
                        });
                    });
                }
            }
            else
            {
                // Without internet access nothing else happens, and the splash stays on screen
                // with this message.
                Toast.MakeText(this, "Internet connection failed.", ToastLength.Long).Show();
            }
        }
    }
}
