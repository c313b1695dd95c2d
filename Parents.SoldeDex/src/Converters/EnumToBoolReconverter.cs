using System;
using System.Globalization;

namespace Parents.SoldeDex.Converters
{
    /// <summary>
    /// True when the enum value is not the parameter.
    /// </summary>
    public class EnumToBoolReconverter : EnumToBoolConverter
    {
        public override object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return !(bool)base.Convert(value, targetType, parameter, culture);
        }
    }
}
