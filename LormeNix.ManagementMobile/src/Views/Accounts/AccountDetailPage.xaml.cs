/*
 * Edit screen for one account, bound to an AccountDetailViewModel, with storing and deleting
 * handed to the parent AccountsViewModel. Both the save and login buttons go through Save and
 * continue only when it returns true. Login also copies the account's name, Url and username into
 * App.Info and asks the main navigation page to present "Logout".
 */
using System;
using System.Threading.Tasks;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.ViewModels.Accounts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Accounts
{

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AccountDetailPage : ContentPage
    {
        /// <summary>
        /// Parent list view model that performs SaveAccount and DeleteAccount; set once by the
        /// constructor.
        /// </summary>
        AccountsViewModel _parentViewModel;

        AccountDetailViewModel ViewModel
        {
            get => (AccountDetailViewModel)BindingContext;
            set => BindingContext = value;
        }

        public AccountDetailPage(AccountDetailViewModel account, AccountsViewModel parentViewModel)
        {
            ViewModel = account;
            _parentViewModel = parentViewModel;
            if (ViewModel.IsNewAccount)
            {
                // A new account starts with an empty name, so Save's required-field check fails
                // until the user types one.
                ViewModel.Name = string.Empty;
            }
            InitializeComponent();
            this.SetUseSafeArea();

            if (ViewModel.IsNewAccount)
            {
                // A new account has nothing to delete, so the delete toolbar item is removed.
                ToolbarItems.Remove(deleteButton);
            }

            // Completing a field moves focus to the next one: account name, then server, then
            // username.
            accountName.Completed += (sender, e) =>
            {
                server.Focus();
            };
            server.Completed += (sender, e) =>
            {
                username.Focus();
            };
        }

        public async void SaveButton_Clicked(object sender, EventArgs e)
        {
            if (await Save())
            {
                await Navigation.PopAsync();
            }
        }

        /// <summary>
        /// Returns true only when both Url and Name are non-blank and SaveAccount does not throw.
        /// Otherwise it shows an alert and returns false, so the caller stays on the page. For
        /// example, a Url of "  " fails the whitespace check and shows the required-fields alert.
        /// </summary>
        private async Task<bool> Save()
        {
            var name = ViewModel.Name;
            if (
                !string.IsNullOrWhiteSpace(ViewModel.Url) &&
                !string.IsNullOrWhiteSpace(name))
            {
                try
                {
                    _parentViewModel.SaveAccount(ViewModel);
                    return true;
                }
                catch (Exception ex)
                {
                    await DisplayAlert(
                        AppResources.TitleAlertErrorUpdatingAccount,
                        "There was an error trying to updated your account information, please try again." + System.Environment.NewLine +
                        ex.Message, AppResources.AcceptGenericTextAlertButton);
                }
            }
            else
            {
                await DisplayAlert(
                    AppResources.TitleAlertErrorFieldsRequired,
                    AppResources.MsgAlertErrorFieldsRequired,
                    AppResources.AcceptGenericTextAlertButton);
            }
            return false;
        }

        private async void DeleteButton_Clicked(object sender, EventArgs e)
        {
            // The account is deleted and the page closed only if the user picks "Yes".
            if (await DisplayAlert(AppResources.TitleAlertDeleteConfirmation, AppResources.MsgAlertDeleteConfirmation, "Yes", "No"))
            {
                _parentViewModel.DeleteAccount(ViewModel);
                await Navigation.PopAsync();
            }
        }


        public async void LoginButton_Clicked(object sender, EventArgs e)
        {
            if (await Save())
            {

                //Set global info since this page is no longer use we can do this
                App.Info.AccountName = ViewModel.Name;
                App.Info.ApiUrl = ViewModel.Url;
                App.Info.UserName = ViewModel.Username;
                // Clears any user object still held in App.Info, so no earlier user stays attached
                // to the newly selected account.
                App.Info.User = null;
                (Application.Current.MainPage as Navigation.MainNav).PresentPage("Logout");
            }
        }
    }
}
