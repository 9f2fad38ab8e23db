/*
 * Code-behind for a grid of DgInfo2 rows backed by a Dg2ViewModel. Its text boxes accept decimal
 * digits only, with a separate check for values in 0–65535, and spaces are blocked. Choosing value
 * 0 in a row's combo box shows the RWTip message, and a check box disables every row but the first
 * while checked and enables them again when cleared.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.ViewModels;

namespace Modbus_Gateway_Tools
{
    public partial class Dg2 : UserControl
    {
        public List<DgInfo2> DataList;
        public Dg2()
        {
            InitializeComponent();
        }
        /// <summary>
        /// xaml set events copying and pasting
        /// when copying a string only allow input of decimal digits
        /// </summary>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text data is refused and pasted text must be all digits; the 0–65535 limit is
            // not applied to pastes.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!Dg2.isNumberic(text))
                {
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
        private void textBox1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }
        public static bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            // Requires one or more digits with no sign, spaces or separators, e.g. "007" true,
            // "-1" and "1 2" false.
            if (!System.Text.RegularExpressions.Regex.IsMatch(_string, @"^[0-9]\d*$"))
            {
                return false;
            }
            return true;
        }
        private void TextBoxIntCheck_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Tests the typed text.
            if (!IsInt(e.Text))
            {
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }
        /// <summary>
        /// The pattern is anchored: true when the whole text is one to five digits with a value in
        /// 0–65535, e.g. "12345" and "123" true, "70000" and "123456" false.
        /// </summary>
        public static bool IsInt(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(_string, @"^((6[0-4]\d{3})|(65[0-4]\d{2})|(655[0-2]\d)|(6553[0-5])|([0-5]?\d{1,4}))$"))
            {
                return false;
            }
            return true;
        }
        private void CbSelect_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            var dgItem = DgData2.SelectedItem as DgInfo2;
            if (dgItem != null)
            {
                // SelectedValue is converted to int; a null value converts to 0 and so also shows
                // the tip, while a non-numeric value throws.
                int selectIndex = Convert.ToInt32((sender as ComboBox).SelectedValue);
                if (selectIndex == 0)
                {
                    MessageBox.Show(App.Source.LangText["RWTip"]);
                }
                e.Handled = true;
            }
        }
        /// <summary>
        /// Checks the whole current text, not just the new input, e.g. "6553" followed by "6" gives
        /// "65536", which fails IsInt and marks the event handled.
        /// </summary>
        private void TextChanged_Clicked(object sender, TextChangedEventArgs e)
        {
            if (!IsInt((sender as TextBox).Text))
            {
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }

        private void CheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                CheckBox right = sender as CheckBox;
                // Only the item count of the view model's Source is used; if the DataContext is
                // not a Dg2ViewModel the access throws and the catch swallows it.
                List<DgInfo2> List = (this.DataContext as Dg2ViewModel).Source.ToList();
                if (right.IsChecked == true)
                {
                    for (int i = 0; i < List.Count; i++)
                    {
                        // Index 0 is skipped, so the first row stays enabled whatever the check
                        // box state.
                        if (i > 0)
                        {
                            // Rows not yet generated return null and are skipped.
                            var row = (DataGridRow)DgData2.ItemContainerGenerator.ContainerFromIndex(i);
                            if (row != null)
                                row.IsEnabled = false;
                        }
                    }
                }
                else
                {
                    for (int i = 0; i < List.Count; i++)
                    {
                        if (i > 0)
                        {
                            var row = (DataGridRow)DgData2.ItemContainerGenerator.ContainerFromIndex(i);
                            if (row != null)
                                row.IsEnabled = true;
                        }
                    }
                }
            }
            catch (SystemException ) { }
            finally
            {
                // The click is marked handled whether or not the loop threw.
                e.Handled = true;
            }
        }
    }

}
