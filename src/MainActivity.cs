/*
 * Builds the app's main screen: a side navigation drawer styled from stored school colours and the
 * user's culture, whose menu is filled from the user's menu entries, with each chosen page shown
 * in a new web-view fragment inside a frame container. OnCreate reads the school and user records
 * from the repository, lays out the drawer, and fills the header text and photo. It then calls
 * menuControl to store one URL per menu entry and loadUrl to pick the first page, and ShowFragment
 * displays that page. Each menu tap swaps in a new cm_Webview for the stored URL and closes the
 * drawer from the edge chosen at start-up. Logout clears the stored token and opens the login
 * screen.
 */
using Android.App;
using Android.OS;
using Android.Support.V7.App;
using Android.Support.Design.Widget;
using Android.Views;
using Android.Support.V4.View;
using Android.Support.V4.Widget;
using Android.Graphics;
using Android.Content;
using System.Collections.Generic;
using System.Linq;
using obreto.Library.tables;
using FFImageLoading.Extensions;
using FFImageLoading;
using Xamarin.Essentials;
using Android.Widget;
using Android.Support.V4.App;
using obreto.Library;
using obreto.Library.Utils;

namespace obreto.Droid
{
    /// <summary>
    /// Preserve(AllMembers = true) keeps the Xamarin linker from stripping members of this
    /// activity, including the listener method Android calls back.
    /// </summary>
    [Activity(Theme = "@style/AppTheme")]
    [Preserve(AllMembers = true)]
    public class MainActivity : AppCompatActivity, NavigationView.IOnNavigationItemSelectedListener
    {
        /// <summary>
        /// ShowFragment uses this container's Id as the replace target, so it must be found before
        /// the first ShowFragment call.
        /// </summary>
        private FrameLayout mFragmentContainer;
        private DrawerLayout drawer;
        /// <summary>
        /// Holds the fragment created most recently by loadUrl or a menu tap. OnBackPressed reads
        /// its web view's Url, so it must be set before the user can press back.
        /// </summary>
        private cm_Webview mWebview;
        /// <summary>
        /// Set in the constructor, so it points at the most recently constructed MainActivity,
        /// including each new instance started from OnBackPressed.
        /// </summary>
        public static MainActivity Instance;

        tbl_user_info userInfo;
        private NavigationView navigationView;

        /// <summary>
        /// Only menuControl fills these. A field whose code never appears in userInfo.menuItems
        /// stays null and is passed as null to cm_Webview if its item is tapped.
        /// </summary>
        string
        m_home_url,
        m_news_url,
        m_announcements_url,
        m_calendar_url,
        m_assessment_schedule_url,
        m_assessments_url,
        m_assignments_url,
        m_lesson_plan_url,
        m_conduct_attendance_url,
        m_timetable_url,
        m_online_resources_url,
        m_financial_statement_url,
        m_settings_url,
        m_report_card_url,
        m_student_diary_url,
        m_surveys_url,
        m_my_messages_url,
        m_contact_us_url;

        /// <summary>
        /// Set once in OnCreate. It places the drawer and is passed to every CloseDrawer call.
        /// </summary>
        int gravity;
        LayoutDirection layoutDirection;
        tbl_school_info dSchool;
        /// <summary>
        /// Created in OnCreate, so loadUrl and the other readers depend on OnCreate having run
        /// first.
        /// </summary>
        DBRepository dBRepository;

