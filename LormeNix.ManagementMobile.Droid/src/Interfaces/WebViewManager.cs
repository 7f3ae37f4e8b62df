/*
 * Removes every cookie that this app's Android WebViews store, exposed to shared code as
 * IWebViewManager.
 */
using LormeNix.ManagementMobile.Interfaces;
using Android.Webkit;
[assembly: Xamarin.Forms.Dependency(typeof(LormeNix.ManagementMobile.Droid.Interfaces.WebViewManager))]

namespace LormeNix.ManagementMobile.Droid.Interfaces
{
    public class WebViewManager : IWebViewManager
    {
        public void ClearCookies()
        {
            Android.Webkit.CookieManager.Instance.RemoveAllCookie();
        }
    }
}
