using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SapphireGroupHeaderView : ContentView
    {
        /// <summary>
        /// Header for a grouped list; the label binds to the group's Key, so the binding context
        /// must expose one.
        /// </summary>
        public SapphireGroupHeaderView()
        {
            InitializeComponent();
        }
    }
}
