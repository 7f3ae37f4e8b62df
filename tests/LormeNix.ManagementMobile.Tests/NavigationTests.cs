/*
 * Drives Home's tiles, the side menu and the About and Help pages through Phone, checking which
 * page is shown after each step. Most tests sign in first, but Help is reached from the menu right
 * after launch.
 */
using System.Linq;
using Android.App;
using LormeNix.ManagementMobile.Views.Accounts;
using LormeNix.ManagementMobile.Views.Controls;
using LormeNix.ManagementMobile.Views.Gadgets;
using LormeNix.ManagementMobile.Views.HelpAbout;
using LormeNix.ManagementMobile.Views.Navigation;
using Xamarin.Forms;
using Xunit;

namespace LormeNix.ManagementMobile.Tests
{
    /// <summary>Home's tiles, the side menu, About and Help, played on the device.</summary>
    [Collection("Phone")]
    public class NavigationTests
    {
        readonly PhoneFixture _phone;
        public NavigationTests(PhoneFixture phone) => _phone = phone;

        /// <summary>
        /// Each tile's button and caption sit in the same layout, so the button is found through
        /// its grandparent layout holding a label with the tile name.
        /// </summary>
        static void TapTile(Home home, string name) =>
            Phone.Tap(Phone.Find<Button>(home, b => ((Layout<View>)b.Parent.Parent).Children.OfType<Label>().Any(l => l.Text == name)));

        [Fact]
        public void Home_tiles_open_gadgets_and_accounts()
        {
            var home = Phone.SignIn(_phone.Server.BaseUrl);
            TapTile(home, "Gadgets");
            Phone.WaitFor(() => Phone.Shown as GadgetList);

            Phone.Menu("Home");
            TapTile(Phone.WaitFor(() => Phone.Shown as Home), "Accounts");
            Phone.WaitFor(() => Phone.Shown as AccountsPage);
        }

        [Fact]
        public void Menu_items_show_their_pages_and_an_unknown_name_shows_about()
        {
            Phone.SignIn(_phone.Server.BaseUrl);
            // Each menu title must show its page type, and ending on Home leaves the app where it
            // started.
            foreach (var (title, page) in new[] { ("Gadgets", typeof(GadgetList)), ("Accounts", typeof(AccountsPage)), ("Help", typeof(HelpPage)), ("About", typeof(AboutPage)), ("Home", typeof(Home)) })
            {
                Phone.Menu(title);
                Phone.WaitUntil(() => Phone.Shown?.GetType() == page);
            }
            // Presenting a page name the menu does not know falls back to the About page.
            Phone.Ui(() => Phone.Nav.PresentPage("Nowhere"));
            Phone.WaitFor(() => Phone.Shown as AboutPage);
        }

        [Fact]
        public void About_shows_the_app_and_suite_versions()
        {
            Phone.SignIn(_phone.Server.BaseUrl);
            Phone.Menu("About");
            var about = Phone.WaitFor(() => Phone.Shown as AboutPage);
            // Only visible labels are read, so the check sees the app version with its build in
            // brackets and the suite version as they appear on the page.
            var texts = Phone.Ui(() => Phone.All<Label>(about, l => l.IsVisible).Select(l => l.Text).ToList());
            Assert.Contains("1.0 (1)", texts);
            Assert.Contains("8.3.5.1207", texts);
        }

        [Fact]
        public void Help_link_opens_its_url_on_the_device()
        {
            Phone.Launch();
            Phone.Menu("Help");
            var help = Phone.WaitFor(() => Phone.Shown as HelpPage);
            var link = Phone.Find<UriLink>(help);
            Phone.Tap(link);

            var started = Phone.WaitFor(() => StandInDevice.StartedIntents.LastOrDefault());
            Assert.Equal("android.intent.action.VIEW", started.Action);
            // The intent carries exactly the link's resolved ActualUri.
            Assert.Equal(link.ActualUri, started.Data);
        }
    }
}
