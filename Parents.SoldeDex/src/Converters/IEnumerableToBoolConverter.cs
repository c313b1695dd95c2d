/*
 * Gives true only for a collection with at least one item; null, a value that is not a collection,
 * and an empty collection all give false.
 */
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// True when the list has items.
    /// </summary>
    public class IEnumerableToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // A string is IEnumerable too, so "ab" gives true and "" false; Any stops at the first
            // item.
            return value is IEnumerable items && items.Cast<object>().Any();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
