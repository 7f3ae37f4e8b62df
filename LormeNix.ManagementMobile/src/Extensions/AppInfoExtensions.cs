/*
 * Persists an AppInfo as JSON in a local file through the platform's ILocalFile service, reads it
 * back into an existing instance, and deletes the file. Every method does nothing when no
 * ILocalFile implementation is registered with DependencyService. Saving writes the whole
 * serialized object, but loading copies only five properties back, so the target's other
 * properties keep the values they already hold.
 */
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.Interfaces;
using Xamarin.Forms;
using Newtonsoft.Json;
using static LormeNix.ManagementMobile.Common.Constants;

namespace LormeNix.ManagementMobile.Extensions
{
    public static class AppInfoExtensions
    {
        public static void LoadFromLocalFile(this AppInfo info)
        {
            var fileManager = DependencyService.Get<ILocalFile>();
            if (fileManager != null)
            {
                var appInfo = JsonConvert.DeserializeObject<AppInfo>(fileManager.Load(FileNames.AppInfo));

                // A file that deserializes to null leaves info untouched.
                if (appInfo != null)
                {
                    info.User = appInfo.User;
                    info.AccountName = appInfo.AccountName;
                    info.ApiUrl = appInfo.ApiUrl;
                    info.UserName = appInfo.UserName;
                    info.CloudUser = appInfo.CloudUser;
                }
            }
        }
        public static void SaveToLocalFile(this AppInfo info)
        {
            var fileManager = DependencyService.Get<ILocalFile>();
            if (fileManager != null)
            {
                var data = JsonConvert.SerializeObject(info);
                fileManager.Save(FileNames.AppInfo, data);
            }
        }
        public static void DeleteLocalFile(this AppInfo info)
        {
            var fileManager = DependencyService.Get<ILocalFile>();
            if (fileManager != null)
            {
                fileManager.Delete(FileNames.AppInfo);
            }
        }
    }
}
