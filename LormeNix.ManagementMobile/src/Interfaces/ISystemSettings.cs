/*
 * Platform service that reports whether animations are enabled.
 */
namespace LormeNix.ManagementMobile.Interfaces
{
    public interface ISystemSettings
    {
        bool AnimationsEnabled { get; }
    }
}
