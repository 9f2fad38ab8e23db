/*
 * Restricts what users can type or paste into this view's text boxes and switches DataGrid rows on
 * or off from two selections. The preview handlers reject keystrokes, text input and pastes that
 * fail a hex or decimal check. The selection handler reads the DataContext as a list of parameter
 * models and enables rows from the SelectedID of items 1 and 10.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    /// DP_ExclusiveParameters.xaml 的交互逻辑
    /// </summary>
    public partial class DP_ExclusiveParameters : UserControl
    {
        private bool _flag = true;

        public DP_ExclusiveParameters()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Runs before a paste is applied. Non-text data is refused outright, and text is checked
        /// as a whole, so "1A F" is cancelled entirely rather than filtered.
        /// </summary>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!isHexNumberic(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// A WPF TextBox does not pass a typed space through PreviewTextInput, so spaces must be
        /// blocked here.
        /// </summary>
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
            else
            {
                return;
            }
        }
        private void TextBoxIsDigitalCheck_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// The first character must be ASCII 0-9, while \d lets later characters be any Unicode
        /// decimal digit; null and empty give false before the regex runs.
        /// </summary>
        public static bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            if (!Regex.IsMatch(_string, @"^[0-9]\d*$"))
            {
                return false;
            }
            return true;
        }

        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!isHexNumberic(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Passes only one or more of 0-9, A-F, a-f, e.g. "1aF" passes and "1G" fails.
        /// </summary>
        public static bool isHexNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            if (!Regex.IsMatch(_string, @"^[0-9A-Fa-f]+$"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Item 1's SelectedID sets how many of the eight rows 2 to 9 are enabled; item 10's
        /// SelectedID equal to 1 enables rows 11 to 13. Example: SelectedID 3 enables rows 2, 3 and
        /// 4 and disables rows 5 to 9.
        /// </summary>
        private void CbSelect_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // A DataContext of another type gives null, and indexing it throws an exception
                // that the catch absorbs.
                var model = this.DataContext as List<Modbus_Gateway_Tools.Models.DPExclusiveParameters>;
                var model0 = model[1];
                var model1 = model[10];
                for (int i = 0; i < 8; i++)
                {
                    // ContainerFromIndex returns null for a row with no generated container. Such
                    // a row is skipped and the rows after it are still updated. A list shorter
                    // than 11 items throws, which is caught below, and the rows keep their state.
                    DataGridRow row = (DataGridRow)DgData1.ItemContainerGenerator.ContainerFromIndex(2 + i);
                    if (row == null)
                    {
                        continue;
                    }
                    if (i < model0.SelectedID)
                    {
                        row.IsEnabled = true;
                    }
                    else
                    {
                        row.IsEnabled = false;
                    }
                }

                for (int i = 0; i < 3; i++)
                {
                    DataGridRow row = (DataGridRow)DgData1.ItemContainerGenerator.ContainerFromIndex(11 + i);
                    if (row == null)
                    {
                        continue;
                    }
                    if (1 == model1.SelectedID)
                    {
                        row.IsEnabled = true;
                    }
                    else
                    {
                        row.IsEnabled = false;
                    }
                }

            }
            catch (SystemException)
            {
            }
            finally
            {
                // Marks the routed SelectionChanged event handled so it stops bubbling to
                // ancestors, whether or not the update succeeded.
                e.Handled = true;
            }
        }

    }
}
