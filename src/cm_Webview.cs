/*
 * Fragment hosting a WebView that loads a page with an Authorization header built from a token
 * held in secure storage. OnCreateView reads the user and school records to choose the drawer side
 * and background colour, and requests storage and camera permissions. It also installs a chrome
 * client whose file-chooser callback launches a system picker, and OnActivityResult hands the
 * picked file back to the page. Long-pressing an image opens a context menu whose Save and Share
 * items download the image URL or share it as text.
 */
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Support.V4.Content;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Webkit;
using Android.Widget;
using obreto.Library;
using obreto.Library.tables;
using Xamarin.Essentials;
using Android.Net;
using Android.Support.V4.App;
using Android.Content.PM;
using Android.Runtime;
using System.Threading.Tasks;

namespace obreto.Droid
{
    [Preserve(AllMembers = true)]
    public class cm_Webview : Android.Support.V4.App.Fragment, IMenuItemOnMenuItemClickListener
    {
        /// <summary>
        /// Request code passed to StartActivityForResult and checked in OnActivityResult to
        /// recognise the file-picker result.
        /// </summary>
        static int FILECHOOSER_RESULTCODE = 1;
        private LayoutInflater InflaterMain;
        public WebView Webview;
        private WebView.HitTestResult hitTest;
        private DrawerLayout _drawer;
        /// <summary>
        /// Static, so every instance shares the last URL given to the constructor; the
        /// parameterless constructor, which the system uses when it recreates the fragment, relies
        /// on this value.
        /// </summary>
        public static string _url;
        /// <summary>
        /// Page callback waiting for the chosen file, set by the chooser lambda and consumed and
        /// cleared in OnActivityResult.
        /// </summary>
        private IValueCallback mUploadMessage;
        public cm_Webview()
        {
            
        }
        public cm_Webview(string url, DrawerLayout drawer = null)
        {
            _url = url;
            _drawer = drawer;
        }

        public override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
        }
        public override void OnActivityResult(int requestCode, int resultCode, Intent data)
        {
            // ParseResult turns the result into the chosen Uri array, or null when the picker was
            // cancelled. Passing it resolves the page's pending request, and clearing the field
            // stops a later result from reaching a stale callback.
            if (requestCode == FILECHOOSER_RESULTCODE)
            {
                if (null == mUploadMessage)
                {
                    return;
                }
                mUploadMessage.OnReceiveValue(WebChromeClient.FileChooserParams.ParseResult(resultCode, data));
                mUploadMessage = null;
            }
            base.OnActivityResult(requestCode, resultCode, data);
        }
        string oauthToken;
        static int REQUEST_EXTERNAL_STORAGE = 1;
        static string[] PERMISSIONS_STORAGE = {
            Android.Manifest.Permission.ReadExternalStorage,
            Android.Manifest.Permission.WriteExternalStorage,
            Android.Manifest.Permission.Camera
        };
        /// <summary>
        /// Drawer edge, Start or End, chosen in OnCreateView from the user's culture; layoutRule is
        /// the matching side for the drawer button.
        /// </summary>
        int gravity;
        LayoutRules layoutRule;
        View view;
        tbl_school_info dSchool;
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            this.InflaterMain = inflater;
            view = inflater.Inflate(Resource.Layout.fragment_cm_webview, container, false);

            var _db = new DBRepository();
            // Only the culture "ar-AE" moves the button to the right and opens the drawer from the
            // End edge; every other culture uses the left side and Start.
            if (_db.GetUserInfo().defaultCulture == "ar-AE")
            {
                gravity = (int)GravityFlags.End;
                layoutRule = LayoutRules.AlignParentRight;
            }
            else
            {
                gravity = (int)GravityFlags.Start;
                layoutRule = LayoutRules.AlignParentLeft;
            }
            dSchool = _db.GetSchoolDetails();

            RelativeLayout baseLayout = view.FindViewById<RelativeLayout>(Resource.Id.webview_base_layout);
            baseLayout.SetBackgroundColor(Color.ParseColor(dSchool.colorLaunchBgStart));

            FloatingActionButton btnNav = view.FindViewById<FloatingActionButton>(Resource.Id.btn_open_drawer);
            RelativeLayout.LayoutParams props = new RelativeLayout.LayoutParams(ViewGroup.LayoutParams.WrapContent, ViewGroup.LayoutParams.WrapContent);
            props.AddRule(layoutRule);
            btnNav.LayoutParameters = props;
            btnNav.Click += delegate
            {
                // A fragment made without a drawer looks it up in the host activity on the first
                // click and keeps it for later clicks.
                if (_drawer == null)
                    _drawer = Activity.FindViewById<DrawerLayout>(Resource.Id.drawer_layout);
                if (_drawer.IsDrawerOpen(gravity))
                    _drawer.CloseDrawer(gravity);
                else
                    _drawer.OpenDrawer(gravity);
            };

