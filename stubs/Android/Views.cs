// Stand-in for Mono.Android's view system (Android.Views, Android.Widget, Android.Graphics,
// Android.Text, Android.Webkit.WebView), only as far as the Android head's renderers and drag
// listeners name it. The stand-in device creates no native views, so these compile and hold
// state, and anything that would draw, drag or scroll says so.
using System;
using Android.Content;
using Android.Graphics;

namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        internal static NotSupportedException NoViews() =>
            new NotSupportedException("The stand-in device has no native views.");

        public View(Context context) { Context = context; }

        public Context Context { get; }
        public int Id { get; set; }
        public IViewParent Parent { get; internal set; }
        public int Height { get; internal set; }
        public int PaddingLeft { get; private set; }
        public int PaddingTop { get; private set; }
        public int PaddingRight { get; private set; }
        public int PaddingBottom { get; private set; }
        public TextAlignment TextAlignment { get; set; }
        /// <summary>
        /// Holds the color itself here. In Android, Background is a Drawable, which
        /// SetBackgroundColor replaces with a ColorDrawable.
        /// </summary>
        public Color Background { get; private set; }

        public void SetPadding(int left, int top, int right, int bottom)
        {
            (PaddingLeft, PaddingTop, PaddingRight, PaddingBottom) = (left, top, right, bottom);
        }

        public virtual void SetBackgroundColor(Color color) { Background = color; }

        public void SetOnDragListener(IOnDragListener listener) => throw NoViews();
        public bool StartDragAndDrop(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) => throw NoViews();
        public bool StartDrag(ClipData data, DragShadowBuilder shadowBuilder, Java.Lang.Object myLocalState, int flags) => throw NoViews();

        public interface IOnDragListener
        {
            bool OnDrag(View v, DragEvent e);
        }

        public class DragShadowBuilder : Java.Lang.Object
        {
            public DragShadowBuilder(View view) { View = view; }
            public View View { get; }
        }
    }

    public interface IViewParent
    {
        IViewParent Parent { get; }
        void RequestDisallowInterceptTouchEvent(bool disallowIntercept);
    }

    public class ViewGroup : View, IViewParent
    {
        public ViewGroup(Context context) : base(context) { }

        public void RequestDisallowInterceptTouchEvent(bool disallowIntercept) => throw NoViews();
        public virtual bool OnInterceptTouchEvent(MotionEvent ev) => throw NoViews();
        protected virtual void DispatchDraw(Canvas canvas) => throw NoViews();
    }

    public enum DragAction { Started = 1, Location = 2, Drop = 3, Ended = 4, Entered = 5, Exited = 6 }

    public class DragEvent : Java.Lang.Object
    {
        internal DragEvent() { }
        public DragAction Action { get; internal set; }
        public Java.Lang.Object LocalState { get; internal set; }
    }

    public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

    public class MotionEvent : Java.Lang.Object
    {
        internal MotionEvent() { }
        public MotionEventActions Action { get; internal set; }
        public float RawX { get; internal set; }
        public float RawY { get; internal set; }
    }

    [Flags]
    public enum GravityFlags { Center = 0x11 }

    public enum TextAlignment { Inherit = 0, Gravity = 1, TextStart = 2, TextEnd = 3, Center = 4 }

    public enum SurfaceOrientation { Rotation0 = 0, Rotation90 = 1, Rotation180 = 2, Rotation270 = 3 }

    public interface IWindowManager
    {
        Display DefaultDisplay { get; }
    }

    public class Display : Java.Lang.Object
    {
        internal Display() { }
        /// <summary>The stand-in phone is held upright.</summary>
        public SurfaceOrientation Rotation => SurfaceOrientation.Rotation0;
    }

    internal sealed class WindowManager : Java.Lang.Object, IWindowManager
    {
        public Display DefaultDisplay { get; } = new Display();
    }
}

namespace Android.Views.InputMethods
{
    public enum ImeAction { Go = 2, Search = 3, Send = 4, Next = 5, Done = 6 }
}

