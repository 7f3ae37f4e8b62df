/*
 * These are tappable labels that open a target built from a string. A tap dims the label briefly,
 * then passes ActualUri, or the label's Text if ActualUri is blank, to Navigate. Subclasses
 * override Navigate to open maps, the dialer or mail instead of a plain URI.
 */
using System.Net;
using System.Threading.Tasks;
using LormeNix.ManagementMobile.Common;
using LormeNix.ManagementMobile.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LormeNix.ManagementMobile.Views.Controls
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UriLink : Label
    {
        public static readonly BindableProperty ActualUriProperty =
            BindableProperty.Create(nameof(ActualUri), typeof(string), typeof(UriLink), string.Empty, BindingMode.TwoWay);

        public string ActualUri
        {
            get { return (string)GetValue(ActualUriProperty); }
            set { SetValue(ActualUriProperty, value); }
        }

        public UriLink()
        {
            InitializeComponent();
            HorizontalOptions = LayoutOptions.FillAndExpand;
            VerticalOptions = LayoutOptions.FillAndExpand;

            var tapGestureRecognizer = new TapGestureRecognizer();
            tapGestureRecognizer.Tapped += OnTapped;
            GestureRecognizers.Add(tapGestureRecognizer);
        }


        async void OnTapped(object sender, System.EventArgs e)
        {
            var lbl = sender as Label;

            if (lbl != null)
            {
                // Make sure Tap Works for end user, with a nice effect :)
                lbl.Opacity = .5;
                // Navigation starts only after the 200 ms half-opacity flash has been restored.
                await Task.Delay(200);
                lbl.Opacity = 1;

                var text = string.IsNullOrWhiteSpace(ActualUri) ? lbl.Text : ActualUri;
                Navigate(text);
            }
        }

        /// <summary>
        /// The base version needs absolute URI text, because System.Uri(string) rejects relative or
        /// malformed input.
        /// </summary>
        protected virtual void Navigate(string text)
        {
            UriService.Open(new System.Uri(text));
        }
    }

    public class AddressLink : UriLink
    {
        protected override void Navigate(string text)
        {
            System.Uri url = null;
            // iOS uses an Apple Maps query, Android a geo URI, and other platforms bingmaps.
            // UrlEncode turns a space into "+", while EscapeDataString turns it into "%20".
            if (MyDevice.IsIos)
            {
                url = new System.Uri($"http://maps.apple.com/?q={WebUtility.UrlEncode(text)}");
            }
            else if (MyDevice.IsAndroid)
            {
                url =  new System.Uri($"geo:0,0?q={WebUtility.UrlEncode(text)}");
            }
            else
            {
                url =  new System.Uri($"bingmaps:?where={System.Uri.EscapeDataString(text)}");

            }

            UriService.Open(url);
        }
    }

    public class PhoneLink : UriLink
    {
        protected override void Navigate(string text)
        {
            // The raw text goes to the dialer service with the current main page, and no URI is
            // built here.
            DialerService.Call(Application.Current.MainPage, text);
        }
    }

    public class EmailLink : UriLink
    {
        protected override void Navigate(string text)
        {
            // The address is appended after mailto: without escaping.
            UriService.Open(new System.Uri("mailto:" + text));
        }
    }
}
