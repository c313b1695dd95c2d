using System;
using System.Globalization;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// A date as the server writes it ("yyyy-MM-dd") as a DateTime, so a binding can format it.
    /// </summary>
    public class DateStringToDateTimeConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string date && DateTime.TryParse(date, CultureInfo.InvariantCulture, DateTimeStyles.None, out var day) ? day : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
