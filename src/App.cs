/*
 * Sets up Firebase push notifications once at app start: on Android 8.0 or later it first names a
 * default notification channel, then initializes the notification manager.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Plugin.FirebasePushNotification;
using System;

namespace obreto.Droid
{
    [Application]
    public class App : Application
    {
        /// <summary>
        /// Xamarin.Android needs this constructor to wrap the Java-side application object.
        /// </summary>
        public App(IntPtr intPtr, JniHandleOwnership jniHandleOwnership)
            : base(intPtr, jniHandleOwnership)
        {
        }

        public override void OnCreate()
        {
            base.OnCreate();
            // Notification channels exist only from API 26 (Oreo).
            if (Android.OS.Build.VERSION.SdkInt >= BuildVersionCodes.O)
            {
                FirebasePushNotificationManager.DefaultNotificationChannelId = "FirebasePushNotificationChannel";
                FirebasePushNotificationManager.DefaultNotificationChannelName = "General";
            }
            FirebasePushNotificationManager.Initialize(this, false, true,true);
            CrossFirebasePushNotification.Current.OnNotificationReceived += (s, p) =>
            {
                
            };
        }
    }
}
