using System;
using System.IO;
using System.Linq;
using Android.App;
using Android.Telephony;
using LormeNix.ManagementMobile.Interfaces;
using LormeNix.ManagementMobile.Views.Controls;
using LormeNix.ManagementMobile.Views.Navigation;
using Xamarin.Forms;
using Xunit;

namespace LormeNix.ManagementMobile.Tests
{
    /// <summary>
    /// The "Phone" collection shares one PhoneFixture across these classes, and xUnit runs the
    /// tests of one collection one at a time, so the static StandInDevice state is never used by
    /// two tests at once.
    /// </summary>
    [Collection("Phone")]
    public class PlatformTests : IDisposable
    {
        readonly PhoneFixture _phone;
        public PlatformTests(PhoneFixture phone) => _phone = phone;
        /// <summary>
        /// Runs after every test, so a test also fails if StandInDevice recorded an uncaught
        /// exception, even when its own asserts passed.
        /// </summary>
        public void Dispose() => Assert.Empty(StandInDevice.UncaughtExceptions);

        /// <summary>No page of the app shows a phone or mail link, so one is put on the Home page and tapped.</summary>
        static void TapLink(Home home, UriLink link)
        {
            // The view tree may only be changed on the UI thread, hence Phone.Ui; the first
            // Layout<View> found in Home hosts the link.
            Phone.Ui(() => Phone.All<Layout<View>>(home).First().Children.Add(link));
            Phone.Tap(link);
        }

        [Fact]
        public void Phone_and_mail_links()
        {
            var home = Phone.SignIn(_phone.Server.BaseUrl);
            // The handler answers true only for the alert that shows the dialled number, so that
            // confirmation lets the call go ahead.
            StandInDevice.AlertHandler = a => a.Message == "207-555-0142";
            TapLink(home, Phone.Ui(() => new PhoneLink { Text = "207-555-0142" }));
            Phone.WaitUntil(() => StandInDevice.StartedIntents.Count == 1);
            Assert.Equal(new StandInDevice.StartedIntent("android.intent.action.DIAL", "tel:207-555-0142", null, Android.Content.ActivityFlags.NewTask, "dialer"), StandInDevice.StartedIntents[0]);
            Assert.Equal("Call", StandInDevice.Alerts.Single().Accept);

            // With the "dialer" handler gone, the next tap must end in the no-service alert and
            // start no new intent, leaving the count at one.
            StandInDevice.Handlers.RemoveAll(h => h.Name == "dialer");
            TapLink(home, Phone.Ui(() => new PhoneLink { Text = "207-555-0142" }));
            Phone.WaitUntil(() => StandInDevice.Alerts.Any(a => a.Message == AppResources.MsgTextNoServiceCallAlert));
            Assert.Single(StandInDevice.StartedIntents);

            // A mail link must open a VIEW intent with a mailto URI rather than a DIAL intent.
            TapLink(home, Phone.Ui(() => new EmailLink { Text = "site.office@keystone.example" }));
            Phone.WaitUntil(() => StandInDevice.StartedIntents.Count == 2);
            Assert.Equal("mailto:site.office@keystone.example", StandInDevice.StartedIntents[1].Data);
            Assert.Equal("android.intent.action.VIEW", StandInDevice.StartedIntents[1].Action);
        }

        [Fact]
        public void File_viewer_keeps_to_its_folder_and_picks_the_mime_type()
        {
            Phone.SignIn(_phone.Server.BaseUrl);
            var viewer = Phone.Ui(() => DependencyService.Get<IFileViewer>());
            var files = Path.Combine(StandInDevice.StorageRoot, "Android", "data", "com.lormenix.managementmobile", "files");
            // One name climbs out of the files folder, one reaches a sibling of Attachments, and
            // one is absolute; each must get an "Invalid file name" toast with nothing written.
            foreach (var name in new[] { "../escape.txt", "../Attachments2/escape.txt", "/tmp/escape.txt" })
                viewer.ShowFile(name, new byte[] { 1 });
            Assert.Equal(3, StandInDevice.Toasts.Count(t => t.StartsWith("Invalid file name")));
            Assert.False(File.Exists(Path.Combine(files, "escape.txt")) || File.Exists(Path.Combine(files, "Attachments2", "escape.txt")));

            // "PDF" in capitals still maps to application/pdf, while an unknown extension gives a
            // null type but its bytes are still written under Attachments.
            viewer.ShowFile("Survey.PDF", new byte[] { 1 });
            viewer.ShowFile("Survey.dwgx", new byte[] { 2 });
            Phone.WaitUntil(() => StandInDevice.StartedIntents.Count == 2);
            Assert.Equal(new[] { "application/pdf", null }, StandInDevice.StartedIntents.Select(i => i.Type));
            Assert.Equal(new byte[] { 2 }, File.ReadAllBytes(Path.Combine(files, "Attachments", "Survey.dwgx")));
        }

        [Fact]
        public void Dialer_is_available_through_an_app_or_a_phone_radio()
        {
            Phone.SignIn(_phone.Server.BaseUrl);
            var dialer = Phone.Ui(() => DependencyService.Get<IDialer>());
            // With PhoneType.None there is no phone radio, so the first Dial succeeds only through
            // the "dialer" handler; once that is removed Dial returns false and starts no intent.
            StandInDevice.PhoneType = PhoneType.None;
            Assert.True(dialer.Dial("555-0100"));
            StandInDevice.Handlers.RemoveAll(h => h.Name == "dialer");
            Assert.False(dialer.Dial("555-0101"));
            Assert.Equal(new[] { "tel:555-0100" }, StandInDevice.StartedIntents.Select(i => i.Data));
        }
    }
}
