/*
 * Checks gadget rules without going through the gadget screens. They cover how a prop turns values
 * into display text and back, how a detail group holds and shows its rows, how a row finds its
 * owner from its id columns, how paging merges groups and how a toolbar item follows its
 * visibility. The helpers Prop, Rows and Tasks build view models from in-memory DataColumnDto
 * lists and DataTable rows, so each case controls the exact columns and values. Tests that build
 * Forms elements or load from the server first launch the app or sign in through Phone.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Globalization;
using System.Linq;
using System.Reflection;
using LormeNix.ManagementMobile.Common;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.ViewModels.Gadgets;
using LormeNix.ManagementMobile.Views.Controls;
using Xamarin.Forms;
using Xunit;

namespace LormeNix.ManagementMobile.Tests
{
    /// <summary>
    /// Joining the "Phone" collection makes these tests share PhoneFixture's server and home
    /// folder, and run one at a time with the device tests.
    /// </summary>
    [Collection("Phone")]
    public class GadgetRuleTests
    {
        readonly PhoneFixture _phone;
        public GadgetRuleTests(PhoneFixture phone) => _phone = phone;

        /// <summary>
        /// Builds a single-column prop whose type name is "System." plus type, so "Decimal" gives
        /// "System.Decimal", with the given display type and starting value.
        /// </summary>
        static GadgetPropViewModel Prop(string type, FieldDisplayType display, object value) =>
            new GadgetPropViewModel(new DataColumnDto(0, "Field", "System." + type) { DisplayType = display }, value, null);

        /// <summary>Rows of text columns; a column named ...Id is hidden.</summary>
        static List<GadgetRowProperties> Rows(Guid metadataId, string columns, params string[][] rows)
        {
            var table = new DataTable();
            // Each comma-separated name becomes a text column whose ordinal is its position. Any
            // name ending in "Id" is hidden, so "GuidId" and "GroupsId" are hidden as well as
            // "Id".
            var dtos = columns.Split(',').Select((c, i) => new DataColumnDto(i, table.Columns.Add(c).ColumnName, "System.String") { IsHidden = c.EndsWith("Id") }).ToList();
            foreach (var row in rows)
                table.Rows.Add(row);
            return GadgetRowProperties.GenerateRows(metadataId.ToString(), table.Rows.Cast<DataRow>(), dtos);
        }

        /// <summary>
        /// One "Task" column under an empty metadata id, with one row per name, so each row's
        /// summary title is that name.
        /// </summary>
        static List<GadgetRowProperties> Tasks(params string[] names) => Rows(Guid.Empty, "Task", names.Select(n => new[] { n }).ToArray());

        [Fact]
        public void Prop_values_convert_to_and_from_their_display_text()
        {
            // The expected strings are en-US formats, so the culture is forced to en-US here and
            // put back in the finally block for the tests that follow.
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            try
            {
                // The value starts as a double, but after text is parsed the prop holds a decimal,
                // which is why the next check compares against 1234.50m.
                var currency = Prop("Decimal", FieldDisplayType.Currency, 25000d);
                Assert.Equal("$25,000.00", currency.DisplayString);
                currency.DisplayString = "$1,234.50";
                Assert.Equal(1234.50m, currency.Value);
                Assert.Equal("1,234.50", Prop("Decimal", FieldDisplayType.Numeric, 1234.5m).DisplayString);

                // A percentage value is a fraction: 0.05 shows as "5.00%", and "7.5%" parses to
                // 0.075, which shows again with two decimals.
                var percentage = Prop("Decimal", FieldDisplayType.Percentage, 0.05d);
                Assert.Equal("5.00%", percentage.DisplayString);
                percentage.DisplayString = "7.5%";
                Assert.Equal(0.075m, percentage.Value);
                Assert.Equal("7.50%", percentage.DisplayString);

                // Only the date part is shown, and parsing a date with no time gives midnight.
                var date = Prop("DateTime", FieldDisplayType.DateTime, new DateTime(2026, 10, 2, 15, 30, 0));
                Assert.Equal("10/2/2026", date.DisplayString);
                date.DisplayString = "12/24/2026";
                Assert.Equal(new DateTime(2026, 12, 24), date.Value);

                Assert.Equal("Yes", Prop("Boolean", FieldDisplayType.Bool, true).DisplayString);
                // A boolean value given as the string "False" still shows as "No".
                Assert.Equal("No", Prop("Boolean", FieldDisplayType.Bool, "False").DisplayString);
                var active = Prop("Boolean", FieldDisplayType.Bool, true);
                // Writing back the same text leaves HasChange false, so no save is triggered for
                // an unchanged field.
                active.DisplayString = active.DisplayString;
                Assert.Equal((true, false), (active.Value, active.HasChange));
                active.DisplayString = "No";
                Assert.Equal(false, active.Value);

                // Text that cannot be parsed clears the value to null and the display to empty,
                // but still counts as a change.
                var number = Prop("Int64", FieldDisplayType.Numeric, 4L);
                number.DisplayString = "four";
                Assert.Null(number.Value);
                Assert.Equal(string.Empty, number.DisplayString);
                Assert.True(number.HasChange);
            }
            finally
            {
                CultureInfo.CurrentCulture = culture;
            }
        }

        [Fact]
        public void Detail_group_starts_collapsed_and_moves_its_rows()
        {
            Phone.Launch();
            // The key holds three levels split by ";;;". A new group starts collapsed, so it keeps
            // its rows as children without exposing them as items.
            var group = new GadgetDetailGroup("Riverside Lofts;;;Framing;;;Level 2", Tasks("Erect frame", "Roof trusses"));
            Assert.Empty(group);

            // Expanding moves the children into the group in their original order and sets each
            // row's Parent to the group.
            group.Expanded = true;
            Assert.Equal(new[] { "Erect frame", "Roof trusses" }, group.Select(r => r.SummaryTitle));
            Assert.All(group, r => Assert.Same(group, r.Parent));

            group.Expanded = false;
            // While collapsed, AddRange only adds to the children: the visible items stay empty
            // and GetChildren counts the two earlier rows plus this one.
            group.AddRange(Tasks("Cladding"));
            Assert.Empty(group);
            Assert.Equal(3, group.GetChildren().Count());

            // The first level is a bold 20-point span. Each deeper level starts on a new line, is
            // indented three more spaces than the last and uses 15 points.
            var spans = group.FormattedTitle.Spans;
            Assert.Equal(new[] { "Riverside Lofts", Environment.NewLine + "   Framing", Environment.NewLine + "      Level 2" }, spans.Select(s => s.Text));
            Assert.Equal(new[] { (20d, FontAttributes.Bold), (15d, FontAttributes.None), (15d, FontAttributes.None) }, spans.Select(s => (s.FontSize, s.FontAttributes)));
            // A key that parses as a date becomes one span formatted by GetDisplayDateTime.
            Assert.Equal(GadgetPropViewModel.GetDisplayDateTime(new DateTime(2026, 12, 18)),
                new GadgetDetailGroup(new DateTime(2026, 12, 18).ToString(), Tasks()).FormattedTitle.Spans.Single().Text);
        }

        [Fact]
        public void Row_owner_comes_from_the_id_fields_and_summary_defaults_to_four_fields()
        {
            // The four visible columns come first, followed by the hidden id columns for both the
            // record and its group.
            const string columns = "A,B,C,D,E,Id,GuidId,GroupsId,GroupsGuidId";
            var values = new[] { "a", "b", "c", "d", "e", "11", "g11", "77", "g77" };
            var record = Rows(Metadata.BusinessObjectProject, columns, values).Single();
            // Under project metadata the owner comes from Id and GuidId. Under delivery-group
            // metadata, checked below, it comes from GroupsId and GroupsGuidId, giving 77 and
            // "g77".
            Assert.Equal((11L, "g11"), (record.Owner.DbId, record.Owner.Id));
            Assert.True(record.HasValidOwner);
            // The summary takes the first four visible columns, so "e" and every hidden id column
            // are left out.
            Assert.Equal(new[] { "a", "b", "c", "d" }, record.SummaryFields.Keys);
            var group = Rows(Metadata.BusinessObjectDeliveryGroup, columns, values).Single();
            Assert.Equal((77L, "g77"), (group.Owner.DbId, group.Owner.Id));

            // With no numeric Id column, the owner's DbId falls back to -1 and the owner counts as
            // invalid.
            var noId = Rows(Metadata.BusinessObjectProject, "A,GuidId", new[] { "a", "g1" }).Single();
            Assert.Equal(-1, noId.Owner.DbId);
            Assert.False(noId.HasValidOwner);
        }

        [Fact]
        public void Paging_offers_more_while_rows_are_missing_and_joins_groups_across_pages()
        {
            // Signing in is needed because the view model built below loads its first page from
            // the server.
            Phone.SignIn(_phone.Server.BaseUrl);
            var groups = new ObservableCollection<GadgetDetailGroup> { new GadgetDetailGroup("Riverside Lofts", Tasks("Footings")) };
            groups[0].Expanded = true;
            // CombineGroups is private and static, so it is reached by reflection. It merges a
            // newly loaded page into the existing collection.
            var combine = typeof(GadgetDetailViewModel).GetMethod("CombineGroups", BindingFlags.NonPublic | BindingFlags.Static);
            combine.Invoke(null, new object[] { groups, new List<GadgetDetailGroup>
            {
                new GadgetDetailGroup("Riverside Lofts", Tasks("Roof trusses")),
                new GadgetDetailGroup("Maple Street School", Tasks("Gym floor"))
            } });
            // A group whose key is already present is merged into the existing group, and only the
            // new key is appended after it.
            Assert.Equal(new[] { "Riverside Lofts", "Maple Street School" }, groups.Select(g => g.Keys));
            // The merged group was expanded, so rows from the next page are added after its own
            // rows in the visible list.
            Assert.Equal(new[] { "Footings", "Roof trusses" }, groups[0].Select(r => r.SummaryTitle));

            // The view model is built on the UI thread and starts loading straight away, so the
            // test waits for IsLoading to clear.
            var vm = Phone.Ui(() => new GadgetDetailViewModel(new GadgetDto { Key = "6a1f3c52-8e47-4b19-a2d0-3f5e9c71b804", Value = "Customer Contacts" }));
            Phone.WaitUntil(() => !vm.IsLoading);
            // More results are offered after a first page that does not hold every row. An error
            // turns the offer off even though rows are still missing.
            Assert.True(vm.HasMoreResults);
            vm.HasError = true;
            Assert.False(vm.HasMoreResults);
        }

        [Fact]
        public void Toolbar_item_follows_the_last_visibility_change_queued()
        {
            Phone.Launch();
            var item = new BindableToolbarItem { Text = "Upload File" };
            var page = Phone.Ui(() => new ContentPage { ToolbarItems = { item } });
            // Two visibility changes are queued in one UI call. The item must end up in the state
            // of the last change, which is visible.
            Phone.Ui(() => { item.IsVisible = false; item.IsVisible = true; });
            Assert.True(Phone.Ui(() => page.ToolbarItems.Contains(item)));
            // Hiding the item takes it out of the page's ToolbarItems.
            Phone.Ui(() => item.IsVisible = false);
            Assert.False(Phone.Ui(() => page.ToolbarItems.Contains(item)));
        }
    }
}
