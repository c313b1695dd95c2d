using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// True when all the dates bound are the same (no period chosen yet).
    /// </summary>
    public class DatesCompareToBoolConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values.Distinct().Count() == 1;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
