using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SapphireHeader : StackLayout
    {
        /// <summary>
        /// Header whose label binds to the whole binding context, so any value's string form is
        /// shown.
        /// </summary>
        public SapphireHeader()
        {
            InitializeComponent();
        }
    }
}
