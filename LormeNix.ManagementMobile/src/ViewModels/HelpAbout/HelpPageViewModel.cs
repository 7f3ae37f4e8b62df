/*
 * Supplies only the help page title; loading is set and cleared within the constructor.
 */
namespace LormeNix.ManagementMobile.ViewModels.HelpAbout
{
    internal class HelpPageViewModel : BaseViewModel
    {
        public HelpPageViewModel()
        {
            IsLoading = true;
            ViewTitle = AppResources.HelpPageTitle;
            Message = AppResources.GenericLoadingMsg;

            IsLoading = false;
        }
    }
}
