/*
 * Holds shared constant values: an indent string, a text length threshold, one file name built
 * from a private prefix, and the key strings for navigation messages.
 */
namespace LormeNix.ManagementMobile.Common
{
    public static class Constants
    {
        public const string INDENT = "   ";
        public const short LONG_TEXT_LENGTH = 25;

        public static class FileNames
        {
            private const string baseName = "LormeNix.ManagementMobile.";
            /// <summary>
            /// Name built from the shared prefix, giving "LormeNix.ManagementMobile.AppInfo".
            /// </summary>
            public static string AppInfo = baseName + "AppInfo";
        }

        public static class NavigationMessages
        {
            /// <summary>
            /// These keys are static fields, not const, and each string equals its member name.
            /// </summary>
            public static string HandleSessionExpiration = "HandleSessionExpiration";
            public static string ShowAlert = "ShowAlert";
        }
    }
}
