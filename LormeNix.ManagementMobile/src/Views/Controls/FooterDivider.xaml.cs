/*
 * Code-behind for a XAML-defined ContentView; the constructor only loads the compiled layout
 * through InitializeComponent.
 */
using LormeNix.ManagementMobile.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class FooterDivider : ContentView
    {
        public FooterDivider()
        {
            InitializeComponent();
        }
    }
}
