/*
 * Builds the home page: it applies safe-area handling, pins the logo layout to proportional
 * position and width, and shows the account name as the title. Button taps find the target page's
 * name in a label beside the button and ask the main navigation page to present it.
 */
using System;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LormeNix.ManagementMobile.Extensions;
using LormeNix.ManagementMobile.Views.Controls;

namespace LormeNix.ManagementMobile.Views.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class Home : ContentPage
    {
        public Home()
		{
			InitializeComponent();
            LormeNix.ManagementMobile.Helpers.PageHelpers.SetUseSafeArea(this);

            // For Android's benefit, let's make ensure the position and width are fully determined by this layout.
            AbsoluteLayout.SetLayoutFlags(logoLayout, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

            Title = App.Info.AccountName;
		}

        /// <summary>
        /// Works only when the button sits one level inside a layout whose second child is a Label
        /// naming the target page; any other arrangement does nothing.
        /// </summary>
        void Button_Clicked(object sender, EventArgs e)
        {
            Button button = sender as Button;
            if (button != null && button.Parent != null)
            {
                var layout = button.Parent.Parent as Layout<View>;
                if (layout != null)
                {
                    // Indexing Children[1] needs the grandparent layout to hold at least two
                    // children.
                    if (layout.Children[1] is Label)
                    {
                        String pageName = ( layout.Children[1] as Label ).Text;
                        ( Application.Current.MainPage as MainNav ).PresentPage(pageName);
                    }
                }

            }
        }
    }
}
