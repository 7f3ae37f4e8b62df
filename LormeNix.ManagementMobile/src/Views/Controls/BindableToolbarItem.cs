/*
 * Adds a bindable, two-way IsVisible flag to a toolbar item, defaulting to true. When the flag
 * changes, the item adds itself to or removes itself from its parent page's ToolbarItems on the
 * main thread, so hiding it takes it out of the toolbar.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class BindableToolbarItem : ToolbarItem
    {
        #region Properties
        public bool IsVisible
        {
            get { return (bool)GetValue(IsVisibleProperty); }
            set { SetValue(IsVisibleProperty, value); }
        }
        static void OnIsVisibleChanged(BindableObject bindable, object oldvalue, object newvalue)
        {
            (bindable as BindableToolbarItem)?.OnIsVisibleChanged((bool)newvalue);
        }
        #endregion Properties
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(BindableToolbarItem), true, BindingMode.TwoWay, propertyChanged: OnIsVisibleChanged);
        void OnIsVisibleChanged(bool newValue)
        {
            // With no parent yet, the change is dropped and the item's toolbar membership stays as
            // it was.
            if (Parent == null)
                return;

            // The cast throws if the parent is not a ContentPage.
            var toolbarItems = ((ContentPage)Parent).ToolbarItems;
            if (newValue)
            {
                // The change is queued to the main thread, so the list is checked when it runs.
                Device.BeginInvokeOnMainThread(() => { if (!toolbarItems.Contains(this)) toolbarItems.Add(this); });
            }
            else
            {
                Device.BeginInvokeOnMainThread(() => { if (toolbarItems.Contains(this)) toolbarItems.Remove(this); });
            }
        }
    }
}
