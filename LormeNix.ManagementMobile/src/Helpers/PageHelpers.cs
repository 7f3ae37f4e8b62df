/*
 * Walks the Xamarin.Forms element tree to find an enclosing page, and returns the app to its home
 * page.
 */
using System;
using LormeNix.ManagementMobile.Views.Navigation;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Helpers
{
    public static class PageHelpers
    {
        public static T FindParentPage<T>(Element element)
        {
            var navigatedFrom = element.Parent;
            // The walk starts at the parent, so element itself is never matched, and it stops at
            // the first ancestor that is T or derives from it.
            while (navigatedFrom != null && navigatedFrom.GetType() != typeof(T) && !(navigatedFrom is T))
            {
                navigatedFrom = navigatedFrom.Parent;
            }
            if (navigatedFrom == null)
            {
                throw new Exception(string.Format("FindParentPage: Parent {0} not found for element {1}", typeof(T), element));
            }
            return (T)(object)navigatedFrom;
        }

        public static void SetUseSafeArea(this Page page)
        {
        }
        /// <summary>
        /// Requires the app's MainPage to be a MainNav.
        /// </summary>
        public static void GoBackToHomePage(this Page page)
        {
           (Application.Current.MainPage as MainNav).PresentInitialPage();
        }
    }
}
