/*
 * Backs the detail page of one gadget row. It shows the row's summary title and offers model-file
 * and attachment commands when the row has a valid owner of a supported business object type. It
 * also refreshes the row from the server. The commands' can-execute checks read CanOpenModel and
 * Attachable whenever they are asked. ReloadData swaps in a freshly built GadgetRowProperties and
 * title, and keeps the old ones when the response does not hold exactly one row.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;
using LormeNix.ManagementMobile.Common;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.Router;
using LormeNix.ManagementMobile.Shared.Responses;
using LormeNix.ManagementMobile.ViewModels.Attachments;
using LormeNix.ManagementMobile.Views.Attachments;

namespace LormeNix.ManagementMobile.ViewModels.Gadgets
{
	public class GadgetRowViewModel : BaseViewModel
	{
		INavigation _navigation;

        public GadgetRowViewModel(INavigation navigation, GadgetDto gadget, GadgetRowProperties props)
		{
			_props = props;
			_navigation = navigation;
			
			GadgetInfo = gadget;
			// props must not be null, since the title is taken from its summary fields.
			ViewTitle = _props.SummaryTitle;
		}

		public GadgetDto GadgetInfo { get; }

		GadgetRowProperties _props;
		public GadgetRowProperties Props
		{
			get { return _props; }
			set { SetProperty(ref _props, value); }
		}

		public bool Attachable {
			get {
				if (HasEntityId) {
					var metaId = Props.BusinessObjectMetadataId;
					if (metaId == Metadata.BusinessObjectStructure || metaId == Metadata.BusinessObjectOrderTransaction || 
						metaId == Metadata.BusinessObjectProject || metaId == Metadata.BusinessObjectDeliveryGroup ||
						metaId == Metadata.BusinessObjectProductionGroup) {
						return true;
					}
				}
				return false;
			}
		}

		/// <summary>
		/// True only for structure, order transaction and item objects with a valid owner, and then
		/// only when SuiteVersionHelper.IsOpenMmdlSupported returns true.
		/// </summary>
		public bool CanOpenModel {
			get {
				if (HasEntityId) {
					var metaId = Props.BusinessObjectMetadataId;
					if (metaId == Metadata.BusinessObjectStructure || metaId == Metadata.BusinessObjectOrderTransaction || metaId == Metadata.BusinessObjectItem) {
						return SuiteVersionHelper.IsOpenMmdlSupported();
					}
				}
				return false;
			}
		}

		public bool HasEntityId => Props.HasValidOwner;

		ICommand _openModelFileCommand;
		public ICommand OpenModelFileCommand
		{
			get
			{
				return _openModelFileCommand ?? (_openModelFileCommand = new Command(() => ExecuteOpenModelFileCommand(), () => CanOpenModel));
			}
		}

		void ExecuteOpenModelFileCommand()
		{
			var vm = new ModelFiles.OpenModelFileViewModel(Props.Owner);
			vm.ShowModelFile();
		}

		ICommand _viewAttachmentsCommand;
		public ICommand ViewAttachmentsCommand
		{
			get
			{
				return _viewAttachmentsCommand ?? (_viewAttachmentsCommand = new Command(() => ExecuteViewAttachmentsCommand(), () => Attachable));
			}
		}

		void ExecuteViewAttachmentsCommand()
		{
			_navigation.PushAsync(new AttachmentsView(new AttachmentsViewModel(this)));
		}


        /// <summary>
        /// Requests the gadget for this row's database id and returns true only when the reply
        /// holds exactly one row. An expired session posts the session-expiration navigation
        /// message. In every case IsLoading and Message are reset before returning, including when
        /// the row has no valid id.
        /// </summary>
        internal async Task<bool> ReloadData()
        {
			bool reloaded = false;
			if (HasEntityId) {
				
				IsLoading = true;
				Message = "Refreshing...";

				// get new data 
				var client = new RouterClient(App.Info.User.AccessToken, App.Info.ApiUrl);
				var resp = await client.GetGadget(GadgetInfo.Key, 0, 10, string.Empty, Props.Owner.DbId);
				if (resp.IsSuccess()) {
					if (!resp.IsEmpty()) {
						var cols = resp.GadgetData.Columns;
						var dt = resp.GadgetData.Data;
						ConvertUtcDateTimeToLocalTime(dt);

						// Reload row info
						var rows = GadgetRowProperties.GenerateRows(resp.GadgetData.BusinessObjectMetadataId, dt.Rows.Cast<System.Data.DataRow>(), cols);
						if (rows.Count == 1) {
							// Assigning through Props raises change notification, so bindings pick
							// up the new row.
							Props = rows.First();
							ViewTitle = _props.SummaryTitle;
							reloaded = true;
						}
					}
				} else if (resp.ResultCode == ResponseResultCode.SessionExpired) {
					MessagingCenter.Send(new NavigationMessage(), Constants.NavigationMessages.HandleSessionExpiration);
				}

			}

			IsLoading = false;
			Message = string.Empty;
			return reloaded;
        }
	}
}
