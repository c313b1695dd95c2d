using System;
using System.Globalization;
using Parents.SoldeDex.Services;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// A count as the text of a link to that many attachments, e.g. "3 Photos".
    /// </summary>
    public class NumberToPhotosConverter : IValueConverter
    {
        protected virtual string Key => "Photos";

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return $"{value} {AppResourcesService.Instance.GetValue(Key)}";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
