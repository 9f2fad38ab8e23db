/*
 * Converts a bound value to a bool for display. It returns true for text that is not a hexadecimal
 * number without a leading zero, or that is longer than six characters.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;


namespace Modbus_Gateway_Tools.Models
{
    internal class DataConverter:IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {

            if (value == null) return false;
            if (string.IsNullOrEmpty(value.ToString())) return false;
            // Examples: "1A2" gives false. "0A" gives true because the first digit is zero, and
            // "0" alone also gives true. "G1" gives true, and "1234567" gives true through the
            // length check below.
            if (!Regex.IsMatch(value.ToString(), @"^(?:[1-9]|[A-F]|[a-f])[0-9A-Fa-f]*$"))
                return true;

            if (value.ToString().Length > 6) return true;
            return false;
        }

        /// <summary>
        /// This converter only works one way, since converting back always yields null.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            return null;
        }
    }
}
