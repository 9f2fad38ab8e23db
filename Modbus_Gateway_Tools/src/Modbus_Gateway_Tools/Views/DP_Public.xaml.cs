/*
 * Code-behind for a grid of DPPublicInfo settings whose DataContext is a List of those rows.
 * Paste, key and text-input handlers keep the textBox1 boxes to hex digits and others to decimal
 * digits. Picking a value in the Parity row's combo box sets the StopBit row's SelectedID: 1 when
 * parity's SelectedID is 0, otherwise 0. _flag is cleared during that assignment so that selection
 * events raised by it are ignored.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    ///     DP_Public.xaml 的交互逻辑
    /// </summary>
    public partial class DP_Public
    {
        /// <summary>
        /// False only while CbSelect_OnSelectionChanged is writing the StopBit row, which blocks
        /// re-entry into that handler.
        /// </summary>
        private bool _flag = true;

        public DP_Public()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only strings made entirely of 0-9, A-F or a-f can be pasted, and non-text data is
        /// refused.
        /// </summary>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string) e.DataObject.GetData(typeof(string));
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

        // 用于不允许使用空格键
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        private void TextBoxIsDigitalCheck_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = false;
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// True only for non-empty text whose first character is 0-9. Later characters only need to
        /// match \d, which in .NET also matches other Unicode decimal digits.
        /// </summary>
        public static bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            string pattern = @"^[0-9]\d*$";
            return Regex.IsMatch(_string, pattern);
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
        /// Hex digits only, with no commas. Null and "" return false.
        /// </summary>
        public static bool isHexNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            string pattern = @"^[0-9A-Fa-f]+$";
            return Regex.IsMatch(_string, pattern);
        }

        #region 选择校验位，同时刷新停止位的显示信息

        /// <summary>
        /// Handles a combo box change on the selected grid row and reacts only when that row is
        /// Parity and the box shows text.
        /// </summary>
        private void CbSelect_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (_flag)
                {
                    var model = this.DataContext as List<DPPublicInfo>;
                    var count = model.Count;

                    var index = DPPublicDg.SelectedIndex;
                    var cb = sender as ComboBox;
                    var item = DPPublicDg.SelectedItem as DPPublicInfo;

                    if (item == null || string.IsNullOrEmpty(cb.Text))
                    {
                        return;
                    }

                    // The row is matched by its localized display name, so this depends on the
                    // current language resource.
                    if (item.Name == App.Source.LangText["DG1_Parity"])
                    {
                        //获取中的StopBit的     
                        var DGModel = model[3]; //Parity
                        // The rows are found by fixed position, so the list must keep Parity at
                        // index 3 and StopBit at index 5.
                        var DGModelS = model[5]; //StopBit
                        var dataSourcesSC = new List<CBNameID>();

                        var tempid = DGModelS.SelectedID;
                        if (!string.IsNullOrEmpty(cb.Text))
                        {
                            if (DGModel.SelectedID == 0)
                            {
                                _flag = false;
                                DGModelS.SelectedID = 1;
                            }
                            else
                            {
                                _flag = false;
                                DGModelS.SelectedID = 0;
                            }

                            // _flag is restored only after the StopBit assignment, so any
                            // selection change it raises was skipped.
                            _flag = true;
                        }
                    }
                }
            }
            catch (SystemException)
            {
            }
            finally
            {
                e.Handled = true;
            }
        }

        #endregion
    }
}
