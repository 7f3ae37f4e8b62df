/*
 * A scroll view, horizontal by default, that builds its own content from ItemsSource and
 * ItemTemplate. Changing either property calls LoadItems, which, once both are set, makes one
 * templated view per item, stacks them and replaces Content. Each item view gets a tap recognizer
 * that runs SelectedCommand, or when that is unset, a command raising ItemSelected with the item
 * and its index. A second handler on the same tap briefly turns the view light gray.
 */
using System;
using System.Collections;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class XScrollView : ScrollView
    {
        /// <summary>
        /// Raised only for views built while SelectedCommand was null.
        /// </summary>
        public event EventHandler<SelectedItemChangedEventArgs> ItemSelected;

        /// <summary>
        /// Only assigning this property triggers a rebuild; adding or removing items in the same
        /// collection does not.
        /// </summary>
        public static readonly BindableProperty ItemsSourceProperty =
        BindableProperty.Create(
            nameof(ItemsSource),
            typeof(IEnumerable),
            typeof(XScrollView),
            null,
            BindingMode.TwoWay,
            propertyChanged: OnItemsSourcePropertyChanged);

        public IEnumerable ItemsSource
        {
            get => (IEnumerable)GetValue(ItemsSourceProperty);
            set => SetValue(ItemsSourceProperty, value);
        }

        public static readonly BindableProperty ItemTemplateProperty =
            BindableProperty.Create(
                nameof(ItemTemplate),
                typeof(DataTemplate),
                typeof(XScrollView),
                null,
                BindingMode.OneWay,
                propertyChanged: OnItemTemplatePropertyChanged);

        public DataTemplate ItemTemplate
        {
            get => (DataTemplate)GetValue(ItemTemplateProperty);
            set => SetValue(ItemTemplateProperty, value);
        }

        public static readonly BindableProperty SelectedCommandProperty =
        BindableProperty.Create(
            nameof(SelectedCommand),
            typeof(ICommand),
            typeof(XScrollView),

            defaultBindingMode: BindingMode.OneWay);

        public ICommand SelectedCommand
        {
            get => (ICommand)GetValue(SelectedCommandProperty);
            set => SetValue(SelectedCommandProperty, value);
        }

        /// <summary>
        /// When null, each item view passes its own item as the command parameter.
        /// </summary>
        public static readonly BindableProperty SelectedCommandParameterProperty =
        BindableProperty.Create(
            nameof(SelectedCommandParameter),
            typeof(object),
            typeof(XScrollView),

            defaultBindingMode: BindingMode.OneWay);

        public object SelectedCommandParameter
        {
            get => GetValue(SelectedCommandParameterProperty);
            set => SetValue(SelectedCommandParameterProperty, value);
        }

        public XScrollView()
        {
            HorizontalOptions = LayoutOptions.Fill;
            Orientation = ScrollOrientation.Horizontal;
        }

        static void OnItemsSourcePropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var oldCollection = oldValue as IEnumerable;
            var newCollection = newValue as IEnumerable;

            // Counting enumerates both collections; a different instance with the same count still
            // rebuilds, since the references differ.
            if (oldCollection?.OfType<object>().Count() != newCollection?.OfType<object>().Count() || oldCollection != newCollection)
            {
                var scrollView = bindable as XScrollView;
                scrollView?.LoadItems();
            }
        }

        static void OnItemTemplatePropertyChanged(BindableObject bindable,object oldValue, object newValue)
        {
            var oldTemplate = oldValue as DataTemplate;
            var newTemplate = newValue as DataTemplate;

            if (oldTemplate != newTemplate)
            {
                var scrollView = bindable as XScrollView;
                scrollView?.LoadItems();
            }
        }

        void LoadItems()
        {
            // With either property null the method returns and the old Content stays in place.
            if (ItemTemplate == null || ItemsSource == null)
                return;

            // Orientation is read at build time, so changing it later keeps the old stack
            // direction until the next rebuild; Both maps to Horizontal.
            var stackLayout = new StackLayout
            {
                Orientation = Orientation == ScrollOrientation.Vertical
                              ? StackOrientation.Vertical
                              : StackOrientation.Horizontal
            };

            int itemIndex = 0;

            foreach (var item in ItemsSource)
            {
                // A per-iteration copy gives each closure its own index, so the third item reports
                // 2 rather than the final count.
                int currentIndex = itemIndex;
                // SelectedCommand and the parameter are read per item, but a set command replaces
                // the ItemSelected path for every view.
                ICommand selectCommand = this.SelectedCommand ?? new Command<object>((obj) => {
                    this.ItemSelected?.Invoke(this, new SelectedItemChangedEventArgs(item, currentIndex));
                });

                object selectCommandParameter = this.SelectedCommandParameter ?? item;
                // The template must create a ViewCell; any other content makes the cast yield null
                // and the next line throw.
                var viewCell = ItemTemplate.CreateContent() as ViewCell;
                viewCell.View.BindingContext = item;

                var recognizer = new TapGestureRecognizer
                {
                    Command = selectCommand,
                    CommandParameter = selectCommandParameter,
                    NumberOfTapsRequired = 1
                };
                // OnTapped runs in addition to the command, giving visual feedback whichever
                // selection path is used.
                recognizer.Tapped += OnTapped;
                viewCell.View.GestureRecognizers.Add(recognizer);

                stackLayout.Children.Add(viewCell.View);
                itemIndex++;
            }

            // Assigning Content drops all views and recognizers from the previous build.
            this.Content = stackLayout;
        }

        public void NotifyItemSelected(object item)
        {
        }
        /// <summary>
        /// Restores the background color it saw on entry after 200 milliseconds; the async void
        /// handler is not awaited by the caller.
        /// </summary>
        async void OnTapped(object sender, EventArgs e)
        {
            var itemView = sender as View;
            if (itemView is View)
            {
                var originalColor = itemView.BackgroundColor;
                itemView.BackgroundColor = Color.LightGray;

                await Task.Delay(200);

                itemView.BackgroundColor = originalColor;
            }
        }
    }
}
