/*
 * Keeps NullableDate and the base Date in step: setting NullableDate moves Date, to today when it
 * is cleared to null, and a date the user picks writes back to NullableDate, which a two-way
 * binding passes on to the view model.
 */
using System;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Views.Controls
{
    /// <summary>
    /// A date picker whose bound date may be empty; picking a date sets NullableDate.
    /// </summary>
    public class NullableDatePicker : DatePicker
    {
        public static readonly BindableProperty NullableDateProperty =
            BindableProperty.Create(nameof(NullableDate), typeof(DateTime?), typeof(NullableDatePicker), null, BindingMode.TwoWay,
                propertyChanged: (bindable, oldValue, newValue) => ((NullableDatePicker)bindable).Date = ((DateTime?)newValue ?? DateTime.Today));

        public DateTime? NullableDate
        {
            get { return (DateTime?)GetValue(NullableDateProperty); }
            set { SetValue(NullableDateProperty, value); }
        }

        public NullableDatePicker()
        {
            DateSelected += (sender, e) => NullableDate = e.NewDate;
        }
    }
}
