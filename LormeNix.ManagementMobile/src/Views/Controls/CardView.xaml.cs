/*
 * Builds a shadowed card frame with a platform-dependent corner radius: 5 on iOS, 2 on Android and
 * 0 elsewhere. Android cards also get a white border and background. ViewContent reads and writes
 * the inner view's content.
 */
using LormeNix.ManagementMobile.Common;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CardView : Frame
    {
        public CardView()
        {
            InitializeComponent();
            HasShadow = true;

            if (MyDevice.IsIos)
            {
                CornerRadius = 5f;
            }
            else if (MyDevice.IsAndroid)
            {
                CornerRadius = 2f;
            }
            else
            {
                CornerRadius = 0;
            }

            // Reading a missing key from a resource dictionary throws, so SmallPadding must be
            // defined in the application resources.
            Padding = (Thickness)Application.Current.Resources["SmallPadding"];

            if (MyDevice.IsAndroid)
            {
                BorderColor = Color.White;
                BackgroundColor = Color.White;
            }
        }

        public View ViewContent
        {
            get { return innerView.Content; }
            set { innerView.Content = value; }
        }
    }
}
