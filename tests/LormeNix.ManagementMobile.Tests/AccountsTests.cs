using System.Linq;
using Android.App;
using LormeNix.ManagementMobile.Models;
using LormeNix.ManagementMobile.ViewModels.Accounts;
using LormeNix.ManagementMobile.Views.Accounts;
using LormeNix.ManagementMobile.Views.Navigation;
using Xamarin.Forms;
using Xunit;

namespace LormeNix.ManagementMobile.Tests
{
    /// <summary>
    /// Tests in the Phone collection share one PhoneFixture and, as xUnit does within a collection,
    /// never run in parallel with each other.
    /// </summary>
    [Collection("Phone")]
    public class AccountsTests
    {
        readonly PhoneFixture _phone;
        public AccountsTests(PhoneFixture phone) => _phone = phone;

        /// <summary>
        /// Accounts are saved after sign-in and before the Accounts menu opens, so the list the
        /// page loads already holds them. Wait blocks on each save because this helper is
        /// synchronous.
        /// </summary>
        AccountsPage OpenAccounts(params UserAccount[] saved)
        {
            Phone.SignIn(_phone.Server.BaseUrl);
            foreach (var account in saved)
                App.Database.UserAccounts.Save(account).Wait();
            Phone.Menu("Accounts");
            return Phone.WaitFor(() => Phone.Shown as AccountsPage);
        }

        static ListView List(AccountsPage page) => page.FindByName<ListView>("ListViewAccounts");

        /// <summary>
        /// Gives null when no listed item has that name, which lets the tests wait for a row to
        /// appear or to disappear.
        /// </summary>
        static AccountDetailViewModel Row(AccountsPage page, string name) =>
            Phone.Ui(() => List(page).ItemsSource.Cast<AccountDetailViewModel>().FirstOrDefault(a => a.Name == name));

        static AccountDetailPage OpenRow(AccountsPage page, string name)
        {
            Phone.TapRow(List(page), Row(page, name));
            return Phone.WaitFor(() => Phone.Shown as AccountDetailPage);
        }

        static void Type(Page page, string entry, string text) => Phone.Ui(() => page.FindByName<Entry>(entry).Text = text);

        static void Tap(Page page, string button) => Phone.Tap(Phone.Find<Button>(page, b => b.Text == button));

        static UserAccount Stored(string name) => App.Database.UserAccounts.Get(name);

        [Fact]
        public void Accounts_page_lists_saved_accounts_and_marks_the_current_one()
        {
            var home = Phone.SignIn(_phone.Server.BaseUrl);
            // The Accounts button is found by the Label at index 1 of its grandparent layout, not
            // by its own text.
            Phone.Tap(Phone.Find<Button>(home, b => ((Layout<View>)b.Parent.Parent).Children[1] is Label l && l.Text == "Accounts"));
            var page = Phone.WaitFor(() => Phone.Shown as AccountsPage);

            var marks = Phone.Ui(() =>
            {
                var list = List(page);
                // Cells come from TemplatedItems at the same index as their items, so each account
                // name is paired with the visibility of the "*" label in its own cell. Only the
                // signed-in Phone.Account may show that mark.
                var cells = ((ITemplatedItemsView<Cell>)list).TemplatedItems;
                return list.ItemsSource.Cast<AccountDetailViewModel>().Select((a, i) =>
                    (a.Name, Phone.All<Label>(cells[i]).First(l => l.Text == "*").IsVisible)).ToList();
            });
            Assert.Contains(("LormeNix", false), marks);
            Assert.Contains((Phone.Account, true), marks);
            Assert.Single(marks, m => m.IsVisible);
        }

        [Fact]
        public void Add_stores_a_named_account_and_refuses_one_without_name_or_server()
        {
            var page = OpenAccounts();
            Phone.Activate(page, t => t.Text == "Add Account");
            var detail = Phone.WaitFor(() => Phone.Shown as AccountDetailPage);
            // A new account starts with an empty name and no toolbar items, so Delete is not
            // offered.
            Assert.Equal("", Phone.Ui(() => detail.FindByName<Entry>("accountName").Text));
            Assert.Empty(Phone.Ui(() => detail.ToolbarItems.ToList()));

            var count = App.Database.UserAccounts.GetAll().Count;
            // With only the server filled in, Save shows the fields-required alert and leaves the
            // detail page shown. Nothing is stored, as the unchanged count proves.
            Type(detail, "server", "https://harbor.example");
            Tap(detail, "Save");
            Phone.WaitUntil(() => StandInDevice.Alerts.Any());
            Assert.Equal(AppResources.TitleAlertErrorFieldsRequired, StandInDevice.Alerts.Single().Title);
            Assert.Same(detail, Phone.Shown);
            Assert.Equal(count, App.Database.UserAccounts.GetAll().Count);

            Type(detail, "accountName", "Harbor Added");
            Tap(detail, "Save");
            Phone.WaitUntil(() => Phone.Shown == page && Row(page, "Harbor Added") != null);
            Assert.Equal("https://harbor.example", Stored("Harbor Added").Url);
        }

