using System.Runtime.CompilerServices;
using LormeNix.ManagementMobile.CustomRenderers;
using LormeNix.ManagementMobile.Services;
using LormeNix.ManagementMobile.Shared.Enums;
using LormeNix.ManagementMobile.Views.Navigation;
using LormeNix.ManagementMobile.Views.Shared;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SapphireHeader : ContentView
    {
        /// <summary>
        /// Exposes the XAML-named status image so code outside this view can change it.
        /// </summary>
        public Image SuiteStatusImage => SuiteStatusSync;
    }
}
