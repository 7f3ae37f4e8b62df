// Stand-in for Xamarin.Forms.Platform.Android's renderer bases, ElementChangedEventArgs and
// ColorExtensions, as far as the Android head's renderers derive from and call them. They compile
// only: nothing on the stand-in device creates renderers.
using AColor = Android.Graphics.Color;
using AContext = Android.Content.Context;
using AView = Android.Views.View;
using AViewGroup = Android.Views.ViewGroup;

namespace Xamarin.Forms.Platform.Android
{
    public class ElementChangedEventArgs<TElement> : System.EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement)
        {
            OldElement = oldElement;
            NewElement = newElement;
        }

        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public abstract class ViewRenderer<TView, TNativeView> : AViewGroup where TView : View where TNativeView : AView
    {
        protected ViewRenderer(AContext context) : base(context) { }

        /// <summary>
        /// Element and Control stay null in this stub, since nothing sets them, unlike
        /// Xamarin.Forms, where SetElement and SetNativeControl fill them.
        /// </summary>
        public TView Element { get; private set; }
        public TNativeView Control { get; private set; }

        /// <summary>
        /// This is empty here, while the Xamarin.Forms version also raises the renderer's
        /// ElementChanged event.
        /// </summary>
        protected virtual void OnElementChanged(ElementChangedEventArgs<TView> e) { }
    }

    public abstract class ViewRenderer : ViewRenderer<View, AView>
    {
        protected ViewRenderer(AContext context) : base(context) { }
    }

    public class ListViewRenderer : ViewRenderer<ListView, global::Android.Widget.ListView>
    {
        public ListViewRenderer(AContext context) : base(context) { }
    }

    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        public PickerRenderer(AContext context) : base(context) { }
    }

    public class EntryRenderer : ViewRenderer<Entry, global::Android.Widget.EditText>
    {
        public EntryRenderer(AContext context) : base(context) { }
    }

    public class WebViewRenderer : ViewRenderer<WebView, global::Android.Webkit.WebView>
    {
        public WebViewRenderer(AContext context) : base(context) { }
    }

    public class CellRenderer
    {
        protected virtual AView GetCellCore(Cell item, AView convertView, AViewGroup parent, AContext context) =>
            throw new System.NotSupportedException("The stand-in device has no native views.");
    }

    public class ViewCellRenderer : CellRenderer { }

    public static class ColorExtensions
    {
        public static AColor ToAndroid(this Color self) =>
            new AColor((int)((uint)(self.A * 255) << 24 | (uint)(self.R * 255) << 16 | (uint)(self.G * 255) << 8 | (uint)(self.B * 255)));
    }
}
