/*
 * Reports whether system animations are on by reading the global animator duration scale. A scale
 * of zero, a missing setting (read as 0) or any exception while reading all count as off.
 */
using Android.App;
using Android.Provider;
using LormeNixInterface = LormeNix.ManagementMobile.Interfaces;
[assembly: Xamarin.Forms.Dependency(typeof(LormeNix.ManagementMobile.Droid.Interfaces.SystemSettingsAndroid))]

namespace LormeNix.ManagementMobile.Droid.Interfaces
{
    public class SystemSettingsAndroid : LormeNixInterface.ISystemSettings
    {
        public bool AnimationsEnabled
        {
            get
            {
                try
                {
                    // Any scale above 0, such as 0.5 or 1, means on.
                    return GetAnimationDurationScale() > 0;
                }
                catch
                {
                    return false;
                }
            }
        }
        private float GetAnimationDurationScale()
        {
            return Settings.Global.GetFloat(Application.Context.ContentResolver, Settings.Global.AnimatorDurationScale, 0);
        }
    }
}
