/*
 * Decides how Android WebView navigation and file-upload requests are handled.
 * FileChooserWebChromeClient sends both the exported openFileChooser call and OnShowFileChooser to
 * one callback that is supplied when the client is built. DroidWebClient checks each URL the
 * WebView is about to load. URLs beginning with zoomus or msteams go to an ACTION_VIEW intent only
 * if the matching package is installed, and are otherwise dropped. URLs containing
 * eskooltarget=browser always go to an external viewer. The string and request overloads apply the
 * same three checks in the same order.
 */
using System;
using Android.Content;
using Android.Content.PM;
using Android.Graphics;
using Android.Net;
using Android.OS;
using Android.Webkit;
using Java.Interop;
using Java.Lang;
using Xamarin.Essentials;

namespace obreto.Droid
{
    internal class FileChooserWebChromeClient : WebChromeClient
    {
        /// <summary>
        /// Set once in the constructor and never null-checked. It gets the upload callback plus
        /// accept type and capture strings.
        /// </summary>
        private Action<IValueCallback, Java.Lang.String, Java.Lang.String> callback;
        public FileChooserWebChromeClient(Action<IValueCallback, Java.Lang.String, Java.Lang.String> callback)
        {
            this.callback = callback;
        }
        //it needs to be exported in order to work
        [Export]
        public void openFileChooser(IValueCallback uploadMsg, Java.Lang.String acceptType, Java.Lang.String capture)
        {
            // The three arguments are passed through unchanged.
            callback(uploadMsg, acceptType, capture);
        }
        public override bool OnShowFileChooser(WebView webView, IValueCallback uploadMsg, FileChooserParams fileChooserParams)
        {
            try
            {
                // fileChooserParams is ignored, so the callback gets null for both the accept type
                // and the capture value. Any exception it throws is swallowed.
                callback(uploadMsg, null, null);
            }
            catch (System.Exception)
            {
            }
           
            // Returning true tells the WebView that the app now owns uploadMsg and will answer it.
            // This happens even when the callback threw.
            return true;
        }
    }


    public class DroidWebClient : WebViewClient
    {
        private Context context;
        public DroidWebClient(Context context)
        {
            this.context = context;
        }


        private bool isPackageInstalled(string packageName, PackageManager packageManager)
        {
            try
            {
                // The returned info is discarded. Only whether the lookup throws
                // NameNotFoundException matters, and other exceptions propagate.
                packageManager.GetPackageInfo(packageName, 0);
                return true;
            }
            catch (PackageManager.NameNotFoundException)
            {
                return false;
            }
        }

        /// <summary>
        /// Returning true cancels the WebView's own load, while false lets it load the URL itself.
        /// </summary>
        [Obsolete]
        public override bool ShouldOverrideUrlLoading(WebView view, string url)
        {
            
            if (url != null)
            {
                if (url.StartsWith("zoomus"))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(url);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    //Check if the required application is installed
                    if (isPackageInstalled("us.zoom.videomeetings", context.PackageManager))
                    {
                        //Start your activity if the app is installed
                        context.StartActivity(intent);
                    }
                    // Returns true even when the app is missing, so the WebView neither loads the
                    // scheme nor reaches the later checks. The tap does nothing.
                    return true;
                }

                if (url.StartsWith("msteams"))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(url);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    //Check if the required application is installed
                    if (isPackageInstalled("com.microsoft.teams", context.PackageManager))
                    {
                        //Start your activity if the app is installed
                        context.StartActivity(intent);
                    }
                    return true;
                }

                if (url.Contains("eskooltarget=browser"))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(url);
                    Intent intent = new Intent(Intent.ActionView, uri);
                    context.StartActivity(intent);                    
                    return true;
                }
            }
            // Reached for a null URL and for any URL that matches no rule.
            return false;
        }

        public override bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request)
        {
            if (request.Url != null)
            {
                // Works on the full string form of request.Url, so the same prefixes and substring
                // apply as in the string overload.
                if (request.Url.ToString().StartsWith("zoomus"))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(request.Url.ToString());
                    Intent intent = new Intent(Intent.ActionView, uri);
                    //Check if the required application is installed
                    if (isPackageInstalled("us.zoom.videomeetings", context.PackageManager))
                    {
                        //Start your activity if the app is installed
                        context.StartActivity(intent);
                    }
                    return true;
                }

                if (request.Url.ToString().StartsWith("msteams"))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(request.Url.ToString());
                    Intent intent = new Intent(Intent.ActionView, uri);
                    //Check if the required application is installed
                    if (isPackageInstalled("com.microsoft.teams", context.PackageManager))
                    {
                        //Start your activity if the app is installed
                        context.StartActivity(intent);
                    }
                    return true;
                }                

                // Same external-browser rule as the string overload, with no package check.
                if (request.Url.ToString().Contains("eskooltarget=browser"))
                {
                    Android.Net.Uri uri = Android.Net.Uri.Parse(request.Url.ToString());
                    Intent intent = new Intent(Intent.ActionView, uri);
                    context.StartActivity(intent);                    
                    return true;
                }
            }
            // Every other request loads inside the WebView.
            return false;
        }
    }
}
