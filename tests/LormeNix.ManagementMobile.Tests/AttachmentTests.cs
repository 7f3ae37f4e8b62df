using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.App;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.ViewModels.Attachments;
using LormeNix.ManagementMobile.ViewModels.Gadgets;
using LormeNix.ManagementMobile.Views.Attachments;
using LormeNix.ManagementMobile.Views.Gadgets;
using Xamarin.Forms;
using Xunit;

namespace LormeNix.ManagementMobile.Tests
{
    [Collection("Phone")]
    public class AttachmentTests : IDisposable
    {
        readonly PhoneFixture _phone;
        public AttachmentTests(PhoneFixture phone) => _phone = phone;
        /// <summary>
        /// xUnit disposes each test class instance after its test, so every test also fails if the
        /// device recorded an uncaught exception.
        /// </summary>
        public void Dispose() => Assert.Empty(StandInDevice.UncaughtExceptions);

        /// <summary>Signs in, opens the gadget and taps the record's row; returns its row view.</summary>
        GadgetRowView OpenRecord(string gadget, long dbId)
        {
            Phone.SignIn(_phone.Server.BaseUrl);
            Phone.Menu("Gadgets");
            var gadgets = Phone.WaitFor(() => (Phone.Shown as GadgetList)?.FindByName<ListView>("gadgetList"));
            var item = Phone.WaitFor(() => gadgets.ItemsSource?.Cast<GadgetViewModel>().FirstOrDefault(g => g.Value == gadget));
            Phone.TapRow(gadgets, item);
            var rows = Phone.WaitFor(() => (Phone.Shown as GadgetDetail)?.FindByName<ListView>("gadgetRowlist"));
            // A missing row yields the default tuple, whose row is null, so this waits until the
            // record is listed.
            Phone.WaitFor(() => Rows(rows).FirstOrDefault(r => r.row.Owner.DbId == dbId).row);
            Phone.Ui(() =>
            {
                var (g, i, _) = Rows(rows).First(r => r.row.Owner.DbId == dbId);
                // A grouped list needs the group index as well as the index inside the group,
                // which is why Rows yields both.
                if (rows.IsGroupingEnabled) rows.NotifyRowTapped(g, i, null);
                else rows.NotifyRowTapped(i, null);
            });
            return Phone.WaitFor(() => Phone.Shown as GadgetRowView);
        }

        /// <summary>
        /// Flattens the items into (group, index, row) tuples. In a flat list the group is always
        /// 0, and items that are not GadgetRowProperties are skipped.
        /// </summary>
        static IEnumerable<(int group, int index, GadgetRowProperties row)> Rows(ListView list)
        {
            var items = list.ItemsSource?.Cast<object>().ToList() ?? new List<object>();
            if (!list.IsGroupingEnabled)
                return items.OfType<GadgetRowProperties>().Select((r, i) => (0, i, r));
            return items.SelectMany((g, gi) => ((IEnumerable<object>)g).OfType<GadgetRowProperties>().Select((r, i) => (gi, i, r)));
        }

        static AttachmentsView OpenAttachments(GadgetRowView row)
        {
            // The toolbar item is matched by its bound command, not by its text.
            Phone.Activate(row, t => t.Command == ((GadgetRowViewModel)row.BindingContext).ViewAttachmentsCommand);
            return Phone.WaitFor(() => Phone.Shown as AttachmentsView);
        }

        static AttachmentsViewModel Vm(Page page) => Phone.Ui(() => (AttachmentsViewModel)page.BindingContext);

        static List<string> Names(AttachmentsView page) =>
            Phone.Ui(() => Vm(page).AvailableAttachments.Select(a => a.FileName).ToList());

        static string Device(params string[] parts) => Path.Combine(new[] { StandInDevice.StorageRoot }.Concat(parts).ToArray());

        static void Toolbar(Page page, string text) => Phone.Activate(page, t => t.Text == text);

        /// <summary>
        /// Returns once loading has ended with either some attachments or an error. A record with
        /// none, such as Structures 2001, gets past this check only through HasError.
        /// </summary>
        static AttachmentsView Loaded(AttachmentsView page)
        {
            Phone.WaitUntil(() => !Vm(page).IsLoading && (Vm(page).AvailableAttachments.Count > 0 || Vm(page).HasError));
            return page;
        }

        static AttachmentDto Entry(AttachmentsView page, string name) =>
            Phone.Ui(() => Vm(page).AvailableAttachments.FirstOrDefault(a => a.FileName == name));

