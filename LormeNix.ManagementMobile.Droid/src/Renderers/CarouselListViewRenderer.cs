/*
 * Lets a ListView sit inside a horizontally swiping container. It watches its own touch stream,
 * and once a drag proves more vertical than horizontal it tells its parent to stop intercepting so
 * the list can scroll. isInMotion and the last raw coordinates carry state between Move events and
 * are reset when the gesture ends.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Xamarin.Forms.Platform.Android;
[assembly: Xamarin.Forms.ExportRenderer(typeof(LormeNix.ManagementMobile.Views.Controls.CarouselListView), typeof(LormeNix.ManagementMobile.Droid.Renderers.CarouselListViewRenderer))]

namespace LormeNix.ManagementMobile.Droid.Renderers
{
    class CarouselListViewRenderer : ListViewRenderer
    {
        private bool isInMotion;
        private float oldX;
        private float oldY;

        public CarouselListViewRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.ListView> e)
        {
            base.OnElementChanged(e);

            if (Control != null)
            {
                // A transparent selector and cache hint remove the row highlight and background
                // tint.
                Control.SetSelector(Android.Resource.Color.Transparent);
                Control.CacheColorHint = Android.Graphics.Color.Transparent;
            }
        }

        public override bool OnInterceptTouchEvent(MotionEvent ev)
        {
            switch (ev.Action)
            {
                case MotionEventActions.Down:
                    break;
                case MotionEventActions.Up:
                case MotionEventActions.Cancel:
                    isInMotion = false;
                    oldX = 0.0f;
                    oldY = 0.0f;
                    break;
                case MotionEventActions.Move:
                    if (isInMotion)
                    {
                        // Compares the step since the previous Move in screen coordinates. A move
                        // from (100,200) to (105,230) is 5 across and 30 down, so the parent is
                        // blocked for the rest of the gesture.
                        if (Math.Abs(ev.RawX - oldX) < Math.Abs(ev.RawY - oldY))
                        {
                            Parent?.RequestDisallowInterceptTouchEvent(true);
                        }
                    }
                    else
                    {
                        // The first Move only records a starting point, since there is no earlier
                        // position to compare.
                        isInMotion = true;
                    }
                    oldX = ev.RawX;
                    oldY = ev.RawY;
                    break;
            }

            return base.OnInterceptTouchEvent(ev);
        }
    }
}
