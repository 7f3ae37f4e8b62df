/*
 * Paints a vertical gradient behind a layout's children. The start and end colors are copied from
 * the element only when it is attached. Each DispatchDraw fills the whole canvas with a
 * top-to-bottom gradient, then draws the children over it.
 */
using Android.Content;
using Android.Graphics;
using Xamarin.Forms.Platform.Android;
using LormeNixViews = LormeNix.ManagementMobile.Views.Controls;
[assembly: Xamarin.Forms.ExportRenderer(typeof(LormeNixViews.StackLayoutExt), typeof(LormeNix.ManagementMobile.Droid.Renderers.StackLayoutExtRendererAndroid))]

namespace LormeNix.ManagementMobile.Droid.Renderers
{
    public class StackLayoutExtRendererAndroid : ViewRenderer
    {

        public StackLayoutExtRendererAndroid(Context context) : base(context)
        {
        }

        private Color StartColor { get; set; }
        private Color EndColor { get; set; }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.View> e)
        {
            base.OnElementChanged(e);

            if (e.NewElement is LormeNixViews.StackLayoutExt)
            {
                var view = e.NewElement as LormeNixViews.StackLayoutExt;
                StartColor = view.StartColor.ToAndroid();
                EndColor = view.EndColor.ToAndroid();
            }
        }

        protected override void DispatchDraw(Canvas canvas)
        {
            // The gradient runs from y=0 to the view's height, so with Height 400 a row at y=200
            // gets an even blend of the two colors.
            LinearGradient linearGradient = new LinearGradient(0, 0, 0, Height, StartColor, EndColor, Shader.TileMode.Clamp);
            var paint = new Paint()
            {
                Dither = true,
            };
            paint.SetShader(linearGradient);
            canvas.DrawPaint(paint);

            base.DispatchDraw(canvas);
        }
    }
}
