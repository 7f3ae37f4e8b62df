// Stand-in for Xamarin.Forms.Platform.Android's FormsAppCompatActivity, with no renderers: it
// makes the loaded app current, sends the app's start/sleep/resume from the activity lifecycle,
// sends Appearing/Disappearing as the shown pages change (MainPage, Flyout and Detail, a
// navigation stack's current page, the top modal) while the activity's window is up, and hands
// alerts and action sheets to the stand-in device.
using System.Collections.Generic;
using Android.App;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    public class FormsAppCompatActivity : global::Android.App.Activity
    {
        Application application;
        bool started, asleep, windowUp;
        List<Page> shown = new List<Page>();

        public static int ToolbarResource { get; set; }

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new System.ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            MessagingCenter.Subscribe<Page, AlertArguments>(this, Page.AlertSignalName, (page, args) => StandInDevice.ShowAlert(args));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName, (page, args) => StandInDevice.ShowActionSheet(args));
        }

        protected internal override void OnStart()
        {
            base.OnStart();
            if (!started)
            {
                started = true;
                application?.SendStart();
            }
        }

        protected internal override void OnResume()
        {
            base.OnResume();
            windowUp = true;
            if (asleep)
            {
                asleep = false;
                application?.SendResume();
            }
        }

        protected internal override void OnPause()
        {
            base.OnPause();
            asleep = true;
            application?.SendSleep();
        }

        protected internal override void OnDestroy()
        {
            base.OnDestroy();
            windowUp = false;
            AfterWork();
            MessagingCenter.Unsubscribe<Page, AlertArguments>(this, Page.AlertSignalName);
            MessagingCenter.Unsubscribe<Page, ActionSheetArguments>(this, Page.ActionSheetSignalName);
        }

        internal override void AfterWork()
        {
            // A page's Appearing may itself change the pages, so this runs until nothing changes.
            for (int i = 0; i < 10 && UpdateShownPages(); i++) { }
        }

        bool UpdateShownPages()
        {
            var now = new List<Page>();
            var root = windowUp ? application?.MainPage : null;
            if (root != null)
            {
                var modals = root.Navigation.ModalStack;
                Collect(modals.Count > 0 ? modals[modals.Count - 1] : root, now);
            }
            var changed = false;
            for (int i = shown.Count - 1; i >= 0; i--)
                if (!now.Contains(shown[i]))
                {
                    changed = true;
                    StandInDevice.Print("hidden: " + Describe(shown[i]));
                    shown[i].SendDisappearing();
                }
            var before = shown;
            shown = now;
            foreach (var page in now)
                if (!before.Contains(page))
                {
                    changed = true;
                    page.IsPlatformEnabled = true;
                    StandInDevice.Print("shown: " + Describe(page));
                    page.SendAppearing();
                }
            StandInDevice.SetShownPage(now.Count > 0 ? now[now.Count - 1] : null);
            return changed;
        }

        static string Describe(Page page) => $"{page.GetType().FullName} \"{page.Title}\"";

        /// <summary>The page and the pages it shows; the last one added is the innermost.</summary>
        static void Collect(Page page, List<Page> into)
        {
            if (page == null)
                return;
            into.Add(page);
            if (page is FlyoutPage flyout)
            {
                Collect(flyout.Flyout, into);
                Collect(flyout.Detail, into);
            }
            else if (page is NavigationPage navigation)
                Collect(navigation.CurrentPage, into);
        }
    }
}
