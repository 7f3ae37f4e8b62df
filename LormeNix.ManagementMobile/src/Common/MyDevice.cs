/*
 * Reports the running platform by lower-casing Xamarin.Forms' Device.RuntimePlatform on every read
 * and testing the result for a substring.
 */
namespace LormeNix.ManagementMobile.Common
{
    using Xamarin.Forms;

    public static class MyDevice
    {
        private static string RuntimePlatform
        {
            get { return Device.RuntimePlatform.ToLower(); }
        }

        public static bool IsIos
        {
            get
            {
                // Because of the lower-casing the test ignores case; for example, "iOS" becomes
                // "ios" and matches.
                if (RuntimePlatform.Contains("ios"))
                {
                    return true;
                }

                return false;
            }
        }

        public static bool IsAndroid
        {
            get
            {
                if (RuntimePlatform.Contains("droid"))
                {
                    return true;
                }

                return false;
            }
        }

        public static bool IsWindows
        {
            get
            {
                if (RuntimePlatform.Contains("win"))
                {
                    return true;
                }

                return false;
            }
        }
    }
}
