/*
 * Header layout built from XAML that exposes its named SuiteStatusSync image to outside code
 * through the read-only SuiteStatusImage property.
 */
using System.Runtime.CompilerServices;
using LormeNix.ManagementMobile.Services;
using LormeNix.ManagementMobile.Views.Navigation;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SapphireHeader : StackLayout
    {
        public SapphireHeader()
        {
            InitializeComponent();
        }

        public Image SuiteStatusImage => SuiteStatusSync;
    }
}
