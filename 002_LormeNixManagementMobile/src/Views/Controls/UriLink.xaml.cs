using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public partial class UriLink : ContentView
    {
        /// <summary>
        /// Builds the XAML-defined children; they are not usable before this call.
        /// </summary>
        public UriLink()
        {
            InitializeComponent();
        }
    }
}
