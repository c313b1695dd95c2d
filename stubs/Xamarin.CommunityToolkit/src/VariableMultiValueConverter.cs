// Stand-in for Xamarin.CommunityToolkit (VariableMultiValueConverter, MultiBindingCondition): a MultiBinding that tests its bool values.
using System;
using System.Globalization;
using System.Linq;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Converters
{
    public enum MultiBindingCondition
    {
        Any,
        All
    }

    public class VariableMultiValueConverter : IMultiValueConverter
    {
        public MultiBindingCondition ConditionType { get; set; }

        /// <summary>With Any: true when at least one of the values is true; with All: when every value is.</summary>
        public object Convert(object[] values, Type targetType, object parameter, CultureInfo culture)
        {
            if (ConditionType == MultiBindingCondition.All)
                return values != null && values.All(value => value is bool flag && flag);
            return values != null && values.OfType<bool>().Any(value => value);
        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
