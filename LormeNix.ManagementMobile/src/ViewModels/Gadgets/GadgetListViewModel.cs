/*
 * Lists the gadgets available to the signed-in user, marks those saved as favorites in the local
 * database, and can narrow the list to favorites. A refresh fetches the gadget list from the
 * server and builds AllGadgets with each entry's favorite flag, then SetVisibleGadgets chooses
 * what Gadgets shows. The favorites-only choice is stored per account and read back when the view
 * model is created.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using LormeNix.ManagementMobile.Common;
using static LormeNix.ManagementMobile.Common.Constants;
using LormeNix.ManagementMobile.Router;
using LormeNix.ManagementMobile.Shared.Dtos;
using Xamarin.Forms;
using System.Threading.Tasks;
using LormeNix.ManagementMobile.Shared.Responses;

namespace LormeNix.ManagementMobile.ViewModels.Gadgets
{
    public class GadgetListViewModel : BaseViewModel
    {
        private List<GadgetViewModel> _gadgets;
        private List<GadgetViewModel> _allGadgets;
        private bool _showFavoritesOnly;
        private ICommand _favoriteCommand;
        private ICommand _toggleFavoriteModeCommand;
        private ICommand _refreshCommand;

        public GadgetListViewModel()
        {
            ViewTitle = AppResources.GadgetsListPageTitle;

            var userAccountRecord = App.Database.UserAccounts.Get(App.Info.AccountName);
            // Assigning the field directly skips the setter, so reading the stored choice does not
            // write it back to the database.
            _showFavoritesOnly = userAccountRecord?.IsFavoritesOn ?? false;
            ExecuteRefreshCommand();
        }

        public ICommand FavoriteCommand =>
            _favoriteCommand ?? (_favoriteCommand = new Command<GadgetViewModel>(async gadget =>
                await ExecuteFavoriteCommandAsync(gadget)));

        private async Task ExecuteFavoriteCommandAsync(GadgetViewModel gadget)
        {
            try
            {
                // The flag flips before the database write and flips back if the write fails.
                gadget.IsFavorite = !gadget.IsFavorite;
                await App.Database.Gadgets.UpdateFavorite(gadget.Key, gadget.Value, gadget.IsFavorite);
                // In favorites-only mode the list is rebuilt so an unfavorited gadget drops out.
                // Removing the last favorite switches the mode off and shows every gadget, without
                // the alert.
                if (ShowFavoritesOnly)
                {
                    SetVisibleGadgets();
                }
            }
            catch(Exception)
            {
                gadget.IsFavorite = !gadget.IsFavorite;
            }
        }

        public ICommand ToggleFavoriteModeCommand =>
            _toggleFavoriteModeCommand ?? (_toggleFavoriteModeCommand = new Command(() =>
                {
                    ShowFavoritesOnly = !ShowFavoritesOnly;
                    // Passing true means that turning favorites-only on with no favorites sends
                    // NoFavoritesAlert, with this view model as sender, and reverts to the full
                    // list.
                    SetVisibleGadgets(true);
                }));

        public ICommand RefreshCommand =>
            _refreshCommand ?? (_refreshCommand = new Command(() => ExecuteRefreshCommand()));

        private void ExecuteRefreshCommand()
        {
            Message = AppResources.GadgetListLoadingMsg;
            IsLoading = true;
            HasError = false;
            
            // Only the visible list is emptied; AllGadgets keeps its old entries until a
            // successful load replaces them.
            Gadgets = new List<GadgetViewModel>();
            LoadUserGadgets();
        }

        public bool ShowFavoritesOnly
        {
            get => _showFavoritesOnly;
            set
            {
                if (SetProperty(ref _showFavoritesOnly, value, nameof(ShowFavoritesOnly)))
                {
                    // The setting is written only when the value actually changes; the save runs
                    // asynchronously and the setter does not wait for it.
                    SaveFavoriteFlagToDB(App.Info.AccountName, _showFavoritesOnly);
                }
            }
        }

        public List<GadgetViewModel> Gadgets
        {
            get => _gadgets;
            set
            {
                SetProperty(ref _gadgets, value, nameof(Gadgets));
            }
        }

        /// <summary>
        /// Builds a new filtered list on each read, so assigning it to Gadgets is a new reference
        /// and raises a change.
        /// </summary>
        public List<GadgetViewModel> FavoriteGadgets => AllGadgets.Where(x => x.IsFavorite).ToList();

        public List<GadgetViewModel> AllGadgets
        {
            get => _allGadgets;
            set => SetProperty(ref _allGadgets, value, nameof(AllGadgets));
        }

        private async void SaveFavoriteFlagToDB(string accountName, bool favoritesStatus)
        {
            await App.Database.UserAccounts.SetFavoritesStatus(accountName, favoritesStatus);
        }

        private async Task PopulateGadgets(List<GadgetDto> gadgets)
        {
            var favorites = await App.Database.Gadgets.GetFavorites();

            AllGadgets = (from g in gadgets
                          select new GadgetViewModel(g, favorites.Where(x => x.GadgetId == g.Key).Any()
                          )).ToList();
            
            SetVisibleGadgets();
        }

        private void SetVisibleGadgets(bool showNoFavesAlert = false)
        {
            if (ShowFavoritesOnly)
            {
                if (FavoriteGadgets.Count != 0)
                {
                    Gadgets = FavoriteGadgets;
                }
                else
                {
                    // Setting the property here also persists the switch-off to the database.
                    ShowFavoritesOnly = false;
                    if (showNoFavesAlert)
                    {
                        MessagingCenter.Send(this, "NoFavoritesAlert");
                    }
                }
            }

            if (!ShowFavoritesOnly)
            {
                Gadgets = AllGadgets;
            }
        }

        private async void LoadUserGadgets()
        {
            RouterClient client = new RouterClient(App.Info.User.AccessToken,App.Info.ApiUrl);
            var response = await client.GetUserGadgetList();
            string message = string.Empty;
            bool isResponseOk = false;
            // Success with an empty list, an expired session, listed errors and any other result
            // code all leave isResponseOk false, so each ends with HasError true. For an expired
            // session the message stays empty, and an unknown result appends its code on a second
            // line.
            if (response.ResultCode == ResponseResultCode.Success)
            {
                if (response.Gadgets.Any())
                {
                    isResponseOk = true;
                    await PopulateGadgets(response.Gadgets);
                }
                else
                {
                    message = AppResources.NoGadgetsFoundMsg;
                }
            }
            else if (response.ResultCode == ResponseResultCode.SessionExpired)
            {
                MessagingCenter.Send(
                                     new Common.NavigationMessage(),
                                     Common.Constants.NavigationMessages.HandleSessionExpiration
                                    );
            }
            else if (response.HasErrors)
            {
                message = string.Join(Environment.NewLine, response.Errors);
            }
            else
            {
                message = $"{AppResources.UnknownErrorLoadingGadgetMsg}{Environment.NewLine}{response.ResultCode}";
            }
            
            if (isResponseOk)
            {
                Message = string.Empty;
            }
            else
            {
                Message = message;
                HasError = true;
            }

            IsLoading = false;
        }
    }
}
