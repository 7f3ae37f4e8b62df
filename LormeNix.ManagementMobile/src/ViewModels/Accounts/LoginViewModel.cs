/*
 * Holds the sign-in form state: account name, server URL, username and password, plus a list of
 * known accounts to pick from. The first read of Accounts loads the stored accounts, saves a
 * default production account with a default username when none exists under that name, adds an
 * unsaved placeholder for entering a new account, and selects the active account or else the first
 * one. Selecting an account fills the name, URL and username fields from it; Password is never
 * filled from an account.
 */
using LormeNix.ManagementMobile.Models;
using LormeNix.ManagementMobile.Router;
using System.Collections.Generic;
using System.Linq;

namespace LormeNix.ManagementMobile.ViewModels.Accounts
{
    public class LoginViewModel : BaseViewModel
    {
        private static readonly string DEFAULT_PROD_ACCOUNT_NAME = "LormeNix";
        private static readonly string DEFAULT_SERVER_URL = "https://server.example";
        private static readonly string NEW_ACCOUNT_NAME = "<Add New>";
        private static readonly string DEFAULT_PROD_USERNAME = "MobileUser";

        private bool _isNewAccount;
        private UserAccount _selectedAccount;
        private List<UserAccount> _accounts;

        private string username = string.Empty;
        private string password = string.Empty;
        private string accountName = string.Empty;
        private string apiUrl = string.Empty;
        
        public LoginViewModel()
        {
        }

        public List<UserAccount> Accounts
        {
            get
            {
                // The list is built only once, on first read; later reads return the same list,
                // placeholder included.
                if (_accounts == null)
                {
                    _accounts = App.Database.UserAccounts.GetAll();

                    var prodAccount = App.Database.UserAccounts.Get(DEFAULT_PROD_ACCOUNT_NAME);
                    if (prodAccount == null)
                    {
                        prodAccount = new UserAccount { Name = DEFAULT_PROD_ACCOUNT_NAME, Url = DEFAULT_SERVER_URL, Username = DEFAULT_PROD_USERNAME };
                        _accounts.Add(prodAccount);
                        // The default account is also appended to the in-memory list, because the
                        // list was read before this save.
                        App.Database.UserAccounts.Save(prodAccount);
                    }

                    _accounts.Add(new UserAccount { Name = NEW_ACCOUNT_NAME, Url = DEFAULT_SERVER_URL });

                    if (string.IsNullOrWhiteSpace(App.Info.AccountName) == false)
                    {
                        // An unknown remembered name gives null here, so the next check selects
                        // the first entry; with no stored accounts that is the newly created
                        // default account, since it comes before the placeholder.
                        SelectedAccount = _accounts.FirstOrDefault(a => a.Name == App.Info.AccountName);
                    }

                    if (SelectedAccount == null)
                    {
                        SelectedAccount = _accounts.FirstOrDefault();
                    }
                }

                return _accounts;
            }
        }

        public UserAccount SelectedAccount
        {
            get { return _selectedAccount; }
            set 
            { 
                SetProperty(ref _selectedAccount, value);
                if(_selectedAccount != null)
                {
                    this.AccountName = _selectedAccount.Name;
                    this.ApiUrl = _selectedAccount.Url;
                    // The placeholder is built with only Name and Url, so selecting it sets
                    // Username to whatever a new UserAccount holds.
                    this.Username = _selectedAccount.Username;
                    // Because this runs after AccountName was copied, choosing the placeholder
                    // leaves the name field blank rather than showing the placeholder's name.
                    this.IsNewAccount = _selectedAccount.Name == NEW_ACCOUNT_NAME;
                }
            }
        }

        public bool IsNewAccount
        {
            get { return _isNewAccount; }
            set
            {
                if(value == true)
                {
                    // clear the account field if we are adding a new one
                    this.AccountName = string.Empty;
                }
                SetProperty(ref _isNewAccount, value);
            }
        }

        public string AccountName 
        {
            get { return accountName; }
            set { SetProperty(ref accountName, value); }
        }
        public string ApiUrl
        {
            get { return apiUrl; }
            set { SetProperty(ref apiUrl, value); }
        }
        public string Username
        {
            get { return username; }
            set { SetProperty(ref username, value); }
        }
        public string Password 
        {
            get { return password; }
            set { SetProperty(ref password, value); }
        }
    }
}
