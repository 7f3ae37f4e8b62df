/*
 * Checks the repositories behind App.Database in one sequence: accounts, favourite gadgets, gadget
 * fields and recent items. Each part uses names starting with Db or db-, so other data in the
 * shared database does not affect the asserts. The test ends by breaking the RecentItem table,
 * constructing SapphireMobileDatabase again, and then restoring it.
 */
using System.Collections.Generic;
using System.Linq;
using LormeNix.ManagementMobile.Data;
using LormeNix.ManagementMobile.Interfaces;
using LormeNix.ManagementMobile.Models;
using SQLite;
using Xamarin.Forms;
using Xunit;

namespace LormeNix.ManagementMobile.Tests
{
    [Collection("Phone")]
    public class DatabaseTests
    {
        [Fact]
        public async System.Threading.Tasks.Task Database_keeps_accounts_favourites_field_selections_and_recent_items()
        {
            Phone.Launch();
            var db = App.Database;

            var accounts = db.UserAccounts;
            await accounts.Save(new UserAccount { Name = "Db One", Url = "https://one.example" });
            await accounts.Save(new UserAccount { Name = "Db Two", Url = "https://two.example" });
            var one = accounts.Get("Db One");
            Assert.NotNull(one.Id);
            // Saving under an existing Name updates that record: the Id stays the same while the
            // Url and Username change.
            await accounts.Save(new UserAccount { Name = "Db One", Url = "https://new.example", Username = "u" });
            Assert.Equal((one.Id, "https://new.example", "u"), accounts.GetAll().Where(a => a.Name == "Db One").Select(a => (a.Id, a.Url, a.Username)).Single());

            await accounts.SetFavoritesStatus("Db Two", true);
            Assert.Equal((false, true), (accounts.Get("Db One").IsFavoritesOn, accounts.Get("Db Two").IsFavoritesOn));
            await accounts.Delete(one.Id);
            await accounts.Delete("Db Two");
            Assert.DoesNotContain(accounts.GetAll(), a => a.Name.StartsWith("Db "));

            var gadgets = db.Gadgets;
            async System.Threading.Tasks.Task<string[]> Favorites() =>
                (await gadgets.GetFavorites()).Select(g => g.GadgetId).Where(g => g.StartsWith("db-")).OrderBy(g => g).ToArray();
            await gadgets.UpdateFavorite("db-g1", "One", false);
            await gadgets.UpdateFavorite("db-g2", "Two", true);
            Assert.Equal(new[] { "db-g2" }, await Favorites());
            await gadgets.UpdateFavorite("db-g2", "Two", false);
            // After UpdateFavorite clears db-g2, inserting db-g1 with 3 and true makes it the only
            // db- favourite, and GetGroupCount returns the 3.
            await gadgets.Insert(new Gadget("db-g1", 3, true));
            Assert.Equal(new[] { "db-g1" }, await Favorites());
            Assert.Equal(3, await gadgets.GetGroupCount("db-g1"));

            var fields = db.GadgetFields;
            await fields.Insert(new List<GadgetField> { new GadgetField { GadgetId = "db-g1", GadgetFieldId = "a", Selected = true } });
            // The second Insert replaces the fields stored for db-g1, so a is gone and only b is
            // selected.
            await fields.Insert(new List<GadgetField>
            {
                new GadgetField { GadgetId = "db-g1", GadgetFieldId = "b", Selected = true },
                new GadgetField { GadgetId = "db-g1", GadgetFieldId = "c", Selected = false },
            });
            Assert.Equal("b,c", string.Join(",", (await fields.Get("db-g1")).Select(f => f.GadgetFieldId).OrderBy(f => f)));
            Assert.Equal("b", (await fields.GetSelected("db-g1")).Single().GadgetFieldId);

            var recent = db.RecentItems;
            // The items are inserted out of order but come back in descending UsedDate order.
            foreach (var day in new[] { "2024-05-02", "2024-05-03", "2024-05-01" })
                await recent.Insert(new RecentItem { Id = day, Type = "Db", UsedDate = day });
            Assert.Equal(new[] { "2024-05-03", "2024-05-02", "2024-05-01" }, (await recent.GetAll()).Where(r => r.Type == "Db").Select(r => r.Id));
            recent.DeleteAll();
            Assert.Empty(await recent.GetAll());

            // A RecentItem that can't be created leaves the other tables created.
            var file = DependencyService.Get<ILocalFile>().GetDatabaseFilePath("LormeNix.ManagementMobile.db3");
            using var connection = new SQLiteConnection(file);
            foreach (var table in new[] { "RecentItem", "Gadget", "GadgetField", "UserAccount" })
                connection.Execute($"DROP TABLE IF EXISTS [{table}]");
            // A view named RecentItem makes creating that table fail. Constructing
            // SapphireMobileDatabase must still create the other tables, so GetAll on accounts
            // returns an empty list instead of throwing.
            connection.Execute("CREATE VIEW [RecentItem] AS SELECT 1 AS Id");
            try
            {
                new SapphireMobileDatabase();
                Assert.Empty(accounts.GetAll());
            }
            finally
            {
                // The view is dropped and the database constructed again so the tables exist for
                // later tests in the Phone collection.
                connection.Execute("DROP VIEW [RecentItem]");
                new SapphireMobileDatabase();
            }
        }
    }
}
