namespace LormeNix.ManagementMobile.Interfaces
{
    // for clearing web view cookies specifically
    public interface IWebViewManager
    {
        /// <summary>
        /// Removes web view cookies.
        /// </summary>
        void ClearCookies();
    }
}
