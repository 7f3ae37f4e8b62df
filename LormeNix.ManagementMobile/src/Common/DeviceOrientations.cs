/*
 * Orientation values; Undefined comes first, so it is the default.
 */
namespace LormeNix.ManagementMobile.Common
{
    public enum DeviceOrientations
    {
        Undefined,
        Landscape,
        Portrait,
    }
}
