// Stand-in for Android.Webkit. WebView is a renderer and is not rebuilt: it records each load with its
// headers and keeps the clients that Device.cs hands links, file requests and long-presses to.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Views;
using Host;

namespace Android.Webkit
{
    public enum HitTestResult { UnknownType = 0, ImageType = 5, SrcImageAnchorType = 8 }
    public interface IValueCallback { void OnReceiveValue(Java.Lang.Object value); }
    public interface IWebResourceRequest { Android.Net.Uri Url { get; } }

    public static class URLUtil
    {
        public static bool IsValidUrl(string url) => url != null &&
            new[] { "http://", "https://", "file://", "content:", "about:", "javascript:" }.Any(s => url.StartsWith(s, StringComparison.OrdinalIgnoreCase));
    }

    public class WebSettings : Java.Lang.Object
    {
        public bool JavaScriptEnabled { get; set; }
        public bool DomStorageEnabled { get; set; }
        public bool AllowFileAccess { get; set; }
        public bool AllowFileAccessFromFileURLs { get; set; }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
    }

    public class WebViewClient : Java.Lang.Object
    {
        [Obsolete]
        public virtual bool ShouldOverrideUrlLoading(WebView view, string url) => false;
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }

    public class WebChromeClient : Java.Lang.Object
    {
        public virtual bool OnShowFileChooser(WebView webView, IValueCallback filePathCallback, FileChooserParams fileChooserParams) => false;
        public abstract class FileChooserParams : Java.Lang.Object
        {
            // -1 is Activity.RESULT_OK: any other result, or no data, is a cancelled pick.
            public static Android.Net.Uri[] ParseResult(int resultCode, Intent data) =>
                resultCode == -1 && data?.Data != null ? new[] { data.Data } : null;
        }
    }

    public class WebView : View
    {
        internal WebViewClient Client;
        internal WebChromeClient Chrome;
        internal HitTestResult Hit = new HitTestResult();
        public string Url { get; private set; }
        public WebSettings Settings { get; } = new WebSettings();
        public void SetWebViewClient(WebViewClient client) => Client = client;
        public void SetWebChromeClient(WebChromeClient client) => Chrome = client;
        public HitTestResult GetHitTestResult() => Hit;
        public void LoadUrl(string url, IDictionary<string, string> additionalHttpHeaders = null)
        {
            Url = url;
            Device.Record("page load " + url + string.Concat((additionalHttpHeaders ?? new Dictionary<string, string>()).Select(h => $" [{h.Key}: {h.Value}]")));
        }
        internal override string Describe() => "page " + Url;
        public class HitTestResult : Java.Lang.Object
        {
            public Android.Webkit.HitTestResult Type { get; internal set; }
            public string Extra { get; internal set; }
        }
    }
}
