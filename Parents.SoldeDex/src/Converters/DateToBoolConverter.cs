using System;
using System.Globalization;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// True for a day from today on: only those can still be changed.
    /// </summary>
    public class DateToBoolConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DateTime day && day.Date >= DateTime.Today;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