        public MainActivity()
        {
            Instance = this;
        }
        protected override void OnCreate(Bundle savedInstanceState)
        {
          
            base.OnCreate(savedInstanceState);
            // A window needs this flag before SetStatusBarColor takes effect.
            Window.AddFlags(WindowManagerFlags.DrawsSystemBarBackgrounds);
            dBRepository = new DBRepository();

            dSchool = dBRepository.GetSchoolDetails();

            // Color.ParseColor throws on a string it cannot read, so the stored header colour must
            // be in a form such as "#RRGGBB" or a named colour.
            Window.SetStatusBarColor(Color.ParseColor(dSchool.colorHeaderBgStart));

            SetContentView(Resource.Layout.activity_nav);

            // Only the exact culture "ar-AE" gets right-to-left layout and the end-side drawer.
            // Every other value gets left-to-right and the start side. gravity is reused by every
            // CloseDrawer call, so the drawer closes from the same edge it was attached to.
            if(dBRepository.GetUserInfo().defaultCulture == "ar-AE")
            {
                gravity = Android.Support.V4.View.GravityCompat.End;
                layoutDirection = Android.Views.LayoutDirection.Rtl;
            }
            else
            {
                gravity = Android.Support.V4.View.GravityCompat.Start;
                layoutDirection = Android.Views.LayoutDirection.Ltr;
            }

            // Replaces the layout set just above, so every FindViewById below searches
            // menu_layout.
            SetContentView(Resource.Layout.menu_layout);
            drawer = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            // The drawer is as wide as its content and fills the full height. These parameters
            // only take effect once they are assigned to the navigation view below.
            DrawerLayout.LayoutParams lparams = new DrawerLayout.LayoutParams(DrawerLayout.LayoutParams.WrapContent, DrawerLayout.LayoutParams.MatchParent);
            lparams.LayoutDirection = layoutDirection;
            lparams.Gravity = gravity;

            navigationView = FindViewById<NavigationView>(Resource.Id.nav_view);

            // A ColorStateList uses the first row that matches the item's state. An enabled,
            // checked item matches the first row, and a disabled one the second. All four colours
            // are the same, so menu text looks identical in every state.
            int[][] states = new int[][] {
        new int[] { Android.Resource.Attribute.StateEnabled}, // enabled
        new int[] {-Android.Resource.Attribute.StateEnabled}, // disabled
        new int[] {-Android.Resource.Attribute.StateChecked}, // unchecked
        new int[] { Android.Resource.Attribute.StateChecked}  // checked
    };

            // Each entry is parsed separately from the same stored colour, so one malformed value
            // throws here before the list is built.
            int[] colors = new int[]
            {
        Color.ParseColor(dSchool.colorMenuText),
        Color.ParseColor(dSchool.colorMenuText),
        Color.ParseColor(dSchool.colorMenuText),
        Color.ParseColor(dSchool.colorMenuText)
            };


            Android.Content.Res.ColorStateList menuTextColors = new Android.Content.Res.ColorStateList(states, colors);

            navigationView.ItemTextColor = menuTextColors;


            // This assignment tells DrawerLayout which edge the navigation view slides from: End
            // for "ar-AE" and Start otherwise.
            navigationView.LayoutParameters = lparams;

            // Routes item taps to OnNavigationItemSelected on this activity.
            navigationView.SetNavigationItemSelectedListener(this);
            // Home is marked as checked even when loadUrl opens a stored start URL instead of the
            // home page.
            navigationView.SetCheckedItem(Resource.Id.nav_home);

            mFragmentContainer = FindViewById<FrameLayout>(Resource.Id.fragment_container);

            // userInfo must be set before menuControl and loadUrl, because both read it.
            userInfo = dBRepository.GetUserInfo();

            // The user's name and subtitle are appended to the text already in header view 0, so
            // the layout text works as a prefix. For example, a layout text of "Hi, " becomes "Hi,
            // " followed by fullName.
            navigationView.GetHeaderView(0).FindViewById<TextView>(Resource.Id.titleimg).Text = (navigationView.GetHeaderView(0).FindViewById<TextView>(Resource.Id.titleimg).Text+userInfo.fullName);
            navigationView.GetHeaderView(0).FindViewById<TextView>(Resource.Id.subtitle).Text= (navigationView.GetHeaderView(0).FindViewById<TextView>(Resource.Id.subtitle).Text+userInfo.profileSubTitle);
            ImageView imageView = navigationView.GetHeaderView(0).FindViewById<ImageView>(Resource.Id.imageView);

            // FFImageLoading fetches the photo asynchronously. It shows the compiled "loading"
            // resource during the download and "notfound" if the load fails.
            ImageService.Instance.LoadUrl(userInfo.photo)
                .LoadingPlaceholder("loading", FFImageLoading.Work.ImageSource.CompiledResource)
                .ErrorPlaceholder("notfound", FFImageLoading.Work.ImageSource.CompiledResource)
                .Into(imageView);


            // Must run before loadUrl, because loadUrl falls back to m_home_url and only
            // menuControl sets it.
            menuControl();

            loadUrl();

            // The first page is shown only after the drawer, header and menu are ready.
            ShowFragment(mWebview);
        }
        /// <summary>
        /// A start URL in the repository takes priority over the home URL. Null and "" both count
        /// as absent, and GetStartUrl is called up to three times here.
        /// </summary>
        public void loadUrl()
        {
            if (dBRepository.GetStartUrl() != null && dBRepository.GetStartUrl() != "")
            {
                mWebview = new cm_Webview(dBRepository.GetStartUrl(), drawer);
                // Clearing the start URL makes it one-shot. Any later MainActivity created from
                // OnBackPressed opens the home URL, unless a new start URL has been stored in the
                // meantime.
                dBRepository.SetStartUrl("");
            }
            else
            {
                // The home URL is the one menuControl kept from the "home" entry, whose code is
                // matched in lower case.
                mWebview = new cm_Webview(m_home_url, drawer);
            }

        }
        /// <summary>
        /// For each menu entry, the code is lower-cased and matched against a fixed set. The
        /// matching drawer item is made visible, given the entry's name as its title, and linked to
        /// the entry's URL. Codes outside the set are ignored. A repeated code overwrites the
        /// earlier title and URL. When menuItems is null, no item is made visible and every URL
        /// field stays null. A null code would throw on ToLower.
        /// </summary>
        private void menuControl()
        {
            // The comparison ignores case, so "Guest" and "GUEST" also count as a guest.
            if(userInfo.userName.ToLower()=="guest")
            {
                // The guest title is set before the loop so the logout item reads "Login" even
                // when no "logout" entry exists.
                navigationView.Menu.FindItem(Resource.Id.nav_logout).SetTitle("Login");
            }

            if (userInfo.menuItems != null)
            {
                foreach (var entry in userInfo.menuItems)
                {
                    switch (entry.code.ToLower())
                    {
                        case "home":
                            var item_home = navigationView.Menu.FindItem(Resource.Id.nav_home);
                            item_home.SetVisible(true);
                            item_home.SetTitle(entry.name);
                            m_home_url = entry.webviewUrl;
                            break;
                        // No URL is stored for logout, because OnNavigationItemSelected handles it
                        // by ending the session rather than opening a page.
                        case "logout":
                            var logout_item = navigationView.Menu.FindItem(Resource.Id.nav_logout);
                            logout_item.SetVisible(true);
                            // Repeats the guest check, so a guest's "Login" title is not
                            // overwritten by the entry's name.
                            logout_item.SetTitle(userInfo.userName.ToLower() == "guest" ? "Login" : entry.name);
                            break;
                        case "news":
                            var item_news = navigationView.Menu.FindItem(Resource.Id.nav_news);
                            item_news.SetVisible(true);
                            item_news.SetTitle(entry.name);
                            m_news_url = entry.webviewUrl;
                            break;
                        case "announcements":
                            var item_announcements = navigationView.Menu.FindItem(Resource.Id.nav_announcements);
                            item_announcements.SetVisible(true);
                            item_announcements.SetTitle(entry.name);
                            m_announcements_url = entry.webviewUrl;
                            break;
                        case "assessments":
                            var item_assessments = navigationView.Menu.FindItem(Resource.Id.nav_assessments);
                            item_assessments.SetVisible(true);
                            item_assessments.SetTitle(entry.name);
                            m_assessments_url = entry.webviewUrl;
                            break;
                        case "conduct":
                            var item_conduct_attendance = navigationView.Menu.FindItem(Resource.Id.nav_conduct_attendance);
                            item_conduct_attendance.SetVisible(true);
                            item_conduct_attendance.SetTitle(entry.name);
                            m_conduct_attendance_url = entry.webviewUrl;
                            break;
                        case "lessonplan":
                            var item_lesson_plan = navigationView.Menu.FindItem(Resource.Id.nav_lesson_plan);
                            item_lesson_plan.SetVisible(true);
                            item_lesson_plan.SetTitle(entry.name);
                            m_lesson_plan_url = entry.webviewUrl;
                            break;
                        case "contactus":
                            var item_contactus = navigationView.Menu.FindItem(Resource.Id.nav_contact_us);
                            item_contactus.SetVisible(true);
                            item_contactus.SetTitle(entry.name);
                            m_contact_us_url = entry.webviewUrl;
                            break;
                        case "calendar":
                            var item_calendar = navigationView.Menu.FindItem(Resource.Id.nav_calendar);
                            item_calendar.SetVisible(true);
                            item_calendar.SetTitle(entry.name);
                            m_calendar_url = entry.webviewUrl;
                            break;
                        case "assignments":
                            var item_assignments = navigationView.Menu.FindItem(Resource.Id.nav_assignments);
                            item_assignments.SetVisible(true);
                            item_assignments.SetTitle(entry.name);
                            m_assignments_url = entry.webviewUrl;
                            break;
                        case "assessmentschedule":
                            var item_assessment_schedule = navigationView.Menu.FindItem(Resource.Id.nav_assessment_schedule);
                            item_assessment_schedule.SetVisible(true);
                            item_assessment_schedule.SetTitle(entry.name);
                            m_assessment_schedule_url = entry.webviewUrl;
                            break;
                        case "onlineresources":
                            var item_online_resources = navigationView.Menu.FindItem(Resource.Id.nav_online_resources);
                            item_online_resources.SetVisible(true);
                            item_online_resources.SetTitle(entry.name);
                            m_online_resources_url = entry.webviewUrl;
                            break;
                        case "timetable":
                            var item_timetable_url = navigationView.Menu.FindItem(Resource.Id.nav_timetable);
                            item_timetable_url.SetVisible(true);
                            item_timetable_url.SetTitle(entry.name);
                            m_timetable_url = entry.webviewUrl;
                            break;
                        case "financialstatement":
                            var item_financial_statement = navigationView.Menu.FindItem(Resource.Id.nav_financial_statement);
                            item_financial_statement.SetVisible(true);
                            item_financial_statement.SetTitle(entry.name);
                            m_financial_statement_url = entry.webviewUrl;
                            break;
                        case "settings":
                            var item_settings_url = navigationView.Menu.FindItem(Resource.Id.nav_settings);
                            item_settings_url.SetVisible(true);
                            item_settings_url.SetTitle(entry.name);
                            m_settings_url = entry.webviewUrl;
                            break;
                        case "reportcard":
                            var item_report_card_url = navigationView.Menu.FindItem(Resource.Id.nav_report_card);
                            item_report_card_url.SetVisible(true);
                            item_report_card_url.SetTitle(entry.name);
                            m_report_card_url = entry.webviewUrl;
                            break;
                        case "studentdiary":
                            var item_student_diary_url = navigationView.Menu.FindItem(Resource.Id.nav_student_diary);
                            item_student_diary_url.SetVisible(true);
                            item_student_diary_url.SetTitle(entry.name);
                            m_student_diary_url = entry.webviewUrl;
                            break;
                        case "surveys":
                            var item_surveys_url = navigationView.Menu.FindItem(Resource.Id.nav_surveys);
                            item_surveys_url.SetVisible(true);
                            item_surveys_url.SetTitle(entry.name);
                            m_surveys_url = entry.webviewUrl;
                            break;
                        case "mymessages":
                            var item_my_messages_url = navigationView.Menu.FindItem(Resource.Id.nav_mymessages);
                            item_my_messages_url.SetVisible(true);
                            item_my_messages_url.SetTitle(entry.name);
                            m_my_messages_url = entry.webviewUrl;
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Replace removes whatever fragment is in the container and adds the new one with fade
        /// animations. No back-stack entry is added. Commit schedules the change to run later on
        /// the main thread, so it is not applied when this method returns.
        /// </summary>
        private void ShowFragment(global::Android.Support.V4.App.Fragment fragment)
        {
            var transaction = this.SupportFragmentManager.BeginTransaction();
            transaction.SetCustomAnimations(Resource.Animation.Enter_Fade, Resource.Animation.Exit_Fade);
            //Replace whatever is in the fragment_container view with this fragment
            transaction.Replace(mFragmentContainer.Id, fragment).Commit();
        }

        public override void OnBackPressed()
        {
            // Back on any page other than home.aspx starts a new MainActivity, which reloads the
            // start or home page, and finishes this one. On the home page the task moves to the
            // background instead of finishing, so the activity stays alive. mWebview is the
            // fragment shown last, and its Url is read directly.
            if (!mWebview.Webview.Url.ToLower().Contains("home.aspx"))
            {
                // The new instance runs OnCreate again, which rebuilds the menu and calls loadUrl,
                // normally showing the home URL because the start URL was already cleared.
                StartActivity(typeof(MainActivity));
                Finish();
                // Called after Finish so the switch between the old and new instance uses the fade
                // animations instead of the default transition.
                OverridePendingTransition(Resource.Animation.Enter_Fade, Resource.Animation.Exit_Fade);
            }
            else
            {
                // Passing true moves the whole task to the background even when this activity is
                // not the root of the task.
                this.MoveTaskToBack(true);
            }
        }

        /// <summary>
        /// No options-menu items are handled here; every call goes to the base class.
        /// </summary>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            return base.OnOptionsItemSelected(item);
        }



        /// <summary>
        /// Each page item creates a new cm_Webview for its stored URL, shows it, and closes the
        /// drawer. Returning true tells NavigationView to show the tapped item as selected. An id
        /// with no case still closes the drawer and returns true.
        /// </summary>
        public bool OnNavigationItemSelected(IMenuItem item)
        {
            switch (item.ItemId)
            {
                case Resource.Id.nav_logout:
                    // Removes the stored OAuth token from Xamarin.Essentials SecureStorage, so the
                    // next launch has no saved session.
                    SecureStorage.Remove("oauth_token");
                    StartActivity(typeof(LoginActivity));
                    // Finishing after starting the login screen keeps this activity off the back
                    // stack, so back from the login screen cannot return to it.
                    Finish();//Logged out
                    return true;
                case Resource.Id.nav_home:
                    // Writes the home URL to console output before it is loaded.
                    System.Console.Write(m_home_url);
                    // A new fragment is created on every tap, even for the page already shown, so
                    // the page reloads from its URL.
                    mWebview = new cm_Webview(m_home_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_news:
                    mWebview = new cm_Webview(m_news_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_announcements:
                    mWebview = new cm_Webview(m_announcements_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_calendar:
                    mWebview = new cm_Webview(m_calendar_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_assessment_schedule:
                    mWebview = new cm_Webview(m_assessment_schedule_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_assessments:
                    mWebview = new cm_Webview(m_assessments_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_assignments:
                    mWebview = new cm_Webview(m_assignments_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_lesson_plan:
                    mWebview = new cm_Webview(m_lesson_plan_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_conduct_attendance:
                    mWebview = new cm_Webview(m_conduct_attendance_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_timetable:
                    mWebview = new cm_Webview(m_timetable_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_online_resources:
                    mWebview = new cm_Webview(m_online_resources_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_financial_statement:
                    mWebview = new cm_Webview(m_financial_statement_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_settings:
                    mWebview = new cm_Webview(m_settings_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_report_card:
                    mWebview = new cm_Webview(m_report_card_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_student_diary:
                    mWebview = new cm_Webview(m_student_diary_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_surveys:
                    mWebview = new cm_Webview(m_surveys_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_mymessages:
                    mWebview = new cm_Webview(m_my_messages_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
                case Resource.Id.nav_contact_us:
                    mWebview = new cm_Webview(m_contact_us_url, drawer);
                    ShowFragment(mWebview);
                    drawer.CloseDrawer(gravity);
                    return true;
            }
            // Reached only for ids with no case above. The drawer still closes from the same edge.
            drawer.CloseDrawer(gravity);
            return true;
        }

    }
}
