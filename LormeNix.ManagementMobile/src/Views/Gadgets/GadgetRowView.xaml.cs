/*
 * Shows a gadget's properties as a vertical list with one GadgetPropView per entry in the view
 * model's Props. Each view's CompletedSave event comes back to this page. When a dynamic-field
 * property is saved, the view model reloads its data. If the reload reports changes, the whole
 * list is rebuilt so that it matches the new Props.
 */
using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.ViewModels.Gadgets;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Gadgets
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GadgetRowView : ContentPage
    {
        public GadgetRowView(GadgetDto gadgetConfiguration, GadgetRowViewModel vm)
        {
            InitializeComponent();
            PageHelpers.SetUseSafeArea(this);

            // This must run before InitPropertiesView, which reads Props through BindingContext.
            ViewModel = vm;

            InitPropertiesView();
        }
        GadgetRowViewModel ViewModel
        {
            get => (GadgetRowViewModel)BindingContext;
            set => BindingContext = value;
        }

        private void InitPropertiesView()
        {
            // The old views are cleared first, so a rebuild does not append duplicates.
            propsStackLayout.Children.Clear();
            foreach (var prop in ViewModel.Props)
            {
                GadgetPropView view = new GadgetPropView(prop);
                view.CompletedSave += PropView_CompletedSave;
                propsStackLayout.Children.Add(view);
            }
        }

        private async void PropView_CompletedSave(object sender, EventArgs e)
        {
            var propView = sender as GadgetPropView;
            // Saves of non-dynamic fields trigger no reload, and saves from other senders are
            // ignored.
            if (propView != null && propView.ViewModel.IsDynamicField)
            {
                var hasChanges = await ViewModel.ReloadData();
                if (hasChanges)
                {
                    InitPropertiesView();
                }
            }
        }
    }
}
