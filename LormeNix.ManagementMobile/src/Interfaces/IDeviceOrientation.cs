/*
 * Platform service that reports the current device orientation.
 */
using LormeNix.ManagementMobile.Common;

namespace LormeNix.ManagementMobile.Interfaces
{
    public interface IDeviceOrientation
    {
        DeviceOrientations GetOrientation();
    }
}
