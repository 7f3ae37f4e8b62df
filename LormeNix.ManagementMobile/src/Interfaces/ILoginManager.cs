/*
 * Service that shows the main page or logs out.
 */
namespace LormeNix.ManagementMobile.Interfaces
{
    public interface ILoginManager
    {
        void ShowMainPage();

        void Logout();
    }
}
