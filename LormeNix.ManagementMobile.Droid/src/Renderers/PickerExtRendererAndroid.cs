/*
 * Gives the shared picker the same look as the login entry: a transparent native background, no
 * keyboard suggestions and 30 extra pixels of left padding.
 */
using Android.Content;
using Android.Graphics;
using Android.Text;
using Xamarin.Forms.Platform.Android;
using LormeNixViews = LormeNix.ManagementMobile.Views.Controls;
[assembly: Xamarin.Forms.ExportRenderer(typeof(LormeNixViews.PickerExt), typeof(LormeNix.ManagementMobile.Droid.Renderers.PickerExtRendererAndroid))]

namespace LormeNix.ManagementMobile.Droid.Renderers
{
    public class PickerExtRendererAndroid : PickerRenderer
    {
        public PickerExtRendererAndroid(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Picker> e)
        {
            base.OnElementChanged(e);

            // Element must be a PickerExt. A null Element is skipped by the check below, and
            // another type makes the cast throw.
            LormeNixViews.PickerExt picker = (LormeNixViews.PickerExt)Element;
            if (Control != null && picker != null)
            {
                Control.SetBackgroundColor(Android.Graphics.Color.Transparent);
                Control.SetRawInputType(InputTypes.TextFlagNoSuggestions);
                Control.SetPadding(Control.PaddingLeft + 30, Control.PaddingTop, Control.PaddingRight, Control.PaddingBottom);
            }
        }
    }
}
