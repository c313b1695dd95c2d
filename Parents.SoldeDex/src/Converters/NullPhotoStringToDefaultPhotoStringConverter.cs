/*
 * Swaps a missing photo for the default user picture and passes any other photo through;
 * converting back throws NotImplementedException.
 */
using System;
using System.Globalization;
using Parents.SoldeDex.Services;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// A missing photo shows the default user picture.
    /// </summary>
    public class NullPhotoStringToDefaultPhotoStringConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null, empty text, or a value that is not a string (as gives null) all give the
            // "SystemDefaultUser" resource value.
            return string.IsNullOrEmpty(value as string) ? AppResourcesService.Instance.GetValue("SystemDefaultUser") : value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
