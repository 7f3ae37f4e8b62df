/*
 * Checks the rules under sign-in without driving pages. It covers when AppInfo counts a user as
 * signed in, how SuiteVersionHelper takes its version from the server for the signed-in account
 * and loses it after logout, and how both login view models pick an account from
 * App.Info.AccountName. The server's stored suite version is changed only inside try/finally, so
 * later tests in the shared fixture see the original again.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.ViewModels.Accounts;
using Xunit;

namespace LormeNix.ManagementMobile.Tests
{
    /// <summary>The rules that sign-in rests on: the session, the suite version and the account picker.</summary>
    [Collection("Phone")]
    public class SessionRuleTests
    {
        readonly PhoneFixture _phone;
        public SessionRuleTests(PhoneFixture phone) => _phone = phone;

        [Fact]
        public void AppInfo_is_authenticated_only_with_an_unexpired_token_and_logout_keeps_the_account()
        {
            var info = new AppInfo { AccountName = "Keystone", ApiUrl = "http://127.0.0.1:1" };
            Assert.False(info.IsUserAuthenticated);
            // An empty token fails even with an hour left, and a set token fails once Expires is a
            // minute past, so a non-empty token and a future expiry are both needed.
            info.User = new UserDto { AccessToken = "", Expires = DateTime.UtcNow.AddHours(1) };
            Assert.False(info.IsUserAuthenticated);
            info.User.AccessToken = "t";
            Assert.True(info.IsUserAuthenticated);
            info.User.Expires = DateTime.UtcNow.AddMinutes(-1);
            Assert.False(info.IsUserAuthenticated);

            info.LogUserOut();
            Assert.Null(info.User);
            Assert.Equal("Keystone", info.AccountName);
        }

        [Fact]
        public async Task SuiteVersion_follows_the_server_and_the_sign_in()
        {
            Phone.SignIn(_phone.Server.BaseUrl);
            Assert.Equal(835, SuiteVersionHelper.VersionNumber);
            Assert.True(SuiteVersionHelper.IsOpenMmdlSupported());

            var account = _phone.Server.Store.Accounts.First(a => a.Name == Phone.Account);
            var version = account.SuiteVersion;
            // With the server reporting this version, EnsureVersionSet after ClearVersion still
            // returns true, but IsOpenMmdlSupported turns false.
            account.SuiteVersion = "8.3.1.9";
            try
            {
                SuiteVersionHelper.ClearVersion();
                Assert.True(await SuiteVersionHelper.EnsureVersionSet());
                Assert.False(SuiteVersionHelper.IsOpenMmdlSupported());

                // A version string with only two parts makes UpdateVersion return false.
                account.SuiteVersion = "8.3";
                Assert.False(await SuiteVersionHelper.UpdateVersion());
            }
            finally
            {
                account.SuiteVersion = version;
            }

            // Back on the original version UpdateVersion succeeds. After logout EnsureVersionSet
            // still returns true but leaves IsVersionValid false, and a second call ends the same
            // way.
            Assert.True(await SuiteVersionHelper.UpdateVersion());
            App.Info.LogUserOut();
            Assert.True(await SuiteVersionHelper.EnsureVersionSet());
            Assert.False(SuiteVersionHelper.IsVersionValid);
            Assert.True(await SuiteVersionHelper.EnsureVersionSet());
            Assert.False(SuiteVersionHelper.IsVersionValid);
        }

        [Fact]
        public void Account_pickers_select_the_saved_name_else_the_first_and_add_new_clears_the_name()
        {
            Phone.SignIn(_phone.Server.BaseUrl);
            // dynamic lets one loop run the same checks on LoginViewModel and CloudLoginViewModel,
            // which are used here only through shared property names.
            foreach (var make in new Func<dynamic>[] { () => new LoginViewModel(), () => new CloudLoginViewModel() })
            {
                App.Info.AccountName = Phone.Account;
                dynamic vm = make();
                var accounts = (System.Collections.Generic.List<Models.UserAccount>)vm.Accounts;
                Assert.Equal(Phone.Account, vm.SelectedAccount.Name);
                Assert.Equal(_phone.Server.BaseUrl, vm.ApiUrl);

                // Choosing the last entry marks the account as new and empties AccountName so a
                // name can be typed in.
                vm.SelectedAccount = accounts.Last();
                Assert.True(vm.IsNewAccount);
                Assert.Equal("", vm.AccountName);

                // A saved name that matches no account falls back to the first entry of the list.
                App.Info.AccountName = "Unknown";
                vm = make();
                Assert.Same(((System.Collections.Generic.List<Models.UserAccount>)vm.Accounts).First(), vm.SelectedAccount);
            }
        }
    }
}
