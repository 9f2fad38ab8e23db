/*
 * One-way converter that formats an int as upper-case text in ConvertBase, left-padded with zeros
 * to Padding2Length; longer results are not cut.
 */
using System;
using System.Windows.Data;
using System.Windows;

namespace AddrDemo.APAddr
{
    [ValueConversion(typeof(int), typeof(string))]
    public class APAddrValue2TextConverter : IValueConverter
    {
        public APAddrValue2TextConverter()
        {
            this.ConvertBase = 16;
            this.Padding2Length = 4;
        }

        public int ConvertBase { get; set; }

        public int Padding2Length { get; set; }

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // With the defaults 16 and 4, 255 becomes ff, then FF, then 00FF. Convert.ToString
            // accepts only bases 2, 8, 10 and 16.
            string s = System.Convert.ToString((int)value, this.ConvertBase).Trim().ToUpper();
            while (s.Length < this.Padding2Length)
            {
                s = "0" + s;
            }
            return s;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
