/*
 * Negates a bool in both directions; anything that is not a true bool, including null or a value
 * of another type, counts as false and so becomes true.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// The opposite of a bool, both ways.
    /// </summary>
    public class RevertBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(value is bool flag && flag);
        }
    }
}
