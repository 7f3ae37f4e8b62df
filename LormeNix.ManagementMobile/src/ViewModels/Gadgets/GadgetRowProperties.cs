/*
 * Builds one GadgetPropViewModel per column for each data row of a gadget and files it by
 * lower-cased column name into visible, summary and hidden sets. GenerateRows maps rows to
 * instances. The constructor adds every column first and only then builds Owner, because the row's
 * database id and guid are read back from the hidden set. Visible properties drive enumeration,
 * ToString and key lookups, while summary fields feed the cached formatted summary and the title.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Xamarin.Forms;
using LormeNix.ManagementMobile.Common;
using LormeNix.ManagementMobile.Shared.Dtos;

namespace LormeNix.ManagementMobile.ViewModels.Gadgets
{
	public class GadgetRowProperties : IEnumerable<GadgetPropViewModel>
	{
        Dictionary<string, GadgetPropViewModel> _props;
		Dictionary<string, GadgetPropViewModel> _summaryFields;
        Dictionary<string, GadgetPropViewModel> _hiddenFields;
		FormattedString _formattedSummary;
		readonly Guid _businessObjectMetadataId = Guid.Empty;


        GadgetRowProperties(string businessObjectMetadataId, DataRow row, List<DataColumnDto> columnInfos)
		{
			if (!Guid.TryParse(businessObjectMetadataId, out _businessObjectMetadataId)) {
				_businessObjectMetadataId = Guid.Empty;
			}
            
			_props = new Dictionary<string, GadgetPropViewModel>();
			_summaryFields = new Dictionary<string, GadgetPropViewModel>();
            _hiddenFields = new Dictionary<string, GadgetPropViewModel>();

            foreach (var col in columnInfos)
            {
				// row[col.Name] needs every listed column to exist in the row, and Dictionary.Add
				// throws if two column names match once lower-cased.
				Add(col, row[col.Name]);
            }
			Owner = new OwnerDto() { DbId = GetDbId(), Id = GetGuidId(), BusinessObjectMetadataId = _businessObjectMetadataId.ToString() };
        }

		internal static List<GadgetRowProperties> GenerateRows(string businessObjectMetadataId, IEnumerable<DataRow> rows, List<DataColumnDto> columnInfos)
		{
			var rowProperties = new List<GadgetRowProperties>();
			foreach (var row in rows) {
				rowProperties.Add(new GadgetRowProperties(businessObjectMetadataId, row, columnInfos));
			}
			return rowProperties;
		}

		public Guid BusinessObjectMetadataId => _businessObjectMetadataId;

		bool IsGroupObject {
			get {
				if (BusinessObjectMetadataId == Metadata.BusinessObjectDeliveryGroup
						|| BusinessObjectMetadataId == Metadata.BusinessObjectProductionGroup
						|| BusinessObjectMetadataId == Metadata.BusinessObjectInvoiceGroup) { return true; }				
				return false;
			}
		}

        public OwnerDto Owner { get; }

		string GetGuidId()
		{
			GadgetPropViewModel prop;
			bool found = false;
			if (IsGroupObject) {
				// for groups the real guid is in a different field than the Id for sorting issues.
				found = _hiddenFields.TryGetValue("groupsguidid", out prop);
			} else {
				found = _hiddenFields.TryGetValue("guidid", out prop);
			}
			// Returns empty when the field is absent or null, which makes HasValidOwner false.
			if (found && prop.Value != null) {
				return prop.DisplayString;
			}
			return string.Empty;
		}

        long GetDbId()
        {
			GadgetPropViewModel prop;
			bool found = false;
			if (IsGroupObject) {
				// for groups the real Id is in a different field than the Id for sorting issues.
				found = _hiddenFields.TryGetValue("groupsid", out prop);
			} else {
				found = _hiddenFields.TryGetValue("id", out prop);
			}
            long id;
			// Yields -1 when the field is absent, null or not a whole number; HasValidOwner treats
			// anything below zero as having no id.
			if (found && prop.Value != null && long.TryParse(prop.Value.ToString(),out id)) {
                return id;
			}
            return -1;
        }

        public bool HasValidOwner => !string.IsNullOrWhiteSpace(Owner.Id) && Owner.DbId > -1;

		public GadgetDetailGroup Parent { get; set; }


		/// <summary>
		/// Both branches give the property this row as its parent, which SaveProp uses to reach
		/// Owner. Hidden columns serve only the id lookups and are never enumerated.
		/// </summary>
		void Add(DataColumnDto col, object propValue)
		{
			string name = col.Name.ToLower();

			if (!col.IsHidden) {
				// isn't a hidden field
				var prop = new GadgetPropViewModel(col, propValue, this);
				_props.Add(name, prop);
				if (col.IsSummaryField) {
					_summaryFields.Add(name, prop);
				}
			} else {
				// is a hidden field
				var prop = new GadgetPropViewModel(col, propValue, this);
				_hiddenFields.Add(name, prop);
			}
		}

		/// <summary>
		/// Lower-cases the key to match how entries were stored, and searches only visible
		/// properties, so a hidden or unknown name returns empty.
		/// </summary>
		internal string GetString(string propKey)
		{
			GadgetPropViewModel prop;
			if (_props.TryGetValue(propKey.ToLower(), out prop)) {
				if (prop != null) { return prop.DisplayString; }
			}
			return string.Empty;
		}

        public override string ToString()
		{
			var rtnStr = string.Empty;
			foreach (var key in _props.Keys) {
				rtnStr += "'" + key + "' = " + GetString(key) + " ";
			}
			return rtnStr;
		}

        /// <summary>
        /// Builds a new list on every read, so enumeration walks a snapshot of the visible
        /// properties.
        /// </summary>
        List<GadgetPropViewModel> Props {
			get { return _props.Values.ToList(); }
		}


		public IEnumerator<GadgetPropViewModel> GetEnumerator() 
		{
			return Props.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return Props.GetEnumerator();
		}

		/// <summary>
		/// When no column is flagged as a summary field, visible properties are copied in on first
		/// read. The counter passes 3 after the fourth add, so at most four are taken, in
		/// dictionary enumeration order.
		/// </summary>
		public Dictionary<string, GadgetPropViewModel> SummaryFields {
			get { 
				if (!_summaryFields.Any() && _props.Any()) {
					int i = 0;
					foreach (var prop in _props) {
						_summaryFields.Add(prop.Key.ToLower(), prop.Value);
						i++; if (i > 3) { break; }
					}
				}
                return _summaryFields;
			}
		}

		/// <summary>
		/// Built once on first read and cached, so later value edits do not change it.
		/// </summary>
		public FormattedString FormattedSummary {
			get {
				if (_formattedSummary == null) {
					_formattedSummary = CreateFormattedSummary();
				}
				return _formattedSummary;
			}
		}

		/// <summary>
		/// The first summary field is a bold 20-point headline. Each later one starts a new line
		/// indented by three spaces at 15 points, and its own line breaks get the same indent, so
		/// multi-line values stay aligned. The PrimaryTextColor resource must exist in the
		/// application resources.
		/// </summary>
		FormattedString CreateFormattedSummary()
		{
			var summaryString = new FormattedString();
			if (SummaryFields.Any()) {				
				int i = 0;
				var color = (Color)Xamarin.Forms.Application.Current.Resources["PrimaryTextColor"];
				foreach (var item in SummaryFields) {
					if (i == 0) {
						summaryString.Spans.Add(new Span { Text = item.Value.DisplayString, ForegroundColor = color, FontSize = 20, FontAttributes = FontAttributes.Bold });
					} else {
						string displayString = item.Value.DisplayString.Replace(Environment.NewLine, Environment.NewLine + "   ");
						summaryString.Spans.Add(new Span { Text = Environment.NewLine + "   " + displayString, ForegroundColor = color, FontSize = 15, FontAttributes = FontAttributes.None });
					}
					i++;
				}
			}
			return summaryString;
		}

		public string SummaryTitle {
			get {
				if (SummaryFields.Any()) {
					return SummaryFields.First().Value.DisplayString;
				}
				return string.Empty;
			}
		}
    }
}
