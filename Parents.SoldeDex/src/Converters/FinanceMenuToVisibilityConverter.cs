using System;
using System.Globalization;
using Common.SoldeDex.Enums;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// True when the available finance tabs include the tab given as parameter.
    /// </summary>
    public class FinanceMenuToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is FinanceTabsAvailability available && parameter is FinanceTabsAvailability tab && available.HasFlag(tab);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
