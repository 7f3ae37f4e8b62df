/*
 * Declares a ViewCell subclass whose constructor adds nothing to the base cell.
 */
using LormeNix.ManagementMobile.Common;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class CarouselCellView : ViewCell
    {
        public CarouselCellView()
        {
        }
    }
}
