using System;
using Android.Views;

namespace LormeNix.ManagementMobile.Droid
{
	/// <summary>
	/// Local state handed to the drag operation, so drop handlers can find both the dragged cell
	/// view and the bound item.
	/// </summary>
	public class DragObject : Java.Lang.Object
    {
		/// <summary>
		/// Gets or sets the item.
		/// </summary>
		/// <value>The item.</value>
		public object Item { get; private set; }

		/// <summary>
		/// Gets or sets the view.
		/// </summary>
		/// <value>The view.</value>
		public View View { get; private set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:LormeNix.ManagementMobile.Droid.DragObject"/> class.
		/// </summary>
		/// <param name="view">The view.</param>
		/// <param name="item">The item.</param>
		public DragObject(View view, object item)
		{
			View = view;
			Item = item;
		}
	}
}
