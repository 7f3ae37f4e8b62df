/*
 * Drives the gadget screens end to end on the device, against the fixture's server. The helpers
 * chain together: Gadgets signs in and opens the list, Open taps a named gadget to reach its
 * detail page, and OpenRow taps a named record to reach its row page. Each helper waits for
 * loading to finish, so the assertions see settled data. Field finds the control that edits a
 * named prop, and Edit focuses it, applies a change and unfocuses it. Saves are checked by reading
 * the value straight from the server's Store for a record id.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using LormeNix.ManagementMobile.ViewModels.Gadgets;
using LormeNix.ManagementMobile.Views.Controls;
using LormeNix.ManagementMobile.Views.Gadgets;
using Xamarin.Forms;
using Xunit;

namespace LormeNix.ManagementMobile.Tests
{
    /// <summary>
    /// The "Phone" collection gives these tests the shared server and home folder and keeps them
    /// from running alongside other device tests.
    /// </summary>
    [Collection("Phone")]
    public class GadgetTests
    {
        readonly PhoneFixture _phone;
        public GadgetTests(PhoneFixture phone) => _phone = phone;

        static GadgetListViewModel ListVm(Page p) => (GadgetListViewModel)p.BindingContext;
        static GadgetDetailViewModel DetailVm(Page p) => (GadgetDetailViewModel)p.BindingContext;
        /// <summary>
        /// Only labels whose parent view is visible count, so message labels that are hidden in the
        /// layout are not matched.
        /// </summary>
        static Label Message(Page page, string text) => Phone.Find<Label>(page, l => l.Text == text && ((View)l.Parent).IsVisible);
        static List<Cell> Cells(ListView list) => Phone.Ui(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.ToList());
        /// <summary>
        /// Finds the FavoriteImage inside the list cell at the given position.
        /// </summary>
        static FavoriteImage Star(Page page, int row) => Phone.Find<FavoriteImage>(Cells(page.FindByName<ListView>("gadgetList"))[row]);
        /// <summary>
        /// Reads the ids of the gadgets saved as favourites in the app's local database.
        /// </summary>
        static List<string> Favourites() => Task.Run(() => App.Database.Gadgets.GetFavorites()).Result.Select(g => g.GadgetId).ToList();
        /// <summary>
        /// Reads what the server has stored for one field of a record, which is how saves are
        /// confirmed.
        /// </summary>
        object ServerValue(long id, string field) => _phone.Server.Store.GetValue(id, field);

        /// <summary>
        /// Every call signs in again, and sign-in first deletes the session file. With tile set,
        /// the list is opened from the Home button that carries the gadgets icon; otherwise it is
        /// opened from the side menu.
        /// </summary>
        GadgetList Gadgets(string server = null, string user = Phone.User, string password = Phone.Password, bool tile = false)
        {
            var home = Phone.SignIn(server ?? _phone.Server.BaseUrl, user, password);
            if (tile)
                Phone.Tap(Phone.Find<Button>(home, b => ((FileImageSource)b.ImageSource).File == "ic_gadgets_48x48.png"));
            else
                Phone.Menu("Gadgets");
            var page = Phone.WaitFor(() => Phone.Shown as GadgetList);
            Phone.WaitUntil(() => !ListVm(page).IsLoading);
            return page;
        }

        GadgetDetail Open(string gadget)
        {
            var page = Gadgets();
            // The row is found by its item in the view model's Gadgets, so it is matched by the
            // gadget's Value text.
            Phone.TapRow(page.FindByName<ListView>("gadgetList"), ListVm(page).Gadgets.First(g => g.Value == gadget));
            var detail = Phone.WaitFor(() => Phone.Shown as GadgetDetail);
            Phone.WaitUntil(() => !DetailVm(detail).IsLoading);
            return detail;
        }

        GadgetRowView OpenRow(string contact)
        {
            var detail = Open("Customer Contacts");
            // Records are matched by their SummaryTitle among the detail page's loaded Data.
            Phone.TapRow(detail.FindByName<ListView>("gadgetRowlist"), DetailVm(detail).Data.First(r => r.SummaryTitle == contact));
            return Phone.WaitFor(() => Phone.Shown as GadgetRowView);
        }

        /// <summary>
        /// Takes the first GadgetPropView for the named prop and returns the first child of its
        /// "propView" grid, which is the editing control. WaitFor keeps retrying until the row page
        /// has rendered it.
        /// </summary>
        static View Field(Page row, string name) => Phone.WaitFor(() =>
            Phone.All<GadgetPropView>(row, p => p.ViewModel.Name == name).FirstOrDefault()?.FindByName<Grid>("propView").Children.FirstOrDefault());

        /// <summary>Focuses, changes and leaves the view, as the device does for a finger.</summary>
        static void Edit(View view, Action change) => Phone.Ui(() =>
        {
            ((IElementController)view).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, true);
            // The change happens between gaining and losing focus, which is the sequence the tests
            // rely on before waiting for the server to hold the new value.
            change();
            ((IElementController)view).SetValueFromRenderer(VisualElement.IsFocusedPropertyKey, false);
        });

        [Fact]
        public void Gadget_list()
        {
            // A user with no gadgets sees the "no gadgets found" message.
            Assert.NotNull(Message(Gadgets(user: "pnoble", password: "Empty-Desk3"), AppResources.NoGadgetsFoundMsg));
            // A wrong path: the token is issued at the root, the API is not found.
            Assert.NotNull(Message(Gadgets(_phone.Server.BaseUrl + "/nowhere"), "Not Found"));

            // Opening from the Home tile lists the five gadgets in the order the server returns
            // them.
            var page = Gadgets(tile: true);
            Assert.Equal(new[] { "Customer Contacts", "Open Tasks by Project", "Overdue Invoices", "Active Projects", "Structures" },
                ListVm(page).Gadgets.Select(g => g.Value));
            Assert.All(Cells(page.FindByName<ListView>("gadgetList")), c => Assert.NotNull(Phone.Find<FavoriteImage>(c)));
            // A pull-to-refresh replaces the Gadgets collection, so the wait looks for a different
            // instance that again holds five gadgets.
            var before = ListVm(page).Gadgets;
            Phone.Ui(page.FindByName<ListView>("gadgetList").BeginRefresh);
            Phone.WaitUntil(() => !ListVm(page).IsLoading && ListVm(page).Gadgets != before && ListVm(page).Gadgets.Count == 5);
        }

        [Fact]
        public void Favourites_are_stored()
        {
            var page = Gadgets();
            // Row 4 is the fifth gadget in the list order asserted above. Tapping its star saves
            // it as a favourite and switches to the filled icon.
            var star = Star(page, 4);
            Phone.Tap(star);
            Phone.WaitUntil(() => Favourites().Any());
            Assert.Equal("ic_star_filled.png", ((FileImageSource)star.Source).File);
            // After a refresh, IsFavorite is set again from the saved favourites, so only the
            // starred gadget is flagged.
            Phone.Ui(page.FindByName<ListView>("gadgetList").BeginRefresh);
            Phone.WaitUntil(() => !ListVm(page).IsLoading && ListVm(page).Gadgets.Count == 5);
            Assert.Equal(new[] { "Structures" }, ListVm(page).Gadgets.Where(g => g.IsFavorite).Select(g => g.Value));

            // The toolbar item is matched by any predicate, so the page's first item is activated.
            // It turns on favourites-only for the account, and reopening the list then shows only
            // the favourite.
            Phone.Activate(page, t => true);
            Phone.WaitUntil(() => App.Database.UserAccounts.Get(Phone.Account).IsFavoritesOn);
            page = Gadgets();
            Assert.Equal(new[] { "Structures" }, ListVm(page).Gadgets.Select(g => g.Value));

            // Removing the last favourite makes the list show all five gadgets again.
            Phone.Tap(Star(page, 0));
            Phone.WaitUntil(() => ListVm(page).Gadgets.Count == 5);
            Assert.Empty(Favourites());
            // Asking for favourites-only when there are none raises an alert, leaves all five
            // gadgets listed and leaves the account setting off.
            Phone.Activate(page, t => true);
            Phone.WaitUntil(() => StandInDevice.Alerts.Any());
            Assert.Equal(AppResources.TitleAlertNoFavoritesSelected, StandInDevice.Alerts.Single().Title);
            Assert.Equal(5, ListVm(page).Gadgets.Count);
            Assert.False(App.Database.UserAccounts.Get(Phone.Account).IsFavoritesOn);
        }

        [Fact]
        public void Gadget_rows()
        {
            var detail = Open("Customer Contacts");
            var more = Phone.Find<Button>(detail, b => b.Text == "Load More");
            // The first page holds 15 of 20 rows. Load More fetches the rest and hides its button,
            // and a refresh returns to the first page.
            Assert.Equal("15 of 20", DetailVm(detail).ResultsInfo);
            Phone.Tap(more);
            Phone.WaitUntil(() => DetailVm(detail).ResultsInfo == "20 of 20" && !more.IsVisible);
            Assert.Equal(20, DetailVm(detail).DisplayList.Count());
            Phone.Ui(detail.FindByName<ListView>("gadgetRowlist").BeginRefresh);
            Phone.WaitUntil(() => DetailVm(detail).ResultsInfo == "15 of 20" && more.IsVisible);
            // A refresh while a load-more awaits its reply: that reply is dropped.
            lock (_phone.Server.Store.Sync)
            {
                // Both taps happen while Store.Sync is held, so any server work that takes the
                // same lock waits until both requests have been sent.
                Phone.Tap(more);
                Phone.Ui(detail.FindByName<ListView>("gadgetRowlist").BeginRefresh);
            }
            Phone.WaitUntil(() => !DetailVm(detail).IsLoading);
            // The pause gives a late load-more reply time to arrive before the count is checked.
            Thread.Sleep(500);
            Assert.Equal("15 of 20", Phone.Ui(() => DetailVm(detail).ResultsInfo));

            // A gadget with no rows shows the "no data found" message instead of a list.
            Assert.NotNull(Message(Open("Overdue Invoices"), AppResources.NoDataFoundForGadget));
        }

        [Fact]
        public void Search()
        {
            var detail = Open("Customer Contacts");
            var search = detail.FindByName<SearchBar>("searchBox");
            Assert.True(search.IsVisible);
            // Setting the text alone does not search; the search button press does, and 4 of the
            // records match.
            Phone.Ui(() => search.Text = "harbor");
            Phone.Ui(((ISearchBarController)search).OnSearchButtonPressed);
            Phone.WaitUntil(() => DetailVm(detail).ResultsInfo == "4 of 4");
            Assert.All(DetailVm(detail).Data, r => Assert.Contains("harbor", r.ToString(), StringComparison.OrdinalIgnoreCase));
        }

        [Fact]
        public void Groups()
        {
            var detail = Open("Open Tasks by Project");
            var list = detail.FindByName<ListView>("gadgetRowlist");
            // A grouped gadget hides the search box and turns on list grouping. All six groups
            // start collapsed with no visible rows.
            Assert.False(detail.FindByName<SearchBar>("searchBox").IsVisible);
            Assert.True(list.IsGroupingEnabled);
            var groups = list.ItemsSource.Cast<GadgetDetailGroup>().ToList();
            Assert.Equal(6, groups.Count);
            Assert.All(groups, Assert.Empty);

            // The group header comes from the list's header template. Its label shows the first
            // two key levels, and its button toggles the group open and closed.
            var header = Phone.Ui(() => ((ITemplatedItemsView<Cell>)list).TemplatedItems.GetGroup(0).HeaderContent);
            Assert.Equal("Harbor Logistics Hub" + Environment.NewLine + "   Foundations", Phone.Ui(() => Phone.Find<Label>(header).FormattedText.ToString()));
            Phone.Tap(Phone.Find<Button>(header));
            Assert.Equal(new[] { "Pile caps east wing" }, groups[0].Select(r => r.SummaryTitle));
            Phone.Tap(Phone.Find<Button>(header));
            Assert.Empty(groups[0]);
        }

        [Fact]
        public void Row_fields()
        {
            var row = OpenRow("Alice Moreno");
            // The row page works on a different object from the detail page's first record, so
            // editing on the row page does not alter the listed record directly.
            Assert.NotSame(DetailVm(row.Navigation.NavigationStack[1]).Data[0], ((GadgetRowViewModel)row.BindingContext).Props);
            Assert.Equal("Alice Moreno", row.Title);
            Assert.Equal(12, Phone.All<GadgetPropView>(row).Count());
            // The expected texts use the current culture's d, c and P2 formats, so these checks
            // hold in any culture. Each display type also has its own control: a date picker, a
            // label for a read-only date, entries for currency and percentage, and a label for a
            // boolean.
            Assert.Equal(new DateTime(2026, 10, 2), ((NullableDatePicker)Field(row, "Last Visit")).NullableDate);
            Assert.Equal(string.Format("{0:d}", new DateTime(2019, 4, 15)), ((Label)Field(row, "Customer Since")).Text);
            Assert.Equal(string.Format("{0:c}", 25000m), ((Entry)Field(row, "Credit Limit")).Text);
            Assert.Equal(string.Format("{0:P2}", 0.05m), ((Entry)Field(row, "Discount")).Text);
            Assert.Equal("Yes", ((Label)Field(row, "Active")).Text);
        }

        [Fact]
        public void Saving_a_field()
        {
            var row = OpenRow("Jonas Berg");
            var company = (Entry)Field(row, "Company");
            Edit(company, () => company.Text = "Berg Glulam Ltd");
            // The record edited here has id 110 on the server.
            Phone.WaitUntil(() => (string)ServerValue(110, "Company") == "Berg Glulam Ltd");
            var discount = (Entry)Field(row, "Discount");
            Edit(discount, () => discount.Text = "7.5%");
            Phone.WaitUntil(() => Equals(ServerValue(110, "Discount"), 0.075m));
            // A boolean field is changed by tapping its label, which toggles it from Yes to No.
            Phone.Tap(Field(row, "Active"));
            Phone.WaitUntil(() => Equals(ServerValue(110, "Active"), false));

            var status = (Picker)Field(row, "Status");
            // The status picker offers the field's options in server order.
            Assert.Equal(new[] { "Lead", "Prospect", "Customer", "On Hold", "Inactive" }, status.ItemsSource.Cast<string>());
            Edit(status, () => status.SelectedItem = "On Hold");
            Phone.WaitUntil(() => (string)ServerValue(110, "Status") == "On Hold");
            var visit = (NullableDatePicker)Field(row, "Last Visit");
            // A date picker saves when its date is set, with no focus cycle.
            Phone.Ui(() => visit.Date = new DateTime(2026, 12, 24));
            Phone.WaitUntil(() => Equals(ServerValue(110, "Last Visit"), new DateTime(2026, 12, 24)));

            var credit = (Entry)Field(row, "Credit Limit");
            // Text that cannot be parsed shows a required-value message, and the server keeps the
            // previous credit limit.
            Edit(credit, () => credit.Text = "lots");
            Phone.WaitFor(() => Message(row, "A value is required for 'Credit Limit'."));
            Assert.Equal(15000m, ServerValue(110, "Credit Limit"));

            var region = (Entry)Field(row, "Region");
            Edit(region, () => region.Text = "Coast");
            // After this save the row rebuilds its fields, so the old Entry leaves the page and a
            // new one shows the saved text.
            Phone.WaitUntil(() => !Phone.All<Entry>(row).Contains(region));
            Assert.Equal("Coast", ((Entry)Field(row, "Region")).Text);
            Assert.Equal("Coast", ServerValue(110, "Region"));
        }

        [Fact]
        public void Long_text()
        {
            var row = OpenRow("Hiro Tanaka");
            // Tapping a long-text field opens a separate editor page, and leaving that page saves
            // its text to record 108.
            Phone.Tap(Field(row, "Notes"));
            var page = Phone.WaitFor(() => Phone.Shown as TextEditView);
            Phone.Ui(() => page.FindByName<Editor>("_editor").Text = "Insurance renewed until March.");
            Phone.Ui(() => page.Navigation.PopAsync());
            Phone.WaitUntil(() => (string)ServerValue(108, "Notes") == "Insurance renewed until March.");
        }

        [Fact]
        public void Address()
        {
            Phone.Tap(Field(OpenRow("Chloe Nguyen"), "Site Address"));
            var started = Phone.WaitFor(() => StandInDevice.StartedIntents.FirstOrDefault());
            // The tap starts a VIEW intent with a geo URI whose query is the form-encoded address,
            // with spaces as + and the comma as %2C.
            Assert.Equal(("android.intent.action.VIEW", "geo:0,0?q=301+Ridge+Avenue%2C+Concord%2C+NH+03301"), (started.Action, started.Data));
        }
    }
}
