/*
 * Declares a Picker subclass whose constructor adds nothing to the base.
 */
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class GroupByPicker : Picker
    {
        public GroupByPicker()
        {
        }
    }
}
