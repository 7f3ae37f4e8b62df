/*
 * Declares a ListView subclass whose constructor adds nothing to the base.
 */
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class DraggableListView  : ListView
    {
        public DraggableListView()
        {
        }     
    }
}
