/*
 * Opens a URI with the device and falls back to an alert on the main page when it cannot.
 */
using System;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Services
{
    public class UriService
    {
        public static async void Open(Uri uri)
        {
            bool handled = false;
            if (uri != null)
            {
                try
                {
                    Device.OpenUri(uri);
                    handled = true;
                }
                catch (Exception)
                {
                    handled = false;
                }
            }

            // A null URI never reaches Device.OpenUri, so it gets the same alert as an exception
            // from the open call.
            if (handled == false)
            {
                await Application.Current.MainPage.DisplayAlert(
                    string.Empty,
                    "No application found to handle this action.",
                    AppResources.AcceptGenericTextAlertButton);
            }
        }
    }
}
