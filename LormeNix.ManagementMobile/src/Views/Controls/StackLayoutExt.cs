/*
 * A StackLayout that adds two bindable colours, StartColor and EndColor. Both default to
 * Transparent and use two-way binding.
 */
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class StackLayoutExt : StackLayout
    {
        /// <summary>
        /// The property is only stored here. Nothing in this class reads it to draw anything.
        /// </summary>
        public static readonly BindableProperty StartColorProperty =
            BindableProperty.Create("StartColor", typeof(Color), typeof(StackLayoutExt), Xamarin.Forms.Color.Transparent, BindingMode.TwoWay);

        public Color StartColor
        {
            get { return (Color)GetValue(StartColorProperty); }
            set { SetValue(StartColorProperty, value); }
        }

        public static readonly BindableProperty EndColorProperty =
            BindableProperty.Create("EndColor", typeof(Color), typeof(StackLayoutExt), Xamarin.Forms.Color.Transparent, BindingMode.TwoWay);

        public Color EndColor
        {
            get { return (Color)GetValue(EndColorProperty); }
            set { SetValue(EndColorProperty, value); }
        }
    }
}