        [Fact]
        public void Attachments_list()
        {
            var page = Loaded(OpenAttachments(OpenRecord("Active Projects", 1001)));
            // Folders come before files, and files are in name order. The later list confirms
            // this, with Added Later.txt placed between Drawings and Contract Summary.txt.
            Assert.Equal(new[] { "Drawings", "Contract Summary.txt", "Site Photo.png" }, Names(page));

            Phone.TapRow(Phone.Ui(() => page.FindByName<ListView>("listAttachments")), Entry(page, "Drawings"));
            // Tapping the folder pushes a second AttachmentsView, so this waits for one that is
            // not the first page.
            var folder = Phone.WaitFor(() => Phone.Shown != page ? Phone.Shown as AttachmentsView : null);
            Assert.Equal(new[] { "Ground Floor Plan.pdf", "North Elevation.pdf" }, Names(folder));

            // The file is written straight into the server's folder for record 1001 and deleted in
            // finally, so later tests see the seeded list again. A refresh after going back must
            // pick it up.
            var added = Path.Combine(_phone.Server.Store.AttachmentsFolder, "Projects", "1001", "Added Later.txt");
            File.WriteAllText(added, "new");
            try
            {
                Phone.Ui(() => folder.Navigation.PopAsync());
                Phone.WaitUntil(() => Phone.Shown == page);
                Phone.Ui(() => ((IListViewController)page.FindByName<ListView>("listAttachments")).SendRefreshing());
                Phone.WaitUntil(() => Names(page).Contains("Added Later.txt"));
                Assert.Equal(new[] { "Drawings", "Added Later.txt", "Contract Summary.txt", "Site Photo.png" }, Names(page));
            }
            finally { File.Delete(added); }

            var none = Loaded(OpenAttachments(OpenRecord("Structures", 2001)));
            // A record without attachments shows the not-available message and an empty list.
            Assert.Equal(AppResources.Attachments_NotAvailble, Phone.Ui(() => Vm(none).Message));
            Assert.Empty(Names(none));
        }

        [Fact]
        public void Open_a_file()
        {
            var page = Loaded(OpenAttachments(OpenRecord("Active Projects", 1001)));
            Phone.TapRow(Phone.Ui(() => page.FindByName<ListView>("listAttachments")), Entry(page, "Contract Summary.txt"));
            Phone.WaitUntil(() => StandInDevice.StartedIntents.Count > 0);

            var intent = StandInDevice.StartedIntents.Single();
            Assert.Equal("android.intent.action.VIEW", intent.Action);
            // Opening a file downloads it into files/Attachments under the app's data folder on
            // the device. It then starts a VIEW intent on a file provider content URI, with the
            // space in the name encoded as %20. The saved bytes must equal the server's.
            Assert.Equal("content://com.lormenix.managementmobile.fileprovider/attachments/Contract%20Summary.txt", intent.Data);
            Assert.Equal("text/plain", intent.Type);
            var saved = Device("Android", "data", "com.lormenix.managementmobile", "files", "Attachments", "Contract Summary.txt");
            Assert.Equal(_phone.Server.Store.ReadAttachment("Projects/1001/Contract Summary.txt"), File.ReadAllBytes(saved));

            var added = Path.Combine(_phone.Server.Store.AttachmentsFolder, "Projects", "1001", "Bolts & Nuts #2.txt");
            File.WriteAllText(added, "M12 x 40");
            try
            {
                Phone.Ui(() => ((IListViewController)page.FindByName<ListView>("listAttachments")).SendRefreshing());
                Phone.WaitUntil(() => Entry(page, "Bolts & Nuts #2.txt") != null);
                Phone.TapRow(Phone.Ui(() => page.FindByName<ListView>("listAttachments")), Entry(page, "Bolts & Nuts #2.txt"));
                // A name containing & and # may end in either an intent or an alert, so only the
                // downloaded content is checked here.
                Phone.WaitUntil(() => StandInDevice.StartedIntents.Count > 1 || StandInDevice.Alerts.Any());
                Assert.Equal("M12 x 40", File.ReadAllText(Path.Combine(Path.GetDirectoryName(saved), "Bolts & Nuts #2.txt")));
            }
            finally { File.Delete(added); }
        }

        [Fact]
        public void Upload_a_file()
        {
            var page = Loaded(OpenAttachments(OpenRecord("Active Projects", 1002)));
            var downloads = Device("Download");
            // With no Download folder, Upload File picks nothing: the list stays the same and no
            // alert is shown.
            if (Directory.Exists(downloads)) Directory.Delete(downloads, true);
            var before = Names(page);
            Toolbar(page, "Upload File");
            Phone.Ui(() => { });
            Assert.Equal(before, Names(page));
            Assert.Empty(StandInDevice.Alerts);

            Directory.CreateDirectory(downloads);
            File.WriteAllText(Path.Combine(downloads, "Site Diary.txt"), "day one");
            Toolbar(page, "Upload File");
            Phone.WaitUntil(() => Entry(page, "Site Diary.txt") != null);
            // Size is in bytes: "day one" is 7 bytes in UTF-8, and the longer text written next is
            // 16.
            Assert.Equal(7, Entry(page, "Site Diary.txt").Size);

            File.WriteAllText(Path.Combine(downloads, "Site Diary.txt"), "day one, day two");
            // The handler returns true for the File Exists alert, so the upload replaces the file.
            // Its size becomes 16, the server holds the new text, and the count stays one above
            // the starting list.
            StandInDevice.AlertHandler = a => a.Title == "File Exists";
            Toolbar(page, "Upload File");
            Phone.WaitUntil(() => Entry(page, "Site Diary.txt").Size == 16);
            Assert.Equal("day one, day two", System.Text.Encoding.UTF8.GetString(_phone.Server.Store.ReadAttachment("Projects/1002/Site Diary.txt")));
            Assert.Equal(before.Count + 1, Names(page).Count);
        }

