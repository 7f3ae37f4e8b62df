/*
 * Builds a one-cell view that shows and edits a single gadget property, choosing a control by the
 * property's kind and saving changes through its view model. The constructor sets the view model
 * as binding context, then InitView places the control returned by GetPropValueView. That control
 * is an address link, a note preview, a check box, a picker, a nullable date picker, a text entry
 * or a read-only label. Each control is bound to the view model and HasChange is cleared before
 * change handlers are attached. Saves run when a check box toggles, when an editable control loses
 * focus, or when a date changes while its picker is unfocused, and a successful save raises
 * CompletedSave.
 */
using System;
using LormeNix.ManagementMobile.Views.Controls;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using LormeNix.ManagementMobile.ViewModels.Gadgets;
using System.ComponentModel;

namespace LormeNix.ManagementMobile.Views.Gadgets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GadgetPropView : ContentView
    {
        public GadgetPropView(GadgetPropViewModel prop)
        {
            InitializeComponent();
            // ViewModel has to be set before InitView, because GetPropValueView reads it and the
            // bindings resolve against BindingContext.
            ViewModel = prop;
            // InitView is async void, so when HasLookupValues really awaits, the constructor
            // returns before the control is added.
            InitView();
        }

        internal GadgetPropViewModel ViewModel
        {
            // Yields null if BindingContext has been replaced by anything that is not a
            // GadgetPropViewModel.
            get { return this.BindingContext as GadgetPropViewModel; }
            set { this.BindingContext = value; }
        }

        public event EventHandler CompletedSave;

        private async void InitView()
        {
            propView.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            propView.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            // One star column and one auto row hold the chosen control alone at cell (0,0).
            propView.Children.Add(await GetPropValueView(ViewModel), 0, 0);
        }

        private async System.Threading.Tasks.Task<View> GetPropValueView(GadgetPropViewModel prop)
        {
            // Address and long-text checks run first, so those properties never get a check box or
            // an editor, even when they are editable or boolean.
            if (prop.IsAddress)
            {
                return GetAddressView(prop);
            }

            if (prop.IsLongText)
            {
                return GetNoteView(prop);
            }

            View view = null;

            // Boolean values get a check box whether or not they are editable, and the
            // InputTransparent setting below blocks taps when they are not.
            if (prop.Value is bool)
            {
                view = new CheckBox
                {
                    CheckedText = "Yes",
                    UncheckedText = "No",
                    TextColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryTextColor"]
                };
                view.SetBinding(CheckBox.CheckedProperty, nameof(prop.Value));
            }
            else if (prop.IsEditable)
            {
                // Lookup values win over dates, so a date property that has lookups is shown as a
                // picker.
                if (await prop.HasLookupValues())
                {
                    view = new Picker { TextColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryTextColor"] };
                    view.SetBinding(Picker.ItemsSourceProperty, nameof(prop.LookupValues));
                    view.SetBinding(Picker.SelectedItemProperty, nameof(prop.Value));
                }
                else if (prop.IsDisplayDateTime)
                {
                    view = new NullableDatePicker { TextColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryTextColor"] };
                    view.SetBinding(NullableDatePicker.NullableDateProperty, nameof(prop.Value));
                }
                else
                {
                    view = new Entry { TextColor = (Xamarin.Forms.Color)Xamarin.Forms.Application.Current.Resources["PrimaryTextColor"] };
                    // The entry edits DisplayString rather than Value, leaving the text conversion
                    // to the view model.
                    view.SetBinding(Entry.TextProperty, nameof(prop.DisplayString));
                }
            }
            else
            {
                // Read-only text is copied once with no binding, so a later DisplayString change
                // does not reach this label.
                view = new Label { Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["PropValueDisplayLabel"], Text = prop.DisplayString };
            }
            view.BindingContext = prop;
            prop.HasChange = false;
            // The save handlers are wired only now, so the value pushed above saves nothing. Only
            // editable non-boolean controls get PropertyChanged; check boxes save through
            // CheckedChanged instead.
            if (view is CheckBox checkBox)
            {
                checkBox.CheckedChanged += CheckBox_CheckedChanged;
            }
            else if (prop.IsEditable)
            {
                view.PropertyChanged += GadgetPropView_PropertyChanged;
            }
            view.InputTransparent = !prop.IsEditable;
            view.VerticalOptions = LayoutOptions.Center;
            view.HorizontalOptions = LayoutOptions.FillAndExpand;

            return view;
        }

        private View GetAddressView(GadgetPropViewModel prop)
        {
            return new AddressLink
            {
                ActualUri = prop.DisplayString,
                Text = prop.DisplayString,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
        }

        private View GetNoteView(GadgetPropViewModel prop)
        {
            var view = new Grid();
            view.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            view.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Star });

            var valueDisplay = new Label
            {
                Style = (Xamarin.Forms.Style)Xamarin.Forms.Application.Current.Resources["PropValueDisplayLabel"],
                MaxLines = 3,
                LineBreakMode = LineBreakMode.TailTruncation,
                IsEnabled = false,
                InputTransparent = true,
                VerticalOptions = LayoutOptions.StartAndExpand,
                HorizontalOptions = LayoutOptions.StartAndExpand
            };
            valueDisplay.SetBinding(Label.TextProperty, nameof(prop.DisplayString));
            valueDisplay.BindingContext = prop;
            prop.HasChange = false;
            // The arrow and tap target appear when the note is editable, or when it is longer than
            // LONG_TEXT_LENGTH, so a long read-only note can still be opened in full.
            if (prop.IsEditable || prop.DisplayString.Length > Common.Constants.LONG_TEXT_LENGTH)
            {
                view.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
                view.Children.Add(new Image { Source = "ic_navigate_next_gray.png", HeightRequest = 12, WidthRequest = 12, VerticalOptions = LayoutOptions.Center, HorizontalOptions = LayoutOptions.End }, 1, 0);

                var tapGesture = new TapGestureRecognizer();
                // TextEditView gets the same view model, so its edits reach the bound preview
                // label, and no save is started from this view.
                tapGesture.Tapped += (s, e) => Navigation.PushAsync(new TextEditView(prop));
                view.GestureRecognizers.Add(tapGesture);
            }

            view.Children.Add(valueDisplay, 0, 0);
            return view;
        }

        private void GadgetPropView_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Focus changes arrive as IsFocused property changes, and the not-focused test means
            // only losing focus saves. A date change saves only while its picker is unfocused.
            if (sender is View view && !view.IsFocused)
            {
                if (e.PropertyName == nameof(view.IsFocused))
                {
                    SaveProp();
                }
                else if (e.PropertyName == nameof(NullableDatePicker.NullableDate))
                {
                    SaveProp();
                }
            }
        }

        private void CheckBox_CheckedChanged(object sender, bool e)
        {
            // Saves on every toggle, and the checked state passed in is not read here.
            SaveProp();
        }

        private async void SaveProp()
        {
            // CompletedSave is raised only when the view model reports a successful save; a false
            // result raises nothing.
            if (await ViewModel.SaveProp())
            {
                InvokeCompletedSave();
            }
        }

        private void InvokeCompletedSave()
        {
            if (CompletedSave != null)
            {
                // Listeners receive this view as sender and null event arguments.
                CompletedSave.Invoke(this, null);
            }
        }
    }
}
