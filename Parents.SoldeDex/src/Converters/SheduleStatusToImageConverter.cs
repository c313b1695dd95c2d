using System;
using System.Globalization;
using Parents.SoldeDex.Communication.Enums;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// The icon of a schedule status: the image named after the status in lower case, e.g. "sick";
    /// no image for None.
    /// </summary>
    public class SheduleStatusToImageConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value is SheduleStatus status && status != SheduleStatus.None ? ImageSource.FromFile(status.ToString().ToLowerInvariant()) : null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
