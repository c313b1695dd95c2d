using System;
using System.Globalization;
using Parents.SoldeDex.Communication.Enums;
using Xamarin.Forms;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// The control that opens the types of care and the kind of events they are for.
    /// </summary>
    public class TypeOfCareConverter : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            return values[0] is VisualElement element && values[1] is EventType type ? (element, type) : null;
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
