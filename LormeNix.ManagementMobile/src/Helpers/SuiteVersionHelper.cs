/*
 * Keeps one process-wide copy of the server suite version, fetched for the authenticated account
 * and parsed from a dotted string into a VersionDto. UpdateVersion clears the state and then
 * refetches it. EnsureVersionSet fetches only when no valid version is held, and drops the held
 * version once the user is no longer authenticated. Feature checks compare a number taken from the
 * stored version against a fixed threshold.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LormeNix.ManagementMobile.Shared;
using LormeNix.ManagementMobile.Shared.Dtos;

namespace LormeNix.ManagementMobile.Helpers
{
    static class SuiteVersionHelper
    {
        private static VersionDto Version { get; set; } = new VersionDto();
        public static bool IsVersionValid { get; private set; } = false;

        public static string VersionString
        {
            get
            {
                return Version.FullVersionString;
            }
        }

        public static int VersionNumber
        {
            get
            {
                // Joins the digits of major, minor and build as text, so 5.1.4 gives 514 and
                // 10.1.0 gives 1010.
                return int.Parse(string.Format("{0}{1}{2}", Version.Major, Version.Minor, Version.Build));
            }
        }

        const int StructurePreviewSupportedVersion = 832;

        public static async Task<bool> UpdateVersion()
        {
            //Get from Service
            ClearVersion(); //Mark as InValid until you confirm its Valid
            if (App.Info.IsUserAuthenticated)
            {
                var response = await new Shared.RouterAdminClient(App.Info.ApiUrl).SapphireInfo(App.Info.AccountName);
                if (response.IsSuccess())
                {
                    IsVersionValid = ToVersionDto(response.Version);
                }
            }
            return IsVersionValid;
        }

        public static void ClearVersion()
        {
            IsVersionValid = false;
            Version = new VersionDto();
        }
        public static async Task<bool> EnsureVersionSet()
        {
            // With no valid version and no authenticated user, nothing is fetched and true is
            // still returned.
            if (!IsVersionValid)
            {
                if (App.Info.IsUserAuthenticated)
                {
                    return await UpdateVersion();
                }
            }
            else
            {
                if (!App.Info.IsUserAuthenticated)
                {
                    ClearVersion();
                }
            }
            return true;
        }

        public static bool IsOpenMmdlSupported()
        {
            return IsVersionSupported(StructurePreviewSupportedVersion);
        }

        private static bool IsVersionSupported(int supportedVersion)
        {
            if (int.Parse(SuiteVersionHelper.Version.GeneralizedVersionString) >= supportedVersion)
                return true;
            else
                return false;
        }

        private static bool ToVersionDto(string s)
        {
            try
            {
                var parts = s.Split('.');
                Version.Major = int.Parse(parts[0]);
                Version.Minor = int.Parse(parts[1]);
                Version.Build = int.Parse(parts[2]);
                Version.Revision = int.Parse(parts[3]);

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
