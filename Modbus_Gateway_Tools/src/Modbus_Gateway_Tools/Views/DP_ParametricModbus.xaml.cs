/*
 * Code-behind for a WPF view that edits a list of Modbus write commands held in
 * DP_ParametricModbusVM, keeping the view model's CMDCount and DataTotalLen in step with the rows.
 * Paste, key and text-input handlers limit text boxes to decimal digits, or to hex digits and
 * commas, before any text reaches the bindings. Adding a row, removing a row, committing a new
 * count when a box loses focus and changing a function code each recompute DataTotalLen from the
 * rows' CalBytes, and the first three refuse a change that would push it past 200. The grid's
 * SelectedIndex stands for the row being edited, so most row handlers stop when no row is
 * selected.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.ViewModels;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    ///     DP_ParametricModbus.xaml 的交互逻辑
    /// </summary>
    public partial class DP_ParametricModbus
    {
        /// <summary>
        /// Set to false only while FocusLost_Event shows the total-length message, and true before
        /// and after it.
        /// </summary>
        private bool invalidFlag = true;

        public DP_ParametricModbus()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Cancels the paste unless the clipboard holds a string that passes isNumberic. Non-text
        /// data is also cancelled.
        /// </summary>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string) e.DataObject.GetData(typeof(string));
                if (!isNumberic(text))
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
        /// Lets a paste such as "0A,1F" through, but cancels "0x0A" or any non-text data, because
        /// isHexNumberic accepts only hex digits and commas.
        /// </summary>
        private void textBoxIsHexNumber_Pasting(object sender, DataObjectPastingEventArgs e)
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

        /// <summary>
        /// Setting Handled to true drops the typed text before the box sees it. Only chunks made of
        /// hex digits and commas get through.
        /// </summary>
        private void textBoxIsHexNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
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

        // 用于不允许使用空格键
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is stopped at key-down, before any text input is raised from it, so the digit
            // filters never have to deal with it.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Handled is reset first, so only text that fails isNumberic is blocked.
        /// </summary>
        private void TextBoxIsDigitalCheck_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            e.Handled = false;
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Null and "" both give false. The first character must be 0-9, and later ones only need
        /// to match \d, which in .NET also matches other Unicode decimal digits. Leading zeros
        /// pass, so "007" is accepted.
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

        /// <summary>
        /// Each composition chunk, usually one character, must pass isNumberic or it is dropped.
        /// </summary>
        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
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
        /// The pattern checks only the characters, not where the commas fall, so "0A,1F", "," and
        /// "A,,B" all return true.
        /// </summary>
        public static bool isHexNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            string pattern = @"^[0-9A-Fa-f,]+$";
            return Regex.IsMatch(_string, pattern);
        }

        /// <summary>
        /// Marks the click as handled so it does not bubble up to parent elements.
        /// </summary>
        private void CheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }

        #region 根据选择的ModbusGeneral型号、初始化读线圈的表

        /// <summary>
        /// Shows only the first CMDCount rows by giving the grid a new List. That list does not
        /// track later changes to ParametricModbusDGSource, so they appear only when this handler
        /// runs again.
        /// </summary>
        private void CbSelectModel_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // 初始化数据
                var dataContextLib = this.DataContext as DP_ParametricModbusVM;
                var pmodel = dataContextLib.ParametricModbusDGSource;

                ParametricModbusDG.ItemsSource = pmodel.Take(dataContextLib.CMDCount).ToList();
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

        #region Utilities

        /// <summary>
        /// Sums the command sizes with str standing in for the selected row's ByteCount. Codes 5
        /// and 15 add their count; 6 and 16 add 16 per register. The sum is divided by 8, rounded
        /// up, and compared with DataTotalLen. Returns false when the result is larger or any count
        /// fails to parse. The selected row's UpdateSwitch is set to the same result.
        /// </summary>
        private bool CheckTotalCount(string str)
        {
            // 检查输入的数值是否导致报文超长度
            try
            {
                var dataContextLib = DataContext as DP_ParametricModbusVM;
                var pmodel = dataContextLib.ParametricModbusDGSource;
                // A SelectedIndex of -1 means no selection. In that case str is ignored and every
                // row uses its own ByteCount.
                var index = Convert.ToInt32(ParametricModbusDG.SelectedIndex);
                var countBias = 0;
                var allByte = 0;

                // Only the first CMDCount rows are summed. Function codes other than 5, 6, 15 and
                // 16 add nothing.
                for (var i = 0; i < dataContextLib.CMDCount; i++)
                {
                    var rmodel = pmodel[i];
                    switch (rmodel.SelectFunCodeID)
                    {
                        // 写入线圈
                        case 5:
                        case 15:
                            if (-1 != index && i == index)
                            {
                                countBias += int.Parse(str);
                            }
                            else
                            {
                                countBias += int.Parse(rmodel.ByteCount);
                            }

                            break;
                        case 6:
                        case 16:
                            if (-1 != index && i == index)
                            {
                                countBias += int.Parse(str) * 16;
                            }
                            else
                            {
                                countBias += int.Parse(rmodel.ByteCount) * 16;
                            }

                            break;
                    }
                }

                // Ceiling division from bits to bytes. A total of 20 gives 20/8 = 2 with remainder
                // 4, so allByte is 3. A total of 16 gives exactly 2.
                if (0 == countBias % 8)
                {
                    allByte = countBias / 8;
                }
                else
                {
                    allByte = countBias / 8 + 1;
                }

                if (allByte > dataContextLib.DataTotalLen)
                {
                    if (-1 != index)
                    {
                        dataContextLib.ParametricModbusDGSource[index].UpdateSwitch = false;
                    }

                    return false;
                }

                if (-1 != index)
                {
                    dataContextLib.ParametricModbusDGSource[index].UpdateSwitch = true;
                }

                return true;
            }
            catch (SystemException)
            {
                // Reached when str or a ByteCount does not parse, or when CMDCount is larger than
                // the row count. The result is then false and UpdateSwitch is left unchanged.
                return false;
            }
        }

        /// <summary>
        /// Disables the cell at column position 3 of the selected row when function code 5 or 6 is
        /// chosen, and enables it for any other code. Any exception, such as an unset SelectedValue
        /// failing the int cast, is swallowed.
        /// </summary>
        private void CbFuncCode_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var cb = sender as ComboBox;
                var selectedFunCodeID = (int) cb.SelectedValue;
                var index = ParametricModbusDG.SelectedIndex;
                if (-1 == index)
                {
                    e.Handled = true;
                    return;
                }

                // ContainerFromIndex returns a row only if it has been realized. The cell is
                // reached by searching the row's visual tree for its DataGridCellsPresenter.
                var row = (DataGridRow) ParametricModbusDG.ItemContainerGenerator.ContainerFromIndex(index);
                var presenter = GetVisualChild<DataGridCellsPresenter>(row);
                var cell = (DataGridCell) presenter.ItemContainerGenerator.ContainerFromIndex(3);

                if (5 == selectedFunCodeID || 6 == selectedFunCodeID)
                {
                    cell.IsEnabled = false;
                }
                else
                {
                    cell.IsEnabled = true;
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

        /// <summary>
        /// Depth-first search. Each child is tested against T, then searched in turn before the
        /// next sibling is checked. Returns the first match, or null if nothing matches or the
        /// parent has no children.
        /// </summary>
        private T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = null;
            var numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (var i = 0; i < numVisuals; i++)
            {
                var v = (Visual) VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (null == child)
                {
                    child = GetVisualChild<T>(v);
                }

                if (null != child)
                {
                    break;
                }
            }

            return child;
        }

        #endregion

        #region 新增、删除一行命令

        /// <summary>
        /// Appends a row at the end with code 5, count 1 and data 00. It is refused when it would
        /// make more than 10 commands or push DataTotalLen past 200. Example: with DataTotalLen 199
        /// and a new CalBytes of 2, newDataTotalLen is 201 and the row is refused.
        /// </summary>
        private void AddRow_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // 初始化数据
                var viewModel = this.DataContext as DP_ParametricModbusVM;
                var rows = viewModel.ParametricModbusDGSource;
                var index = ParametricModbusDG.SelectedIndex;
                // ordNum is the new row's 1-based position and also the new command count, so an
                // 11th row is refused.
                var ordNum = rows.Count + 1;
                if (ordNum > 10)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDTotalLenOutOfRange"]);
                    return;
                }

                ushort newDataTotalLen = 0;

                // 新增规则：
                // 1.	新增功能码：5, datalength = 1
                // 2.	数据：默认为0
                var dev = new DP_ParametricModbusModel
                {
                    IsUpdateFuncCodeCalBytes = false,
                    Index = Convert.ToString(ordNum),
                    FunCodeList = CBDataResource.GetWriteFunCode(),
                    Address = "0",
                    SelectFunCodeID = 5,
                    IsUpdateData = true,
                    ByteCount = "1",
                    UpdateSwitch = true,
                    GSDValue = "00"
                };
                // CalBytes of the default row is computed by the model. The sum is checked before
                // anything changes, so a refused row leaves the collection and view model
                // untouched.
                newDataTotalLen = (ushort) (viewModel.DataTotalLen + dev.CalBytes);
                if (newDataTotalLen > 200)
                {
                    MessageBox.Show(App.Source.LangText["DP_MsgParametericTotalLenOutOfRange"]);
                    return;
                }

                // The row is added only after both checks pass. CMDCount and DataTotalLen are then
                // set to match the grown collection.
                rows.Add(dev);

                viewModel.CMDCount = (ushort) ordNum;
                viewModel.DataTotalLen = newDataTotalLen;
            }
            catch (SystemException s)
            {
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Removes the selected row, shrinks DataTotalLen and CMDCount to match, then renumbers the
        /// remaining rows.
        /// </summary>
        private void RemoveRow_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // 初始化数据
                var viewModel = this.DataContext as DP_ParametricModbusVM;
                var rows = viewModel.ParametricModbusDGSource;
                var index = ParametricModbusDG.SelectedIndex;
                var xIndex0 = 1;

                if (-1 == index)
                {
                    MessageBox.Show(App.Source.LangText["DP_MsgLoopIvalidRow"]);
                    return;
                }

                // This subtraction must happen before RemoveAt, because it reads the removed row's
                // CalBytes through its index.
                viewModel.DataTotalLen -= rows[index].CalBytes;
                rows.RemoveAt(index);

                var count = rows.Count <= 0 ? 0 : rows.Count;
                viewModel.CMDCount = (ushort) count;
                // ToList forces the lazy Select to run, and without it no row would be renumbered.
                // Removing row 2 from rows 1, 2, 3 leaves rows numbered 1 and 2.
                rows.Select((x1, x2) =>
                {
                    x1.Index = Convert.ToString(xIndex0 + x2);
                    return x1;
                }).ToList();
                e.Handled = true;
            }
            catch (SystemException s)
            {
            }
        }

        #endregion

        /// <summary>
        /// When a count box loses focus with a changed value, this checks the new count for the
        /// selected row against the per-code limits, the address range and the 200-byte total. It
        /// then moves DataTotalLen by the change in the row's byte size.
        /// </summary>
        private void FocusLost_Event(object sender, RoutedEventArgs e)
        {
            try
            {
                var textBox = sender as TextBox;
                if (string.IsNullOrEmpty(textBox.Text))
                {
                    return;
                }

                var dataContextLib = this.DataContext as DP_ParametricModbusVM;
                var pmodel = dataContextLib.ParametricModbusDGSource;
                var count = pmodel.Count;
                var selectedIndex = ParametricModbusDG.SelectedIndex;
                var item = ParametricModbusDG.SelectedItem;
                var model = textBox.DataContext as DP_ParametricModbusModel;
                // Model Index is 1-based. A box belonging to a row other than the selected one is
                // ignored.
                var indexmodel = short.Parse(model.Index) - 1;

                if (indexmodel != selectedIndex)
                {
                    return;
                }

                if (-1 == selectedIndex)
                {
                    return;
                }

                if (textBox.Text != pmodel[selectedIndex].ByteCount.ToString())
                {
                    var caseName = textBox.Text;
                    // Text above 65535 throws an OverflowException here, which is swallowed by the
                    // catch.
                    var iTemp = UInt16.Parse(caseName);
                    // IsUpdateData stays false on any rejection below. It is set back to true only
                    // after every check passes.
                    pmodel[selectedIndex].IsUpdateData = false;

                    if (pmodel[selectedIndex].SelectFunCodeID == 0x05 ||
                        pmodel[selectedIndex].SelectFunCodeID == 0x0F)
                    {
                        if (iTemp > 1600)
                        {
                            MessageBox.Show(App.Source.LangText["Msg_DP_ParamicCoilsCountOverRange"]);
                            return;
                        }
                    }
                    else if (pmodel[selectedIndex].SelectFunCodeID == 0x06 ||
                             pmodel[selectedIndex].SelectFunCodeID == 0x10)
                    {
                        if (iTemp > 100)
                        {
                            MessageBox.Show(App.Source.LangText["Msg_DP_ParamicRegCountOverRange"]);
                            return;
                        }
                    }

                    // The count must fit after the start address. Address 65000 with a count of
                    // 600 gives 65600, so it is refused.
                    if ((uint.Parse(pmodel[selectedIndex].Address) + iTemp) > 65536)
                    {
                        MessageBox.Show(App.Source.LangText["Msg_DPAddrOutOfRange"]);
                        return;
                    }

                    // totalBytes is the row's byte size as CalBytes reports it now, which the new
                    // size replaces.
                    ushort totalBytes = pmodel[selectedIndex].CalBytes;
                    var CurLen = 0;
                    var selectFunCodeID = pmodel[selectedIndex].SelectFunCodeID;
                    switch (selectFunCodeID)
                    {
                        case 0x05:
                        case 0x0F:
                            // Coils pack eight to a byte, so 10 coils need 2 bytes. Registers take
                            // 2 bytes each, so 5 registers need 10. Any other code leaves CurLen
                            // at 0.
                            CurLen = (ushort) (iTemp % 8 == 0 ? iTemp / 8 : iTemp / 8 + 1);
                            break;

                        case 0x06:
                        case 0x10:
                            CurLen = (ushort) (2 * iTemp);
                            break;
                    }

                    // New total is the old total minus the old size plus the new size. With
                    // DataTotalLen 190, old size 4 and new size 16, the result is 202, so the
                    // change is refused.
                    if ((ushort) (dataContextLib.DataTotalLen + CurLen - totalBytes) > 200)
                    {
                        invalidFlag = false;
                        MessageBox.Show(App.Source.LangText["DP_MsgParametericTotalLenOutOfRange"]);
                        pmodel[selectedIndex].IsUpdateData = false;

                        invalidFlag = true;

                        return;
                    }

                    invalidFlag = true;
                    pmodel[selectedIndex].IsUpdateData = true;
                    // A shrink wraps in the ushort cast, but the addition wraps back. With a total
                    // of 20 and a change of -4, the cast gives 65532, and 20 + 65532 stored as
                    // ushort is 16.
                    dataContextLib.DataTotalLen += (ushort) (CurLen - totalBytes);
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

        /// <summary>
        /// Recomputes the total from every row's CalBytes after a function code changes. Over 200,
        /// the row's previous code is restored and DataTotalLen is left as it was. Otherwise a
        /// warning appears when the number of comma-separated GSDValue entries differs from the
        /// row's CalBytes, and the new total is stored either way.
        /// </summary>
        private void FuncCode_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // 初始化数据
            e.Handled = true;
            var index = ParametricModbusDG.SelectedIndex;
            if (-1 == index)
            {
                return;
            }

            var dataContextLib = this.DataContext as DP_ParametricModbusVM;
            var pmodel = dataContextLib.ParametricModbusDGSource;
            var count = pmodel.Count;
            // tempDfc is read before the loop, so it holds the row's CalBytes at the time of this
            // change.
            ushort tempDfc = pmodel[index].CalBytes;

            ushort caseName = 0;
            foreach (var each in pmodel)
            {
                caseName += each.CalBytes;
            }

            if (caseName > 200)
            {
                MessageBox.Show(App.Source.LangText["DP_MsgParametericTotalLenOutOfRange"]);
                pmodel[index].SelectFunCodeID = pmodel[index].OldSelectedID;
                return;
            }

            // "00,01" splits into 2 entries, which matches a row whose CalBytes is 2.
            var cnt = pmodel[index].GSDValue.Split(',');
            if (tempDfc != cnt.Count())
            {
                MessageBox.Show(App.Source.LangText["DP_MsgGSDValueError"]);
            }

            dataContextLib.DataTotalLen = caseName;
        }
    }
}
