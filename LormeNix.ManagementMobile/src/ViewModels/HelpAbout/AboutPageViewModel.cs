/*
 * Fills the about page with the app version from the platform's IVersion service and the suite
 * version from SuiteVersionHelper. All work is synchronous, so the loading flag set at the start
 * is cleared before the constructor returns.
 */
using LormeNix.ManagementMobile.Interfaces;
using LormeNix.ManagementMobile.Helpers;

using Xamarin.Forms;

namespace LormeNix.ManagementMobile.ViewModels.HelpAbout
{
    internal class AboutPageViewModel : BaseViewModel
    {
        private string _appVersion;
        private string _suiteVersion;
        private bool _showSuiteInfo;

        public AboutPageViewModel()
        {
            IsLoading = true;
            ViewTitle = AppResources.AboutPageTitle;
            Message = AppResources.GenericLoadingMsg;

            // DependencyService.Get resolves the platform implementation registered for IVersion.
            AppVersion = DependencyService.Get<IVersion>().Version;
            SetSuiteInfo();
        }

        public string AppVersion
        {
            get => _appVersion;
            set => SetProperty(ref _appVersion, value, nameof(AppVersion));
        }

        public string SuiteVersion
        {
            get => _suiteVersion;
            set => SetProperty(ref _suiteVersion, value, nameof(SuiteVersion));
        }

        public bool ShowSuiteInfo
        {
            get => _showSuiteInfo;
            set => SetProperty(ref _showSuiteInfo, value, nameof(ShowSuiteInfo));
        }

        private void SetSuiteInfo()
        {
            // Set Suite Version
            SuiteVersion = SuiteVersionHelper.VersionString;
            // The suite section is shown only when the helper reports its version as valid.
            ShowSuiteInfo = SuiteVersionHelper.IsVersionValid;

            IsLoading = false;
        }
    }
}
