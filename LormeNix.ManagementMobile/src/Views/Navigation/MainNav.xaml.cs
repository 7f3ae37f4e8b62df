/*
 * Runs the app's side-menu shell: a master-detail page whose menu is filled from one of two lists,
 * chosen by whether the user is signed in, and whose detail pane is replaced with a newly built,
 * styled navigation page. A page name flows from the tapped menu item through PresentPage, GetPage
 * and GetPageContent, where a switch maps it to a new content page; "Logout" is caught first and
 * handed to the login manager. While shown, the page handles session-expiry and alert messages,
 * subscribing on appearing and unsubscribing on disappearing.
 */
using System;
using System.Collections.Generic;
using LormeNix.ManagementMobile.Common;
using static LormeNix.ManagementMobile.Common.Constants;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.Interfaces;
using LormeNix.ManagementMobile.ViewModels;
using LormeNix.ManagementMobile.ViewModels.Accounts;
using LormeNix.ManagementMobile.Views.Accounts;
using LormeNix.ManagementMobile.Views.Gadgets;
using LormeNix.ManagementMobile.Views.HelpAbout;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Navigation
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainNav : MasterDetailPage
    {
        /// <summary>
        /// Records the name of the page last built by GetPageContent; unknown names are recorded as
        /// "About".
        /// </summary>
        private string _currentPage = string.Empty;
        private ILoginManager _loginManager;

        /// <summary>
        /// The login manager is shared with every Login and CloudLogin page this class builds, and
        /// it also performs logout.
        /// </summary>
        public MainNav(ILoginManager loginMgr)
        {
            InitializeComponent();

            PageHelpers.SetUseSafeArea(this);

            _loginManager = loginMgr;

            // On Windows the menu stays visible beside the detail pane instead of sliding over it.
            if (MyDevice.IsWindows)
                MasterBehavior = MasterBehavior.Split;

            Title = "NAVIGASHON";

            LoadMenu();
        }

        private void LoadMenu()
        {
            // Pages builds a new list on each read, so the menu only changes when ItemsSource is
            // assigned again, as the session-expiry handler does.
            menuList.ItemsSource = Pages;
            PresentInitialPage();
        }

        internal void PresentInitialPage()
        {
            // The detail pane starts as Home when signed in, as Cloud Login for a cloud user, and
            // as Login otherwise.
            if (App.Info.IsUserAuthenticated)
                PresentPage("Home");
            else if (App.Info.CloudUser)
                PresentPage("Cloud Login");
            else
                PresentPage("Login");
        }

        void MenuList_ItemTapped(object sender, ItemTappedEventArgs e)
        {
            // The cast holds because ItemsSource is only ever set from Pages, whose items are all
            // MenuItemObj.
            var menuItem = (MenuItemObj)e.Item;

            PresentPage(menuItem.PageTitle);

            // Manually deselect item
            var list = (ListView)sender;
            // Clearing the selection lets the same entry be tapped again and still raise
            // ItemTapped.
            list.SelectedItem = null;
            // Hides the menu pane after navigation.
            IsPresented = false;
        }

        internal void PresentPage(string pageName)
        {
            // "Logout" has no case in GetPageContent, so it must be caught here; passing it on
            // would fall to the default and open About.
            if (pageName == "Logout")
            {
                _loginManager.Logout();
                _loginManager.ShowMainPage();
            }
            else
                Detail = GetPage(pageName);
        }

        /// <summary>
        /// The optional view model only reaches the Login and Cloud Login pages, and only when its
        /// type matches; every other page ignores it.
        /// </summary>
        internal NavigationPage GetPage(string pageName, BaseViewModel viewModel = null)
        {
            return new MgmtNavigationPage(GetPageContent(pageName, viewModel));
        }

        private ContentPage GetPageContent(string pageName, BaseViewModel viewModel)
        {
            switch (pageName)
            {
                case "Home":
                    _currentPage = "Home";
                    return new Home();

                case "Gadgets":
                    _currentPage = "Gadgets";
                    return new GadgetList();

                case "Login":
                    _currentPage = "Login";

                    // A matching view model, such as the session-expiry one that carries a
                    // message, is passed to the page; otherwise the page is built without one.
                    if(viewModel is LoginViewModel)
                        return new Login(_loginManager, viewModel as LoginViewModel);

                    return new Login(_loginManager);

                case "Cloud Login":
                    _currentPage = "Cloud Login";

                    if (viewModel is CloudLoginViewModel)
                        return new CloudLogin(_loginManager, viewModel as CloudLoginViewModel);

                    return new CloudLogin(_loginManager);

                case "Accounts":
                    _currentPage = "Accounts";
                    return new AccountsPage();

                case "Help":
                    _currentPage = "Help";
                    return new HelpPage();

                case "About":
                // Any name not listed above, such as a misspelled title, shows the About page.
                default:
                    _currentPage = "About";
                    return new AboutPage();
            }
        }

        private List<MenuItemObj> Pages
        {
            get
            {
                if (App.Info.IsUserAuthenticated)
                {
                    // The titles here must match the switch cases in GetPageContent exactly, or
                    // tapping them opens About.
                    return new List<MenuItemObj>
                    {
                        new MenuItemObj(@"Home", @"btn_home_white.png"),
                        new MenuItemObj(@"Gadgets", @"btn_gadgets_white.png"),
                        new MenuItemObj(@"Accounts", @"btn_accountSettings_white.png"),
                        new MenuItemObj(@"Help", @"btn_help_white.png"),
                        new MenuItemObj(@"About", @"btn_about_white.png"),
                        new MenuItemObj(@"Logout", @"btn_logout_white.png"),
                    };
                }

                return new List<MenuItemObj>
                {
                    new MenuItemObj(@"Login", @"btn_login_white.png"),
                    new MenuItemObj(@"Cloud Login", @"btn_login_white.png"),
                    new MenuItemObj(@"Help", @"btn_help_white.png"),
                    new MenuItemObj(@"About", @"btn_about_white.png"),
                };
            }
        }

        protected override void OnAppearing()
        {
            SubscribeToMessages();
            base.OnAppearing();
        }

        void SubscribeToMessages()
        {
            MessagingCenter.Subscribe<NavigationMessage>(this, NavigationMessages.HandleSessionExpiration, (navigationMessage) =>
            {
                // Just in case
                _loginManager.Logout();
                // The menu is rebuilt after logout so that it shows the entries matching the
                // updated sign-in state.
                menuList.ItemsSource = Pages;

                // Redirect to Login Page
                LoginViewModel vm = new LoginViewModel
                {
                    Message = AppResources.MsgSessionExpired
                };
                // The detail pane is replaced directly with a Login page that shows the expiry
                // message.
                Detail = GetPage("Login", viewModel: vm);
            });

            MessagingCenter.Subscribe<DisplayAlertMessage>(this, NavigationMessages.ShowAlert, async (msg) =>
            {
                // A one-button alert gives no choice, so the callback gets true; for example, an
                // empty Accept with Cancel "OK" still reports true.
                bool isAccepted = true;

                if (!string.IsNullOrWhiteSpace(msg.Accept))               
                    isAccepted = await DisplayAlert(msg.Title, msg.Message, msg.Accept, msg.Cancel);                
                else                
                    await DisplayAlert(msg.Title, msg.Message, msg.Cancel);                

                msg.OnCompleted?.Invoke(isAccepted);
            });
        }

        protected override void OnDisappearing()
        {
            // Removing both subscriptions here keeps each appearance from adding a second handler
            // for the same message.
            UnsubscribeFromMessages();
            base.OnDisappearing();
        }

        void UnsubscribeFromMessages()
        {
            MessagingCenter.Unsubscribe<NavigationMessage>(this, NavigationMessages.HandleSessionExpiration);
            MessagingCenter.Unsubscribe<DisplayAlertMessage>(this, NavigationMessages.ShowAlert);
        }
    }

    internal class MenuItemObj
    {
        public string PageTitle { get; set; }
        public string ImageFileName { get; set; }

        public MenuItemObj(string title, string source)
        {
            PageTitle = title;
            ImageFileName = source;
        }
    }
    
    internal class MgmtNavigationPage : NavigationPage
    {
        public MgmtNavigationPage(Page root) : base(root)
        {
            // Both keys must exist in the application resources and hold Color values, or these
            // casts fail.
            BarBackgroundColor = (Color)Application.Current.Resources["AppNavColor"];
            BarTextColor = (Color)Application.Current.Resources["NavigationText"];
        }
    }
    
}
