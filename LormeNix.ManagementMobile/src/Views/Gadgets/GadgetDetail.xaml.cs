/*
 * Shows the details of one gadget and opens a row page when a row is selected. The constructor
 * builds the page's view model from the gadget, loads the XAML and hooks row selection. Selection
 * opens a row page only when nothing is loading and gadget info is present. Each row's view model
 * is created and loaded once, then cached for later visits. Group buttons toggle whether a group
 * is expanded.
 */
using System;
using System.Collections.Generic;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using LormeNix.ManagementMobile.Helpers;
using LormeNix.ManagementMobile.Shared;
using LormeNix.ManagementMobile.Shared.Dtos;
using LormeNix.ManagementMobile.ViewModels.Gadgets;

namespace LormeNix.ManagementMobile.Views.Gadgets
{
	// Learn more about making custom code visible in the Xamarin.Forms previewer
	// by visiting https://aka.ms/xamarinforms-previewer
	[XamlCompilation( XamlCompilationOptions.Compile )]
	public partial class GadgetDetail : ContentPage
	{
        // We keep a reference to these so we don't have to keep recreating these
        // view models if the user goes back.
        private Dictionary<GadgetRowProperties, GadgetRowViewModel> _rowViewModels = new Dictionary<GadgetRowProperties, GadgetRowViewModel>();

        private GadgetDetailViewModel ViewModel
        {
            // The cast throws if the binding context holds some other type.
            get { return (GadgetDetailViewModel)this.BindingContext; }
            set { BindingContext = value; }
        }

		public GadgetDetail ( GadgetDto gadget )
		{
            // Set before InitializeComponent so the XAML bindings find this view model when they
            // are created.
            ViewModel = new GadgetDetailViewModel( gadget );

			InitializeComponent();

            PageHelpers.SetUseSafeArea( this );

            gadgetRowlist.ItemSelected += OnItemSelected;
		}

        private void OnItemSelected( object sender, SelectedItemChangedEventArgs e )
        {
            // The handler also fires when GoToRowView clears the selection, and this null check
            // returns at that point.
            GadgetRowProperties rowProps = gadgetRowlist.SelectedItem as GadgetRowProperties;

            if ( rowProps == null )
                return;

            // IsLoading blocks a second navigation while a row view model is still loading.
            if ( !ViewModel.IsLoading && ViewModel.GadgetInfo != null )
            {
                GoToRowView( ViewModel, rowProps );
            }
        }

        private async void GoToRowView( GadgetDetailViewModel vm, GadgetRowProperties selectedItem )
        {
            // Clearing the selection lets the same row be tapped again.
            gadgetRowlist.SelectedItem = null;

            // The cache is keyed by the selected row object, so only an equal row reuses a loaded
            // view model.
            if ( !_rowViewModels.TryGetValue( selectedItem, out var rowVM ) )
            {
                rowVM = new GadgetRowViewModel( Navigation, vm.GadgetInfo, selectedItem );

                ViewModel.IsLoading = true;

                await rowVM.ReloadData();

                ViewModel.IsLoading = false;

                // The view model is cached only after ReloadData completes.
                _rowViewModels.Add( selectedItem, rowVM );
            }

            await Navigation.PushAsync( new GadgetRowView( vm.GadgetInfo, rowVM ) );
        }

        private void GroupButton_Clicked( object sender, EventArgs e )
        {
            // CommandParameter carries the group bound to the button, and a null group is ignored.
            var group = (GadgetDetailGroup)( (Button)sender ).CommandParameter;

            if ( group != null )
            {
                group.Expanded = !group.Expanded;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
        }
	}
}
