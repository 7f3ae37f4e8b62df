/*
 * Reports the installed app's version to shared code through IVersion. It reads the package info
 * and gives the version name followed by the numeric version code in parentheses, for example "1.2
 * (34)".
 */
using LormeNix.ManagementMobile.Interfaces;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Content.PM;
using Android.Telephony;
[assembly: Xamarin.Forms.Dependency(typeof(LormeNix.ManagementMobile.Droid.Interfaces.VersionAndroid))]

namespace LormeNix.ManagementMobile.Droid.Interfaces
{
    public class VersionAndroid : IVersion
    {
        public string Version
        {
            get
            {
                try
                {
                    var context = Application.Context;
                    var appInfo = context.PackageManager.GetPackageInfo(context.PackageName, PackageInfoFlags.MetaData);
                    var versionNumber = appInfo.VersionName;
                    var versionCode = appInfo.LongVersionCode;
                    return $"{versionNumber} ({versionCode})";
                }
                catch
                {
                    // Any failure while reading the package info yields an empty string instead of
                    // an exception.
                    return string.Empty;
                }
            }
        }
    }
}
