/*
 * Two draggable cells that each host a WrappedItemSelectionView. They differ only in the flag
 * passed to it: true for WrappedItemSelection and false for the group-by variant.
 */
using LormeNix.ManagementMobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class WrappedItemSelection : DraggableViewCell
    {
        public WrappedItemSelection()
        {
            View = new WrappedItemSelectionView(true);
        }
    }

    public class GroupByWrappedItemSelection : DraggableViewCell
    {
        public GroupByWrappedItemSelection()
        {
            View = new WrappedItemSelectionView(false);
        }
    }
}
