/*
 * A list cell holding a single label whose text is bound to a "Text" path on the binding context.
 * When a context is attached, it copies the cell's own Text into that label and sizes the label's
 * height from Text's line count.
 */
using System;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    public class LabelCell : Xamarin.Forms.ViewCell
    {
        private const int ROW_MULTIPLIER = 16;
        private Label content;

        public LabelCell()
        {
            var layout = new StackLayout();
            content = new Label();
            content.SetBinding(Xamarin.Forms.Label.TextProperty, "Text");

            layout.Children.Add(content);
            this.View = layout;
        }

        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(LabelCell), "Text");

        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// Sixteen units per line, so "a\nb\nc" splits into 3 parts and gives 48; a null Text
        /// throws here.
        /// </summary>
        public double CalculatedHeight => (ROW_MULTIPLIER * Text.Split('\n').Length);

        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();

            // A null context leaves the label's previous text and height as they were.
            if(this.BindingContext != null)
            {
                content.Text = Text;
                content.HeightRequest = CalculatedHeight;
            }
        }
    }
}
