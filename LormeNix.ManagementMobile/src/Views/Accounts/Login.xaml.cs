/*
 * A Xamarin.Forms login page that collects an account name, API URL, username and password through
 * its view model and authenticates them with a RouterClient. On success it stores the session in
 * App.Info, saves or updates the local user account record, refreshes the suite version, and asks
 * the login manager to show the main page. Both constructors set up the page the same way and then
 * call Init, which picks the first focused field and chains each field's Completed event to the
 * next, ending in a login. A failed result or a thrown exception shows an alert and clears the
 * password.
 */
using System;
using LormeNix.ManagementMobile.Extensions;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.Interfaces;
using LormeNix.ManagementMobile.Models;
using LormeNix.ManagementMobile.Router;
using LormeNix.ManagementMobile.ViewModels.Accounts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Accounts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Login
    {
        ILoginManager _loginManager;

        /// <summary>
        /// The view model lives in BindingContext, so the getter's cast fails if anything sets a
        /// context of another type.
        /// </summary>
        LoginViewModel ViewModel
        {
            get => (LoginViewModel)BindingContext;
            set => BindingContext = value;
        }

        public Login(ILoginManager loginManager)
        {
            _loginManager = loginManager;

            InitializeComponent();
            PageHelpers.SetUseSafeArea(this);

            ViewModel = new LoginViewModel();

            Init();
        }

        public Login(ILoginManager loginManager, LoginViewModel model)
        {
            _loginManager = loginManager;

            InitializeComponent();
            PageHelpers.SetUseSafeArea(this);

            ViewModel = model;

            Init();
        }

        void Init()
        {
            // With an API URL already saved, the user is sent straight to the password; otherwise
            // entry starts at the account name.
            if (!string.IsNullOrWhiteSpace(App.Info.ApiUrl))
            {
                password.Focus();
            }
            else
            {
                account_name.Focus();
            }

            account_name.Completed += (sender, e) =>
            {
                api_url.Focus();
            };

            api_url.Completed += (sender, e) =>
            {
                username.Focus();
            };

            username.Completed += (sender, e) =>
            {
                password.Focus();
            };

            // Completing the password runs the same login as the button, after moving focus to the
            // button.
            password.Completed += (sender, e) =>
            {
                btnLogin.Focus();
                LoginUser(this, new EventArgs());
            };
        }

        public async void LoginUser(object sender, EventArgs e)
        {
            // Captured once so the whole async flow updates the same view model instance.
            var vm = ViewModel;
            vm.IsLoading = true;

            vm.Message = AppResources.LoginAuthenticatinMsg;

            try
            {
                var client = new RouterClient(vm.ApiUrl);
                var login = await client.Authenticate(vm.Username, vm.Password, vm.AccountName);

                if (login.ResultCode == Shared.Responses.ResponseResultCode.Success)
                {
                    App.Info.UserName = vm.Username;
                    App.Info.User = login.User;
                    App.Info.AccountName = vm.AccountName;
                    App.Info.ApiUrl = vm.ApiUrl;
                    App.Info.CloudUser = false;

                    // Session info is saved before the account record, so it stays on file even if
                    // a later step throws into the catch.
                    App.Info.SaveToLocalFile();

                    // A server-supplied account is converted and saved with the entered URL;
                    // without one, only an existing local record for this account name is updated,
                    // and none is created.
                    if (login.Account != null)
                    {
                        var account = login.Account.FromAccountDto(login.User);
                        account.Url = vm.ApiUrl;

                        await App.Database.UserAccounts.Save(account);
                    }
                    else
                    {
                        var account = App.Database.UserAccounts.Get(vm.AccountName);

                        if (account != null)
                        {
                            account.Username = vm.Username;
                            account.Url = vm.ApiUrl;

                            await App.Database.UserAccounts.Save(account);
                        }
                    }

                    await SuiteVersionHelper.UpdateVersion();

                    _loginManager.ShowMainPage();
                }
                else
                {
                    await DisplayAlert(AppResources.TitleAlertErrorLogin, login.FormattedErrors(), AppResources.AcceptGenericTextAlertButton);
                    // The rejected password is cleared so a retry needs it typed again.
                    vm.Password = string.Empty;
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert(AppResources.TitleAlertErrorLogin, ex.Message, AppResources.AcceptGenericTextAlertButton);
                vm.Password = string.Empty;
            }
            finally
            {
                // Runs on success too, so the loading state and message reset even after
                // ShowMainPage.
                vm.IsLoading = false;
                vm.Message = string.Empty;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            FadingToAnimation();
        }

        async void FadingToAnimation()
        {
            // Only when animations are enabled does the page start transparent and fade in over
            // 1000 ms; otherwise its opacity is left as is.
            if (DependencyService.Get<ISystemSettings>().AnimationsEnabled)
            {
                Opacity = 0;
                await this.FadeTo(1, 1000);
            }
        }

        void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            // A new account needs its name entered, while an existing one only needs the password.
            if (ViewModel.IsNewAccount)
            {
                account_name.Focus();
            }
            else
            {
                password.Focus();
            }
        }
    }
}
