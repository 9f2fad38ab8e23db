/*
 * Turns a tree item into a left Thickness of nesting depth times Indent, so deeper items shift
 * further right.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System.Linq;
using System.Windows;
using System;
namespace Watermark_Demo
{
    public class IndentConverter : IValueConverter
    {

        public double Indent { get; set;}
        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            var item = value as TreeViewItem;
            // Counts the TreeViewItem and TreeView entries that GetSelfAndAncestors yields, less
            // one. For example, a sequence of item, parent item and TreeView gives 2, so an Indent
            // of 10 produces a margin of 20.
            var count = item.GetSelfAndAncestors().Where(x => x is TreeViewItem || x is TreeView).Count() - 1;
            var indent = count * Indent;
            var p = new Thickness(indent, 0, 0, 0);
            return p;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
