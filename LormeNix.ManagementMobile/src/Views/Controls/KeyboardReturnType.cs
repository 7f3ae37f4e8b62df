/*
 * Return-key styles for a keyboard; Go comes first, so it is the default.
 */
namespace LormeNix.ManagementMobile.Views.Controls
{
    public enum KeyboardReturnType
    {
        Go,
        Next,
        Done,
        Send,
        Search
    }
}
