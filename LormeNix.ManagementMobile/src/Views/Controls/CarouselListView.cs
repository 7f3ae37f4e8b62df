/*
 * A ListView that sets SelectedItem back to null after each tap on a non-null item, so tapping
 * raises ItemTapped but leaves no row selected.
 */
using LormeNix.ManagementMobile.Common;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class CarouselListView : ListView
    {
        public CarouselListView ()
        {
            ItemTapped += CarouselListView_ItemTapped;
        }

        void CarouselListView_ItemTapped (object sender, ItemTappedEventArgs e)
        {
            if (e.Item == null)
                return;

            ((CarouselListView)sender).SelectedItem = null;
        }
    }
}
