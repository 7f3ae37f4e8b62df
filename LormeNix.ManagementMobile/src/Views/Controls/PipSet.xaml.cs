/*
 * A row of indicator dots for a bound list, with one dot per item up to ten, plus a text counter
 * shown once the list has more than ten items. Setting ItemsSource rebuilds the dots and sets the
 * counter to the first item. Setting SelectedItem finds the item's index, then resizes the dots
 * and updates the counter for the block of ten that holds it. It then fills the dot at that index
 * modulo ten with the "Accent" colour. A selection made while ItemsSource is null is ignored and
 * is not applied once the list arrives.
 */
using ImageCircle.Forms.Plugin.Abstractions;
using System;
using System.Collections;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PipSet : ContentView
    {
        /// <summary>
        /// The most dots on screen at once; longer lists are shown in blocks of this size.
        /// </summary>
        private readonly int MAX_PIPS = 10;

        public static BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(PipSet), null, BindingMode.OneWay, propertyChanged: (bindable, oldValue, newValue) => ((PipSet)bindable).ItemsSourceChanged());

        public static BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(PipSet), null, BindingMode.TwoWay, propertyChanged: (bindable, oldValue, newValue) => ((PipSet)bindable).SelectedItemChanged());

        public PipSet()
        {
            InitializeComponent();
        }

        public IList ItemsSource
        {
            get => (IList)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public object SelectedItem
        {
            get => GetValue(SelectedItemProperty);
            set => SetValue(SelectedItemProperty, value);
        }

        private void ItemsSourceChanged()
        {
            // A null list leaves the previous dots in place.
            if (ItemsSource == null) return;
            CreatePips(Math.Min(MAX_PIPS, ItemsSource.Count));
            // The counter reads "1 of N", but no dot is filled until a SelectedItem is set.
            UpdateIndicators(0);
        }

        private void SelectedItemChanged()
        {
            if (ItemsSource == null || SelectedItem == null) return;
            // An item not found in the list returns -1, which clears every dot and leaves the
            // counter unchanged.
            var index = ItemsSource.IndexOf(SelectedItem);
            if (index > -1) UpdateIndicators(index);

            var pips = pipList.Children.Cast<CircleImage>().ToList();
            foreach (var pip in pips) UnselectPip(pip);
            if (index > -1)
            {
                // Maps a list index to its dot within the current block, so index 23 lands on dot
                // 3.
                var pipIndex = index % MAX_PIPS;
                SelectPip(pips[pipIndex]);
            }
        }

        private void CreatePips(int count)
        {
            pipList.Children.Clear();
            if (ItemsSource.Count > 0) for (var i = 0; i < count; i++) pipList.Children.Add(CreatePip());
        }

        private static View CreatePip()
        {
            return new CircleImage
            {
                BorderColor = Color.Transparent,
                BorderThickness = 0,
                FillColor = Color.LightGray,

                WidthRequest = 8,
                HeightRequest = 8
            };
        }

        private static void UnselectPip(CircleImage pip)
        {
            pip.FillColor = Color.LightGray;
        }

        private static void SelectPip(CircleImage pip)
        {
            pip.FillColor = (Color)Application.Current.Resources["Accent"];
        }

        private void UpdateIndicators(int selectedIndex)
        {
            // Lists of ten or fewer need no counter, because every item has its own dot.
            if (ItemsSource.Count > MAX_PIPS)
            {
                endLabel.IsVisible = true;
                // Integer division floors, so index 23 gives a start of 21 and an end of 30, while
                // the counter shows "24 of N".
                var startPage = selectedIndex / MAX_PIPS * MAX_PIPS + 1;
                var endPage = startPage + MAX_PIPS - 1;
                var max = Math.Min(endPage, ItemsSource.Count);

                endLabel.Text = $"{selectedIndex + 1} of {ItemsSource.Count}";

                // The last block can be short: with 25 items and index 23, max is 25 and 25 - 21 +
                // 1 = 5 dots are built, and a full block reached later restores ten dots.
                if (endPage > ItemsSource.Count) CreatePips(max - startPage + 1);
                else if (pipList.Children.Count < MAX_PIPS) CreatePips(MAX_PIPS);
            }
            else
            {
                endLabel.IsVisible = false;
            }
        }
    }
}
