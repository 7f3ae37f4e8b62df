using System;
using System.Globalization;
using Xamarin.Forms;

namespace LormeNix.ManagementMobile.Helpers
{
    /// <summary>
    /// Turns a flag and an icon name (the parameter, e.g. ic_star) into the filled or empty icon.
    /// </summary>
    public class IsFilledIconConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var state = value is bool b && b ? "filled" : "empty";
            return (FileImageSource)ImageSource.FromFile($"{parameter}_{state}.png");
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
