/*
 * Convert adds the parameter to the value and ConvertBack subtracts it, so a two-way binding gets
 * the original number back. Both parse with the invariant culture, so a XAML parameter of "0.5"
 * reads the same in every locale.
 */
using System;
using System.Globalization;
using Xamarin.Forms;

namespace Common.SoldeDex.Converters
{
    /// <summary>
    /// Adds the number given as parameter to a number; the result takes the target's number type.
    /// </summary>
    public class AdditionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = System.Convert.ToDouble(value, CultureInfo.InvariantCulture) + System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            // With value 10 and parameter "2.5", an int target gets 12, because ChangeType rounds
            // 12.5 to the nearest even number; a double target gets 12.5.
            return System.Convert.ChangeType(result, targetType, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var result = System.Convert.ToDouble(value, CultureInfo.InvariantCulture) - System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(result, targetType, CultureInfo.InvariantCulture);
        }
    }
}
