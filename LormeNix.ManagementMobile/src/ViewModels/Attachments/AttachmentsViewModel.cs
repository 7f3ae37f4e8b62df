/*
 * Shows one owner's attachment files and uploads new files into the owner's attachment folder. The
 * root view model fetches the listing from the server through RouterClient and takes FolderPath
 * from the response; a child view model is built from a folder entry and shows that folder's
 * already-loaded children without calling the server. Each picked photo, camera shot or picked
 * file becomes an UploadFileData value, which is checked in ProcessUploadFileData, passes through
 * a name-clash prompt and is then uploaded into FolderPath. After an upload the local list is
 * patched instead of reloaded. Selecting an entry downloads it and passes the bytes to the
 * platform file viewer.
 */
using LormeNix.ManagementMobile.Common;
using static LormeNix.ManagementMobile.Common.Constants;
using LormeNix.ManagementMobile.Interfaces;
using LormeNix.ManagementMobile.Router;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Shared.Responses;
using LormeNix.ManagementMobile.ViewModels.Gadgets;
using Plugin.FilePicker;
using Plugin.FilePicker.Abstractions;
using Plugin.Media;
using Plugin.Media.Abstractions;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Windows.Input;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.ViewModels.Attachments
{
    public class AttachmentsViewModel : BaseViewModel
    {
        private ObservableCollection<AttachmentDto> _availableAttachments;
        private ICommand _uploadCommand;
        private ICommand _pickPhotosCommand;
        private ICommand _takePhotoCommand;
        /// <summary>
        /// Carries one picked file to ProcessUploadFileData: Valid false with no message means
        /// nothing was picked and is ignored, while a message means an error to show.
        /// </summary>
        private struct UploadFileData
        {
            internal bool Valid;
            internal string ErrorMessage;
            internal string FileName;
            internal Stream FileStream;
        }
        private ICommand _refreshCommand;
        private bool _isChildFolder;
        private string _folderPath;

        public AttachmentsViewModel(GadgetRowViewModel gadgetRow)
        {
            Owner = gadgetRow.Props.Owner;
            // The root starts with an empty FolderPath, so CanUpload stays false until the server
            // listing supplies the root folder.
            FolderPath = string.Empty;
            ViewTitle = "Attachments ";
            AvailableAttachments = new ObservableCollection<AttachmentDto>();
            LoadAttachments();
        }

        public AttachmentsViewModel(AttachmentsViewModel vm, AttachmentDto attachmentFolder)
        {
            Owner = vm.Owner;
            _isChildFolder = true;
            FolderPath = attachmentFolder.FullPath;
            ViewTitle = vm.ViewTitle + "/" + attachmentFolder.FileName;
            // A child copies its folder's children as they were in the parent's listing and never
            // fetches them again, which is why refresh is disabled for it.
            AvailableAttachments = new ObservableCollection<AttachmentDto>(attachmentFolder.Children);
        }

        public OwnerDto Owner { get; private set; }

        public string FolderPath
        {
            get { return _folderPath; }
            set
            {
                SetProperty(ref _folderPath, value);
                // CanUpload is computed from FolderPath, so its change is announced together with
                // FolderPath's.
                OnPropertyChanged("CanUpload");
            }
        }

        public ObservableCollection<AttachmentDto> AvailableAttachments
        {
            get { return _availableAttachments; }
            set { SetProperty(ref _availableAttachments, value); }
        }

        public ICommand RefreshCommand
        {
            get
            {
                // The command is created on first read and reused after that; its can-execute
                // check turns refresh off inside child folders.
                return _refreshCommand ??
                    (_refreshCommand = new Command(LoadAttachments, (param) => CanRefresh()));
            }
        }

        private bool CanRefresh()
        {
            return !_isChildFolder;
        }

        public ICommand PickPhotosCommand
        {
            get
            {
                return _pickPhotosCommand ??
                    (_pickPhotosCommand = new Command(UploadPickPhotos));
            }
        }

        public ICommand TakePhotoCommand
        {
            get
            {
                return _takePhotoCommand ??
                    (_takePhotoCommand = new Command(UploadTakePhoto));
            }
        }

        public ICommand UploadCommand
        {
            get
            {
                return _uploadCommand ??
                    (_uploadCommand = new Command(UploadPickFile));
            }
        }

        private async void UploadPickPhotos()
        {
            if (!CrossMedia.Current.IsPickPhotoSupported)
            {
                var data = new UploadFileData { Valid = false, ErrorMessage = "Permission not granted to photos." };
                ProcessUploadFileData(data);
                return;
            }

            var multipleMediaFile = await CrossMedia.Current.PickPhotosAsync(new PickMediaOptions(), new MultiPickerOptions());

            if (multipleMediaFile != null)
            {
                // An empty selection returns without any alert.
                if (!multipleMediaFile.Any())
                {
                    return;
                }

                foreach (var mediaFile in multipleMediaFile)
                {
                    var data = new UploadFileData { Valid = true };
                    if (MyDevice.IsIos)
                    {
                        // On iOS the picked file's name is replaced by IMG_, the GetTimestamp
                        // value and the original extension.
                        var fileExtension = Path.GetExtension(mediaFile.Path);
                        data.FileName = "IMG_" + GetTimestamp() + fileExtension;
                    }
                    else
                    {
                        data.FileName = Path.GetFileName(mediaFile.Path);
                    }
                    data.FileStream = mediaFile.GetStream();
                    // Each photo goes through the clash check and upload on its own, and Upload is
                    // not awaited, so several uploads and prompts can be in progress at the same
                    // time.
                    ProcessUploadFileData(data);
                }
            }
        }

        private async void UploadTakePhoto()
        {
            var data = new UploadFileData();
            if (!CrossMedia.Current.IsCameraAvailable || !CrossMedia.Current.IsTakePhotoSupported)
            {
                data.Valid = false;
                data.ErrorMessage = "No camera available.";
                ProcessUploadFileData(data);
                return;
            }

            var mediaFile = await CrossMedia.Current.TakePhotoAsync(new StoreCameraMediaOptions
            {
                PhotoSize = PhotoSize.Medium,
                AllowCropping = true,
                SaveToAlbum = true,
                Directory = "LormeNix",
                Name = "IMG_" + GetTimestamp() + ".jpg"
            });

            // A cancelled camera leaves data with Valid false and no message, so
            // ProcessUploadFileData does nothing with it.
            if (mediaFile != null)
            {
                data.Valid = true;
                data.FileName = Path.GetFileName(mediaFile.Path);
                data.FileStream = mediaFile.GetStream();
            }

            ProcessUploadFileData(data);
        }

        private async void UploadPickFile()
        {
            var data = new UploadFileData();
            try
            {
                var fileData = await CrossFilePicker.Current.PickFile();
                // A null result means the picker was dismissed; as with a cancelled camera, no
                // alert follows.
                if (fileData != null)
                {
                    data.Valid = true;
                    data.FileName = fileData.FileName;
                    data.FileStream = fileData.GetStream();
                }
            }
            catch (Exception ex)
            {
                data.Valid = false;
                data.ErrorMessage = ex.Message;
            }

            ProcessUploadFileData(data);
        }

        public bool CanUpload
        {
            get
            {
                return !string.IsNullOrWhiteSpace(FolderPath);
            }
        }

        private void ProcessUploadFileData(UploadFileData file)
        {
            // Only invalid data that carries a message is reported; invalid data without one, from
            // a cancelled pick, fails both checks and is dropped.
            if (file.Valid == false && string.IsNullOrWhiteSpace(file.ErrorMessage) == false)
            {
                ShowAlert("Error", file.ErrorMessage);
                return;
            }

            if (file.Valid)
            {
                EnsureUniqueUpload(file.FileName, file.FileStream);
            }
        }

        /// <summary>
        /// Upload errors reported by the server and exceptions are shown as an alert.
        /// </summary>
        private async void Upload(string fileName, Stream fileStream)
        {
            try
            {
                IsLoading = true;
                // The remote path is the current folder joined to the file name with Path.Combine,
                // so the separator is the device's.
                string remoteFilePath = Path.Combine(FolderPath, fileName);

                RouterClient client = new RouterClient(App.Info.User.AccessToken, App.Info.ApiUrl);
                AttachmentUploadResponse response = await client.UploadAttachment(Owner, remoteFilePath, fileStream);
                if (response.HasErrors)
                {
                    ShowAlert("Upload Error", response.FormattedErrors());
                    return;
                }

                AttachmentDto finalFile;
                // On success the listing is patched locally: an entry matched by name gets the new
                // size and is moved to the end of the list by the remove and add; otherwise a new
                // entry is built from the server's upload path and length.
                if (AttachmentExists(fileName, out finalFile))
                {
                    finalFile.Size = response.Length;
                    AvailableAttachments.Remove(finalFile);
                }
                else
                {
                    finalFile = new AttachmentDto
                    {
                        FileName = fileName,
                        FullPath = response.UploadPath,
                        IsDirectory = false,
                        Size = response.Length
                    };
                }

                AvailableAttachments.Add(finalFile);
            }
            catch (Exception ex)
            {
                ShowAlert("Upload Error", ex.Message);
            }
            finally
            {
                IsLoading = false;
            }
        }

        private bool AttachmentExists(string fileName, out AttachmentDto existingFile)
        {
            // Names are compared ignoring case, so Photo.JPG matches photo.jpg.
            existingFile = AvailableAttachments.FirstOrDefault(a => string.Compare(a.FileName, fileName, true) == 0);
            return existingFile != null;
        }

        private void EnsureUniqueUpload(string fileName, Stream fileStream)
        {
            AttachmentDto existingFile;
            // When the name already exists, the upload is deferred to the alert's OnCompleted
            // handler, and the alert is sent through MessagingCenter for a page to show; Overwrite
            // keeps the name, while New inserts an underscore and a timestamp before the
            // extension, so report.pdf becomes report_, the timestamp, then .pdf.
            if (AttachmentExists(fileName, out existingFile) == true)
            {
                var message = new DisplayAlertMessage
                {
                    Title = "File Exists",
                    Message = "File '" + fileName + "' already exists. Would you like to overwrite it?",
                    Accept = "Overwrite",
                    Cancel = "New",
                };
                message.OnCompleted += (accept) =>
                {
                    var uploadName = fileName;
                    if (accept == false)
                    {
                        var strippedFilename = Path.GetFileNameWithoutExtension(fileName);
                        var fileExtension = Path.GetExtension(fileName);
                        uploadName = strippedFilename + "_" + GetTimestamp() + fileExtension;
                    }
                    Upload(uploadName, fileStream);
                };

                MessagingCenter.Send(message, Constants.NavigationMessages.ShowAlert);
                // Returning here stops the upload from also starting at once; it starts only when
                // the prompt completes.
                return;
            }

            Upload(fileName, fileStream);
        }

        /// <summary>
        /// Builds a local-time stamp in the form yyyyMMdd_HHmmssfff; for four-digit years, padding
        /// keeps it at eight digits, an underscore and nine digits.
        /// </summary>
        private static string GetTimestamp()
        {
            var now = DateTime.Now;
            var ymd = string.Format("{0}{1}{2}", now.Year, now.Month.ToString("00"), now.Day.ToString("00"));
            var hms = string.Format("{0}{1}{2}{3}", now.Hour.ToString("00"), now.Minute.ToString("00"), now.Second.ToString("00"), now.Millisecond.ToString("000"));
            return string.Concat(ymd, "_", hms);
        }

        private async void LoadAttachments(object parameter = null)
        {
            IsLoading = true;
            HasError = false;
            Message = string.Empty;

            // The old list is cleared before the request, so the view is empty while loading and
            // stays empty if the server reports errors.
            AvailableAttachments.Clear();
            RouterClient client = new RouterClient(App.Info.User.AccessToken, App.Info.ApiUrl);

            var response = await client.GetAttachments(Owner);
            if (response.HasErrors)
            {
                HasError = true;
                this.Message = response.FormattedErrors();
            }
            else
            {
                List<AttachmentDto> files = new List<AttachmentDto>();

                // FolderPath is taken from the response, and CanUpload then decides what is shown:
                // with a blank root folder the files are discarded and a not-available message is
                // shown instead.
                FolderPath = response.RootFolderPath;
                foreach (var a in response.Attachments)
                {
                    files.Add(a);
                }

                if (CanUpload == false)
                {
                    HasError = true;
                    Message = AppResources.Attachments_NotAvailble;
                }
                else
                {
                    // Sorting relies on AttachmentDto's own CompareTo.
                    files.Sort((x, y) => { return x.CompareTo(y); });
                    AvailableAttachments = new ObservableCollection<AttachmentDto>(files);
                }
            }

            // IsLoading is cleared on the main thread after either the error path or the success
            // path.
            Device.BeginInvokeOnMainThread(() =>
            {
                IsLoading = false;
            });
        }

        public async void ShowAttachment(AttachmentDto selectedAttachment)
        {
            IsLoading = true;
            RouterClient client = new RouterClient(App.Info.User.AccessToken, App.Info.ApiUrl);

            // The download uses the entry's own full path rather than FolderPath, so the same call
            // serves entries shown in child folders.
            var response = await client.DownloadAttachment(Owner, selectedAttachment.FullPath);
            if (response.HasErrors)
            {
                ShowAlert("Download Error", response.FormattedErrors());
            }
            else
            {
                var viewer = DependencyService.Get<IFileViewer>();
                viewer.ShowFile(selectedAttachment.FileName, response.FileContent);
            }

            IsLoading = false;
        }
    }
}
