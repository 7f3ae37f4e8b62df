/*
 * Gives the device tests their shared setup and a helper that plays the user. Every class in the
 * "Phone" collection shares one PhoneFixture for the run, which owns a fresh home folder and a
 * started server. The assembly attribute turns off test parallelism, so only one test drives
 * StandInDevice at a time. Phone launches or signs in, runs work on the UI thread, polls until a
 * page or state appears, searches the element tree and sends taps. A typical test calls Launch or
 * SignIn, waits for a page, finds and taps a control, then waits for the result.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using LormeNix.ManagementMobile.Droid;
using LormeNix.ManagementMobile.Server;
using LormeNix.ManagementMobile.Views.Accounts;
using LormeNix.ManagementMobile.Views.Navigation;
using Xamarin.Forms;
using Xunit;
using Application = Xamarin.Forms.Application;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace LormeNix.ManagementMobile.Tests
{
    /// <summary>
    /// xUnit creates one PhoneFixture for every class marked with this collection name and disposes
    /// it after the last of them finishes.
    /// </summary>
    [CollectionDefinition("Phone")]
    public class PhoneCollection : ICollectionFixture<PhoneFixture> { }

    /// <summary>
    /// One home folder (the device's storage) and one stand-in server for every test that drives the phone.
    /// </summary>
    public sealed class PhoneFixture : IAsyncLifetime
    {
        public RunningServer Server { get; private set; }

        public async Task InitializeAsync()
        {
            // HOME points to a new temporary directory before anything starts, so Documents and
            // the session file resolve inside it rather than in the real home folder.
            Environment.SetEnvironmentVariable("HOME", Directory.CreateTempSubdirectory("lormenix-phone").FullName);
            Server = await StandInServer.StartAsync();
        }

        public async Task DisposeAsync()
        {
            // The device is reset before the server stops.
            StandInDevice.Reset();
            await Server.StopAsync();
        }
    }

    /// <summary>
    /// Plays the user: launches MainActivity on the stand-in device and works the Forms element tree.
    /// </summary>
    public static class Phone
    {
        public const string Account = "Keystone", User = "jsmith", Password = "Steel-Beam42";

        /// <summary>
        /// DoNotVerify returns the path even when the folder does not exist yet.
        /// </summary>
        public static string Documents => Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
        public static string SessionFile => Path.Combine(Documents, "LormeNix.ManagementMobile.AppInfo");

        public static void Launch(bool keepSession = false)
        {
            StandInDevice.Reset();
            // Deleting the session file makes the app start at Login. With keepSession, a saved
            // session is kept for the launch.
            if (!keepSession && File.Exists(SessionFile))
                File.Delete(SessionFile);
            StandInDevice.Launch<MainActivity>();
        }

        /// <summary>Launches with no session and signs in on the Login page; returns the Home page.</summary>
        public static Home SignIn(string server, string user = User, string password = Password)
        {
            Launch();
            var login = WaitFor(() => Shown as Login);
            FillLogin(login, Account, server, user, password);
            Tap(login.FindByName<Button>("btnLogin"));
            return WaitFor(() => Shown as Home);
        }

        public static void FillLogin(Page login, string account, string server, string user, string password)
        {
            Ui(() =>
            {
                var picker = Find<Picker>(login);
                // The picker is set to its last option before the fields are filled.
                picker.SelectedItem = picker.ItemsSource.Cast<object>().Last();
                login.FindByName<Entry>("account_name").Text = account;
                login.FindByName<Entry>("api_url").Text = server;
                login.FindByName<Entry>("username").Text = user;
                login.FindByName<Entry>("password").Text = password;
            });
        }

        public static Page Shown => StandInDevice.ShownPage;
        /// <summary>
        /// MainPage is cast to MainNav, so this throws if the app's main page is not a MainNav.
        /// </summary>
        public static MainNav Nav => Ui(() => (MainNav)Application.Current.MainPage);

        public static void Ui(Action action) => StandInDevice.RunOnUiThread(action);
        public static T Ui<T>(Func<T> func) => StandInDevice.Invoke(func);

        /// <summary>Polls on the UI thread until the probe gives a value.</summary>
        public static T WaitFor<T>(Func<T> probe, int seconds = 15) where T : class
        {
            var until = DateTime.UtcNow.AddSeconds(seconds);
            while (true)
            {
                var value = Ui(probe);
                if (value != null)
                    return value;
                if (DateTime.UtcNow > until)
                    throw new TimeoutException($"Waited in vain; shown: {Shown?.GetType().Name} \"{Shown?.Title}\"");
                Thread.Sleep(20);
            }
        }

        /// <summary>
        /// A met condition maps to an empty string, which is non-null, so WaitFor returns; an unmet
        /// one maps to null and polling continues.
        /// </summary>
        public static void WaitUntil(Func<bool> condition, int seconds = 15) =>
            WaitFor(() => condition() ? "" : null, seconds);

        /// <summary>Every element under root, depth first, that is a T and matches.</summary>
        public static IEnumerable<T> All<T>(Element root, Func<T, bool> match = null) where T : Element
        {
            // An explicit stack walks the tree depth first. Elements are produced lazily, as the
            // caller enumerates them.
            var stack = new Stack<Element>(new[] { root });
            while (stack.Count > 0)
            {
                var element = stack.Pop();
                if (element is T t && (match == null || match(t)))
                    yield return t;
                // Children are pushed in reverse, so the first child is popped first and matches
                // come out in tree order.
                foreach (var child in ((IElementController)element).LogicalChildren.Reverse())
                    stack.Push(child);
            }
        }

        /// <summary>
        /// The search runs on the UI thread and returns the first match, or null when nothing
        /// matches.
        /// </summary>
        public static T Find<T>(Element root, Func<T, bool> match = null) where T : Element => Ui(() => All(root, match).FirstOrDefault());

        /// <summary>
        /// Sends the button's click event, as a finger would.
        /// </summary>
        public static void Tap(Button button) => Ui(() => ((IButtonController)button).SendClicked());

        public static void Tap(View view) => Ui(() =>
        {
            // Every tap recognizer on the view fires, and a view with none does nothing.
            foreach (var tap in view.GestureRecognizers.OfType<TapGestureRecognizer>())
                tap.SendTapped(view);
        });

        /// <summary>
        /// Activates the first toolbar item that matches, and throws if none does.
        /// </summary>
        public static void Activate(Page page, Func<ToolbarItem, bool> match) =>
            Ui(() => ((IMenuItemController)page.ToolbarItems.First(match)).Activate());

        /// <summary>Taps the row that holds item, as a finger on the list would.</summary>
        public static void TapRow(ListView list, object item) => Ui(() =>
        {
            var items = list.ItemsSource.Cast<object>().ToList();
            // The row index is the item's position in ItemsSource, which is -1 when the item is
            // not there, and no cell is passed.
            list.NotifyRowTapped(items.IndexOf(item), null);
        });

        public static void Menu(string title) => Ui(() =>
        {
            var menu = Nav.FindByName<ListView>("menuList");
            // Menu items are matched by reading their PageTitle property through reflection. First
            // throws when no item has that title.
            TapRow(menu, menu.ItemsSource.Cast<object>().First(i => (string)i.GetType().GetProperty("PageTitle").GetValue(i) == title));
        });

        /// <summary>
        /// Lists every menu item's PageTitle in menu order, read on the UI thread.
        /// </summary>
        public static List<string> MenuTitles() => Ui(() => Nav.FindByName<ListView>("menuList").ItemsSource.Cast<object>()
            .Select(i => (string)i.GetType().GetProperty("PageTitle").GetValue(i)).ToList());
    }
}
