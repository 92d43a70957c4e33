// Stand-in for the Android support libraries (v4, v7 AppCompat, Design): fragments, the drawer,
// the navigation view with its header and menu, and the permission helpers.
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using Host;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;

    public class FragmentActivity : Activity
    {
        public FragmentManager SupportFragmentManager => new FragmentManager(this);
    }

    public class FragmentManager : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        internal FragmentManager(FragmentActivity activity) => this.activity = activity;
        public FragmentTransaction BeginTransaction() => new FragmentTransaction(activity);
    }

    public class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentActivity activity;
        int containerViewId;
        Fragment fragment;
        internal FragmentTransaction(FragmentActivity activity) => this.activity = activity;
        public FragmentTransaction SetCustomAnimations(int enter, int exit) => this;
        public FragmentTransaction Replace(int containerViewId, Fragment fragment)
        {
            this.containerViewId = containerViewId;
            this.fragment = fragment;
            return this;
        }
        // As on Android, the transaction runs later on the UI thread.
        public int Commit()
        {
            Device.Post(() =>
            {
                var container = (ViewGroup)activity.FindViewById(containerViewId);
                fragment.Activity = activity;
                fragment.OnCreate(null);
                container.RemoveAllViews();
                container.AddView(fragment.OnCreateView(activity.LayoutInflater, container, null));
            });
            return 0;
        }
    }

    public class Fragment : Java.Lang.Object
    {
        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnCreateContextMenu(IContextMenu menu, View v, IContextMenuContextMenuInfo menuInfo) { }
        public void RegisterForContextMenu(View view) => view.ContextMenuOwner = this;
        public void StartActivity(Intent intent) => Activity.StartActivity(intent);
        public void StartActivityForResult(Intent intent, int requestCode)
        {
            Device.Pending = (this, requestCode);
            Device.Record("intent for a result: " + intent);
        }
    }

    public static class ActivityCompat
    {
        // The person allows every permission asked for.
        public static void RequestPermissions(Activity activity, string[] permissions, int requestCode)
        {
            Device.Granted.UnionWith(permissions);
            Device.Record("permissions granted: " + string.Join(", ", permissions));
        }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : Android.Support.V4.App.FragmentActivity { }
}

namespace Android.Support.V4.Content
{
    public static class ContextCompat
    {
        public static Permission CheckSelfPermission(Context context, string permission) =>
            Device.Granted.Contains(permission) ? Permission.Granted : Permission.Denied;
    }
}

namespace Android.Support.V4.View
{
    public static class GravityCompat { public const int Start = 8388611, End = 8388613; }
}

namespace Android.Support.V4.Widget
{
    using Android.Support.V4.View;

    public class DrawerLayout : ViewGroup
    {
        int openGravity;
        public bool IsDrawerOpen(int drawerGravity) => openGravity == drawerGravity;
        public void OpenDrawer(int gravity) { openGravity = gravity; Device.Record("drawer opened"); }
        public void CloseDrawer(int gravity) { openGravity = 0; Device.Record("drawer closed"); }
        internal override string Describe() => openGravity == 0 ? "closed" : "open at the " + (openGravity == GravityCompat.End ? "end" : "start");
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public LayoutDirection LayoutDirection { get; set; }
            public int Gravity { get; set; }
        }
    }
}

namespace Android.Support.Design.Widget
{
    using Android.Support.V4.Widget;
    using View = Android.Views.View;

    public class NavigationView : FrameLayout
    {
        internal readonly MenuBuilder Items = new();
        internal IOnNavigationItemSelectedListener Listener;
        int checkedId;
        public IMenu Menu => Items;
        public ColorStateList ItemTextColor { get; set; }
        public View GetHeaderView(int index) => Children[index];
        public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener) => Listener = listener;
        public void SetCheckedItem(int id) => checkedId = id;
        internal override string Describe() =>
            $"{(LayoutParameters as DrawerLayout.LayoutParams)?.LayoutDirection}, items in {new Color(ItemTextColor?.DefaultColor ?? 0)}" +
            string.Concat(Items.Items.Where(i => i.Visible).Select(i => $"\n      item {Device.Name(i.ItemId)} \"{i.Title}\"{(i.ItemId == checkedId ? " (checked)" : "")}"));
        public interface IOnNavigationItemSelectedListener { bool OnNavigationItemSelected(IMenuItem menuItem); }
    }

    public class FloatingActionButton : ImageView { }
}