        [Fact]
        public void Upload_photos()
        {
            var page = Loaded(OpenAttachments(OpenRecord("Active Projects", 1002)));
            var pictures = Device("Pictures");
            Directory.CreateDirectory(pictures);
            // Both files in Pictures are uploaded by a single Upload Photos action.
            File.WriteAllBytes(Path.Combine(pictures, "Crane A.png"), new byte[] { 1, 2, 3 });
            File.WriteAllBytes(Path.Combine(pictures, "Crane B.jpg"), new byte[] { 4, 5 });
            Toolbar(page, "Upload Photos");
            Phone.WaitUntil(() => Entry(page, "Crane A.png") != null && Entry(page, "Crane B.jpg") != null);
            Assert.Equal(new byte[] { 4, 5 }, _phone.Server.Store.ReadAttachment("Projects/1002/Crane B.jpg"));
        }

        [Fact]
        public void Take_a_photo()
        {
            var page = Loaded(OpenAttachments(OpenRecord("Active Projects", 1002)));
            Toolbar(page, "Take Photo");
            // The photo's name is IMG_ followed by an 8-digit group, an underscore, a 9-digit
            // group and .jpg. The server copy must match the file in the device's Pictures
            // subfolder.
            var photo = Phone.WaitFor(() => Vm(page).AvailableAttachments.FirstOrDefault(a => System.Text.RegularExpressions.Regex.IsMatch(a.FileName, @"^IMG_\d{8}_\d{9}\.jpg$")));
            Assert.Equal(File.ReadAllBytes(Device("Pictures", "LormeNix", photo.FileName)), _phone.Server.Store.ReadAttachment("Projects/1002/" + photo.FileName));
        }

        [Fact]
        public void Open_a_model_file()
        {
            var row = OpenRecord("Structures", 2001);
            // Record 2001's model file opens through an intent on a content URI with type
            // application/mmdl. Record 2003 instead shows the open-model failure alert and starts
            // no intent.
            Phone.Activate(row, t => t.Command == ((GadgetRowViewModel)row.BindingContext).OpenModelFileCommand);
            Phone.WaitUntil(() => StandInDevice.StartedIntents.Count > 0);
            var intent = StandInDevice.StartedIntents.Single();
            Assert.Equal("content://com.lormenix.managementmobile.fileprovider/attachments/North%20Tower%20Frame.mmdl", intent.Data);
            Assert.Equal("application/mmdl", intent.Type);

            row = OpenRecord("Structures", 2003);
            Phone.Activate(row, t => t.Command == ((GadgetRowViewModel)row.BindingContext).OpenModelFileCommand);
            Phone.WaitUntil(() => StandInDevice.Alerts.Any(a => a.Title == AppResources.TitleAlertOpenModelFailure));
            Assert.Empty(StandInDevice.StartedIntents);
        }

        [Fact]
        public void A_name_clash_ignores_case_and_New_adds_a_timestamp()
        {
            var page = Loaded(OpenAttachments(OpenRecord("Active Projects", 1002)));
            var downloads = Device("Download");
            if (Directory.Exists(downloads)) Directory.Delete(downloads, true);
            Directory.CreateDirectory(downloads);
            // BUILDING PERMIT.txt clashes with the record's Building Permit.txt even though the
            // case differs. Answering false to File Exists keeps both: the upload is stored as
            // BUILDING PERMIT_ plus an 8-digit and a 9-digit group before .txt, while the existing
            // file keeps its own content.
            File.WriteAllText(Path.Combine(downloads, "BUILDING PERMIT.txt"), "copy");
            StandInDevice.AlertHandler = a => false;
            Toolbar(page, "Upload File");

            var copy = Phone.WaitFor(() => Vm(page).AvailableAttachments.FirstOrDefault(a => a.FileName.StartsWith("BUILDING PERMIT_")));
            Assert.Matches(@"^BUILDING PERMIT_\d{8}_\d{9}\.txt$", copy.FileName);
            Assert.Equal("File Exists", StandInDevice.Alerts.Single().Title);
            Assert.Equal("copy", System.Text.Encoding.UTF8.GetString(_phone.Server.Store.ReadAttachment("Projects/1002/" + copy.FileName)));
            Assert.NotEqual("copy", System.Text.Encoding.UTF8.GetString(_phone.Server.Store.ReadAttachment("Projects/1002/Building Permit.txt")));
        }
    }
}
