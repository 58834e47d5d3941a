/*
 * Negates a bool in both directions for WPF bindings, so ConvertBack undoes Convert. The value
 * must be a boxed bool; null or another type makes the cast throw.
 */
using System;
using System.Windows.Data;

namespace HeadSetupProUI.Converters
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class InvertBooleanConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }
    }
}
