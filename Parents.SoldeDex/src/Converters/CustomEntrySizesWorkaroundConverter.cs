using System;
using System.Globalization;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// Passes a size through unchanged; platforms that lay entries out differently adjust it here.
    /// </summary>
    public class CustomEntrySizesWorkaroundConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
