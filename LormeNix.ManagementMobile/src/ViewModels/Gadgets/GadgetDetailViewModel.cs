/*
 * Shows one gadget's data as a paged, searchable list that can be flat or grouped. Refresh and
 * search reset all state and fetch page zero, while load-more increments the page index and
 * fetches the next page of MAX_RESULTS rows. Each page's rows are appended to Data and merged into
 * Groups by group key. DisplayList hands the view either Groups or Data according to ShowGroups,
 * which each page sets from whether any column is marked group-by. Computed properties are
 * refreshed by explicit notifications at the end of each completed load.
 */
using LormeNix.ManagementMobile.Extensions;
using LormeNix.ManagementMobile.Router;
using LormeNix.ManagementMobile.Shared;
using LormeNix.ManagementMobile.Shared.Dtos;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.ViewModels.Gadgets
{
    public class GadgetDetailViewModel : BaseViewModel
    {
        private ObservableCollection<GadgetDetailGroup> _groups;
        private ObservableCollection<GadgetRowProperties> _data;
        private ICommand _loadMoreCommand;
        private ICommand _refreshCommand;
        private ICommand _searchCommand;
        private bool _isLoadingMore;
        private string _searchText;
        /// <summary>
        /// Page size passed to the server with each request.
        /// </summary>
        private static readonly int MAX_RESULTS = 15;
        /// <summary>
        /// A plain auto property, so changing it raises nothing by itself; LoadGadgetData raises
        /// its notification after each load.
        /// </summary>
        public bool ShowGroups { get; set; } = true;

        public GadgetDetailViewModel(GadgetDto gadget)
        {
            GadgetInfo = gadget;
            ViewTitle = GadgetInfo.Value;
            // Init is async void, so the constructor returns before any data arrives, with
            // IsLoading already true.
            ExecuteRefreshCommand();
        }

        public GadgetDto GadgetInfo { get; set; }

        public bool IsInteractive => GadgetInfo.IsInteractive;

        public string SearchText
        {
            get => _searchText;
            set => SetProperty(ref _searchText, value, nameof(SearchText));
        }

        public ObservableCollection<GadgetDetailGroup> Groups
        {
            get => _groups;
            set => SetProperty(ref _groups, value, nameof(Groups));
        }

        public ObservableCollection<GadgetRowProperties> Data
        {
            get => _data;
            set => SetProperty(ref _data, value, nameof(Data));
        }

        /// <summary>
        /// Has no setter, so its change is raised by LoadGadgetData.
        /// </summary>
        public IEnumerable<object> DisplayList => ShowGroups ? (IEnumerable<object>)Groups : Data;

        public bool HasMoreResults
        {
            get
            {
                // With 40 results on the server and pages of 15, this stays true after the first
                // and second pages and turns false once a third page brings Data to 40; an error
                // also stops further paging.
                return Data.Count < ActualTotalResults && !HasError;
            }
        }

        public string ResultsInfo
        {
            get
            {
                // Reads as 15 of 40 after the first page of such a list.
                return $"{Data.Count} of {ActualTotalResults}";
            }
        }

        private int PageIndex { get; set; }

        private int ActualTotalResults { get; set; }

        public bool IsLoadingMore
        {
            get => _isLoadingMore;
            set
            {
                SetProperty(ref _isLoadingMore, value, nameof(IsLoadingMore));
            }
        }

        public ICommand RefreshCommand
        {
            get
            {
                return _refreshCommand
                  ?? (_refreshCommand = new Command(
                    () =>
                    {
                        ExecuteRefreshCommand();
                    }));
            }
        }

        public ICommand SearchCommand
        {
            get
            {
                return _searchCommand
                  ?? (_searchCommand = new Command(
                    ExecuteSearchCommand,
                    CanExecuteSearchCommand));
            }
        }

        public ICommand LoadMoreCommand
        {
            get
            {
                return _loadMoreCommand
                  ?? (_loadMoreCommand = new Command(
                    async () => await ExecuteLoadMoreCommand(),
                    () =>
                    {
                        return HasMoreResults;
                    }));
            }
        }

        private void ExecuteRefreshCommand()
        {
            Message = AppResources.GadgetDetailLoadingMsg;
            Init();
        }

        private bool CanExecuteSearchCommand()
        {
            return true;
        }

        private void ExecuteSearchCommand()
        {
            Message = AppResources.GadgetSearchingMsg;
            // Search reuses the full reset in Init, so SearchText takes effect from page zero with
            // empty collections.
            Init();
        }

        /// <summary>
        /// Replacing Data and Groups with new instances is also what lets an older load still in
        /// flight recognize that its reply is stale.
        /// </summary>
        private async void Init()
        {
            IsLoading = true;
            HasError = false;
            PageIndex = 0;
            ActualTotalResults = 0;
            Data = new ObservableCollection<GadgetRowProperties>();
            Groups = new ObservableCollection<GadgetDetailGroup>();
            await LoadGadgetData();
        }

        private async Task<IEnumerable<GadgetDetailGroup>> ExecuteLoadMoreCommand()
        {
            Message = AppResources.GenericLoadingMsg;
            IsLoadingMore = true;
            HasError = false;
            // The page index moves forward before the fetch and stays advanced whatever the fetch
            // returns.
            PageIndex++;

            return await LoadGadgetData();
        }

        private async Task<IEnumerable<GadgetDetailGroup>> LoadGadgetData()
        {
            List<GadgetDetailGroup> groups = new List<GadgetDetailGroup>();
            
            HasError = false;
            // Captures the current collection before the await so the reference comparison below
            // can detect a reset made in the meantime.
            var rows = Data;
            RouterClient client = new RouterClient(App.Info.User.AccessToken, App.Info.ApiUrl);
            var response = await client.GetGadget(GadgetInfo.Key, PageIndex, MAX_RESULTS, SearchText);
            // A refresh or search made while this page was awaited replaced the collections, so
            // the reply is dropped.
            if (rows != Data)
            {
                return groups;
            }
            if (response.IsSuccess())
            {
                if (!response.IsEmpty())
                {
                    var columnInfos = response.GadgetData.Columns;
                    DataTable data = response.GadgetData.Data;

                    // Dates become local midnights before rows and group keys are built, so both
                    // see the same converted values.
                    ConvertUtcDateTimeToLocalTime(data);

                    List<GadgetRowProperties> newRows = new List<GadgetRowProperties>(
                        GadgetRowProperties.GenerateRows(
                        response.GadgetData.BusinessObjectMetadataId,
                        data.Rows.Cast<DataRow>(),
                        columnInfos));
                    ActualTotalResults = response.GadgetData.ActualTotalResults;
                    // Groups are built from the same page's table. CombineGroups then appends rows
                    // to groups whose key already exists from an earlier page and adds new groups,
                    // collapsed, at the end.
                    groups = CreateGroups(
                        response.GadgetData.BusinessObjectMetadataId,
                        data,
                        columnInfos);
                    CombineGroups(Groups, groups);

                    Data.AddRange(newRows);
                }
                else
                {
                    Message = AppResources.NoDataFoundForGadget;
                    HasError = true;
                }
            }
            else if (response.ResultCode == Shared.Responses.ResponseResultCode.SessionExpired)
            {
                MessagingCenter.Send(
                                     new Common.NavigationMessage(),
                                     Common.Constants.NavigationMessages.HandleSessionExpiration
                                    );
            }
            else if (response.HasErrors)
            {
                Message = string.Join(Environment.NewLine, response.Errors);
                HasError = true;
            }
            else
            {
                Message = AppResources.GenericErrorLoadingGadget;
                HasError = true;
            }

            if (!HasError)
            {
                Message = string.Empty;
            }

            // Computed members have no setters of their own, so their notifications and the
            // load-more can-execute state are raised here after each load that was not dropped.
            IsLoading = IsLoadingMore = false;
            OnPropertyChanged(nameof(HasMoreResults));
            OnPropertyChanged(nameof(ResultsInfo));
            OnPropertyChanged(nameof(ShowGroups));
            OnPropertyChanged(nameof(DisplayList));
            ((Command)LoadMoreCommand).ChangeCanExecute();

            return groups;
        }

        private static void CombineGroups(ObservableCollection<GadgetDetailGroup> groups, List<GadgetDetailGroup> newGroups)
        {
            foreach(var newGroup in newGroups)
            {
                var found = groups.FirstOrDefault(g => g.Keys == newGroup.Keys);
                if (found != null)
                {
                    found.AddRange(newGroup.GetChildren());
                }
                else
                {
                    groups.Add(newGroup);
                }
            }
        }

        /// <summary>
        /// Group-by columns are located by each DataColumnDto's Index in the table. Rows sharing
        /// the same values in those columns, joined with KEY_SEPARATOR, form one group, so Region
        /// North and Site A give key North;;;A. With no group-by columns every key is empty and all
        /// rows fall into one group.
        /// </summary>
        private List<GadgetDetailGroup> CreateGroups(string businessObjectMetadataId, DataTable dataTable, List<DataColumnDto> columnInfos)
        {
            List<DataColumn> groupByColumns = new List<DataColumn>();
            foreach (var columnInfo in columnInfos)
            {
                if (columnInfo.IsGroupBy)
                {
                    groupByColumns.Add(dataTable.Columns[columnInfo.Index]);
                }
            }

            ShowGroups = groupByColumns.Count > 0;

            var rowGroups = from row in dataTable.Rows.Cast<DataRow>()
                       group row by
       string.Join(
                    GadgetDetailGroup.KEY_SEPARATOR,
                    from col in groupByColumns
                    select row[col.ColumnName]
                   );

            List<GadgetDetailGroup> groups = new List<GadgetDetailGroup>();
            foreach (var item in rowGroups)
            {
                string key = item.Key != null ? item.Key.ToString() : string.Empty;
                groups.Add(new GadgetDetailGroup(
                    key,
                    GadgetRowProperties.GenerateRows(
                                                     businessObjectMetadataId,
                                                     item.Cast<DataRow>(),
                                                     columnInfos)));
            }

            return groups;
        }
    }
}
