// Stand-in helper shared by the Xam.Plugin.Media and Xamarin.Plugin.FilePicker stand-ins: the
// device's shared storage is the folder "sdcard" under the user's Personal folder.
using System;
using System.IO;

namespace Plugins.StandIns
{
    internal static class DeviceStorage
    {
        // Read on every call so a change of HOME (as tests do) takes effect at once. DoNotVerify
        // keeps the path defined before the Personal folder exists (on .NET 8+ for Linux that is
        // $HOME/Documents, and without DoNotVerify a missing folder gives "").
        public static string Root
        {
            get
            {
                var personal = Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.DoNotVerify);
                return Path.Combine(personal, "sdcard");
            }
        }

        public static string Downloads
        {
            get { return Path.Combine(Root, "Download"); }
        }

        public static string Pictures
        {
            get { return Path.Combine(Root, "Pictures"); }
        }
    }
}
