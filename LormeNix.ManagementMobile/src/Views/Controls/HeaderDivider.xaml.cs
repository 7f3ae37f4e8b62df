/*
 * Code-behind for a XAML-defined ContentView whose constructor only loads the compiled layout.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HeaderDivider : ContentView
    {
        public HeaderDivider()
        {
            InitializeComponent();
        }
    }
}
