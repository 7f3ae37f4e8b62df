/*
 * Wraps one column value of a gadget row as a bindable property. It keeps the typed value and
 * converts it to and from the text the view shows. It also saves edits to the server and fetches
 * the column's lookup list. Text written to DisplayString is parsed into the column's data type
 * and stored through Value, which sets HasChange. SaveProp later sends that value for the row's
 * Owner and clears the flag on success. ValueToDisplay works the other way, choosing a format from
 * the value's runtime type and the column's display type.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using LormeNix.ManagementMobile.Common;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.Router;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Shared.Responses;
using Xamarin.Forms;


namespace LormeNix.ManagementMobile.ViewModels.Gadgets
{
	public class GadgetPropViewModel : BaseViewModel
	{
		object _value;
		readonly GadgetRowProperties _parentRow;
		ObservableCollection<string> _lookupValues = new ObservableCollection<string>();
		/// <summary>
		/// Resolved from the column's data type name; when that name does not resolve, this stays
		/// null and DisplayToValue hands back the raw text unchanged.
		/// </summary>
		readonly Type _underlyingType;


		public GadgetPropViewModel (DataColumnDto columnDto, object propValue, GadgetRowProperties parentRow)
		{
			Column = columnDto;
			_value = propValue;
			_parentRow = parentRow;
			if (_value == DBNull.Value) { _value = null; }

			// Column and _underlyingType must be set before DisplayToValue runs, because it reads
			// both. A value whose runtime type differs from the column type, such as the string
			// "42" in an Int32 column, is round-tripped through its text into that type; if
			// parsing fails the value becomes null.
			_underlyingType = Type.GetType(Column.DataType);
			if (_value != null && _value.GetType() != _underlyingType) {
				_value = DisplayToValue(_value.ToString());
			}

		}

		internal bool HasChange { get; set; }

		DataColumnDto Column { get; }

		internal bool IsEditable => Column.IsEditable;

		internal bool IsDisplayDateTime {
			get {
				if (Column.DisplayType == FieldDisplayType.DateTime || Column.DisplayType == FieldDisplayType.DateTimeShort) { return true; }
				return false;
			}
		}
		internal bool IsAddress {
			get {
				if (Column.DisplayType == FieldDisplayType.Address) { return true; }
				return false;
			}
		}

		internal bool IsDynamicField {
			get {
				return !string.IsNullOrWhiteSpace(Column.DynamicId);
			}
		}
		/// <summary>
		/// True for any column whose name contains "note" in any case, or for a string value whose
		/// display text is longer than Constants.LONG_TEXT_LENGTH.
		/// </summary>
		internal bool IsLongText {
			get {
				if (Column.Name.ToLower().Contains("note")) { return true; }
				if (Value is string && DisplayString.Length > Constants.LONG_TEXT_LENGTH) { return true; }
				return false;
			}
		}

		public string Name => Column.Name;

		public object Value {
			get { return _value; }
			set {
				// The != compares object references, so a boxed value equal to the current one
				// still reaches SetProperty, and HasChange is set only when SetProperty reports a
				// change.
				if (value != _value) {
					bool changed = SetProperty(ref _value, value);
					if (changed) { HasChange = true; }
				}
			}
		}

		public ObservableCollection<string> LookupValues {
			get { return _lookupValues; }
			set {
				SetProperty(ref _lookupValues, value);
			}
		}


		#region "Display"

		/// <summary>
		/// Reading formats Value; writing parses the text into the column type and assigns it
		/// through Value, so an unparsable entry, such as "abc" in an Int32 column, stores null.
		/// </summary>
		public string DisplayString {
			get {
				return ValueToDisplay();
			}
			set {
				Value = DisplayToValue(value);
			}
		}

		/// <summary>
		/// DateTime gives the short date, bool gives Yes or No, and decimal, float and double go
		/// through DisplayNumber; integers, strings and everything else use ToString, which is also
		/// the fallback when a formatter throws.
		/// </summary>
		string ValueToDisplay()
		{
			if (Value == null) { return string.Empty; }

			try { 
				if (Value is DateTime) {
					return DisplayDateTime;
				}
				if (Value is Boolean) {
					return DisplayBoolean;
				}
				if (Value is decimal || Value is float || Value is double) {
					return DisplayNumber;
				}

			} catch (Exception) {
			}

			return Value.ToString();
		}

		/// <summary>
		/// Parses by the TypeCode of _underlyingType in the current culture. Any parse exception is
		/// swallowed and yields null, so a caller cannot tell a failed parse from an empty value.
		/// </summary>
		object DisplayToValue(string s)
		{
			try {
				if (_underlyingType == null) { return s; }

				switch (Type.GetTypeCode(_underlyingType)) {
					case TypeCode.Boolean:
						// The display text "Yes" or "No" reads back as the value it shows.
						return s == "Yes" || (s != "No" && Boolean.Parse(s));
					case TypeCode.Byte:
						return byte.Parse(s);
					case TypeCode.Char:
						return Char.Parse(s);
					case TypeCode.DateTime:
						return DateTime.Parse(s);
					case TypeCode.Decimal:
						if (Column.DisplayType == FieldDisplayType.Currency) {
							return Decimal.Parse(s, NumberStyles.Currency);
						}

						if (Column.DisplayType == FieldDisplayType.Percentage) {
							// Text with "%" (the display text, for example "50.00 %" for 0.5 in
							// en-US, or a typed "7.5%") is read as hundredths.
							return s.Contains("%") ? Decimal.Parse(s.Replace("%", ""), CultureInfo.CurrentCulture) / 100 : Decimal.Parse(s, CultureInfo.CurrentCulture);
						}

						// The default Number style accepts group separators, so N2 text such as
						// "1,234.50" parses back.
						return Decimal.Parse(s);
					case TypeCode.Double:
						return Double.Parse(s);
					case TypeCode.Int16:
						return Int16.Parse(s);
					case TypeCode.Int32:
						return int.Parse(s);
					case TypeCode.Int64:
						return long.Parse(s);
					case TypeCode.SByte:
						return sbyte.Parse(s);
					case TypeCode.Single:
						return float.Parse(s);
					case TypeCode.UInt16:
						return UInt16.Parse(s);
					case TypeCode.UInt32:
						return UInt32.Parse(s);
					case TypeCode.UInt64:
						return UInt64.Parse(s);
					case TypeCode.Empty:
					case TypeCode.DBNull:
						return null;
					case TypeCode.Object:
						return s;
					case TypeCode.String:
						return s;
				}
			} catch {
				return null;
			}

			return s;
		}

		string DisplayDateTime {
			get {
				if (Value is DateTime) {
					return GetDisplayDateTime((DateTime)Value);
				}

				return Value.ToString();				
			}
		}

		internal static string GetDisplayDateTime(DateTime dt)
		{
			return string.Format("{0:d}", dt);
		}

		/// <summary>
		/// Currency and percentage columns use the culture's currency and P2 formats; other
		/// floating and decimal values show two decimals with group separators, so 1234.5 becomes
		/// "1,234.50" in en-US.
		/// </summary>
		string DisplayNumber {
			get {
				if (Column.DisplayType == FieldDisplayType.Currency) {
					return DisplayCurrency;
				}
				if (Column.DisplayType == FieldDisplayType.Percentage) {
					return string.Format("{0:P2}", Value);
				}
				if (Value is float) { return ((float)Value).ToString("N2"); }
				if (Value is double) { return ((double)Value).ToString("N2"); }
				if (Value is decimal) { return ((decimal)Value).ToString("N2"); }
				return Value.ToString();
			}
		}

		string DisplayCurrency {
			get {
				return string.Format("{0:c}", Value);
			}
		}
		string DisplayBoolean {
			get {
				if (Value is Boolean && (bool)Value) { return "Yes"; }
				return "No";
			}
		}
		#endregion

		public override string ToString()
		{
			return DisplayString;
		}

		/// <summary>
		/// Sends Value only when it has changed and the column is editable, and returns true only
		/// when the server reports success. On failure HasError is set and Message carries the
		/// server's errors or a generic invalid-value text, while HasChange stays set so a later
		/// call sends the value again.
		/// </summary>
		internal async Task<bool> SaveProp()
		{
			bool saved = false;

			if (HasChange && IsEditable) {
				HasError = false;
				IsLoading = true;
				Message = "Saving...";

				// save change
				var client = new RouterClient(App.Info.User.AccessToken, App.Info.ApiUrl);
				SetItemResponse resp;
				if (Value is DateTime) {
					DateTime dt = (DateTime)Value;
					// On suite versions above 861 the chosen date is combined with the current
					// local time of day and converted to UTC before sending.
					if (SuiteVersionHelper.VersionNumber > 861) {
						dt = dt.Date.Add(DateTime.Now.TimeOfDay).ToUniversalTime();
					}

					resp = await client.SetEditableItem(_parentRow.Owner, Column, dt);
				} else {
					resp = await client.SetEditableItem(_parentRow.Owner, Column, Value);
				}

				if (resp.ResultCode == ResponseResultCode.Success) {
					Message = string.Empty;
					HasChange = false;
					saved = true;
				} else {
					HasError = true;
					Message = resp.FormattedErrors();
					if (string.IsNullOrWhiteSpace(Message)) {
						Message = AppResources.SaveError_InvalidValue;
					}
				}
				IsLoading = false;
			}
			// Raised even when nothing was sent, so the view re-reads the formatted text of the
			// current value.
			OnPropertyChanged("DisplayString");
			return saved;
		}

		internal async Task<bool> HasLookupValues()
		{
            if (Column.HasLookupValues) {
                await LoadLookupValues();
                if (LookupValues.Any()) {
                    return true;
                }
                return false;
            }
            return false;
		}

		async Task<ObservableCollection<string>> LoadLookupValues() 
		{
            // Fetches only while the list is empty, so a loaded list is reused; a successful
            // response with no items leaves the list empty, and the next call asks again.
            if (Column.HasLookupValues && !LookupValues.Any())
            {
                HasError = false;
                IsLoading = true;
                var originalValue = _value;
                Message = "Loading...";

                var client = new RouterClient(App.Info.User.AccessToken, App.Info.ApiUrl);
                var response = await client.GetEditableItemInfo(_parentRow.Owner, Column);
                if (response.ResultCode == ResponseResultCode.Success)
                {
                    Message = string.Empty;
                    if (response.LookupValues.Any())
                    {
                        LookupValues = new ObservableCollection<string>(response.LookupValues);
                        // _value is written back directly, bypassing the setter, so the value held
                        // before the request remains after LookupValues is replaced and HasChange
                        // is not touched.
                        _value = originalValue;
                        OnPropertyChanged("DisplayString");
                    }
                }
                else
                {
                    HasError = true;
                    Message = response.FormattedErrors();
                }
                IsLoading = false;
            }
            return LookupValues;
		}
	}
}
