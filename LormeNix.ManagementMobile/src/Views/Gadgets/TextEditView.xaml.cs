/*
 * Edits one gadget property's text in a full page, saving it through the view model whenever the
 * page disappears. The editor is read-only when the property is not editable.
 */
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.ViewModels.Gadgets;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Gadgets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TextEditView : ContentPage
    {
        public TextEditView(GadgetPropViewModel vm)
        {
            // The binding context is set before InitializeComponent, so the XAML bindings resolve
            // against the view model as soon as they load.
            ViewModel = vm;
            InitializeComponent();
            PageHelpers.SetUseSafeArea(this);
            _editor.IsReadOnly = !vm.IsEditable;

            if (Common.MyDevice.IsIos)
            {
                _cardView.VerticalOptions = LayoutOptions.FillAndExpand;
            }
            else
            {
                // Off iOS, the card sits at the top and the editor grows as text is typed.
                _cardView.VerticalOptions = LayoutOptions.StartAndExpand;
                _editor.AutoSize = EditorAutoSizeOption.TextChanges;
            }
        }
        GadgetPropViewModel ViewModel
        {
            get => (GadgetPropViewModel)BindingContext;
            set => BindingContext = value;
        }

        protected override async void OnDisappearing()
        {
            // base.OnDisappearing runs only after the save completes.
            await ViewModel.SaveProp();
            base.OnDisappearing();
        }
    }
}
