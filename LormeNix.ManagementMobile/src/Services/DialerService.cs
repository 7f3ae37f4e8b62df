/*
 * Asks the user to confirm a phone number in an alert, then dials it through the platform's
 * registered IDialer, and shows a second alert when dialing could not be started.
 */
using System;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Services
{
    public class DialerService
    {
        public static async void Call(Page page, string number)
        {
            if (await page.DisplayAlert(
                    string.Empty,
                    number,
                    AppResources.AcceptTextCallAlertButton,
                    AppResources.CancelTextAlertButton)
            )
            {
                // The private overload returns false when the dialer returns false, when no
                // IDialer is registered, and when dialing throws, so all three cases lead to the
                // same no-service alert.
                if (Call(number) == false)
                {
                    await page.DisplayAlert(
                        string.Empty,
                        AppResources.MsgTextNoServiceCallAlert,
                        AppResources.AcceptGenericTextAlertButton);
                }
            }
        }

        private static bool Call(string number)
        {
            bool result = false;
            try
            {
                var dialer = DependencyService.Get<LormeNix.ManagementMobile.Interfaces.IDialer>();
                if (dialer != null)
                {
                    result = dialer.Dial(number);
                }
            }
            catch (Exception)
            {
                result = false;
            }
            return result;
        }
    }
}
