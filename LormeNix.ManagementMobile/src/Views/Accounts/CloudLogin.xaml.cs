/*
 * Runs a cloud sign-in: the page sends the entered account name and API URL to the server, opens a
 * SignalR hub connection and shows a web view of the server's external login page, tagged with
 * that connection's id. The server then pushes the authentication result over the hub. The handler
 * completes the login through RouterClient, fills and saves App.Info, stores the account in
 * App.Database and asks the login manager to show the main page. The hub handler must be
 * registered and the connection started before the URL is built, because the URL needs the
 * connection id.
 */
using System;
using System.Net;
using LormeNix.ManagementMobile.Extensions;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.Interfaces;
using LormeNix.ManagementMobile.Models;
using LormeNix.ManagementMobile.Shared.Responses;
using Microsoft.AspNet.SignalR.Client;
using LormeNix.ManagementMobile.Router;
using LormeNix.ManagementMobile.ViewModels.Accounts;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Accounts
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CloudLogin : ContentPage
    {
        private ILoginManager _loginManager;

        private CloudLoginViewModel ViewModel
        {
            get => (CloudLoginViewModel)BindingContext;
            
            set => BindingContext = value;
        }

        /// <summary>
        /// InitializeComponent must run before Init, because Init uses the named controls the XAML
        /// creates.
        /// </summary>
        public CloudLogin(ILoginManager loginManager)
        {
            this._loginManager = loginManager;
            InitializeComponent();
            this.SetUseSafeArea();
            this.ViewModel = new CloudLoginViewModel();
            this.Init();
        }

        public CloudLogin(ILoginManager loginManager, CloudLoginViewModel model)
        {
            this._loginManager = loginManager;
            InitializeComponent();
            this.SetUseSafeArea();
            this.ViewModel = model;
            this.Init();
        }

        /// <summary>
        /// Pressing Completed moves focus from account name to API URL. Completing the API URL
        /// starts the login directly, so no button tap is needed.
        /// </summary>
        private void Init()
        {
            this.account_name.Focus();

            this.account_name.Completed += (sender, e) => 
            {
                this.api_url.Focus();
            };

            this.api_url.Completed += (sender, e) =>
            {
                this.btnLogin.Focus();
                this.LoginUser(this, new EventArgs());
            };
        }
        
        public void LoginUser(object sender, EventArgs e)
        {
            var viewModel = ViewModel;

            // These values are written to App.Info before connecting, so they stay set even if the
            // connection fails.
            App.Info.AccountName = viewModel.AccountName;
            App.Info.ApiUrl = viewModel.ApiUrl;

            try
            {
                var connection = new HubConnection(viewModel.ApiUrl);
                var hubProxy = connection.CreateHubProxy("ExternalLoginHub");

                // The callback may run off the UI thread, so all alerts and page changes inside it
                // go through BeginInvokeOnMainThread.
                hubProxy.On<CloudLoginResponse>("UserExternallyAuthenticated", async (cloudLoginResponse) =>
                {
                    var routerClient = new RouterClient(viewModel.ApiUrl);
                    var response = await routerClient.ExternalLoginUser(cloudLoginResponse.CloudUserName,
                        viewModel.AccountName, cloudLoginResponse.AuthToken);
                    // The one message this connection waits for has come.
                    connection.Stop();
                    // On failure the connection is already stopped and nothing is saved. The web
                    // view stays on screen, and the alert is the only feedback.
                    if (response.ResultCode != ResponseResultCode.Success)
                    {
                        Device.BeginInvokeOnMainThread(() => DisplayAlert(AppResources.TitleAlertErrorLogin, response.FormattedErrors(), AppResources.AcceptGenericTextAlertButton));
                        return;
                    }

                    App.Info.User = response.User;
                    // The access token comes from the hub message, not from the RouterClient
                    // response.
                    App.Info.User.AccessToken = cloudLoginResponse.AuthToken;
                    App.Info.UserName = cloudLoginResponse.CloudUserName;
                    App.Info.CloudUser = true;

                    App.Info.SaveToLocalFile();

                    await SuiteVersionHelper.UpdateVersion();
                    
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // If the server returns an account, it is saved with the URL used.
                        // Otherwise an existing local account gets the new URL. If there is no
                        // local account, nothing is saved.
                        if (response.Account != null)
                        {
                            // Save the Account for Offline work
                            var account = response.Account.FromAccountDto(response.User);
                            account.Url = viewModel.ApiUrl;
                            await App.Database.UserAccounts.Save(account);
                        }
                        else
                        {   
                            var account = App.Database.UserAccounts.Get(viewModel.AccountName);
                           
                            if (account != null)
                            {
                                account.Url = viewModel.ApiUrl;
                                await App.Database.UserAccounts.Save(account);
                            }
                        }

                        _loginManager.ShowMainPage();
                    });
                });

                // Start blocks until the connection is up, because ConnectionId is needed for the
                // URL. A failure surfaces here and is reported by the catch below.
                connection.Start().Wait();

                var url = $"{viewModel.ApiUrl}/api/ExternalLogin/mobile?accountName={WebUtility.UrlEncode(viewModel.AccountName)}&connectionId={connection.ConnectionId}";

                
                WebView wv = new WebView
                {
                    Source = new UrlWebViewSource { Url = url },
                    VerticalOptions = LayoutOptions.FillAndExpand,
                };
                
                // Cookies are cleared before the page loads, so the login page opens without
                // stored cookies.
                DependencyService.Get<IWebViewManager>().ClearCookies();
                this.Content = new StackLayout
                {
                    Children =
                    {
                        wv
                    }
                };

                // The finally block still runs, so loading ends as soon as the web view is shown,
                // not when the login finishes.
                return;
            }
            catch(Exception excp)
            {
                DisplayAlert(AppResources.TitleAlertErrorLogin, excp.Message, AppResources.AcceptGenericTextAlertButton);
            }
            finally
            {
                // Stop Loading...
                viewModel.IsLoading = false;
                viewModel.Message = string.Empty;
            }
        }

        /// <summary>
        /// This path marks the user as not a cloud user and saves that before the main page is
        /// shown.
        /// </summary>
        public void StandardLoginRedirect(object sender, EventArgs e)
        {
            App.Info.CloudUser = false;
            App.Info.SaveToLocalFile();
            _loginManager.ShowMainPage();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            FadingToAnimation();
        }

        /// <summary>
        /// async void, so the fade runs without being awaited. The page starts fully transparent
        /// and reaches full opacity over 1000 ms.
        /// </summary>
        private async void FadingToAnimation()
        {
            if (DependencyService.Get<ISystemSettings>().AnimationsEnabled)
            {
                this.Opacity = 0;
                await this.FadeTo(1, 1000);
            }
        }
        
        /// <summary>
        /// A new account needs a name first. Otherwise focus jumps straight to the login button.
        /// </summary>
        private void Picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (ViewModel.IsNewAccount)
            {
                this.account_name.Focus();
            }
            else
            {
                this.btnLogin.Focus();   
            }
        }
    }
}
