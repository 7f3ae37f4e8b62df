/*
 * A Picker subclass that adds no behaviour of its own.
 */
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class PickerExt : Picker
    {

        public PickerExt()
        {
        }
    }
}
