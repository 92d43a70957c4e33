// Stand-in for Android.Views, Android.Widget and Android.Graphics: the view tree that Device.cs
// inflates from the layouts, menus, toasts, colours and drawables.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views;
using Host;

namespace Android.Views
{
    public enum GravityFlags { Start = 8388611, End = 8388613 }
    public enum LayoutDirection { Ltr, Rtl }
    public enum WindowManagerFlags { DrawsSystemBarBackgrounds = int.MinValue }

    public class Window : Java.Lang.Object
    {
        public void AddFlags(WindowManagerFlags flags) { }
        public void SetStatusBarColor(Color color) => Device.Record("status bar colour " + color);
    }

    public class View : Java.Lang.Object
    {
        internal Android.Support.V4.App.Fragment ContextMenuOwner;
        public int Id { get; set; }
        public Drawable Background { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public event EventHandler Click;
        internal void PerformClick() => Click?.Invoke(this, EventArgs.Empty);
        public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);
        public View FindViewById(int id) =>
            Id == id ? this : (this as ViewGroup)?.Children.Select(c => c.FindViewById(id)).FirstOrDefault(v => v != null);
        public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);
        internal virtual string Describe() => Background?.ToString();
    }

    public class ViewGroup : View
    {
        internal readonly List<View> Children = new();
        public void AddView(View child) => Children.Add(child);
        public void RemoveAllViews() => Children.Clear();
        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1, WrapContent = -2;
            public LayoutParams(int width, int height) { }
        }
    }

    public class LayoutInflater : Java.Lang.Object
    {
        public View Inflate(int resource, ViewGroup root, bool attachToRoot) => Device.Inflate(resource);
    }

    public interface IMenu { IMenuItem FindItem(int id); }
    public interface IContextMenu : IMenu { IMenuItem Add(int groupId, int itemId, int order, string title); }
    public interface IContextMenuContextMenuInfo { }
    public interface IMenuItemOnMenuItemClickListener { bool OnMenuItemClick(IMenuItem item); }
    public interface IMenuItem
    {
        int ItemId { get; }
        IMenuItem SetTitle(string title);
        IMenuItem SetVisible(bool visible);
        IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener);
    }

    internal sealed class MenuBuilder : IContextMenu
    {
        internal readonly List<MenuItem> Items = new();
        public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
        public IMenuItem Add(int groupId, int itemId, int order, string title)
        {
            var item = new MenuItem { ItemId = itemId, Title = title, Visible = true };
            Items.Add(item);
            return item;
        }
    }

    internal sealed class MenuItem : IMenuItem
    {
        internal string Title;
        internal bool Visible;
        internal IMenuItemOnMenuItemClickListener Listener;
        public int ItemId { get; init; }
        public IMenuItem SetTitle(string title) { Title = title; return this; }
        public IMenuItem SetVisible(bool visible) { Visible = visible; return this; }
        public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener listener) { Listener = listener; return this; }
    }
}

namespace Android.Views.InputMethods
{
    public class InputMethodManager : Java.Lang.Object { }
}

namespace Android.Widget
{
    public enum ToastLength { Short, Long }
    public class Toast : Java.Lang.Object
    {
        readonly string text;
        Toast(string text) => this.text = text;
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(text);
        public void Show() => Device.Record("toast: " + text);
    }

    public class TextView : View
    {
        Color? textColor;
        public string Text { get; set; } = "";
        public void SetTextColor(Color color) => textColor = color;
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) { }
        internal override string Describe() => $"\"{Text}\"" + (textColor == null ? "" : " text colour " + textColor);
    }
    public class EditText : TextView { }
    public class Button : TextView { }

    public class ImageView : View
    {
        internal string Image;
        internal override string Describe() => "image " + Image;
    }

    public class LinearLayout : ViewGroup { }
    public class FrameLayout : ViewGroup { }
    public enum LayoutRules { AlignParentLeft = 9, AlignParentRight = 11 }
    public class RelativeLayout : ViewGroup
    {
        public new class LayoutParams : ViewGroup.LayoutParams
        {
            public LayoutParams(int width, int height) : base(width, height) { }
            public void AddRule(LayoutRules verb) { }
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;
        public Color(int argb) => this.argb = argb;
        public static Color Transparent => new Color(0);
        public static Color ParseColor(string colorString) =>
            new Color((int)Convert.ToUInt32((colorString.Length == 7 ? "FF" : "") + colorString.Substring(1), 16));
        public static implicit operator int(Color color) => color.argb;
        public override string ToString() => (uint)argb >> 24 == 0xFF ? $"#{argb & 0xFFFFFF:X6}" : $"#{argb:X8}";
    }
}

namespace Android.Graphics.Drawables
{
    public enum GradientType { LinearGradient }
    public class Drawable : Java.Lang.Object { }
    public class ColorDrawable : Drawable
    {
        readonly Color color;
        public ColorDrawable(Color color) => this.color = color;
        public override string ToString() => "background " + color;
    }
    public class GradientDrawable : Drawable
    {
        readonly int[] colors;
        public GradientDrawable(Orientation orientation, int[] colors) => this.colors = colors;
        public void SetGradientType(GradientType gradient) { }
        public override string ToString() => "gradient " + string.Join(" ", colors.Select(c => new Color(c)));
        public sealed class Orientation : Java.Lang.Object
        {
            public static readonly Orientation TopBottom = new Orientation();
        }
    }
}
