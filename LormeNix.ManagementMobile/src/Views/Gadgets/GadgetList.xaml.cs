/*
 * Shows a gadget list backed by a GadgetListViewModel, which becomes the binding context before
 * the XAML loads. While the page is visible it listens for the view model's "NoFavoritesAlert"
 * message and shows an alert. Tapping a gadget opens its detail page, and the hardware back button
 * goes to the home page instead.
 */
using System;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.ViewModels.Gadgets;
using Xamarin.Forms;
using Xamarin.Forms.PlatformConfiguration.iOSSpecific;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Gadgets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GadgetList : ContentPage
    {

        private GadgetListViewModel ViewModel
        {
            get => (GadgetListViewModel) BindingContext;
            set => BindingContext = value;
        }

        public GadgetList()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this view model
            // as they load.
            ViewModel = new GadgetListViewModel();

            InitializeComponent();

            PageHelpers.SetUseSafeArea(this);

            gadgetList.ItemSelected += OnItemSelected;
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
            // Pairs with the subscription in OnAppearing, so re-appearing never stacks duplicate
            // handlers.
            MessagingCenter.Unsubscribe<GadgetListViewModel>(this, "NoFavoritesAlert");
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            MessagingCenter.Subscribe<GadgetListViewModel>(this, "NoFavoritesAlert", async sender =>
            {
                await DisplayAlert(AppResources.TitleAlertNoFavoritesSelected, AppResources.MsgAlertNoFavoritesSelected, AppResources.AcceptGenericTextAlertButton);
            });
        }

        async void OnItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            var gadget = e.SelectedItem as GadgetViewModel;
            // Clearing the selection lets the same row be tapped again; the resulting null event
            // returns at the first check.
            gadgetList.SelectedItem = null;

            if (gadget == null)
                return;

            var gadgetDetailPage = new GadgetDetail(gadget.Dto);

            if (Common.MyDevice.IsIos)
            {
                Xamarin.Forms.NavigationPage.SetBackButtonTitle(gadgetDetailPage, "Back");
            }

            await Navigation.PushAsync(gadgetDetailPage);
        }

        protected override bool OnBackButtonPressed()
        {
            PageHelpers.GoBackToHomePage(this);

            // True marks the press handled, so the default page pop doesn't also run.
            return true;
        }

    }
}
