using System;
using System.Globalization;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// The image embedded in this assembly under the resource name given as value.
    /// </summary>
    public class EmbeddedImageToImageSourceConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is string resourceName ? ImageSource.FromResource(resourceName, typeof(App).Assembly) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
