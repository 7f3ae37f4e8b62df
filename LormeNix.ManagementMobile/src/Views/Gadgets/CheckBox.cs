/*
 * Tapping the label negates Checked through the bindable property; the property-changed callback
 * then refreshes Text and raises CheckedChanged, so code or a two-way binding that sets Checked
 * raises the event too. Changing either text property refreshes Text at once.
 */
using System;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Gadgets
{
    /// <summary>
    /// A label showing CheckedText or UncheckedText; a tap flips Checked and raises CheckedChanged.
    /// Declared beside GadgetPropView so it is not taken for Xamarin.Forms.CheckBox there.
    /// </summary>
    public class CheckBox : Label
    {
        /// <summary>
        /// The callback runs only when the value actually changes, so setting Checked to its
        /// current value leaves Text and the event alone; until a text property or Checked changes,
        /// Text keeps the label's own value.
        /// </summary>
        public static readonly BindableProperty CheckedProperty =
            BindableProperty.Create(nameof(Checked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).OnCheckedChanged((bool)newValue));

        public static readonly BindableProperty CheckedTextProperty =
            BindableProperty.Create(nameof(CheckedText), typeof(string), typeof(CheckBox), string.Empty,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).UpdateText());

        public static readonly BindableProperty UncheckedTextProperty =
            BindableProperty.Create(nameof(UncheckedText), typeof(string), typeof(CheckBox), string.Empty,
                propertyChanged: (bindable, oldValue, newValue) => ((CheckBox)bindable).UpdateText());

        public event EventHandler<bool> CheckedChanged;

        public CheckBox()
        {
            var tap = new TapGestureRecognizer();
            // Negating through the property rather than calling OnCheckedChanged directly keeps
            // bindings and the event in step.
            tap.Tapped += (sender, e) => Checked = !Checked;
            GestureRecognizers.Add(tap);
        }

        public bool Checked
        {
            get { return (bool)GetValue(CheckedProperty); }
            set { SetValue(CheckedProperty, value); }
        }

        public string CheckedText
        {
            get { return (string)GetValue(CheckedTextProperty); }
            set { SetValue(CheckedTextProperty, value); }
        }

        public string UncheckedText
        {
            get { return (string)GetValue(UncheckedTextProperty); }
            set { SetValue(UncheckedTextProperty, value); }
        }

        private void OnCheckedChanged(bool value)
        {
            UpdateText();
            CheckedChanged?.Invoke(this, value);
        }

        private void UpdateText()
        {
            // Inside the property-changed callback Checked already holds the new value, so this
            // shows the current state whichever property changed.
            Text = Checked ? CheckedText : UncheckedText;
        }
    }
}
