/*
 * Inverts a bool in both directions, so a binding can show or drive the opposite of a bool
 * property; a value that is not a bool makes the cast throw.
 */
using System;
using System.Windows.Data;

namespace AddrDemo.APAddr
{
    [ValueConversion(typeof(bool), typeof(bool))]
    public class APAddrBoolean2NotConverter : IValueConverter
    {
        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return !(bool)value;
        }

        #endregion
    }
}
