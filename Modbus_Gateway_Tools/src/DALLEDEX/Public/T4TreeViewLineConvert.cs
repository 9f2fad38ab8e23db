/*
 * Converts a TreeViewItem into a bool that is true when the item is the last child of its parent
 * ItemsControl; it is for one-way bindings only.
 */
using System.Windows.Controls;
using System.Windows.Data;
using System;

namespace DALLEDEX.Public
{
    public class T4TreeViewLineConvert : IValueConverter
    {

        #region IValueConverter 成员

        public object Convert(object value, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            TreeViewItem item = (TreeViewItem)value;
            ItemsControl ownerItem = ItemsControl.ItemsControlFromItemContainer(item);
            // The item's container index is compared with the last index of the parent's Items.
            // For example, with three children only index 2 yields true. This requires a non-null
            // value that is a TreeViewItem hosted in an ItemsControl.
            return ownerItem.ItemContainerGenerator.IndexFromContainer(item) == ownerItem.Items.Count - 1;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so the binding must stay one-way.
            throw new Exception();
        }

        #endregion
    }
}
