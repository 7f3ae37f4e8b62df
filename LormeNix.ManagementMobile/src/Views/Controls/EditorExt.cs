/*
 * Declares an Editor subclass whose constructor adds nothing to the base.
 */
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class EditorExt : Editor
    {
        public EditorExt()
        {
        }
    }
}
