using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using Android.App;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.Views.Accounts;
using LormeNix.ManagementMobile.Views.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xunit;

namespace LormeNix.ManagementMobile.Tests
{
    /// <summary>Sign-in, cloud sign-in, logout and session expiry, played on the device.</summary>
    [Collection("Phone")]
    public class SessionTests
    {
        readonly PhoneFixture _phone;
        public SessionTests(PhoneFixture phone) => _phone = phone;

        [Fact]
        public void Login_saves_the_session_and_account_and_shows_home()
        {
            Phone.SignIn(_phone.Server.BaseUrl);

            Assert.Equal(new[] { "Home", "Gadgets", "Accounts", "Help", "About", "Logout" }, Phone.MenuTitles());
            // The session file is JSON holding the account name and the live access token, and
            // that same token must be one the server store issued.
            var session = File.ReadAllText(Phone.SessionFile);
            Assert.Contains("\"AccountName\":\"Keystone\"", session);
            Assert.Contains(_phone.Server.Store.Tokens, t => t.Token == App.Info.User.AccessToken && session.Contains(t.Token));
            Assert.Equal(_phone.Server.BaseUrl, App.Database.UserAccounts.Get(Phone.Account).Url);
            Assert.True(SuiteVersionHelper.IsVersionValid);
        }

        [Fact]
        public void Login_errors_show_the_alert_and_clear_only_the_password()
        {
            var alerts = new List<AlertArguments>();
            Phone.Launch();
            // The handler records each alert and answers it with false, so the test can read
            // titles and messages afterwards.
            StandInDevice.AlertHandler = a => { alerts.Add(a); return false; };
            var login = Phone.WaitFor(() => Phone.Shown as Login);

            Phone.FillLogin(login, Phone.Account, _phone.Server.BaseUrl, Phone.User, "wrong");
            // Completing the password entry submits the form just as the login button does further
            // down.
            Phone.Ui(() => login.FindByName<Views.Controls.EntryExt>("password").InvokeCompleted());
            Phone.WaitUntil(() => alerts.Count == 1);
            Assert.Equal(AppResources.TitleAlertErrorLogin, alerts[0].Title);
            Assert.Contains("user name or password", alerts[0].Message);
            // Only the password is cleared after the failed login; the user name the user typed
            // stays.
            Phone.WaitUntil(() => login.FindByName<Entry>("password").Text == "");
            Assert.Equal(Phone.User, Phone.Ui(() => login.FindByName<Entry>("username").Text));

            // Nothing is expected to listen on loopback port 9, so the error is a refused
            // connection and Login stays shown.
            Phone.FillLogin(login, Phone.Account, "http://127.0.0.1:9", Phone.User, Phone.Password);
            Phone.Tap(login.FindByName<Button>("btnLogin"));
            Phone.WaitUntil(() => alerts.Count == 2);
            Assert.Contains("Connection refused", alerts[1].Message);
            Assert.IsType<Login>(Phone.Shown);
        }