        [Fact]
        public void Edit_saves_the_changed_server_and_user_under_the_same_record()
        {
            var page = OpenAccounts(new UserAccount { Name = "Harbor Edit", Url = "https://old.example", Username = "old" });
            // The Id is kept so the test can check that the edit updates this record instead of
            // adding another.
            var id = Stored("Harbor Edit").Id;
            Assert.NotNull(id);

            var detail = OpenRow(page, "Harbor Edit");
            Type(detail, "server", "https://new.example");
            Type(detail, "username", "newuser");
            Tap(detail, "Save");

            Phone.WaitUntil(() => Phone.Shown == page && Stored("Harbor Edit").Url == "https://new.example");
            // Single fails if saving added a second record under this name, and the Id must equal
            // the one read before the edit.
            var stored = App.Database.UserAccounts.GetAll().Single(a => a.Name == "Harbor Edit");
            Assert.Equal((id, "newuser"), (stored.Id, stored.Username));
        }

        [Fact]
        public void Delete_removes_the_account_on_yes_and_keeps_it_on_no()
        {
            var page = OpenAccounts(new UserAccount { Name = "Harbor Delete", Url = "https://harbor.example" });
            var detail = OpenRow(page, "Harbor Delete");

            Phone.Activate(detail, t => t.Text == "Delete");
            Phone.WaitUntil(() => StandInDevice.Alerts.Any());
            Assert.Equal(AppResources.TitleAlertDeleteConfirmation, StandInDevice.Alerts[0].Title);
            // Before AlertHandler is set to pick Yes, the confirmation leaves the account in
            // place. The two empty Phone.Ui calls come before the checks that the detail page is
            // still shown and the record is still stored.
            Phone.Ui(() => { });
            Phone.Ui(() => { });
            Assert.Same(detail, Phone.Shown);
            Assert.NotNull(Stored("Harbor Delete"));

            // The handler returns true for the alert whose accept button reads Yes. With that, the
            // second Delete returns to the list and removes the record.
            StandInDevice.AlertHandler = a => a.Accept == "Yes";
            Phone.Activate(detail, t => t.Text == "Delete");
            Phone.WaitUntil(() => Phone.Shown == page && Row(page, "Harbor Delete") == null);
            Assert.Null(Stored("Harbor Delete"));
        }

        [Fact]
        public void Login_with_an_account_logs_out_to_login_with_it_selected()
        {
            var page = OpenAccounts(new UserAccount { Name = "Harbor Login", Url = "https://harbor.example", Username = "old" });
            var detail = OpenRow(page, "Harbor Login");
            Type(detail, "server", _phone.Server.BaseUrl);
            Type(detail, "username", "pnoble");
            Tap(detail, "Login");

            var login = Phone.WaitFor(() => Phone.Shown as Login);
            // Login signs out to the Login page and leaves App.Info set to the chosen account,
            // server and user, but not authenticated. The stored record, the session file and the
            // Login page's picker and entries then carry the same values.
            Assert.Equal(("Harbor Login", _phone.Server.BaseUrl, "pnoble", false),
                (App.Info.AccountName, App.Info.ApiUrl, App.Info.UserName, App.Info.IsUserAuthenticated));
            Phone.WaitUntil(() => Stored("Harbor Login").Url == _phone.Server.BaseUrl);
            Assert.Contains("Harbor Login", System.IO.File.ReadAllText(Phone.SessionFile));
            Assert.Equal(("Harbor Login", _phone.Server.BaseUrl, "pnoble"), Phone.Ui(() =>
                (Phone.Find<Picker>(login).SelectedItem.ToString(), login.FindByName<Entry>("api_url").Text, login.FindByName<Entry>("username").Text)));
        }

        [Fact]
        public void Back_from_accounts_goes_to_home()
        {
            OpenAccounts();
            // SendBackButtonPressed returns true when the back press is handled, which here means
            // going to Home.
            Assert.True(Phone.Ui(() => Phone.Nav.SendBackButtonPressed()));
            Phone.WaitFor(() => Phone.Shown as Home);
        }
    }
}
