/*
 * Lists every stored user account as an AccountDetailViewModel, and after each save or delete
 * reloads the whole list from the database.
 */
using LormeNix.ManagementMobile.Router;
using LormeNix.ManagementMobile.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.ViewModels.Accounts
{
    public class AccountsViewModel : BaseViewModel
    {
        private ObservableCollection<AccountDetailViewModel> _accounts;

        public ObservableCollection<AccountDetailViewModel> Accounts
        {
            get { return _accounts; }
            set { SetProperty(ref _accounts, value); }
        }

        public AccountsViewModel()
        {
            ViewTitle = AppResources.AccountsPageTitle;
            LoadAccounts();
        }

        public void LoadAccounts()
        {
            var dbList = App.Database.UserAccounts.GetAll();
            // A new collection replaces the old one instead of being edited in place, so bindings
            // are notified through the Accounts setter.
            this.Accounts = new ObservableCollection<AccountDetailViewModel>(dbList.Select(x => new AccountDetailViewModel(x)));
        }

        /// <summary>
        /// Deletion is keyed by account name; a failure is shown as an alert.
        /// </summary>
        internal async void DeleteAccount(AccountDetailViewModel account)
        {
            try
            {
                await App.Database.UserAccounts.Delete(account.Name);
                LoadAccounts();
            }
            catch(Exception ex)
            {
                ShowAlert("Error", ex.Message);
            }
        }

        /// <summary>
        /// Save receives the wrapped UserAccount, so what gets stored is whatever the detail view
        /// model's setters wrote into it; the list is reloaded only after Save completes.
        /// </summary>
        internal async void SaveAccount(AccountDetailViewModel account)
        {
            await App.Database.UserAccounts.Save(account.Account);
            LoadAccounts();
        }
    }
}
