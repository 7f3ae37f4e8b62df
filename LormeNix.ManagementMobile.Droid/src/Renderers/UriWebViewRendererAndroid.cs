using System.Net;
using Android.Content;
using Xamarin.Forms.Platform.Android;
using LormeNixViews = LormeNix.ManagementMobile.Views.Controls;
[assembly: Xamarin.Forms.ExportRenderer(typeof(LormeNixViews.UriWebView), typeof(LormeNix.ManagementMobile.Droid.Renderers.UriWebViewRendererAndroid))]

namespace LormeNix.ManagementMobile.Droid.Renderers
{
    public class UriWebViewRendererAndroid : WebViewRenderer
    {
        public UriWebViewRendererAndroid(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.WebView> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement != null)
            {
                LormeNixViews.UriWebView webView = Element as LormeNixViews.UriWebView;
                Control.Settings.AllowUniversalAccessFromFileURLs = true; //for external image from file assets
                // The Uri is encoded so it stays a single value inside the viewer's file
                // parameter. For example "Docs/a.pdf" becomes "Docs%2Fa.pdf".
                var path = $"file:///android_asset/Content/{WebUtility.UrlEncode(webView.Uri)}";

                // set the path to pdf viewer with the path to pdf document
                var pdfViewPath = $"file:///android_asset/pdfjs/web/viewer.html?file={path}";

                // load the pdf reader here on the page
                Control.LoadUrl(pdfViewPath);
            }
        }
    }
}
