/*
 * Login screen styled from the stored school record, which supplies the background colour, name,
 * logo and button text colour in OnCreate. The login button and the skip button both call
 * cm_authentication.Login on a worker task with the school URL and the current push token. A
 * non-cancelable progress dialog shows while the call runs. Back on the UI thread, each path opens
 * MainActivity or shows an error toast. Skip signs in as "guest" with an empty password, while the
 * login button first requires both fields to be non-blank.
 */
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.Support.V7.App;
using Android.OS;
using Android.Runtime;
using Android.Widget;
using obreto.Library;
using obreto.Library.tables;
using System;
using System.Threading.Tasks;
using Dmax.Dialog;
using FFImageLoading;
using Android.Views.InputMethods;
using Android.Graphics.Drawables;
using Plugin.FirebasePushNotification;

namespace obreto.Droid
{
    [Preserve(AllMembers = true)]
    [Activity(Theme = "@style/ThemeLogin")]
    public class LoginActivity : AppCompatActivity
    {
        Button btnLogin;
        Button btnSkip;

        EditText txtPassword;
        EditText txtUsername;
        ImageView imgSchoolLogo;
        TextView lblSchoolName;
        /// <summary>
        /// School record loaded once in OnCreate and reused by both login paths for its schoolUrl.
        /// </summary>
        tbl_school_info dSchool;

        /// <summary>
        /// Result of the latest Login call, written on the worker task and read back in the
        /// UI-thread continuation.
        /// </summary>
        bool loggedin;
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetContentView(Resource.Layout.activity_login);
            DBRepository db = new DBRepository();
            // Later lines dereference dSchool with no null check, so a school record must already
            // be stored before this screen opens.
            dSchool = db.GetSchoolDetails();

            LinearLayout baseLayout = (LinearLayout)FindViewById(Resource.Id.login_base_layout);
            // Color.ParseColor expects strings such as "#RRGGBB" and throws on a value it cannot
            // parse.
            GradientDrawable webBg = new GradientDrawable(GradientDrawable.Orientation.TopBottom, new int[] { Color.ParseColor(dSchool.colorLaunchBgStart), Color.ParseColor(dSchool.colorLaunchBgStart) });
            webBg.SetGradientType(GradientType.LinearGradient);
            baseLayout.Background = webBg;
            lblSchoolName = (TextView)FindViewById(Resource.Id.lbl_school_name);
            lblSchoolName.Text = dSchool.englishName;
            imgSchoolLogo = (ImageView)FindViewById(Resource.Id.img_school_logo);
            // FFImageLoading shows the compiled "loading" resource while the logo downloads and
            // "notfound" if the download fails.
            ImageService.Instance.LoadUrl(dSchool.logoUrl)
                .LoadingPlaceholder("loading", FFImageLoading.Work.ImageSource.CompiledResource)
                .ErrorPlaceholder("notfound", FFImageLoading.Work.ImageSource.CompiledResource)
                .Into(imgSchoolLogo);

            txtUsername = (EditText)FindViewById(Resource.Id.txt_login_username);
            txtUsername.SetCompoundDrawablesWithIntrinsicBounds(GetDrawable(Resource.Drawable.user), null, null, null);
            txtPassword = (EditText)FindViewById(Resource.Id.txt_login_password);
            txtPassword.SetCompoundDrawablesWithIntrinsicBounds(GetDrawable(Resource.Drawable.user), null, null, null);
            btnLogin = (Button)FindViewById(Resource.Id.btn_login);
            btnLogin.SetTextColor(Color.ParseColor(dSchool.colorMenuText));
            btnLogin.Click += btnLogin_Click;

            btnSkip = (Button)FindViewById(Resource.Id.btn_skip);
            btnSkip.Click += delegate {
                // Non-cancelable so the user cannot tap again while the request is in flight; the
                // continuation dismisses it whatever the result.
                var progress = new SpotsDialog.Builder().SetContext(this).SetCancelable(false).SetTheme(Resource.Style.ProgressDialog).Build();
                progress.Show();
                Task.Run(async () =>
                    {
                        // Guest sign-in uses a fixed user name and an empty password, with the
                        // same school URL, the value "2" and the push token that a normal login
                        // sends.
                        loggedin = await new cm_authentication().Login("guest", "", dSchool.schoolUrl, "2", CrossFirebasePushNotification.Current.Token);
                    }).ContinueWith(fn =>
                    {
                        RunOnUiThread(() =>
                        {
                            progress.Dismiss();
                            Console.WriteLine(loggedin);
                            if (loggedin)
                            {
                                StartActivity(typeof(MainActivity));
                                OverridePendingTransition(Resource.Animation.enter, Resource.Animation.exit);
                                // Finish runs after the transition is set, so Back from the main
                                // screen does not return to login.
                                Finish();
                            }
                            else
                            {
                                Toast.MakeText(this, "Invalid Username or Password!", ToastLength.Long).Show();
                            }
                        });
                    });
            };
        }
        void btnLogin_Click(object sender, EventArgs e)
        {
            // Both fields must hold something other than whitespace; for example a username of "
            // " trims to empty and gives the 'Empty Username or Password!' toast with no network
            // call.
            if (IsUserNameValid() && IsPasswordValid())
            {
                var progress = new SpotsDialog.Builder().SetContext(this).SetCancelable(false).SetTheme(Resource.Style.ProgressDialog).Build();
                progress.Show();
                Task.Run(async () =>
                {
                    // The untrimmed texts are sent; trimming is used only for the emptiness check.
                    loggedin = await new cm_authentication().Login(txtUsername.Text, txtPassword.Text, dSchool.schoolUrl, "2", CrossFirebasePushNotification.Current.Token);
                }).ContinueWith(fn =>
                {
                    RunOnUiThread(() =>
                    {
                        progress.Dismiss();
                        Console.WriteLine(loggedin);
                        if (loggedin)
                        {
                            StartActivity(typeof(MainActivity));
                            OverridePendingTransition(Resource.Animation.enter, Resource.Animation.exit);
                            Finish();
                        }
                        else
                        {
                            Toast.MakeText(this, "Invalid Username or Password!", ToastLength.Long).Show();
                        }
                    });
                });
            }
            else
            {
                Toast.MakeText(this, "Empty Username or Password!", ToastLength.Long).Show();
            }
        }
        private bool IsUserNameValid()
        {
            // Text is assumed non-null, and Trim runs before the test so whitespace-only input
            // counts as empty.
            return !string.IsNullOrEmpty(txtUsername.Text.Trim());
        }
        private bool IsPasswordValid()
        {
            return !string.IsNullOrEmpty(txtPassword.Text.Trim());
        }
    }
}