namespace Android.Text
{
    [Flags]
    public enum InputTypes { TextFlagNoSuggestions = 0x80000 }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }

        public static Color Transparent => new Color(0);
        public static Color White => new Color(unchecked((int)0xFFFFFFFF));
        public static Color Black => new Color(unchecked((int)0xFF000000));

        public int ToArgb() => argb;
    }

    public class Shader : Java.Lang.Object
    {
        public enum TileMode { Clamp, Repeat, Mirror }
    }

    public class LinearGradient : Shader
    {
        /// <summary>
        /// Ignores every argument, so this shader holds no gradient. Android builds its gradient
        /// from them.
        /// </summary>
        public LinearGradient(float x0, float y0, float x1, float y1, Color color0, Color color1, TileMode tile) { }
    }

    public class Paint : Java.Lang.Object
    {
        public bool Dither { get; set; }
        public Shader Shader { get; private set; }
        public Shader SetShader(Shader shader) => Shader = shader;
    }

    public class Canvas : Java.Lang.Object
    {
        internal Canvas() { }
        public void DrawPaint(Paint paint) => throw Android.Views.View.NoViews();
    }
}

namespace Android.Widget
{
    using Android.Views;

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }

        public interface IOnItemLongClickListener
        {
            bool OnItemLongClick(AdapterView parent, View view, int position, long id);
        }
    }

    public interface IListAdapter { }

    public interface IWrapperListAdapter : IListAdapter
    {
        IListAdapter WrappedAdapter { get; }
    }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter
    {
        public void NotifyDataSetChanged() => throw View.NoViews();
    }

    public class HeaderViewListAdapter : Java.Lang.Object, IWrapperListAdapter
    {
        public HeaderViewListAdapter(IListAdapter adapter) { WrappedAdapter = adapter; }
        public IListAdapter WrappedAdapter { get; }
    }

    public class ListView : AdapterView
    {
        public ListView(Context context) : base(context) { }

        public IListAdapter Adapter { get; set; }
        public IOnItemLongClickListener OnItemLongClickListener { get; set; }
        public Color CacheColorHint { get; set; }
        /// <summary>
        /// Holds the resource id as given. In Android, Selector is the Drawable loaded from that
        /// id.
        /// </summary>
        public int Selector { get; private set; }
        public int FirstVisiblePosition => throw NoViews();
        public int LastVisiblePosition => throw NoViews();

        public void SetSelector(int resId) { Selector = resId; }
        public int GetPositionForView(View view) => throw NoViews();
        public void SmoothScrollByOffset(int offset) => throw NoViews();
    }

    public class TextView : View
    {
        public TextView(Context context) : base(context) { }

#pragma warning disable CS0067 // raised by a soft keyboard, which the stand-in device has not
        public event EventHandler<EditorActionEventArgs> EditorAction;
#pragma warning restore CS0067
        public Android.Views.InputMethods.ImeAction ImeOptions { get; set; }
        public string ImeActionLabel { get; private set; }
        public GravityFlags Gravity { get; set; }
        public Color TextColor { get; private set; }
        public Android.Text.InputTypes RawInputType { get; private set; }

        public void SetImeActionLabel(string label, Android.Views.InputMethods.ImeAction actionId)
        {
            ImeActionLabel = label;
            // Android keeps this action id apart and leaves ImeOptions unchanged. This stub
            // overwrites ImeOptions with it.
            ImeOptions = actionId;
        }

        public void SetTextColor(Color color) { TextColor = color; }
        public void SetRawInputType(Android.Text.InputTypes type) { RawInputType = type; }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(Android.Views.InputMethods.ImeAction actionId) { ActionId = actionId; }
            public Android.Views.InputMethods.ImeAction ActionId { get; }
        }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
    }
}

namespace Android.Webkit
{
    public class WebView : Android.Views.ViewGroup
    {
        public WebView(Context context) : base(context) { }

        public WebSettings Settings { get; } = new WebSettings();
        public void LoadUrl(string url) => throw NoViews();
    }

    public class WebSettings : Java.Lang.Object
    {
        internal WebSettings() { }
        public bool AllowUniversalAccessFromFileURLs { get; set; }
    }
}
