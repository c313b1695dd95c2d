using System;
using System.Globalization;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// True when the flag of a schedule slot equals the parameter ("true" or "false"), so one of
    /// two buttons shows for a slot.
    /// </summary>
    public class SheduleStatusToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is bool flag && flag == bool.Parse(parameter?.ToString() ?? bool.FalseString);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
