/*
 * Value converter that flips a boolean in both directions for WPF bindings. A null or non-bool
 * value makes the cast throw instead of converting.
 */
using System;

namespace Demo
{
    public class APBoolean2NotConverter : System.Windows.Data.IValueConverter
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
