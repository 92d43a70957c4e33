// Stand-in for Mono.Android's binding base (Java.Lang, Java.Interop, Android.Runtime), Android.OS,
// Android.Net and the framework's constants (Android.Resource, Android.Manifest).
namespace Java.Lang
{
    public class Object
    {
        public Object() { }
        public Object(System.IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        public static implicit operator Object(Object[] value) => value == null ? null : new Android.Runtime.JavaArray<Object>(value);
    }
    public sealed class String : Object { }
}

namespace Java.Interop
{
    [System.AttributeUsage(System.AttributeTargets.Method)]
    public sealed class ExportAttribute : System.Attribute { }
}

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer }
    public sealed class PreserveAttribute : System.Attribute { public bool AllMembers; }
    public class JavaArray<T> : Java.Lang.Object
    {
        readonly T[] items;
        public JavaArray(T[] items) => this.items = items;
        public override string ToString() => string.Join(", ", items);
    }
}

namespace Android.OS
{
    public class Bundle : Java.Lang.Object { }
    public enum BuildVersionCodes { O = 26, Q = 29 }
    public static class Build
    {
        /// <summary>
        /// Always reports Q (29), whereas on a device it is the running Android version.
        /// </summary>
        public static class VERSION { public static BuildVersionCodes SdkInt => BuildVersionCodes.Q; }
    }
}

namespace Android.Net
{
    public class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) => this.text = text;
        public static Uri Parse(string uriString) => new Uri(uriString);
        public override string ToString() => text;
    }
}

namespace Android
{
    public static class Resource
    {
        public static class Attribute { public const int StateEnabled = 16842910, StateChecked = 16842912; }
    }
    public static class Manifest
    {
        public static class Permission
        {
            public const string Camera = "android.permission.CAMERA";
            public const string ReadExternalStorage = "android.permission.READ_EXTERNAL_STORAGE";
            public const string WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }
}
