using System;
using System.Globalization;
using Parents.SoldeDex.Communication.Enums;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// True when the value is the documents menu item given as parameter.
    /// </summary>
    public class DocumentsMenuToVisibilityConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is DocumentsMenu menu && parameter is DocumentsMenu item && menu == item;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
