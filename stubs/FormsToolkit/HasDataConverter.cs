// Stand-in for the FormsToolkit package (not served here): HasDataConverter, used in XAML to show
// a view only when its bound value holds data.
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace FormsToolkit
{
    /// <summary>
    /// True for a non-blank string, a collection with at least one item, or any other non-null
    /// value; false for null, an empty or whitespace string, or an empty collection.
    /// </summary>
    public class HasDataConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null)
                return false;

            if (value is string text)
                return !string.IsNullOrWhiteSpace(text);

            if (value is ICollection collection)
                return collection.Count > 0;

            if (value is IEnumerable sequence)
                return sequence.GetEnumerator().MoveNext();

            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
