using LormeNix.ManagementMobile.Common;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{    
    /// <summary>
    /// Frame with a shadow whose corner radius depends on the platform. The ResourceDictionary
    /// indexer throws if "SmallPadding" is missing from the application resources.
    /// </summary>
    public class CardView : Frame
    {
        public CardView ()
        {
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

            Padding = (Thickness)Application.Current.Resources["SmallPadding"];

            // On Android, border and background are both forced to white.
            if (MyDevice.IsAndroid)
            {
                BorderColor = Color.White;
                BackgroundColor = Color.White;
            }
        }
    }
}
