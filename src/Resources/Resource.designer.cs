// Xamarin's R for obreto.Droid, made from aapt's R.java over src/Resources (anim names keep their file names' case, as Xamarin keeps them).
namespace obreto.Droid
{
    public partial class Resource
    {
        public partial class Animation
        {
            public const int enter = 2130968576; // 0x7f040000
            public const int Enter_Fade = 2130968577; // 0x7f040001
            public const int exit = 2130968578; // 0x7f040002
            public const int Exit_Fade = 2130968579; // 0x7f040003
        }
        public partial class Drawable
        {
            public const int loading = 2130837504; // 0x7f020000
            public const int notfound = 2130837505; // 0x7f020001
            public const int user = 2130837506; // 0x7f020002
        }
        public partial class Id
        {
            public const int btn_login = 2131165189; // 0x7f070005
            public const int btn_open_drawer = 2131165193; // 0x7f070009
            public const int btn_skip = 2131165190; // 0x7f070006
            public const int drawer_layout = 2131165194; // 0x7f07000a
            public const int fragment_container = 2131165195; // 0x7f07000b
            public const int imageView = 2131165197; // 0x7f07000d
            public const int img_school_logo = 2131165185; // 0x7f070001
            public const int lbl_school_name = 2131165186; // 0x7f070002
            public const int login_base_layout = 2131165184; // 0x7f070000
            public const int nav_announcements = 2131165202; // 0x7f070012
            public const int nav_assessment_schedule = 2131165204; // 0x7f070014
            public const int nav_assessments = 2131165205; // 0x7f070015
            public const int nav_assignments = 2131165206; // 0x7f070016
            public const int nav_calendar = 2131165203; // 0x7f070013
            public const int nav_conduct_attendance = 2131165208; // 0x7f070018
            public const int nav_contact_us = 2131165217; // 0x7f070021
            public const int nav_financial_statement = 2131165211; // 0x7f07001b
            public const int nav_home = 2131165200; // 0x7f070010
            public const int nav_lesson_plan = 2131165207; // 0x7f070017
            public const int nav_logout = 2131165218; // 0x7f070022
            public const int nav_mymessages = 2131165216; // 0x7f070020
            public const int nav_news = 2131165201; // 0x7f070011
            public const int nav_online_resources = 2131165210; // 0x7f07001a
            public const int nav_report_card = 2131165213; // 0x7f07001d
            public const int nav_settings = 2131165212; // 0x7f07001c
            public const int nav_student_diary = 2131165214; // 0x7f07001e
            public const int nav_surveys = 2131165215; // 0x7f07001f
            public const int nav_timetable = 2131165209; // 0x7f070019
            public const int nav_view = 2131165196; // 0x7f07000c
            public const int subtitle = 2131165199; // 0x7f07000f
            public const int titleimg = 2131165198; // 0x7f07000e
            public const int txt_login_password = 2131165188; // 0x7f070004
            public const int txt_login_username = 2131165187; // 0x7f070003
            public const int webview = 2131165192; // 0x7f070008
            public const int webview_base_layout = 2131165191; // 0x7f070007
        }
        public partial class Layout
        {
            public const int activity_login = 2130903040; // 0x7f030000
            public const int activity_nav = 2130903041; // 0x7f030001
            public const int fragment_cm_webview = 2130903042; // 0x7f030002
            public const int menu_layout = 2130903043; // 0x7f030003
            public const int nav_header = 2130903044; // 0x7f030004
        }
        public partial class Menu
        {
            public const int drawer_menu = 2131099648; // 0x7f060000
        }
        public partial class Style
        {
            public const int AppTheme = 2131034112; // 0x7f050000
            public const int ProgressDialog = 2131034115; // 0x7f050003
            public const int SplashTheme = 2131034113; // 0x7f050001
            public const int ThemeLogin = 2131034114; // 0x7f050002
        }
    }
}
