/*
 * Opens the device dialer with a number for shared code that uses IDialer through the
 * Xamarin.Forms dependency service. Dial builds the dial intent in CanCall. IsIntentAvailable then
 * checks that something resolves the intent or that the device has a phone type. Only after that
 * check is the intent started, and Dial reports whether it started.
 */
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.Telephony;
using Android.Views;
using LormeNix.ManagementMobile.Interfaces;
[assembly: Xamarin.Forms.Dependency(typeof(LormeNix.ManagementMobile.Droid.Interfaces.PhoneDialer))]

namespace LormeNix.ManagementMobile.Droid.Interfaces
{
    public class PhoneDialer : IDialer
    {
        public bool Dial(string number)
        {
            if (CanCall(number, out var intent))
            {
                Application.Context.StartActivity(intent);
                // True means the dialer was launched, not that a call was placed.
                return true;
            }

            return false;
        }

        private bool CanCall(string number, out Intent intent)
        {
            // ActionDial opens the dialer with the number, which needs no permission; NewTask is
            // required because the activity is started from the application context.
            intent = new Intent(Intent.ActionDial);
            intent.SetFlags(ActivityFlags.NewTask);
            // The number is appended to the tel: URI as given, with no escaping.
            intent.SetData(Uri.Parse("tel:" + number));
            if (IsIntentAvailable(intent))
            {
                return true;
            }

            return false;
        }

        private static bool IsIntentAvailable(Intent intent)
        {
            var context = Application.Context;
            var packageManager = context.PackageManager;

            IList<ResolveInfo> intentServices = packageManager.QueryIntentServices(intent, PackageInfoFlags.Services);
            var intentActivities = packageManager.QueryIntentActivities(intent, PackageInfoFlags.Activities);
            var isResolved = intentActivities.Any()
                             || intentServices.Any();

            // The intent counts as available if it resolves to an activity or service. Failing
            // that, a phone type other than None is enough.
            return isResolved || TelephonyManager.FromContext(context).PhoneType != PhoneType.None;
        }
    }
}
