/*
 * Maps the shared entry's return-key choice onto the Android keyboard action button and routes
 * that button to the entry's completion. When the native control is attached, SetReturnType sets
 * the IME action and label. An editor-action handler then unfocuses the entry for any key but Next
 * and raises Completed. Element must be an EntryExt, and a derived login renderer builds on this
 * one.
 */
using Android.Content;
using Android.Widget;
using Xamarin.Forms.Platform.Android;
using LormeNixViews = LormeNix.ManagementMobile.Views.Controls;
[assembly: Xamarin.Forms.ExportRenderer(typeof(LormeNixViews.EntryExt), typeof(LormeNix.ManagementMobile.Droid.Renderers.EntryExtRendererAndroid))]

namespace LormeNix.ManagementMobile.Droid.Renderers
{
    public class EntryExtRendererAndroid : EntryRenderer
    {
        public EntryExtRendererAndroid(Context context) : base(context)
        {
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Xamarin.Forms.Entry> e)
        {
            base.OnElementChanged(e);

            // A direct cast of a null Element gives null, which the check below skips, while any
            // other type throws.
            LormeNixViews.EntryExt entry = (LormeNixViews.EntryExt)Element;
            if (Control != null && entry != null)
            {
                // The keyboard action is set only here, at attach time. The handler reads
                // ReturnType again on each press, so a later change affects unfocusing but not the
                // key shown.
                SetReturnType(entry);

                // Set editor action callback
                Control.EditorAction += (object sender, TextView.EditorActionEventArgs args) =>
                {
                    // Dismiss virtual keyboard for anything other than next
                    if (entry.ReturnType != LormeNixViews.KeyboardReturnType.Next) entry.Unfocus();
                    // Completed is raised for every key, Next included, after any unfocus.
                    entry.InvokeCompleted();
                };
            }
        }
        protected void SetReturnType(LormeNixViews.EntryExt entry)
        {
            switch (entry.ReturnType)
            {
                case LormeNixViews.KeyboardReturnType.Go:
                    {
                        Control.ImeOptions = Android.Views.InputMethods.ImeAction.Go;
                        Control.SetImeActionLabel("Go", Android.Views.InputMethods.ImeAction.Go);
                        break;
                    }

                case LormeNixViews.KeyboardReturnType.Next:
                    {
                        Control.ImeOptions = Android.Views.InputMethods.ImeAction.Next;
                        Control.SetImeActionLabel("Next", Android.Views.InputMethods.ImeAction.Next);
                        break;
                    }

                case LormeNixViews.KeyboardReturnType.Send:
                    {
                        Control.ImeOptions = Android.Views.InputMethods.ImeAction.Send;
                        Control.SetImeActionLabel("Send", Android.Views.InputMethods.ImeAction.Send);
                        break;
                    }

                case LormeNixViews.KeyboardReturnType.Search:
                    {
                        Control.ImeOptions = Android.Views.InputMethods.ImeAction.Search;
                        Control.SetImeActionLabel("Search", Android.Views.InputMethods.ImeAction.Search);
                        break;
                    }

                // Any value not listed above gets the Done action and label.
                default:
                    {
                        Control.ImeOptions = Android.Views.InputMethods.ImeAction.Done;
                        Control.SetImeActionLabel("Done", Android.Views.InputMethods.ImeAction.Done);
                        break;
                    }
            }
        }
    }
}
