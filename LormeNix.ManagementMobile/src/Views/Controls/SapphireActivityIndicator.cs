/*
 * Builds a spinner with a message label, both bound by path to the inherited binding context:
 * IsLoading shows the layout and runs the spinner, and Message fills the label. The bounds center
 * it inside an AbsoluteLayout, where -1 sizes it to its content.
 */
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    /// <summary>
    /// Shown while the page's view model IsLoading, with its Message under the spinner.
    /// </summary>
    public class SapphireActivityIndicator : StackLayout
    {
        public SapphireActivityIndicator()
        {
            AbsoluteLayout.SetLayoutBounds(this, new Rectangle(0.5, 0.5, -1, -1));
            AbsoluteLayout.SetLayoutFlags(this, AbsoluteLayoutFlags.PositionProportional);
            this.SetBinding(IsVisibleProperty, "IsLoading");

            var indicator = new ActivityIndicator();
            indicator.SetBinding(ActivityIndicator.IsRunningProperty, "IsLoading");
            var message = new Label { HorizontalTextAlignment = TextAlignment.Center };
            message.SetBinding(Label.TextProperty, "Message");

            Children.Add(indicator);
            Children.Add(message);
        }
    }
}
