/*
 * Renders the shared GroupByPicker control as the standard Android picker, then restyles the
 * native view with a white background and black centred text.
 */
using Android.Graphics;
using Android.Views;
using LormeNix.ManagementMobile.Droid;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(LormeNix.ManagementMobile.Views.Controls.GroupByPicker), typeof(LormeNix.ManagementMobile.Droid.GroupByPickerRenderer))]

namespace LormeNix.ManagementMobile.Droid
{
	public class GroupByPickerRenderer : PickerRenderer
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="LormeNix.ManagementMobile.Droid.GroupByPickerRenderer"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		public GroupByPickerRenderer(Android.Content.Context context) : base (context)
		{

		}

		/// <summary>
		/// Raised when [element changed].
		/// </summary>
		/// <param name="e">E.</param>
		protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
		{
			base.OnElementChanged(e);

			// Nothing can be styled when no native control exists, and the early return avoids a
			// null dereference.
			if (Control == null)
				return;

			// Both TextAlignment and Gravity are set so the text is centred, and the colours
			// replace the platform theme's.
			Control.SetBackgroundColor(Android.Graphics.Color.White);
			Control.TextAlignment = Android.Views.TextAlignment.Center;
			Control.SetTextColor(Android.Graphics.Color.Black);
			Control.Gravity = GravityFlags.Center;
		}
	}
}