        /// <summary>Starts the cloud sign-in on the app and signs in as userName on its web page.</summary>
        void CloudSignIn(string userName)
        {
            Phone.Menu("Cloud Login");
            var page = Phone.WaitFor(() => Phone.Shown as CloudLogin);
            // A cookie is set before the web page opens, so the assert after the tap can show that
            // the cloud page starts with no cookies.
            Android.Webkit.CookieManager.Instance.SetCookie(_phone.Server.BaseUrl, "old=session");
            Phone.Ui(() =>
            {
                var picker = Phone.Find<Picker>(page);
                // The last picker entry is the new-account choice, which lets the account name and
                // URL be typed in below.
                picker.SelectedItem = picker.ItemsSource.Cast<object>().Last();
                page.FindByName<Entry>("account_name").Text = Phone.Account;
                page.FindByName<Entry>("api_url").Text = _phone.Server.BaseUrl;
            });
            Phone.Tap(page.FindByName<Button>("btnLogin"));

            var web = Phone.WaitFor(() => Phone.Find<WebView>(page));
            Assert.False(Android.Webkit.CookieManager.Instance.HasCookies());
            var url = ((UrlWebViewSource)web.Source).Url;
            // The connectionId from the page URL ties the form post below to this app's pending
            // sign-in.
            var connectionId = System.Web.HttpUtility.ParseQueryString(new System.Uri(url).Query)["connectionId"];
            Assert.StartsWith(_phone.Server.BaseUrl + "/api/ExternalLogin/mobile?accountName=Keystone&connectionId=", url);
            // The post runs synchronously through .Result, and EnsureSuccessStatusCode throws if
            // the server rejects the credentials.
            using (var browser = new HttpClient())
                browser.PostAsync(_phone.Server.BaseUrl + "/api/ExternalLogin/mobile", new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    ["accountName"] = Phone.Account, ["connectionId"] = connectionId,
                    ["userName"] = userName, ["password"] = "Cloud-Pass7",
                })).Result.EnsureSuccessStatusCode();
        }

        [Fact]
        public void Cloud_login_signs_in_through_the_web_page_and_shows_home()
        {
            Phone.Launch();
            var store = _phone.Server.Store;
            // The cloud user is added to the fixture account so the second sign-in can succeed;
            // this test does not remove it again.
            store.FindAccount(Phone.Account).Users.Add(new Server.User { UserName = "maria+site@cloud.example", Password = "Cloud-Pass7", UserId = "2078", Cloud = true });
            // A token that the server no longer takes: the login error is shown and nobody is signed in.
            var lifetime = store.TokenLifetime;
            // A zero lifetime makes the issued token already expired; finally puts the old
            // lifetime back even if the wait for an alert times out.
            store.TokenLifetime = System.TimeSpan.Zero;
            try
            {
                CloudSignIn("maria.lopez@cloud.example");
                Phone.WaitUntil(() => StandInDevice.Alerts.Any());
            }
            finally { store.TokenLifetime = lifetime; }
            Assert.Equal(AppResources.TitleAlertErrorLogin, StandInDevice.Alerts.Single().Title);
            Assert.False(App.Info.IsUserAuthenticated);

            CloudSignIn("maria+site@cloud.example");
            var home = Phone.WaitFor(() => Phone.Shown as Home);
            Assert.Equal(Phone.Account, home.Title);
            Assert.Equal("maria+site@cloud.example", App.Info.UserName);
            Assert.True(App.Info.CloudUser);
            // The cloud flag is saved in the session file as well as in App.Info.
            Assert.Contains("\"CloudUser\":true", File.ReadAllText(Phone.SessionFile));
            Assert.NotNull(App.Database.UserAccounts.Get(Phone.Account));
        }

        [Fact]
        public void Standard_login_link_on_cloud_login_leads_to_login()
        {
            Phone.Launch();
            Phone.Menu("Cloud Login");
            var page = Phone.WaitFor(() => Phone.Shown as CloudLogin);
            // The Standard Login button on the cloud page must lead to Login and leave CloudUser
            // false.
            Phone.Tap(Phone.Find<Button>(page, b => b.Text == "Standard Login"));
            Phone.WaitFor(() => Phone.Shown as Login);
            Assert.False(App.Info.CloudUser);
        }

        [Fact]
        public void Logout_forgets_the_user_and_shows_login()
        {
            Phone.SignIn(_phone.Server.BaseUrl);
            Phone.Menu("Logout");

            Phone.WaitFor(() => Phone.Shown as Login);
            Assert.Equal(new[] { "Login", "Cloud Login", "Help", "About" }, Phone.MenuTitles());
            // Logout keeps the session file but writes User as null, and the suite version stops
            // being valid.
            Assert.Contains("\"User\":null", File.ReadAllText(Phone.SessionFile));
            Assert.False(SuiteVersionHelper.IsVersionValid);
        }

        [Fact]
        public void Session_expiry_logs_out_and_shows_login_with_the_message()
        {
            Phone.SignIn(_phone.Server.BaseUrl);
            // With every token expired, the server call made when Gadgets opens is rejected; the
            // app must then log out and show Login with the session-expired message in its view
            // model.
            _phone.Server.Store.ExpireAllTokens();
            Phone.Menu("Gadgets");

            var login = Phone.WaitFor(() => Phone.Shown as Login);
            Assert.Equal(AppResources.MsgSessionExpired, Phone.Ui(() => ((ViewModels.BaseViewModel)login.BindingContext).Message));
            Assert.False(App.Info.IsUserAuthenticated);
        }
    }
}
