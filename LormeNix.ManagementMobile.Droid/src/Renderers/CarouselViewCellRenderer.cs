/*
 * Builds carousel cells as usual, then for each cell request makes the hosting Android ListView's
 * selector and cache color hint transparent so tapped rows show no highlight.
 */
using Android.Content;
using Android.Views;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportCell(typeof(LormeNix.ManagementMobile.Views.Controls.CarouselCellView), typeof(LormeNix.ManagementMobile.Droid.Renderers.CarouselViewCellRenderer))]

namespace LormeNix.ManagementMobile.Droid.Renderers
{
    class CarouselViewCellRenderer : ViewCellRenderer
    {
        protected override Android.Views.View GetCellCore(Cell item, Android.Views.View convertView, ViewGroup parent, Context context)
        {
            var view = base.GetCellCore(item, convertView, parent, context);

            // This runs for every cell but sets the same values each time.
            if (parent is Android.Widget.ListView listView)
            {
                listView.SetSelector(Android.Resource.Color.Transparent);
                listView.CacheColorHint = Android.Graphics.Color.Transparent;
            }

            return view;
        }
    }
}
