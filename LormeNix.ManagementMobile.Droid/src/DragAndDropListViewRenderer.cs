using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using AndroidX.Core.Graphics;
using System;
using System.Collections;
using System.Collections.Generic;
using AApplication = Android.App.Application;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(LormeNix.ManagementMobile.Views.Controls.DraggableListView), typeof(LormeNix.ManagementMobile.Droid.DragAndDropListViewRenderer))]

namespace LormeNix.ManagementMobile.Droid
{
    /// <summary>
    /// Drag and drop list view renderer.
    /// </summary>
	public class DragAndDropListViewRenderer : ListViewRenderer, AdapterView.IOnItemLongClickListener,  View.IOnDragListener
    {
        /// <summary>
        /// The list map.
        /// </summary>
        internal static Dictionary<string, IList> ListMap = new Dictionary<string, IList>();

		/// <summary>
		/// Initializes a new instance of the <see cref="T:LormeNix.ManagementMobile.Droid.DragAndDropListViewRenderer"/> class.
		/// </summary>
		/// <param name="context">Context.</param>
		public DragAndDropListViewRenderer(Android.Content.Context context) :base(context)
		{
		}

		/// <summary>
		/// on element changed event of the element 
		/// </summary>
		/// <param name="e">E.</param>
		protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
		{
			// Each new element gets the long-press and drag listeners and is registered in ListMap
			// by its id.
			base.OnElementChanged(e);
			if (e.NewElement != null)
			{
				Control.OnItemLongClickListener = this;
				Control.SetOnDragListener(this);
				// The hash code becomes the view id so ItemDragListener can find this list's
				// collection in ListMap.
				Control.Id = Control.GetHashCode();
				// ItemsSource must implement IList, or the cast throws. A reused control keeps its
				// id, and its entry is replaced.
				ListMap[Control.Id.ToString()] = (IList)Element.ItemsSource;
			}
		}

		/// <summary>
		/// Ons the item long click.
		/// </summary>
		/// <returns><c>true</c>, if item long click was oned, <c>false</c> otherwise.</returns>
		/// <param name="parent">Parent.</param>
		/// <param name="view">View.</param>
		/// <param name="position">Position.</param>
		/// <param name="id">Identifier.</param>
		public bool OnItemLongClick(AdapterView parent, View view, int position, long id)
		{
			IList itemsource = (IList)Element.ItemsSource;
			// The row id is used as the index into ItemsSource.
			var item = itemsource[(int)id];
			var state = new DragObject(view, item); 

			ClipData data = ClipData.NewPlainText(string.Empty, string.Empty);
			View.DragShadowBuilder shadowBuilder = new View.DragShadowBuilder(view);

			// Colors the dragged row, which is also the view the drag shadow is drawn from.
			shadowBuilder.View.SetBackgroundColor(new Color(AndroidX.Core.Content.ContextCompat.GetColor(Context, Resource.Color.SelectedRow)));

			// StartDragAndDrop exists from API level 24; older versions use StartDrag.
			if ((int)Build.VERSION.SdkInt >= 24)
			{
				view.StartDragAndDrop(data, shadowBuilder, state, 0);
			}
			else
			{
				view.StartDrag(data, shadowBuilder, state, 0);
			}
			return true;
		}

		/// <summary>
		/// Raises the drag event.
		/// </summary>
		/// <returns><c>true</c>, if drag was oned, <c>false</c> otherwise.</returns>
		/// <param name="v">V.</param>
		/// <param name="e">E.</param>
		public bool OnDrag(View v, DragEvent e)
		{
			// Reached when the drop lands on the list itself rather than on a cell; the item is
			// appended to the end.
			if (e.Action == DragAction.Drop)
			{
				var dragObject = (DragObject)e.LocalState;
				var view = dragObject.View;
				var item = dragObject.Item;
				var sourceListView = (ListView)view.Parent;
				// Falls back to this list when the dragged view is no longer attached to a parent.
				if (sourceListView == null)
					sourceListView = Control;
				var sourceAdapter = sourceListView.Adapter is IWrapperListAdapter ? ((IWrapperListAdapter)sourceListView.Adapter).WrappedAdapter as BaseAdapter : (BaseAdapter)sourceListView.Adapter;
				var targetListView = Control;
				var targetAdapter = targetListView.Adapter is IWrapperListAdapter ? ((IWrapperListAdapter)targetListView.Adapter).WrappedAdapter as BaseAdapter : (BaseAdapter)targetListView.Adapter;

				if (ListMap.ContainsKey(sourceListView.Id.ToString()))
				{
					if (ListMap.ContainsKey(targetListView.Id.ToString()))
					{
						var sourceCollection = ListMap[sourceListView.Id.ToString()];
						var targetCollection = ListMap[targetListView.Id.ToString()];
						if (sourceCollection.Contains(item))
						{
							sourceCollection.Remove(item);
							targetCollection.Add(item);
						}
						//Update the underlying adapter
						targetAdapter.NotifyDataSetChanged();
						sourceAdapter.NotifyDataSetChanged();
					}
				}
			}
			return true;
		}

		/// <summary>
		/// Dispose the specified disposing.
		/// </summary>
		/// <returns>The dispose.</returns>
		/// <param name="disposing">If set to <c>true</c> disposing.</param>
		protected override void Dispose(bool disposing)
		{
			if (Control != null)
			{
				// Unregisters the list so drops no longer look up its collection.
				ListMap.Remove(Control.Id.ToString());
			}
			base.Dispose(disposing);
		}
	}
}
