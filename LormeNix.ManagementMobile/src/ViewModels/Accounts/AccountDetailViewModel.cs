/*
 * Wraps one stored UserAccount for display and editing, exposing its fields as bindable properties
 * that write straight through to the wrapped object, which AccountsViewModel later saves or
 * deletes.
 */
using LormeNix.ManagementMobile.Models;

namespace LormeNix.ManagementMobile.ViewModels.Accounts
{
    public class AccountDetailViewModel : BaseViewModel
    {
        private UserAccount _account;
        private bool _isCurrentAccount;

        public AccountDetailViewModel()
        {
            _account = new UserAccount();
            ViewTitle = AppResources.AddAccountButtonText;
        }

        /// <summary>
        /// An existing account is marked current when its name equals the app's active account
        /// name; the name is the only thing compared.
        /// </summary>
        public AccountDetailViewModel(UserAccount account)
        {
            _account = account;
            ViewTitle = _account.Name;
            if (_account.Name == App.Info.AccountName)
            {
                _isCurrentAccount = true;
            }
        }

        public string Name
        {
            get { return _account.Name; }
            set 
            {
                // The wrapped account is updated before SetProperty runs, so it holds the new
                // value whatever SetProperty does with its local copy.
                _account.Name = value;
                string previous = "asdfasdf";
                SetProperty(ref previous, value);
            }
        }

        public string Url 
        {
            get { return _account.Url; }
            set
            {
                _account.Url = value;
                string previous = "asdfasdf";
                SetProperty(ref previous, value);
            }
        }

        public string Username
        {
            get { return _account.Username; }
            set
            {
                _account.Username = value;
                string previous = "asdfasdf";
                SetProperty(ref previous, value);
            }
        }

        public bool IsCurrentAccount { get { return _isCurrentAccount; } }

        public bool IsNewAccount
        {
            // An account counts as new for as long as its Id has no value.
            get { return _account.Id.HasValue == false; }
        }

        internal UserAccount Account { get { return _account; } }

        public override string ToString()
        {
            return Name;
        }
    }
}
