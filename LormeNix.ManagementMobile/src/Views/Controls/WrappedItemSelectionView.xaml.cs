/*
 * Item-selection view whose switch visibility is fixed by the constructor argument.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class WrappedItemSelectionView : ContentView
	{
		public WrappedItemSelectionView(bool isSwitchVisible)
		{
			InitializeComponent();
			// This must follow InitializeComponent, which creates selectionSwitch.
			selectionSwitch.IsVisible = isSwitchVisible;
		}
	}
}
