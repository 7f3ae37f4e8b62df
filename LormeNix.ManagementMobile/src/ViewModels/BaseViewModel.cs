/*
 * Shared base for the app's view models. It holds the loading, error, message and title state that
 * pages bind to, and raises change notifications through one SetProperty helper that derived
 * setters call. Alerts leave as MessagingCenter messages, and a helper rewrites the DateTime
 * columns of a fetched DataTable before rows are built from it.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Xamarin.Forms;
using System.Data;
using System;
using System.Collections.Generic;

namespace LormeNix.ManagementMobile.ViewModels
{
    public abstract class BaseViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// IsLoading, Message and ViewTitle pass these names to SetProperty, so each must match its
        /// property name for bindings to refresh.
        /// </summary>
        public const string IsLoadingPropertyName = "IsLoading";
        public const string MessagePropertyName = "Message";
        public const string ViewTitlePropertyName = "ViewTitle";
        private string _message = string.Empty;
        private string _viewTitle = AppResources.AppName;
        private bool _isLoading;
        private bool _hasError;

        protected BaseViewModel()
        {
        }

        /// <summary>
        /// Raised before a backing field changes, with the Xamarin.Forms event types rather than
        /// the System.ComponentModel ones.
        /// </summary>
        public event Xamarin.Forms.PropertyChangingEventHandler PropertyChanging;

        public event PropertyChangedEventHandler PropertyChanged;

        public bool IsLoading
        {
            get => _isLoading;
            set => SetProperty(ref _isLoading, value, IsLoadingPropertyName);
        }

        public bool HasError
        {
            get => _hasError;
            set => SetProperty(ref _hasError, value, nameof(HasError));
        }

        public string Message
        {
            get => _message;
            set => SetProperty(ref _message, value, MessagePropertyName);
        }

        public virtual string ViewTitle
        {
            get => _viewTitle;
            set => SetProperty(ref _viewTitle, value, ViewTitlePropertyName);
        }

        /// <summary>
        /// Returns false and raises nothing when the value equals the stored one under the default
        /// comparer. Otherwise the order is onChanging, PropertyChanging, store, onChanged,
        /// PropertyChanged, so handlers of the first event still read the old value.
        /// </summary>
        protected bool SetProperty<U>(
                                      ref U backingStore, U value,
                                      [CallerMemberName] string propertyName = null,
                                      Action onChanged = null,
                                      Action<U> onChanging = null)
        {
            if (EqualityComparer<U>.Default.Equals(backingStore, value))
            {
                return false;
            }

            onChanging?.Invoke(value);
            OnPropertyChanging(propertyName);
            backingStore = value;

            onChanged?.Invoke();
            OnPropertyChanged(propertyName);

            return true;
        }

        public void OnPropertyChanging(string propertyName)
        {
            if (PropertyChanging == null)
            {
                return;
            }

            PropertyChanging(
                             this,
                             new Xamarin.Forms.PropertyChangingEventArgs(propertyName));
        }

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged == null)
            {
                return;
            }

            PropertyChanged(
                            this,
                            new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        ///     Shows an alert using Xamarin.Forms.DisplayAlert
        /// </summary>
        protected void ShowAlert(string title, string msg)
        {
            // Only posts a DisplayAlertMessage under the ShowAlert key, with the message object as
            // sender; a subscriber has to show it.
            MessagingCenter.Send(
                                 new Common.DisplayAlertMessage
                                 {
                                     Title = title,
                                     Message = msg
                                 },
                                 Common.Constants.NavigationMessages.ShowAlert
                                );
        }

        /// <summary>
        /// Rewrites each DateTime cell in place. A value in year 1900 or earlier becomes DBNull,
        /// and anything else is converted from UTC to local time and cut to midnight, so 23:30 UTC
        /// in a zone at UTC+2 becomes the next day at 00:00.
        /// </summary>
        protected void ConvertUtcDateTimeToLocalTime(DataTable dataTable)
        {
            foreach (DataColumn col in dataTable.Columns)
            {
                if (col.DataType == typeof(DateTime))
                {
                    foreach (DataRow row in dataTable.Rows)
                    {
                        object value = row[col];
                        if (value is DateTime dateTime)
                        {
                            if (dateTime.Year <= 1900)
                            {
                                row[col] = DBNull.Value;
                                continue;
                            }

                            dateTime = TimeZoneInfo.ConvertTimeFromUtc(dateTime, TimeZoneInfo.Local);
                            row[col] = new DateTime(dateTime.Year, dateTime.Month, dateTime.Day);
                        }
                    }
                }
            }
        }
    }
}
