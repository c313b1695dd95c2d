using System;
using System.Globalization;
using Xamarin.Forms;

namespace Common.SoldeDex.Converters
{
    /// <summary>
    /// Divides a number by the number given as parameter (e.g. a size by 2 for a corner radius).
    /// Forms' "not set" value -1 stays -1. The result takes the target's number type
    /// (Frame.CornerRadius is a float).
    /// </summary>
    public class DivisionConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var number = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            var result = number == -1 ? -1 : number / System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(result, targetType, CultureInfo.InvariantCulture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var number = System.Convert.ToDouble(value, CultureInfo.InvariantCulture);
            var result = number == -1 ? -1 : number * System.Convert.ToDouble(parameter, CultureInfo.InvariantCulture);
            return System.Convert.ChangeType(result, targetType, CultureInfo.InvariantCulture);
        }
    }
}
