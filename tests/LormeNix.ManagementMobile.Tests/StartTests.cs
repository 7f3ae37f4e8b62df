using System.IO;
using System.Linq;
using Android.App;
using LormeNix.ManagementMobile.Views.Accounts;
using LormeNix.ManagementMobile.Views.Navigation;
using Xunit;

namespace LormeNix.ManagementMobile.Tests
{
    [Collection("Phone")]
    public class StartTests
    {
        readonly PhoneFixture _phone;
        public StartTests(PhoneFixture phone) => _phone = phone;

        [Fact]
        public void Start_shows_login_without_a_session_and_home_with_one()
        {
            Phone.Launch();
            var login = Phone.WaitFor(() => Phone.Shown as Login);
            Assert.Equal(new[] { "Login", "Cloud Login", "Help", "About" }, Phone.MenuTitles());
            var accounts = Phone.Ui(() => Phone.Find<Xamarin.Forms.Picker>(login).ItemsSource.Cast<object>().Select(a => a.ToString()).ToList());
            Assert.Equal("<Add New>", accounts.Last());
            Assert.Single(accounts, "LormeNix");

            Phone.SignIn(_phone.Server.BaseUrl);
            Phone.Launch(keepSession: true);

            var home = Phone.WaitFor(() => Phone.Shown as Home);
            Assert.Equal(Phone.Account, home.Title);
            Phone.WaitUntil(() => Microsoft.AppCenter.AppCenter.Started && Helpers.SuiteVersionHelper.IsVersionValid);
            Assert.Empty(StandInDevice.UncaughtExceptions);
        }
    }
}
