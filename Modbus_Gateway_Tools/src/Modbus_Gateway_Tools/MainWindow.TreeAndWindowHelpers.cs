/*
 * Holds helper handlers for the main window: right-click selection in a tree view, an upward
 * search through the visual tree, menu item creation, file and language dialogs, filling the tree
 * on load and showing or hiding a group of buttons. The right-click handler uses
 * VisualUpwardSearch to find the TreeViewItem that contains the clicked element. System exceptions
 * are passed to WriteExceptionLog rather than rethrown.
 */
using System;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;
using System.Windows.Input;
using System.Windows.Controls;
using Microsoft.Win32;



using System.Security.Principal;

using System.Windows.Controls.Primitives;

using System.Printing;


namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml の相互作用ロジック
    /// </summary>
    public partial class MainWindow : Window
    {
        private void TreeViewItem_PreviewMouseRightButtonDown(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // The click source is often an inner element of the item's template, such as its
                // header text, so the search climbs parents until it reaches the enclosing
                // TreeViewItem.
                TreeViewItem treeViewItem = VisualUpwardSearch<TreeViewItem>(e.OriginalSource as DependencyObject) as TreeViewItem;

                if( treeViewItem != null )
                {
                    // Focusing the item selects it, so a right-click acts on the item under the
                    // pointer rather than on the previous selection.
                    treeViewItem.Focus();
                    e.Handled = true;
                }
            }
            catch (SystemException err)
            {
                WriteExceptionLog(err);
            }
            finally
            {
                // Because this runs in finally, the event is marked handled even when no item was
                // found or an exception was logged, which stops further right-button processing.
                e.Handled = true;
            }
        }

        /// <summary>
        /// 指定されたDependencyObjectからビジュアルツリーを遡って、T型のオブジェクトを探します。
        /// </summary>
        /// <typeparam name="T">親要素の型を指定</typeparam>
        /// <param name="source">起点となるDependencyObjectを指定</param>
        /// <returns>見つけたT型の要素がなかったらnull</returns>
        private DependencyObject VisualUpwardSearch<T>(DependencyObject source)
        {
            try
            {
                // The comparison is on the exact runtime type, so a subclass of T does not stop
                // the loop; with no matching ancestor, GetParent reaches the root and null is
                // returned.
                while (source != null && source.GetType() != typeof(T))
                {
                     source = VisualTreeHelper.GetParent(source);
                }
            }
            catch (SystemException err)
            {
                // After an exception the element reached so far is returned, and it may not be of
                // type T.
                WriteExceptionLog(err);
            }
            return source;
        }

        public System.Windows.Controls.MenuItem CreateMenuItem(string Text)
        {
            MenuItem item = new MenuItem();
            item.Header = Text;

            return item;
        }

        private void FileOpen_Click(object sender, RoutedEventArgs e)
        {
            var dlg = new Microsoft.Win32.OpenFileDialog();
            var result = dlg.ShowDialog();
 
            if (result != true) { return; }

            var convertor = new ImageSourceConverter();
        }

        private void Languge_Click(Object sender, RoutedEventArgs e)
        {
            Language dlg = new Language();
            // Setting LangId reloads the texts, refreshes every binding, saves the choice and
            // relabels the message box buttons.
            if (dlg.ShowDialog() == true)
            {
                // ShowDialog returns true only when the dialog is accepted; a cancel gives false
                // or null and keeps the current language.
                App.Source.LangId = dlg.SelectedLanguage;
            }
            e.Handled = true;
        }

        private void Window_Loaded(object sender, RoutedEventArgs e)
        {
            // The tree that raised Loaded gets one root node labelled "Computer".
            TreeViewItem item   = new TreeViewItem();
            item.Header         = "Computer";

            (sender as System.Windows.Controls.TreeView).Items.Add(item);

            e.Handled = true;
        }  

        private void EnableHMButtonVisible(bool flag)
        {
            if (flag)
            {
                HM_AutoMap.Visibility          = Visibility.Visible;
                HM_Check.Visibility            = Visibility.Visible;
                HM_Excel.Visibility            = Visibility.Visible;
                HM_StatusMonitor.Visibility    = Visibility.Visible;
                HM_MemDisp.Visibility          = Visibility.Visible;
            }
            else
            {
                // Hidden keeps each button's layout space, so neighbouring controls stay in place
                // when the group is toggled.
                HM_AutoMap.Visibility           = Visibility.Hidden;
                HM_Check.Visibility             = Visibility.Hidden;
                HM_Excel.Visibility             = Visibility.Hidden;
                HM_StatusMonitor.Visibility     = Visibility.Hidden;
                HM_MemDisp.Visibility           = Visibility.Hidden;
            }        
        }
    }
}
