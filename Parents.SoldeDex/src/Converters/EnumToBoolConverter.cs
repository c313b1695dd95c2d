using System;
using System.Globalization;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// True when the enum value is the parameter, given as a value of the enum or as its name or
    /// number.
    /// </summary>
    public class EnumToBoolConverter : IValueConverter
    {
        public virtual object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value != null && Equals(value, parameter is string name ? Enum.Parse(value.GetType(), name) : parameter);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
