/*
 * Styles the login entry on top of the shared entry behavior. After the base renderer wires the
 * return key, this one clears the native background, asks the keyboard for no suggestions and
 * widens the left padding.
 */
using Android.Content;
using Android.Text;
using Xamarin.Forms.Platform.Android;
using LormeNixViews = LormeNix.ManagementMobile.Views.Controls;
[assembly: Xamarin.Forms.ExportRenderer(typeof(LormeNixViews.EntryLoginExt), typeof(LormeNix.ManagementMobile.Droid.Renderers.EntryLoginExtRendererAndroid))]

namespace LormeNix.ManagementMobile.Droid.Renderers
{
    public class EntryLoginExtRendererAndroid : EntryExtRendererAndroid
    {
        public EntryLoginExtRendererAndroid(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            LormeNixViews.EntryLoginExt entry = (LormeNixViews.EntryLoginExt)Element;
            if (Control != null && entry != null)
            {
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);   
                Control.SetRawInputType(InputTypes.TextFlagNoSuggestions);
                // Adds 30 raw pixels to the current left inset and keeps the other three sides as
                // they are.
                Control.SetPadding(Control.PaddingLeft+30,Control.PaddingTop, Control.PaddingRight, Control.PaddingBottom);
            }
        }
    }
}
