/*
 * Highlights a list row while a drag hovers over it and scrolls the list when that row nears an
 * edge. On drop, it moves the dragged item between the collections in
 * DragAndDropListViewRenderer.ListMap, keyed by the list ids set in OnElementChanged. The
 * DragObject in LocalState comes from OnItemLongClick.
 */
using Android.Views;
using AndroidX.Core.Content;
using System;

namespace LormeNix.ManagementMobile.Droid
{
	public class ItemDragListener : Java.Lang.Object, View.IOnDragListener
    {
		/// <summary>
		/// Gets or sets the selected view.
		/// </summary>
		/// <value>The selected view.</value>
		View selectedView { get; set; }

		/// <summary>
		/// Initializes a new instance of the <see cref="T:LormeNix.ManagementMobile.Droid.ItemDragListener"/> class.
		/// </summary>
		/// <param name="view">View.</param>
		public ItemDragListener(View view)
		{
			// The row this listener belongs to; its list position drives both the scrolling and
			// the insertion index.
			selectedView = view;
		}

		/// <summary>
		/// Raises the drag event.
		/// </summary>
		/// <returns><c>true</c>, if drag was oned, <c>false</c> otherwise.</returns>
		/// <param name="v">V.</param>
		/// <param name="e">E.</param>
		public bool OnDrag(View v, DragEvent e)
		{
			switch (e.Action){
				case DragAction.Started:
					v.SetBackgroundColor(Android.Graphics.Color.Transparent);
					break;
				case DragAction.Entered:
					v.SetBackgroundColor(new Android.Graphics.Color(AndroidX.Core.Content.ContextCompat.GetColor(Android.App.Application.Context, Resource.Color.SelectedRow)));
					// Auto-scrolled. If the touch location is near the top/bottom of the parent view, scroll
					// accordingly
					var srcParent = (Android.Widget.ListView)v.Parent.Parent;
					var startPos = srcParent.GetPositionForView(selectedView);
					// Takes the row one above the hovered one, but never below zero: position 5
					// gives 4, and position 0 stays 0.
					var startPosition = startPos > 0 ? startPos - 1 : startPos;

					// Scrolls up one position when that row is at or above the first visible one,
					// and down one when it reaches the second-last visible position.
					if (startPosition <= srcParent.FirstVisiblePosition)
					{
						srcParent.SmoothScrollByOffset(-1);
					}
					else if(startPosition >= ( srcParent.LastVisiblePosition - 1 ) )
					{
						srcParent.SmoothScrollByOffset(1);
					}
					break;
				case DragAction.Exited:
					v.SetBackgroundColor(Android.Graphics.Color.Transparent);
					break;
				case DragAction.Drop:
					v.SetBackgroundColor(Android.Graphics.Color.Transparent);
					var dragObject = (DragObject) e.LocalState;
					var srcView = dragObject.View;
					var item = dragObject.Item;
					var sourceListView = (Android.Widget.ListView)srcView.Parent;
					// If the dragged row's view has no parent, the source is taken to be the list
					// this row sits in.
					if (sourceListView == null)
						sourceListView = (Android.Widget.ListView)v.Parent.Parent;
					var sourceAdapter = (Android.Widget.BaseAdapter)((sourceListView.Adapter as Android.Widget.HeaderViewListAdapter).WrappedAdapter);
					var targetListView = (Android.Widget.ListView)v.Parent.Parent;
					var targetAdapter = (Android.Widget.BaseAdapter)((targetListView.Adapter as Android.Widget.HeaderViewListAdapter).WrappedAdapter);
					var sourcePosition = sourceListView.GetPositionForView(srcView);
					var index = targetListView.GetPositionForView(selectedView);

					if (DragAndDropListViewRenderer.ListMap.ContainsKey(sourceListView.Id.ToString()))
					{
						if (DragAndDropListViewRenderer.ListMap.ContainsKey(targetListView.Id.ToString()))
						{
							var sourceCollection = DragAndDropListViewRenderer.ListMap[sourceListView.Id.ToString()];
							var targetCollection = DragAndDropListViewRenderer.ListMap[targetListView.Id.ToString()];
							// Dropping a row back onto its own position in the same list changes
							// nothing.
							if (!sourceListView.Equals(targetListView) || sourcePosition != index)
							{
								if (sourceCollection.Contains(item))
								{
									sourceCollection.Remove(item);
									// Removal happens before insertion; a drop on list position 3
									// inserts at collection index 2.
									targetCollection.Insert(index - 1, item);
								}

								targetAdapter.NotifyDataSetChanged();
								sourceAdapter.NotifyDataSetChanged();
							}
						}
					}
					break;
				case DragAction.Ended:
					v.SetBackgroundColor(Android.Graphics.Color.Transparent);
					break;
			}
			// Returning true for every action, including Started, keeps this view receiving the
			// rest of the drag's events.
			return true; 
		}
	}
}
