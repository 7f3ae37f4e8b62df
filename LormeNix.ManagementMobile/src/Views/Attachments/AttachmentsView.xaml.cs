/*
 * Shows a list of attachments, lets the user open folders or single items, and offers upload
 * actions in the toolbar. The view model passed in becomes the page's binding context. The toolbar
 * items bind their commands and visibility to that view model by property name. Choosing a folder
 * opens a new page of the same kind, whose view model is built from the current one and the chosen
 * entry. Any other item is passed to the view model to display.
 */
using LormeNix.ManagementMobile.Common;
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.ViewModels.Attachments;
using LormeNix.ManagementMobile.Views.Controls;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media.Abstractions;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Attachments
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AttachmentsView : ContentPage
    {
        /// <summary>
        /// Casts the binding context on each read, so replacing the binding context with another
        /// type makes later reads throw.
        /// </summary>
        AttachmentsViewModel ViewModel
        {
            get { return (AttachmentsViewModel)BindingContext; }
            set { BindingContext = value; }
        }

        public AttachmentsView(AttachmentsViewModel vm)
        {
			ViewModel = vm;
            InitializeComponent();
            PageHelpers.SetUseSafeArea(this);
            AddToolbarItems();
        }

        private void AddToolbarItems()
        {
            var uploadFileItem = new BindableToolbarItem
            {
                Text = "Upload File",
                Icon = "upload_white_24.png",
                Order = ToolbarItemOrder.Primary,
            };
            // The binding path is only a property name, so it resolves against whatever binding
            // context the toolbar item gets from the page.
            uploadFileItem.SetBinding(MenuItem.CommandProperty, nameof(ViewModel.UploadCommand));
            uploadFileItem.SetBinding(BindableToolbarItem.IsVisibleProperty, nameof(ViewModel.CanUpload));
            ToolbarItems.Add(uploadFileItem);

            // The photo-library action is added only on iOS and Android, while file upload and
            // camera are added on every platform.
            if (MyDevice.IsIos || MyDevice.IsAndroid)
            {
                var uploadPhotosItem = new BindableToolbarItem
                {
                    Text = "Upload Photos",
                    Icon = "upload_photo_alternate_white_24.png",
                    Order = ToolbarItemOrder.Primary
                };
                uploadPhotosItem.SetBinding(MenuItem.CommandProperty, nameof(ViewModel.PickPhotosCommand));
                uploadPhotosItem.SetBinding(BindableToolbarItem.IsVisibleProperty, nameof(ViewModel.CanUpload));
                ToolbarItems.Add(uploadPhotosItem);
            }

            var takePhotoItem = new BindableToolbarItem
            {
                Text = "Take Photo",
                Icon = "camera_white_24.png",
                Order = ToolbarItemOrder.Primary,
            };
            takePhotoItem.SetBinding(MenuItem.CommandProperty, nameof(ViewModel.TakePhotoCommand));
            // Upload File, Upload Photos and Take Photo all bind their visibility to CanUpload, so
            // they show and hide together.
            takePhotoItem.SetBinding(BindableToolbarItem.IsVisibleProperty, nameof(ViewModel.CanUpload));
            ToolbarItems.Add(takePhotoItem);
        }

        private void ListView_ItemSelected(object sender, SelectedItemChangedEventArgs e)
        {
            if (e.SelectedItem == null)
                return;

            if (e.SelectedItem is AttachmentDto attachment)
            {
                // Clearing the selection lets the same row be tapped again, and the null selection
                // event this raises is ignored by the check above.
                listAttachments.SelectedItem = null;

                if (attachment.IsDirectory)
                {
                    // The push is not awaited, and the return keeps a folder from also being shown
                    // as a file.
                    Navigation.PushAsync(new AttachmentsView(new AttachmentsViewModel(ViewModel, attachment)));
                    return;
                }

                ViewModel.ShowAttachment(attachment);
            }
        }
    }
}
