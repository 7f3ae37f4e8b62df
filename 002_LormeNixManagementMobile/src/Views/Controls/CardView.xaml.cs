using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public partial class CardView : ContentView
    {
        public CardView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Gets or sets the inner view's content, not the card's own Content, so the card frame
        /// stays in place.
        /// </summary>
        public View ViewContent
        {
            get { return innerView.Content; }
            set { innerView.Content = value; }
        }
    }
}
