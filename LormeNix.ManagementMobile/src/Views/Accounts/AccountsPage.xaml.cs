/*
 * Lists accounts through an AccountsViewModel held as BindingContext and reloads them each time
 * the page appears. It pushes an AccountDetailPage for a tapped account or for a new blank one,
 * handing it the same list view model, and the back button goes to the home page.
 */
using System;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.ViewModels.Accounts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Accounts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountsPage : ContentPage
    {
        private AccountsViewModel ViewModel
        {
            get => (AccountsViewModel)BindingContext;
            set => BindingContext = value;
        }

        public AccountsPage()
        {
            // Set before InitializeComponent so the XAML bindings resolve against this view model.
            ViewModel = new AccountsViewModel();
            InitializeComponent();
            PageHelpers.SetUseSafeArea(this);
            ListViewAccounts.ItemSelected += ListView_ItemSelected;
        }

        async void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
            {
                return;
            }

            if (e.SelectedItem is AccountDetailViewModel item)
            {
                // Clearing the selection lets the same row be tapped again; the null SelectedItem
                // event this raises returns early above.
                ListViewAccounts.SelectedItem = null;
                await Navigation.PushAsync(new AccountDetailPage(item, ViewModel));
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ViewModel.LoadAccounts();
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new AccountDetailPage(new AccountDetailViewModel(),ViewModel));
        }

        protected override bool OnBackButtonPressed()
        {
            PageHelpers.GoBackToHomePage(this);
            // True stops the default pop, because the helper has already navigated.
            return true;
        }
    }
}
