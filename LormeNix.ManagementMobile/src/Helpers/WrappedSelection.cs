/*
 * Pairs an item with bindable selection and grouping flags, so a list can show checkable items
 * without changing the item type.
 */
using LormeNix.ManagementMobile.ViewModels;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Helpers
{
    public class WrappedSelection<T> : BaseViewModel
    {
        public T Item { get; set; }

        private bool _isSelected;
        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                // SetProperty runs only on a real change, so assigning the current value does
                // nothing.
                if (_isSelected != value)
                {
                    SetProperty(ref _isSelected, value);
                }
            }
        }

        private bool _isGrouped;
        public bool IsGrouped
        {
            get
            {
                return _isGrouped;
            }
            set
            {
                if (_isGrouped != value)
                {
                    SetProperty(ref _isGrouped, value);
                }
            }
        }
    }
}
