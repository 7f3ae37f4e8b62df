using Android.Views;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using View = Android.Views.View;
[assembly: Xamarin.Forms.ExportCell(typeof(LormeNix.ManagementMobile.Views.Controls.DraggableViewCell), typeof(LormeNix.ManagementMobile.Droid.DragAndDropViewCellRenderer))]

namespace LormeNix.ManagementMobile.Droid
{
	/// <summary>
	/// Gives every Forms cell its own drag listener so drops on a row are handled by that row.
	/// </summary>
	public class DragAndDropViewCellRenderer : ViewCellRenderer
    {
		/// <summary>
		/// Gets the cell core.
		/// </summary>
		/// <returns>The cell core.</returns>
		/// <param name="item">Item.</param>
		/// <param name="convertView">Convert view.</param>
		/// <param name="parent">Parent.</param>
		/// <param name="context">Context.</param>
		protected override View GetCellCore(Cell item, View convertView, ViewGroup parent, Android.Content.Context context)
		{
			// The cell view is both the listener's target and the view it measures position from.
			var view = base.GetCellCore(item, convertView, parent, context);

			view.SetOnDragListener(new ItemDragListener(view));
			return view;
		}
	}
}