            // All three permissions are requested together whenever any one of them is missing,
            // and the page goes on loading without waiting for the user's answer.
            if (ContextCompat.CheckSelfPermission(Activity, Android.Manifest.Permission.WriteExternalStorage)
                    != Permission.Granted
                    || ContextCompat.CheckSelfPermission(Activity, Android.Manifest.Permission.ReadExternalStorage)
                            != Permission.Granted
                    || ContextCompat.CheckSelfPermission(Activity, Android.Manifest.Permission.Camera)
                            != Permission.Granted)
            {
                // We don't have permission so prompt the user
                
                ActivityCompat.RequestPermissions(Activity, PERMISSIONS_STORAGE, REQUEST_EXTERNAL_STORAGE);
            }
            FileChooserWebChromeClient chromeClient = new FileChooserWebChromeClient(((uploadMsg, acceptType, capture) => 
            {
                mUploadMessage = uploadMsg;
                Intent i = new Intent(Intent.ActionGetContent);
                i.AddCategory(Intent.CategoryOpenable);
                i.SetType("*/*");
                StartActivityForResult(Intent.CreateChooser(i, "File Chooser"), FILECHOOSER_RESULTCODE);
            }));
            Webview = view.FindViewById<WebView>(Resource.Id.webview);
            Webview.SetWebChromeClient(chromeClient);
            Webview.SetBackgroundColor(Color.Transparent);
            WebViewClient client = new DroidWebClient(Activity);
            Webview.SetWebViewClient(client);
            WebSettings settings = Webview.Settings;
            settings.JavaScriptEnabled = true;
            settings.DomStorageEnabled = true;
            // Local file access stays on, but pages loaded from file URLs may not read other files
            // or cross-origin content.
            settings.AllowFileAccess = true;
            settings.AllowFileAccessFromFileURLs = false;
            settings.AllowUniversalAccessFromFileURLs = false;
            RegisterForContextMenu(Webview);

            // The token read runs off the UI thread, and the continuation then loads the page on
            // the UI thread, as WebView calls require.
            Task.Run(async () =>
            {
                oauthToken = await SecureStorage.GetAsync("oauth_token");
            }).ContinueWith(fn =>
            {
                // Activity is null when the fragment was detached before the read finished, and in
                // that case nothing is loaded.
                Activity?.RunOnUiThread(() =>
                {
                    // When no token is stored the header is just "Basic ", because concatenating
                    // null yields an empty string.
                    var authorization = "Basic " + oauthToken;
                    IDictionary<string, string> headers = new Dictionary<string, string>();
                    headers.Add("Authorization", authorization);
                    Webview.LoadUrl(_url, headers);
                });
            });
            return view;
        }

        public override void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo)
        {
            base.OnCreateContextMenu(menu, v, menuInfo);

            // The hit test is kept in a field because the menu click arrives later and needs its
            // Extra value.
            hitTest = Webview.GetHitTestResult();

            // Only images, plain or wrapped in a link, get the menu; item ids 1 and 2 are the
            // cases handled in OnMenuItemClick.
            if (hitTest.Type == HitTestResult.ImageType || hitTest.Type == HitTestResult.SrcImageAnchorType)
            {
                menu.Add(0, 1, 0, "Save").SetOnMenuItemClickListener(this);
                menu.Add(0, 2, 1, "Share").SetOnMenuItemClickListener(this);
            }
        }
        public bool OnMenuItemClick(IMenuItem item)
        {
            // For image hits Extra holds the image URL; a value that fails IsValidUrl shows a
            // toast instead.
            string result = hitTest.Extra;
            if (Android.Webkit.URLUtil.IsValidUrl(result))
                switch (item.ItemId)
                {
                    case 1:
                        DownloadManager downloadManager = (DownloadManager)this.Context.GetSystemService(Context.DownloadService);
                        Android.Net.Uri uri = Android.Net.Uri.Parse(result);
                        DownloadManager.Request request = new DownloadManager.Request(uri);
                        // The download is made visible to the media scanner and its notification
                        // stays after completion; no destination is set, so DownloadManager uses
                        // its default location.
                        request.AllowScanningByMediaScanner();
                        request.SetNotificationVisibility(DownloadVisibility.VisibleNotifyCompleted);
                        downloadManager.Enqueue(request);
                        break;
                    case 2:
                        // The URL itself is shared as plain text, not the image bytes.
                        Intent shareIntent = new Intent(Android.Content.Intent.ActionSend);
                        shareIntent.SetType("text/plain");
                        shareIntent.PutExtra(Android.Content.Intent.ExtraText, result);
                        StartActivity(Intent.CreateChooser(shareIntent, "Share Image"));
                        break;
                    default:
                        break;
                }
            else
                Toast.MakeText(this.Context, "Sorry.. Something Went Wrong.", ToastLength.Long).Show();
            // Returning false leaves the click unconsumed, so the menu's normal item handling
            // still runs.
            return false;
        }
    }
}
