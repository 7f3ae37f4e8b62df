/*
 * Backs a screen for choosing a server account. The first read of Accounts loads the stored
 * accounts, creates and stores a default production account if none exists under that name, adds a
 * placeholder entry for adding a new account, and makes an initial selection. Choosing an account
 * copies its name and URL into the editable AccountName and ApiUrl fields; choosing the
 * placeholder blanks the name field so a new one can be typed.
 */
using LormeNix.ManagementMobile.Models;
using System.Collections.Generic;
using System.Linq;

namespace LormeNix.ManagementMobile.ViewModels.Accounts
{
    public class CloudLoginViewModel : BaseViewModel
    {
        private static readonly string DEFAULT_PROD_ACCOUNT_NAME = "LormeNix";
        private static readonly string DEFAULT_SERVER_URL = "https://server.example";
        private static readonly string NEW_ACCOUNT_NAME = "<Add New>";

        private bool _isNewAccount;
        private UserAccount _selectedAccount;
        private List<UserAccount> _accounts;

        private string accountName = string.Empty;
        private string apiUrl = string.Empty;


        public CloudLoginViewModel()
        {
        }

        public List<UserAccount> Accounts
        {
            get
            {
                // Loading happens only once, lazily, inside the getter; later reads return the
                // same list, including the placeholder entry, which is never saved.
                if (_accounts == null)
                {
                    _accounts = App.Database.UserAccounts.GetAll();

                    var prodAccount = App.Database.UserAccounts.Get(DEFAULT_PROD_ACCOUNT_NAME);
                    if (prodAccount == null)
                    {
                        prodAccount = new UserAccount { Name = DEFAULT_PROD_ACCOUNT_NAME, Url = DEFAULT_SERVER_URL };
                        _accounts.Add(prodAccount);
                        // The default account is also added to the in-memory list, because that
                        // list was read before the account was saved.
                        App.Database.UserAccounts.Save(prodAccount);
                    }

                    _accounts.Add(new UserAccount { Name = NEW_ACCOUNT_NAME, Url = DEFAULT_SERVER_URL });

                    if (string.IsNullOrWhiteSpace(App.Info.AccountName) == false)
                    {
                        // If the remembered account name is not in the list, FirstOrDefault
                        // returns null and the next check falls back to the first entry; with no
                        // stored accounts, for example, the list is the default account followed
                        // by the placeholder, and the default account is selected.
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
                if (_selectedAccount != null)
                {
                    this.AccountName = _selectedAccount.Name;
                    this.ApiUrl = _selectedAccount.Url;
                    // Order matters here: AccountName is first set from the account, and for the
                    // placeholder IsNewAccount then blanks it again.
                    this.IsNewAccount = _selectedAccount.Name == NEW_ACCOUNT_NAME;
                }
            }
        }

        public bool IsNewAccount
        {
            get { return _isNewAccount; }
            set
            {
                if (value == true)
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
    }
}
