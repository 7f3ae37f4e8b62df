/*
 * Shows a Xamarin.Forms page whose view model is created in the constructor and kept as its
 * BindingContext; the hardware back button is routed to GoBackToHomePage.
 */
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.ViewModels.HelpAbout;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.HelpAbout
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AboutPage : ContentPage
    {
        AboutPageViewModel ViewModel
        {
            // A BindingContext of any other type yields null.
            get => BindingContext as AboutPageViewModel;
            set => BindingContext = value;
        }

        public AboutPage()
        {
            InitializeComponent();

            this.SetUseSafeArea();

            ViewModel = new AboutPageViewModel();
        }

        protected override bool OnBackButtonPressed()
        {
            this.GoBackToHomePage();

            // Returning true marks the press handled, so default back navigation does not also
            // run.
            return true;
        }
    }
}
