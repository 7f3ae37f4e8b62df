/*
 * Answers the shared orientation query on Android by reading the current display rotation and
 * mapping it to one of two values.
 */
using Android.App;
using Android.Runtime;
using Android.Views;
using LormeNix.ManagementMobile.Common;
[assembly: Xamarin.Forms.Dependency(typeof(LormeNix.ManagementMobile.Droid.Interfaces.DeviceOrientation))]

namespace LormeNix.ManagementMobile.Droid.Interfaces
{
    public class DeviceOrientation : LormeNix.ManagementMobile.Interfaces.IDeviceOrientation
    {
        public DeviceOrientations GetOrientation()
        {
            var rotation = Application.Context.GetSystemService("window").JavaCast<IWindowManager>().DefaultDisplay.Rotation;
            // Rotation is measured from the display's natural orientation, so 90° and 270° count
            // as Landscape and 0° and 180° fall through to Portrait.
            var isLandscapeSystemOrientation = (rotation == SurfaceOrientation.Rotation90) ||
                                               (rotation == SurfaceOrientation.Rotation270);

            return isLandscapeSystemOrientation ? DeviceOrientations.Landscape : DeviceOrientations.Portrait;
        }
    }
}
