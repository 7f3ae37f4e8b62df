/*
 * Wraps one SQLite database file, whose path a platform ILocalFile service supplies, behind four
 * accessor objects, one per table, each created on first use. The constructor opens the connection
 * into a static field and creates the tables. Every nested accessor class reads that static field,
 * so a SapphireMobileDatabase must be constructed before any accessor is used, and constructing
 * another one replaces the shared connection. Some methods return tasks, while others block on the
 * async connection with Wait.
 */
using LormeNix.ManagementMobile.Models;
using SQLite;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Data
{
	using Interfaces;

	public class SapphireMobileDatabase
	{
		private const string dbFileName = "LormeNix.ManagementMobile.db3";
		protected static SQLiteAsyncConnection database;

		/// <summary>
		/// Backing fields for the accessor properties; each is created on its first get and then
		/// reused.
		/// </summary>
		private UserAccountDAC _userAccounts;
		private RecentItemDAC _recentItems;
		private GadgetDAC _gadgets;
		private GadgetFieldsDAC _gadgetFields;

		public SapphireMobileDatabase()
		{
			// DependencyService resolves the platform's ILocalFile implementation, which supplies
			// the path of the database file.
			database = new SQLiteAsyncConnection(DependencyService.Get<ILocalFile>().GetDatabaseFilePath(dbFileName));

			// A failure here is logged only; any table after the failing call is not created, so
			// RecentItem, whose creation may fail, comes last.
			try
			{
				database.CreateTableAsync<Gadget>().Wait();
				database.CreateTableAsync<GadgetField>().Wait();
				database.CreateTableAsync<UserAccount>().Wait();
				database.CreateTableAsync<RecentItem>().Wait();
			}
			catch (Exception ex)
			{
				// for RecentItem, this is somewhat to be expected as it may try to create IF it does not exist, with a unique key
				System.Diagnostics.Debug.WriteLine("Failed: " + ex.Message, "CreateTableAsync");
			}
		}

		public UserAccountDAC UserAccounts
		{
			get
			{
				if (_userAccounts == null)
				{
					_userAccounts = new UserAccountDAC();
				}

				return _userAccounts;
			}
		}

		public RecentItemDAC RecentItems
		{
			get
			{
				if (_recentItems == null)
				{
					_recentItems = new RecentItemDAC();
				}

				return _recentItems;
			}
		}

		public GadgetDAC Gadgets
		{
			get
			{
				if (_gadgets == null)
				{
					_gadgets = new GadgetDAC();
				}

				return _gadgets;
			}
		}

		public GadgetFieldsDAC GadgetFields
		{
			get
			{
				if (_gadgetFields == null)
				{
					_gadgetFields = new GadgetFieldsDAC();
				}

				return _gadgetFields;
			}
		}

		public class GadgetDAC
		{
			public async Task<int> GetGroupCount(string gadgetId)
			{
				var gadget = await database.FindAsync<Gadget>(u => u.GadgetId == gadgetId);
				return gadget.GroupByCount;
			}

			/// <summary>
			/// Replaces any stored row with the same GadgetId: it deletes first, then inserts, and
			/// returns the insert's row count.
			/// </summary>
			public async Task<int> Insert(Gadget gadget)
			{
				await Delete(gadget.GadgetId);

				return await database.InsertAsync(gadget);
			}

			public async Task<Gadget> Get(string gadgetId)
			{
				return await database.FindAsync<Gadget>(u => u.GadgetId == gadgetId);
			}

			/// <summary>
			/// Returns the number of rows deleted, or 0 when no gadget with that id is stored.
			/// </summary>
			public async Task<int> Delete(string gadgetId)
			{
				var gadget = await database.FindAsync<Gadget>(u => u.GadgetId == gadgetId);

				if (gadget != null)
				{
					return await database.DeleteAsync(gadget);
				}

				return 0;
			}

			/// <summary>
			/// On an existing row only IsFavorite is changed and the other columns stay as stored;
			/// the result is the updated row count.
			/// </summary>
			public async Task<int> UpdateFavorite(string gadgetId, string gadgetName, bool isFavorite)
			{
				var record = await database.FindAsync<Gadget>(u => u.GadgetId == gadgetId);

				if (record != null)
				{
					record.IsFavorite = isFavorite;
					return await database.UpdateAsync(record);
				}

				// With no stored row, a new gadget is inserted with isFavorite; gadgetName is not
				// used.
				return await Insert(new Gadget(gadgetId, 1, isFavorite));
			}

			public async Task<List<Gadget>> GetFavorites()
			{
				return await database.Table<Gadget>().Where(g => g.IsFavorite == true).ToListAsync();
			}
		}

		public class GadgetFieldsDAC
		{
			public Task<List<GadgetField>> Get(string gadgetId)
			{
				return database.QueryAsync<GadgetField>("SELECT * FROM [GadgetField] WHERE GadgetId = ?", gadgetId);
			}

			public Task<int> Insert(List<GadgetField> fields)
			{
				// Deletes every stored field of the first element's gadget and waits for that to
				// finish before inserting, so the list replaces that gadget's fields. List
				// elements with other GadgetIds are inserted without being cleared first. An empty
				// list throws at fields[0].
				database.QueryAsync<GadgetField>("DELETE FROM [GadgetField] WHERE GadgetId = ?", fields[0].GadgetId).Wait();

				return database.InsertAllAsync(fields);
			}

			public Task<List<GadgetField>> GetSelected(string gadgetId)
			{
				// Returns only those fields of the gadget that are stored with Selected = 1.
				return database.QueryAsync<GadgetField>("SELECT * FROM [GadgetField] WHERE GadgetId = ? AND Selected = 1", gadgetId);
			}

			public Task<int> Delete(string gadgetId)
			{
				return database.ExecuteAsync("DELETE FROM [GadgetField] WHERE GadgetId = ?", gadgetId);
			}
		}

		public class RecentItemDAC
		{

			public Task<List<RecentItem>> GetAll()
			{
				// Newest first, by UsedDate.
				return database.QueryAsync<RecentItem>("SELECT * FROM [RecentItem] ORDER BY UsedDate Desc");
			}

			public Task<int> Insert(RecentItem item)
			{
				return database.InsertAsync(item);
			}

			public void DeleteAll()
			{
				// Empties the table by dropping and then recreating it, blocking until both steps
				// finish so that later inserts find the table.
				database.DropTableAsync<RecentItem>().Wait();
				database.CreateTableAsync<RecentItem>().Wait();
			}
		}

		public class UserAccountDAC
		{

			public Task<int> Delete(int? id)
			{
				string sql = $"DELETE FROM [UserAccount] WHERE Id = {id}";
				return database.ExecuteAsync(sql);
			}

			public Task<int> Delete(string accountName)
			{
				// The name is passed as a bound parameter through the ? placeholder.
				string sql = "DELETE FROM [UserAccount] WHERE Name = ?";
				return database.ExecuteAsync(sql, accountName);
			}

			public void DeleteAll()
			{
				database.DropTableAsync<UserAccount>().Wait();
				database.CreateTableAsync<UserAccount>().Wait();
			}

			/// <summary>
			/// Blocks the caller until the query finishes and returns all rows.
			/// </summary>
			public List<UserAccount> GetAll()
			{
				var task = database.QueryAsync<UserAccount>("SELECT * FROM [UserAccount]");
				task.Wait();
				return task.Result;
			}

			public UserAccount Get(string accountName)
			{
				// A null name is queried as the empty string; the first matching row is returned,
				// or null when none matches.
				var task = database.QueryAsync<UserAccount>("SELECT * FROM [UserAccount] WHERE Name = ?", accountName ?? string.Empty);
				task.Wait();

				if (task.Result == null || !task.Result.Any())
				{
					return null;
				}

				return task.Result.First();
			}

			/// <summary>
			/// Blocks while the account is loaded by Name, sets IsFavoritesOn, and then returns the
			/// update task without waiting for it.
			/// </summary>
			public Task<int> SetFavoritesStatus(string accountName, bool favoritesStatus)
			{
				var task = database.FindAsync<UserAccount>(u => u.Name == accountName);
				task.Wait();
				task.Result.IsFavoritesOn = favoritesStatus;

				return database.UpdateAsync(task.Result);
			}

			/// <summary>
			/// Upserts by Name. With no stored row, Id is set to null before the insert. Otherwise
			/// the stored row is changed through its Update method using account, and that row is
			/// written back.
			/// </summary>
			public Task<int> Save(UserAccount account)
			{
				var existing = Get(account.Name);

				if (existing == null)
				{
					account.Id = null;
					return database.InsertAsync(account);
				}
				else
				{
					existing.Update(account);
					return database.UpdateAsync(existing);
				}
			}

			/// <summary>
			/// Conditional("DEBUG") drops calls to this method from builds that do not define the
			/// DEBUG symbol.
			/// </summary>
			[System.Diagnostics.Conditional("DEBUG")]
			public void Output()
			{
				var task = database.QueryAsync<UserAccount>("SELECT * FROM [UserAccount]");
				task.Wait();

				if (task.Result != null)
				{
					foreach (var g in task.Result)
					{
						System.Diagnostics.Debug.WriteLine($"UserAccount - Id:{g.Id}");
						System.Diagnostics.Debug.WriteLine($"           Name:{g.Name}");
						System.Diagnostics.Debug.WriteLine($"           IsLoginOn:{g.IsLoginOn}");
					}
				}
				else
				{
					System.Diagnostics.Debug.WriteLine($"UserAccount - no records");
				}
			}

		}
	}
}
