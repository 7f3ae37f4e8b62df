/*
 * Writes a byte array to a named file in the app's external "Attachments" folder and asks Android
 * to open it in another app. The name is resolved and checked to stay inside that folder, and the
 * bytes are written at once. The launch is then queued onto the UI thread with a FileProvider
 * content URI whose type comes from GetMimeType. Failures on either thread end as a short toast
 * with the exception message and are not passed to the caller.
 */
using System;
using System.IO;
using Android;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Webkit;
using Android.Widget;
using AndroidX.Core.Content;
using Java.IO;
using Java.Lang;
using Xamarin.Forms;
using LormeNixInterfaces = LormeNix.ManagementMobile.Interfaces;
[assembly: Xamarin.Forms.Dependency(typeof(LormeNix.ManagementMobile.Droid.Interfaces.FileViewerAndroid))]

namespace LormeNix.ManagementMobile.Droid.Interfaces
{
    public class FileViewerAndroid : LormeNixInterfaces.IFileViewer
    {
        void LormeNixInterfaces.IFileViewer.ShowFile(string fileName, byte[] fileContent)
        {
            try
            {
                var context = Android.App.Application.Context;

                //Android 10 way of doing things (FileProvider in directories specified in PATHS under }---xml/file_paths.xml---{ )
                var attachmentsDir = Path.GetFullPath(context.GetExternalFilesDir("Attachments").Path);
                var filePath = Path.GetFullPath(Path.Combine(attachmentsDir, fileName));
                // The resolved path must start with the folder plus a separator. A name like
                // "../x.pdf" that resolves beside the folder fails, and so does an empty name that
                // resolves to the folder itself; both end in the outer toast.
                if (!filePath.StartsWith(attachmentsDir.TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar, System.StringComparison.Ordinal))
                {
                    throw new System.ArgumentException("Invalid file name", nameof(fileName));
                }
                // FileMode.Create makes or truncates the file, and the handle is closed before
                // WriteAllBytes reopens the same path.
                FileStream fileToShow = new FileStream(filePath, FileMode.Create);
                if (System.IO.File.Exists(filePath))
                {
                    fileToShow.Close();
                    System.IO.File.WriteAllBytes(filePath, fileContent); //write Attachment to storage
                    var javaFile = new Java.IO.File(filePath);
                    javaFile.SetReadable(true, false);
                    //Android: If your app targets Android 11, you need to explicitly specify any apps that you would like to interact, even if it has an appropriate <intent-filter> declared in its manifest.
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // This block runs later on the UI thread, so the outer catch never sees
                        // its exceptions and it needs its own.
                        try
                        {
                            // GetUriForFile throws if no provider with this authority covers the
                            // file, and the catch below shows that as a toast.
                            var path = AndroidX.Core.Content.FileProvider.GetUriForFile(context.ApplicationContext, context.PackageName + ".fileprovider", javaFile);

                            // NewTask is required to start an activity from the application
                            // context, and GrantReadUriPermission lets the receiving app read the
                            // content URI.
                            ActivityFlags flags = ActivityFlags.NewTask | ActivityFlags.GrantReadUriPermission | ActivityFlags.NewDocument;
                            var intent = new Intent(Intent.ActionView);
                            intent.SetDataAndType(path, GetMimeType(path.ToString()));
                            intent.SetFlags(flags);

                            try
                            {
                                context.StartActivity(intent);
                            }
                            catch
                            {
                                // If the direct start throws, for example when no app handles the
                                // type, a chooser with the same flags is tried.
                                var chooserIntent = Intent.CreateChooser(intent, "View File");
                                chooserIntent.SetFlags(flags);
                                context.StartActivity(chooserIntent);
                            }
                        }
                        catch (System.Exception ex)
                        {
                            Toast.MakeText(context, ex.Message, ToastLength.Short).Show();
                        }
                    });
                }
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(Android.App.Application.Context, ex.Message, ToastLength.Short).Show();
            }
        }
        /// <summary>
        /// Takes the extension from the lower-cased URI and looks it up in Android's MIME table.
        /// Only "mmdl" gets a fixed type when the table has none, and other unknown extensions
        /// return the table's empty result.
        /// </summary>
        private static string GetMimeType(string uri)
        {
            var extension = MimeTypeMap.GetFileExtensionFromUrl(uri.ToLower());
            var result = MimeTypeMap.Singleton.GetMimeTypeFromExtension(extension);
            if (string.IsNullOrWhiteSpace(result))
            {
                if (extension == "mmdl")
                    result = "application/mmdl";
            }
            return result;
        }
    }
}
