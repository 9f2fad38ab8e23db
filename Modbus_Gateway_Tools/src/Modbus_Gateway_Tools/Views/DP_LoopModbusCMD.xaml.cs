/*
 * Code-behind for a WPF control that edits looping Modbus command tables: four grids for read
 * coils, read registers, write coils and write registers, plus a command grid trimmed to a
 * selected count. Text boxes are filtered to decimal or hex characters both while typing and on
 * paste. Adding or resizing a row follows one path: shift the running count offsets of later rows,
 * take each table's byte total from its last row, check the 244-byte per-side limit and the
 * 360-byte combined limit, then rebuild all four IO configuration blocks through the
 * Cal*IOCfgParams methods, which refuse an IOCfgTotalLen above 20. Rejected changes are undone by
 * applying the offset shift in reverse, and removing a row skips the limit checks. The handlers
 * share ComprehensiveParamsDGSource entries 2, 3 and 4 as the read byte total, the write byte
 * total and the command count. Flag fields carry state from the add-row and focus-lost handlers to
 * the function-code handlers.
 */
using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.Utils;
using Modbus_Gateway_Tools.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    /// DP_LoopModbusCMD.xaml 的交互逻辑
    /// </summary>
    public partial class DP_LoopModbusCMD : UserControl
    {
        /// <summary>
        /// Each flag is set to false by its table's focus-lost or function-code handler when a
        /// count change is rejected and rolled back. The focus-lost handlers set their flag back to
        /// true in their finally blocks, so it stays false only while that handler is running. A
        /// rejection inside a function-code handler leaves the flag false until the matching
        /// focus-lost handler next finishes.
        /// </summary>
        bool invalidFlagRC = true;
        bool invalidFlagRR = true;
        bool invalidFlagWC = true;
        bool invalidFlagWR = true;

        /// <summary>
        /// InitializeComponent loads the XAML and creates the named grids (ReadCoilsDG, ReadRegDG,
        /// WriteCoilsDG, WriteRegDG) that every handler below reads, so nothing may use them before
        /// this call.
        /// </summary>
        public DP_LoopModbusCMD()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Lets a paste into a decimal box through only when the clipboard holds a string that
        /// isNumberic accepts in full. Non-text data cancels the paste, and so does text with a
        /// space, sign or letter; it is never trimmed. For example "120" is pasted, while "12 0"
        /// and "-5" are refused outright.
        /// </summary>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(System.String)))
            {
                // The whole pasted string is tested, not the text the box would hold afterwards,
                // so a valid paste can still sit next to existing digits and form a longer number.
                String text = (String)e.DataObject.GetData(typeof(System.String));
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
        /// Hex version of the paste filter. "ff" and "1A3" are accepted, while "0x1F" is refused
        /// because of the 'x', and non-text clipboard data is refused as well.
        /// </summary>
        private void textBoxIsHexNumber_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(System.String)))
            {
                String text = (String)e.DataObject.GetData(typeof(System.String));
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
        /// Space is swallowed at the key stage, before the character filters below see anything.
        /// Every other key, including Backspace and Delete, passes through unchanged, so a box can
        /// still be emptied by the user.
        /// </summary>
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Setting Handled to true stops the TextBox from inserting the typed text, so only text
        /// that isNumberic accepts gets in. Each input event is checked on its own, so the box as a
        /// whole can still end up empty, and later handlers deal with that case separately.
        /// </summary>
        private void TextBoxIsDigitalCheck_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Boolean isDigital = isNumberic(e.Text);
            if (!isDigital)
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Returns true only for a non-null, non-empty string whose first character is an ASCII
        /// digit and whose remaining characters match \d. Leading zeros such as "007" pass. No
        /// length bound is applied, so range checks happen only where the callers parse the text.
        /// </summary>
        public static bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;
            // In .NET, \d also matches non-ASCII Unicode decimal digits, so only the first
            // character is held to 0-9.
            if (!Regex.IsMatch(_string, "^[0-9]\\d*$"))
                return false;
            return true;
        }

        /// <summary>
        /// Blocks typed text unless isHexNumberic accepts it, in the same way that
        /// TextBoxIsDigitalCheck_PreviewTextInput blocks non-digits.
        /// </summary>
        private void textBoxIsHexNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            Boolean isHexNumber = isHexNumberic(e.Text);
            if (!isHexNumber)
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Same digit-only filter as TextBoxIsDigitalCheck_PreviewTextInput, kept as a separate
        /// handler for the boxes that refer to it by this name.
        /// </summary>
        private void textBox1_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            Boolean isDigital = isNumberic(e.Text);
            if (!isDigital)
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// True for one or more characters from 0-9, A-F and a-f, in either case. A "0x" prefix,
        /// spaces and separators all fail, and null or empty input returns false before the regex
        /// runs.
        /// </summary>
        public static bool isHexNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;
            if (!Regex.IsMatch(_string, "^[0-9A-Fa-f]+$"))
                return false;
            return true;
        }

        /// <summary>
        /// Does nothing but mark the click handled, which stops the routed Click event here so that
        /// no ancestor handler receives it.
        /// </summary>
        private void CheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {

            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Shows in ReadCoilsDG only the first CMDCountSelectedID entries of LoopModbusDGSource,
        /// copied into a new list. Take returns the whole list when the count is larger than the
        /// list, and an empty list when the count is 0 or less. If DataContext is not a
        /// DP_LoopModbusCMDVM, the resulting exception is swallowed and the grid keeps its old
        /// source.
        /// </summary>
        private void CbSelectModel_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DP_LoopModbusCMDVM vModel = this.DataContext as DP_LoopModbusCMDVM;
                ReadCoilsDG.ItemsSource = vModel.LoopModbusDGSource.Take(vModel.CMDCountSelectedID).ToList();
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Adds up the bits that the first CMDCountSelectedID commands would move, as two sums
        /// chosen by function code. For the selected row it uses str, the text being typed, in
        /// place of the stored ByteCount. Each sum is rounded up to whole bytes and compared with
        /// the view model's limits, and the outcome is also written to the selected row's
        /// UpdateSwitch. A parse failure, a null view model or a count larger than the list ends in
        /// the catch, which returns false and leaves UpdateSwitch alone.
        /// </summary>
        private bool CheckTotalCount(string str)
        {
            try
            {
                DP_LoopModbusCMDVM vModel = this.DataContext as DP_LoopModbusCMDVM;
                List<DP_LoopModbus> modbuses = vModel.LoopModbusDGSource;

                // A value of -1 means no row is selected. In that case every row contributes its
                // stored ByteCount and no UpdateSwitch is written.
                int selectedIndex = ReadCoilsDG.SelectedIndex;
                int outputBitCount = 0;
                int inputBitCount = 0;

                int outputRealLen = 0;
                int inputRealLen = 0;
                // Example: row 0 has code 1 and ByteCount "10", and row 1 is selected with code 3,
                // stored "1" and str "2". outputBitCount is 10 + 16*2 = 42, and inputBitCount
                // stays 0.
                for (int i = 0; i < vModel.CMDCountSelectedID; i++)
                {
                    DP_LoopModbus loopModbus = modbuses[i];
                    // Codes 1, 2, 5 and 15 add the count as it is, and codes 3, 4, 6 and 16 add
                    // 16 bits per register. Any other code adds nothing.
                    switch (loopModbus.SelectFunCodeID)
                    {
                        case 1:
                        case 2:
                            if (-1 != selectedIndex && i == selectedIndex)
                            {
                                outputBitCount += int.Parse(str);
                            }
                            else
                            {
                                outputBitCount += int.Parse(loopModbus.ByteCount);
                            }
                            break;
                        case 5:
                        case 15:
                            if (-1 != selectedIndex && i == selectedIndex)
                            {
                                inputBitCount += int.Parse(str);
                            }
                            else
                            {
                                inputBitCount += int.Parse(loopModbus.ByteCount);
                            }
                            break;
                        case 3:
                        case 4:
                            if (-1 != selectedIndex && i == selectedIndex)
                            {
                                outputBitCount += 16 * int.Parse(str);
                            }
                            else
                            {
                                outputBitCount += 16 * int.Parse(loopModbus.ByteCount);
                            }

                            break;

                        case 6:
                        case 16:
                            if (-1 != selectedIndex && i == selectedIndex)
                            {
                                inputBitCount += 16 * int.Parse(str);
                            }
                            else
                            {
                                inputBitCount += 16 * int.Parse(loopModbus.ByteCount);
                            }
                            break;
                        default:
                            break;
                    }
                }

                // Ceiling division to bytes: 42 bits gives 42/8 = 5 with remainder 2, so 6 bytes,
                // while exactly 40 bits gives 5 bytes.
                if (outputBitCount % 8 == 0)
                {
                    outputRealLen = outputBitCount / 8;
                }
                else
                {
                    outputRealLen = outputBitCount / 8 + 1;
                }

                if (inputBitCount % 8 == 0)
                {
                    inputRealLen = inputBitCount / 8;
                }
                else
                {
                    inputRealLen = inputBitCount / 8 + 1;
                }

                // The sum for codes 1-4 is compared with InputDataLen and the sum for codes 5, 6,
                // 15 and 16 with OutputDataLen, and a value equal to its limit passes. In the
                // example above, 6 bytes passes whenever InputDataLen is 6 or more.
                if (outputRealLen > vModel.InputDataLen || inputRealLen > vModel.OutputDataLen)
                {
                    // Only the selected row's UpdateSwitch records the outcome. Other rows keep
                    // whatever value they already had.
                    if (-1 != selectedIndex) vModel.LoopModbusDGSource[selectedIndex].UpdateSwitch = false;
                    return false;
                }
                else
                {
                    if (-1 != selectedIndex) vModel.LoopModbusDGSource[selectedIndex].UpdateSwitch = true;
                    return true;
                }
            }
            catch (SystemException ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Re-runs CheckTotalCount on each non-blank change, so the selected row's UpdateSwitch
        /// follows the text as it is typed. The returned bool is ignored here, and blank or
        /// whitespace text leaves UpdateSwitch as it was.
        /// </summary>
        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                if (!string.IsNullOrWhiteSpace(tb.Text))
                {
                    CheckTotalCount(tb.Text);
                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// When the selected ReadCoilsDG row's function code changes, this switches that row's
        /// fourth cell (index 3) off for codes 5 and 6, Modbus's single-coil and single-register
        /// writes, and back on for any other code. SelectedValue must be a boxed int for the cast
        /// to work. A null value, any other type, or a failure anywhere in the container lookup
        /// ends in the catch and leaves the cell as it was.
        /// </summary>
        private void CbFuncCode_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                var str = (sender as ComboBox).SelectedValue;
                int funCodeID = (int)str;
                int selectedIndex = ReadCoilsDG.SelectedIndex;
                // With no selected row there is no cell to change, so the event is only marked
                // handled.
                if (-1 == selectedIndex)
                {
                    e.Handled = true;
                    return;
                }
                var dgRow = (DataGridRow)ReadCoilsDG.ItemContainerGenerator.ContainerFromIndex(selectedIndex);
                // A DataGridRow's cells sit inside a DataGridCellsPresenter in the row's template.
                // The row's visual tree is therefore searched for the presenter first, and the
                // presenter's generator is then asked for cell 3.
                var dgCell = (DataGridCell)GetVisualChild<System.Windows.Controls.Primitives.DataGridCellsPresenter>(dgRow).ItemContainerGenerator.ContainerFromIndex(3);
                if (5 == funCodeID || 6 == funCodeID)
                {
                    dgCell.IsEnabled = false;
                }
                else
                {
                    dgCell.IsEnabled = true;
                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                e.Handled = true;
            }

        }

        /// <summary>
        /// Searches parent's visual descendants depth-first for the first element of type T. Each
        /// child is tested before the search goes into it, so a match in an earlier branch wins
        /// even if it is deeper than a match in a later branch. parent itself is never tested, and
        /// the result is null when nothing matches or parent has no children.
        /// </summary>
        private T GetVisualChild<T>(Visual parent) where T : Visual
        {
            T child = default(T);

            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }
            return child;
        }

        /// <summary>
        /// Appends a read-coil row with function code 1 (Modbus read coils), address "0" and count
        /// "1", but only after four checks pass. Entry 4's command count must stay at most 20, the
        /// read byte total at most 244, read plus write bytes at most 360, and CalRCIOCfgParams
        /// must accept the new configuration. A failed check shows its message and the row is not
        /// added.
        /// </summary>
        private void RCDgAddRow_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Handled is set first so that every early return below still stops the Click
                // event from bubbling.
                e.Handled = true;
                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadCoilsVM> ReadCoilsDGSource = vModel.ReadCoilsDGSource;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadRegVM> ReadRegDGSource = vModel.ReadRegDGSource;
                int ReadRegDGSourceCount = ReadRegDGSource.Count;
                int curRowIndex = ReadCoilsDG.SelectedIndex;

                // Entry 4 holds the number of commands across all four tables, and entry 3 holds
                // the write-side byte total. Both are stored as text and parsed here, so a
                // non-numeric value ends in the catch.
                int tcount = int.Parse(vModel.ComprehensiveParamsDGSource[4].Values) + 1;
                int inLen = int.Parse(vModel.ComprehensiveParamsDGSource[3].Values);
                if (tcount > 20)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDTotalLenOutOfRange"]);
                    return;
                }

                // The sum of the counts already in the table becomes the new row's
                // RCPreCfgTotalCount, its starting offset. For example, existing counts 8 and 16
                // give the new row an offset of 24.
                ushort preRCRegTotalCount = 0;
                foreach (var item in ReadCoilsDGSource)
                {
                    preRCRegTotalCount += ushort.Parse(item.RCRegCount);
                }
                var newData = new DP_LoopReadCoilsVM() { IsUpdateRegCount = true, RCIndex = ReadCoilsDGSource.Count + 1, RCFuncCodeSelectedID = 1, RCRegAddr = "0", RCPreCfgTotalCount = preRCRegTotalCount, RCRegCount = "1" };

                // The code treats the last row of each read table as carrying that table's byte
                // total. The read total is therefore the new row's bytes plus the last
                // read-register row's bytes, or the new row's bytes alone when the register table
                // is empty.
                int curInLen = 0;
                if (0 != ReadRegDGSourceCount)
                {
                    curInLen = newData.RCBytesCount + ReadRegDGSource[ReadRegDGSourceCount - 1].ReadRegBytesCount;
                }
                else
                {
                    curInLen = newData.RCBytesCount;
                }

                if (curInLen > 244)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDInputLenOutOfRange"]);
                    return;
                }
                // inLen comes from entry 3, the write-side total, so this check caps read and
                // write bytes together. For example, 200 read bytes with 170 write bytes gives
                // 370, and the add is refused.
                if (curInLen + inLen > 360)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDIOLenOutOfRange"]);
                    return;
                }
                // The new row is not in the collection yet, so its byte count is passed
                // explicitly. On failure the configuration is rebuilt from the current last row,
                // or from 0 for an empty table, which overwrites the values the rejected call left
                // in the view model.
                if (!CalRCIOCfgParams(newData.RCBytesCount))
                {
                    CalRCIOCfgParams((ushort)((ReadCoilsDGSource.Count > 0) ? ReadCoilsDGSource[ReadCoilsDGSource.Count - 1].RCBytesCount : 0));
                    return;
                }
                // Entries 4 and 2 are written only after every check has passed, and the row is
                // added last, so a refused add leaves both counters untouched.
                vModel.ComprehensiveParamsDGSource[4].Values = tcount.ToString();
                vModel.ComprehensiveParamsDGSource[2].Values = curInLen.ToString();
                ReadCoilsDGSource.Add(newData);
            }
            catch (SystemException ex)
            {
            }

        }

        /// <summary>
        /// Deletes the selected read-coil row and keeps the rest consistent. Later rows lose the
        /// removed count from their offsets, entry 4 drops by one, entry 2 is recomputed from the
        /// last rows of both read tables, the configuration is rebuilt, and the rows are renumbered
        /// from 1. No size limits are checked here. Handled is set only at the end, so the
        /// no-selection return leaves the click unhandled.
        /// </summary>
        private void RCDgRemoveRow_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadCoilsVM> ReadCoilsDGSource = vModel.ReadCoilsDGSource;
                int curRowIndex = ReadCoilsDG.SelectedIndex;

                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadRegVM> ReadRegDGSource = vModel.ReadRegDGSource;
                int ReadRegDGSourceCount = ReadRegDGSource.Count;

                if (-1 == curRowIndex)
                {
                    MessageBox.Show(App.Source.LangText["DP_MsgLoopIvalidRow"]);
                    return;
                }

                // Example: counts 8, 16 and 4 have offsets 0, 8 and 24. Removing the middle row
                // leaves the last row at offset 24 - 16 = 8. UpdateBytesDisp runs on each shifted
                // row before the totals below are read from the last row.
                string curRowRegCount = ReadCoilsDGSource[curRowIndex].RCRegCount;
                for (int i = curRowIndex + 1; i < ReadCoilsDGSource.Count; i++)
                {
                    ReadCoilsDGSource[i].RCPreCfgTotalCount -= ushort.Parse(curRowRegCount);
                    ReadCoilsDGSource[i].UpdateBytesDisp(ReadCoilsDGSource[i].RCRegCount);
                }

                // Offsets are shifted before RemoveAt, while curRowIndex still points at the row
                // being removed.
                ReadCoilsDGSource.RemoveAt(curRowIndex);
                vModel.ComprehensiveParamsDGSource[4].Values = (int.Parse(vModel.ComprehensiveParamsDGSource[4].Values) - 1).ToString();

                if (0 != ReadRegDGSourceCount)
                {
                    vModel.ComprehensiveParamsDGSource[2].Values = (((ReadCoilsDGSource.Count > 0) ? ReadCoilsDGSource[ReadCoilsDGSource.Count - 1].RCBytesCount : 0) + ReadRegDGSource[ReadRegDGSourceCount - 1].ReadRegBytesCount).ToString();
                }
                else
                {
                    vModel.ComprehensiveParamsDGSource[2].Values = ((ReadCoilsDGSource.Count > 0) ? ReadCoilsDGSource[ReadCoilsDGSource.Count - 1].RCBytesCount : 0).ToString();
                }

                // The rebuild uses the byte count of the new last row, or 0 once the table is
                // empty. Its bool result is not checked here.
                ushort RCBytesCount = (ushort)((ReadCoilsDGSource.Count > 0) ? ReadCoilsDGSource[ReadCoilsDGSource.Count - 1].RCBytesCount : 0);
                CalRCIOCfgParams(RCBytesCount);

                // Select runs its lambda only when enumerated, so ToList is what actually
                // renumbers the rows, and the list it builds is thrown away. RCIndex must stay
                // equal to the row's position plus one, because RCFocusLost_Event compares RCIndex
                // - 1 with the selected index.
                ReadCoilsDGSource.Select((x1, x2) => { x1.RCIndex = 1 + x2; return x1; }).ToList();
                e.Handled = true;
            }
            catch (SystemException ex)
            {
            }
        }

        /// <summary>
        /// Applies a changed read-coil count when its box loses focus. The change is taken only if
        /// the box is on the selected row, the text differs from RCRegCount, the count is 1 to
        /// 1952, and address plus count is at most 65536; otherwise the handler returns without
        /// changes. An accepted count shifts later offsets, then the byte limits and the IO
        /// configuration are checked, and any failure reverses the shift and reports why.
        /// </summary>
        private void RCFocusLost_Event(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                DP_LoopReadCoilsVM curData = tb.DataContext as DP_LoopReadCoilsVM;
                // Empty text is skipped, since the character filters cannot stop the user from
                // deleting every digit.
                if (string.IsNullOrEmpty(tb.Text)) return;

                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadCoilsVM> ReadCoilsDGSource = vModel.ReadCoilsDGSource;
                int curRowIndex = ReadCoilsDG.SelectedIndex;
                var curData2 = ReadCoilsDG.SelectedItem as DP_LoopReadCoilsVM;
                // Only the box on the selected row is handled. Its 1-based RCIndex must equal
                // SelectedIndex + 1, and an edit in any other row is ignored.
                if (curData.RCIndex - 1 != curRowIndex)
                {
                    return;
                }
                if (-1 == curRowIndex)
                {
                    return;
                }
                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadRegVM> ReadRegDGSource = vModel.ReadRegDGSource;
                int ReadRegDGSourceCount = ReadRegDGSource.Count;
                int inLen = int.Parse(vModel.ComprehensiveParamsDGSource[3].Values);
                // IsUpdateRegCount stays false while the change is being checked and becomes true
                // only once the IO configuration accepts it. An unchanged, out-of-range or
                // rejected count leaves it false.
                ReadCoilsDGSource[curRowIndex].IsUpdateRegCount = false;
                if (tb.Text != ReadCoilsDGSource[curRowIndex].RCRegCount.ToString())
                {
                    // ushort.Parse throws for text above 65535. The catch swallows that, so such
                    // text is dropped silently, just like counts outside 1-1952.
                    ushort count = ushort.Parse(tb.Text);
                    if (0 == count || count > 1952)
                    {
                        return;
                    }
                    // The address is parsed as uint, and the sum must be at most 65536. Address
                    // 65530 with count 6 gives 65536 and passes, while count 7 gives 65537 and is
                    // refused.
                    if (uint.Parse(ReadCoilsDGSource[curRowIndex].RCRegAddr) + count > 65536)
                    {
                        return;
                    }
                    string str = ReadCoilsDGSource[curRowIndex].RCRegCount;
                    // Diff is the old count minus the new one. Growing a count from 4 to 10 gives
                    // -6, and shrinking it from 10 to 4 gives 6. Later rows subtract Diff from
                    // their offsets now and add it back on rollback.
                    short Diff = (short)(ushort.Parse(str) - count);

                    // If the edited row is last, no offsets move and only its own byte count is
                    // refreshed with the new count. Otherwise the later rows' offsets shift and
                    // are refreshed, and the table total read below comes from the last of them.
                    if (curRowIndex == ReadCoilsDGSource.Count - 1)
                    {
                        ReadCoilsDGSource[curRowIndex].UpdateBytesDisp(count.ToString());
                    }
                    else
                    {
                        for (int i = curRowIndex + 1; i < ReadCoilsDGSource.Count; i++)
                        {
                            ReadCoilsDGSource[i].RCPreCfgTotalCount -= (ushort)Diff;
                            ReadCoilsDGSource[i].UpdateBytesDisp(ReadCoilsDGSource[i].RCRegCount);
                        }
                    }

                    // The read total is recomputed as in RCDgAddRow_Clicked, now from the last
                    // rows after the update.
                    int curInLen = 0;
                    if (0 != ReadRegDGSourceCount)
                    {
                        curInLen = ((ReadCoilsDGSource.Count > 0) ? ReadCoilsDGSource[ReadCoilsDGSource.Count - 1].RCBytesCount : 0) + ReadRegDGSource[ReadRegDGSourceCount - 1].ReadRegBytesCount;
                    }
                    else
                    {
                        curInLen = ((ReadCoilsDGSource.Count > 0) ? ReadCoilsDGSource[ReadCoilsDGSource.Count - 1].RCBytesCount : 0);
                    }

                    // On a limit breach, the first test chooses the message. The change is then
                    // undone, either by refreshing a last row with its old count or by adding Diff
                    // back to later offsets, and the handler returns without touching entry 2.
                    if (curInLen > 244 || inLen + curInLen > 360)
                    {
                        invalidFlagRC = false;
                        if (curInLen > 244)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDInputLenOutOfRange"]);
                        }
                        else if (inLen + curInLen > 360)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDIOLenOutOfRange"]);
                        }

                        if (curRowIndex == ReadCoilsDGSource.Count - 1)
                        {
                            ReadCoilsDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < ReadCoilsDGSource.Count; i++)
                            {
                                ReadCoilsDGSource[i].RCPreCfgTotalCount += (ushort)Diff;
                                ReadCoilsDGSource[i].UpdateBytesDisp(ReadCoilsDGSource[i].RCRegCount);
                            }
                        }
                        return;
                    }

                    ushort RCBytesCount = (ushort)((ReadCoilsDGSource.Count > 0) ? ReadCoilsDGSource[ReadCoilsDGSource.Count - 1].RCBytesCount : 0);
                    // If the configuration is refused, the shift is undone in the same way.
                    // CalRCIOCfgParams then runs again with the restored last-row byte count, so
                    // the view model's configuration matches the table again.
                    if (!CalRCIOCfgParams(RCBytesCount))
                    {
                        invalidFlagRC = false;
                        ReadCoilsDGSource[curRowIndex].IsUpdateRegCount = false;
                        if (curRowIndex == ReadCoilsDGSource.Count - 1)
                        {
                            ReadCoilsDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < ReadCoilsDGSource.Count; i++)
                            {
                                ReadCoilsDGSource[i].RCPreCfgTotalCount += (ushort)Diff;
                                ReadCoilsDGSource[i].UpdateBytesDisp(ReadCoilsDGSource[i].RCRegCount);
                            }
                        }

                        RCBytesCount = (ushort)((ReadCoilsDGSource.Count > 0) ? ReadCoilsDGSource[ReadCoilsDGSource.Count - 1].RCBytesCount : 0);
                        CalRCIOCfgParams(RCBytesCount);

                        return;
                    }
                    else
                    {
                        ReadCoilsDGSource[curRowIndex].IsUpdateRegCount = true;
                    }

                    // Entry 2 changes only after the new count has passed every check.
                    vModel.ComprehensiveParamsDGSource[2].Values = curInLen.ToString();
                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                // A finally block runs on every exit, including early returns and swallowed
                // exceptions, so invalidFlagRC is true again whenever this handler finishes.
                invalidFlagRC = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Counterpart of RCDgAddRow_Clicked for the read-register table. A new row gets function
        /// code 3 (Modbus read holding registers), address "0" and count "1", and must pass the
        /// same four checks, with the configuration rebuilt through CalRRIOCfgParams. Here the read
        /// total is the new row's bytes plus the last read-coil row's bytes.
        /// </summary>
        private void ReadRegDgAddRow_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                e.Handled = true;
                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadRegVM> ReadRegDGSource = vModel.ReadRegDGSource;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadCoilsVM> ReadCoilsDGSource = vModel.ReadCoilsDGSource;
                int ReadCoilsDGSourceCount = ReadCoilsDGSource.Count;

                // Entry 4 is the command count shared by all four tables, so a register row is
                // refused once the coil, register and write rows together would pass 20.
                int tcount = int.Parse(vModel.ComprehensiveParamsDGSource[4].Values) + 1;
                int inLen = int.Parse(vModel.ComprehensiveParamsDGSource[3].Values);
                if (tcount > 20)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDTotalLenOutOfRange"]);
                    return;
                }

                // The new row's ReadRegPreCfgTotalCount is the sum of all existing ReadRegRegCount
                // values. For existing counts 2 and 5 the new row starts at offset 7.
                ushort preReadRegTotalCount = 0;
                foreach (var item in ReadRegDGSource)
                {
                    preReadRegTotalCount += ushort.Parse(item.ReadRegRegCount);
                }
                var newData = new DP_LoopReadRegVM() { IsUpdateRegCount = true, ReadRegIndex = ReadRegDGSource.Count + 1, ReadRegFuncCodeSelectedID = 3, ReadRegRegAddr = "0", ReadRegPreCfgTotalCount = preReadRegTotalCount, ReadRegRegCount = "1" };
                int curInLen = 0;
                if (0 != ReadCoilsDGSourceCount)
                {
                    curInLen = newData.ReadRegBytesCount + ReadCoilsDGSource[ReadCoilsDGSourceCount - 1].RCBytesCount;
                }
                else
                {
                    curInLen = newData.ReadRegBytesCount;
                }
                if (curInLen > 244)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDInputLenOutOfRange"]);
                    return;
                }
                if (curInLen + inLen > 360)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDIOLenOutOfRange"]);
                    return;
                }

                // If the configuration is refused, it is rebuilt from the table's current last row
                // so that the view model no longer holds the rejected values.
                if (!CalRRIOCfgParams(newData.ReadRegBytesCount))
                {
                    CalRRIOCfgParams((ushort)((ReadRegDGSource.Count > 0) ? ReadRegDGSource[ReadRegDGSource.Count - 1].ReadRegBytesCount : 0));
                    return;
                }
                // Counters are written and the row is added only after every check has passed.
                vModel.ComprehensiveParamsDGSource[4].Values = tcount.ToString();
                vModel.ComprehensiveParamsDGSource[2].Values = curInLen.ToString();
                ReadRegDGSource.Add(newData);

            }
            catch (SystemException ex)
            {
            }
        }

        /// <summary>
        /// Removes the selected read-register row. It shifts later offsets down by the removed
        /// count, decrements entry 4, recomputes entry 2 from the last register and coil rows,
        /// rebuilds the configuration and renumbers from 1. With no selection it shows a message
        /// and returns with the click unhandled.
        /// </summary>
        private void ReadRegDgRemoveRow_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadRegVM> ReadRegDGSource = vModel.ReadRegDGSource;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadCoilsVM> ReadCoilsDGSource = vModel.ReadCoilsDGSource;
                int ReadCoilsDGSourceCount = ReadCoilsDGSource.Count;

                int curRowIndex = ReadRegDG.SelectedIndex;
                if (-1 == curRowIndex)
                {
                    MessageBox.Show(App.Source.LangText["DP_MsgLoopIvalidRow"]);
                    return;
                }
                // Example: counts 3, 10 and 2 have offsets 0, 3 and 13. Removing the first row
                // moves the others to offsets 0 and 10 before the row itself is removed.
                string curRowRegCount = ReadRegDGSource[curRowIndex].ReadRegRegCount;
                for (int i = curRowIndex + 1; i < ReadRegDGSource.Count; i++)
                {
                    ReadRegDGSource[i].ReadRegPreCfgTotalCount -= ushort.Parse(curRowRegCount);
                    ReadRegDGSource[i].UpdateBytesDisp(ReadRegDGSource[i].ReadRegRegCount);
                }
                ReadRegDGSource.RemoveAt(curRowIndex);
                vModel.ComprehensiveParamsDGSource[4].Values = (int.Parse(vModel.ComprehensiveParamsDGSource[4].Values) - 1).ToString();
                if (0 != ReadCoilsDGSourceCount)
                {
                    vModel.ComprehensiveParamsDGSource[2].Values = (((ReadRegDGSource.Count > 0) ? ReadRegDGSource[ReadRegDGSource.Count - 1].ReadRegBytesCount : 0) + ReadCoilsDGSource[ReadCoilsDGSourceCount - 1].RCBytesCount).ToString();
                }
                else
                {
                    vModel.ComprehensiveParamsDGSource[2].Values = ((ReadRegDGSource.Count > 0) ? ReadRegDGSource[ReadRegDGSource.Count - 1].ReadRegBytesCount : 0).ToString();
                }

                // Uses the new last row's byte count, or 0 when the register table is now empty.
                // The result of CalRRIOCfgParams is not checked here.
                ushort ReadRegBytesCount = (ushort)((ReadRegDGSource.Count > 0) ? ReadRegDGSource[ReadRegDGSource.Count - 1].ReadRegBytesCount : 0);
                CalRRIOCfgParams(ReadRegBytesCount);

                // ToList forces the lazy Select, so ReadRegIndex again equals position plus one,
                // as RRFocusLost_Event expects.
                ReadRegDGSource.Select((x1, x2) => { x1.ReadRegIndex = 1 + x2; return x1; }).ToList();

                e.Handled = true;
            }
            catch (SystemException ex)
            {
            }
        }

        /// <summary>
        /// Applies a changed register count when its box loses focus, following the same steps as
        /// RCFocusLost_Event, but counts must be 1 to 122 and the configuration goes through
        /// CalRRIOCfgParams. Empty text, a box on a row other than the selected one, an unchanged
        /// count or an out-of-range address leave everything as it was.
        /// </summary>
        private void RRFocusLost_Event(object sender, RoutedEventArgs e)
        {
            try
            {
                TextBox tb = sender as TextBox;
                if (string.IsNullOrEmpty(tb.Text)) return;

                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadRegVM> ReadRegDGSource = vModel.ReadRegDGSource;
                int curRowIndex = ReadRegDG.SelectedIndex;

                var curData2 = ReadRegDG.SelectedItem as DP_LoopReadRegVM;
                var curData = tb.DataContext as DP_LoopReadRegVM;
                // ReadRegIndex is 1-based, so it must equal SelectedIndex + 1 for this box to be
                // the one being edited. If tb's DataContext is not a DP_LoopReadRegVM, the null
                // reference ends in the catch.
                if (curData.ReadRegIndex - 1 != curRowIndex)
                {
                    return;
                }
                if (-1 == curRowIndex)
                {
                    return;
                }
                System.Collections.ObjectModel.ObservableCollection<DP_LoopReadCoilsVM> ReadCoilsDGSource = vModel.ReadCoilsDGSource;
                int ReadCoilsDGSourceCount = ReadCoilsDGSource.Count;
                int inLen = int.Parse(vModel.ComprehensiveParamsDGSource[3].Values);
                // Cleared while the new count is checked, and set again only when the
                // configuration accepts it.
                ReadRegDGSource[curRowIndex].IsUpdateRegCount = false;
                if (tb.Text != ReadRegDGSource[curRowIndex].ReadRegRegCount.ToString())
                {
                    ushort count = ushort.Parse(tb.Text);
                    // Register counts are limited to 1-122, where coil counts allow up to 1952.
                    // Text above 65535 throws in ushort.Parse and is swallowed by the catch.
                    if (0 == count || count > 122)
                    {
                        return;
                    }
                    // Address plus count may reach 65536 but not exceed it. Address 65500 with
                    // count 40 gives 65540 and is refused.
                    if (uint.Parse(ReadRegDGSource[curRowIndex].ReadRegRegAddr) + count > 65536)
                    {
                        return;
                    }
                    string str = ReadRegDGSource[curRowIndex].ReadRegRegCount;
                    // Diff is old minus new. Changing 20 registers to 25 gives -5, so later
                    // offsets rise by 5 now and fall by 5 if the change is rolled back.
                    short Diff = (short)(ushort.Parse(str) - count);

                    if (curRowIndex == ReadRegDGSource.Count - 1)
                    {
                        ReadRegDGSource[curRowIndex].UpdateBytesDisp(count.ToString());
                    }
                    else
                    {
                        for (int i = curRowIndex + 1; i < ReadRegDGSource.Count; i++)
                        {
                            ReadRegDGSource[i].ReadRegPreCfgTotalCount -= (ushort)Diff;
                            ReadRegDGSource[i].UpdateBytesDisp(ReadRegDGSource[i].ReadRegRegCount);
                        }
                    }

                    // Read total is this table's last-row byte count plus the last read-coil
                    // row's, or this table's alone when there are no coil rows.
                    int curInLen = 0;
                    if (0 != ReadCoilsDGSourceCount)
                    {
                        curInLen = ((ReadRegDGSource.Count > 0) ? ReadRegDGSource[ReadRegDGSource.Count - 1].ReadRegBytesCount : 0) + ReadCoilsDGSource[ReadCoilsDGSourceCount - 1].RCBytesCount;
                    }
                    else
                    {
                        curInLen = ((ReadRegDGSource.Count > 0) ? ReadRegDGSource[ReadRegDGSource.Count - 1].ReadRegBytesCount : 0);
                    }

                    // Over 244 read bytes, or over 360 with entry 3's write bytes added, shows the
                    // matching message and undoes the shift before returning, so entry 2 keeps its
                    // old value.
                    if (curInLen > 244 || inLen + curInLen > 360)
                    {
                        invalidFlagRR = false;
                        if (curInLen > 244)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDInputLenOutOfRange"]);
                        }
                        else if (inLen + curInLen > 360)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDIOLenOutOfRange"]);
                        }

                        if (curRowIndex == ReadRegDGSource.Count - 1)
                        {
                            ReadRegDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < ReadRegDGSource.Count; i++)
                            {
                                ReadRegDGSource[i].ReadRegPreCfgTotalCount += (ushort)Diff;
                                ReadRegDGSource[i].UpdateBytesDisp(ReadRegDGSource[i].ReadRegRegCount.ToString());
                            }
                        }
                        return;
                    }

                    // The IO configuration is checked only after the byte limits pass. On refusal
                    // the shift is undone and the configuration is rebuilt from the restored last
                    // row.
                    ushort ReadRegBytesCount = (ushort)((ReadRegDGSource.Count > 0) ? ReadRegDGSource[ReadRegDGSource.Count - 1].ReadRegBytesCount : 0);
                    if (!CalRRIOCfgParams(ReadRegBytesCount))
                    {
                        invalidFlagRR = false;
                        ReadRegDGSource[curRowIndex].IsUpdateRegCount = false;
                        if (curRowIndex == ReadRegDGSource.Count - 1)
                        {
                            ReadRegDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < ReadRegDGSource.Count; i++)
                            {
                                ReadRegDGSource[i].ReadRegPreCfgTotalCount += (ushort)Diff;
                                ReadRegDGSource[i].UpdateBytesDisp(ReadRegDGSource[i].ReadRegRegCount.ToString());
                            }
                        }

                        ReadRegBytesCount = (ushort)((ReadRegDGSource.Count > 0) ? ReadRegDGSource[ReadRegDGSource.Count - 1].ReadRegBytesCount : 0);
                        CalRRIOCfgParams(ReadRegBytesCount);

                        return;
                    }
                    else
                    {
                        ReadRegDGSource[curRowIndex].IsUpdateRegCount = true;
                    }

                    // The read total in entry 2 is written only after every check has passed.
                    vModel.ComprehensiveParamsDGSource[2].Values = curInLen.ToString();
                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                // The finally block restores invalidFlagRR and marks the event handled on every
                // exit path.
                invalidFlagRR = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Write-side counterpart of RCDgAddRow_Clicked. A new coil row gets function code 5,
        /// address "0" and count "1". Its byte total is written to entry 3, and entry 2 supplies
        /// the other side of the combined check. The message for the 244-byte limit refers to
        /// output length instead of input length.
        /// </summary>
        private void WriteCoilsDgAddRow_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                e.Handled = true;
                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteCoilsVM> WriteCoilsDGSource = vModel.WriteCoilsDGSource;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteRegVM> WriteRegDGSource = vModel.WriteRegDGSource;
                int WriteRegDGSourceCount = WriteRegDGSource.Count;

                // outLen is entry 2, the read-side byte total. Entry 4 is the same command count
                // the read tables add to, so the 20-command limit covers all four tables together.
                int tcount = int.Parse(vModel.ComprehensiveParamsDGSource[4].Values) + 1;
                int outLen = int.Parse(vModel.ComprehensiveParamsDGSource[2].Values);
                if (tcount > 20)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDTotalLenOutOfRange"]);
                    return;
                }

                // The sum of the existing WCCount values becomes the new row's offset. For
                // existing counts 4 and 4, WCPreCfgTotalCount is 8.
                ushort prePCCWRegTotalCount = 0;
                foreach (var item in WriteCoilsDGSource)
                {
                    prePCCWRegTotalCount += ushort.Parse(item.WCCount);
                }
                var newData = new DP_LoopWriteCoilsVM() { IsUpdateRegCount = true, WCIndex = WriteCoilsDGSource.Count + 1, WCAddr = "0", WCPreCfgTotalCount = prePCCWRegTotalCount, WCCount = "1", WCFuncCodeSelectedID = 5 };
                // Write total is the new row's bytes plus the last write-register row's, or the
                // new row's alone when the register table is empty.
                int curOutLen = 0;
                if (0 != WriteRegDGSourceCount)
                {
                    curOutLen = newData.WCBytesCount + WriteRegDGSource[WriteRegDGSourceCount - 1].WRegBytesCount;
                }
                else
                {
                    curOutLen = newData.WCBytesCount;
                }

                if (curOutLen > 244)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDOutputLenOutOfRange"]);
                    return;
                }

                if (outLen + curOutLen > 360)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDIOLenOutOfRange"]);
                    return;
                }

                // The new row's byte count is passed because the row is not in the collection yet.
                // A refusal rebuilds the configuration from the current last row before returning.
                if (!CalWCIOCfgParams(newData.WCBytesCount))
                {
                    CalWCIOCfgParams((ushort)((WriteCoilsDGSource.Count > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0));
                    return;
                }
                vModel.ComprehensiveParamsDGSource[4].Values = tcount.ToString();
                vModel.ComprehensiveParamsDGSource[3].Values = curOutLen.ToString();
                // Set just before the row is added, so the function-code selection change expected
                // for the new row is skipped once in WCFuncCodeSelectedChanged.
                AddRowFlagWC = true;
                WriteCoilsDGSource.Add(newData);

            }
            catch (SystemException ex)
            {
            }
        }

        /// <summary>
        /// Removes the selected write-coil row. Later offsets drop by its count, entry 4 is
        /// decremented, entry 3 is recomputed from the last write rows, CalWCIOCfgParams is rebuilt
        /// with its result ignored, and WCIndex is renumbered from 1. Handled is set only on the
        /// path that completes.
        /// </summary>
        private void WriteCoilsDgRemoveRow_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteCoilsVM> WriteCoilsDGSource = vModel.WriteCoilsDGSource;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteRegVM> WriteRegDGSource = vModel.WriteRegDGSource;
                int WriteRegDGSourceCount = WriteRegDGSource.Count;

                int curRowIndex = WriteCoilsDG.SelectedIndex;
                if (-1 == curRowIndex)
                {
                    MessageBox.Show(App.Source.LangText["DP_MsgLoopIvalidRow"]);
                    return;
                }
                // Example: counts 1, 8 and 8 have offsets 0, 1 and 9. Removing the first row gives
                // offsets 0 and 8 for the remaining rows.
                string curRowRegCount = WriteCoilsDGSource[curRowIndex].WCCount;
                for (int i = curRowIndex + 1; i < WriteCoilsDGSource.Count; i++)
                {
                    WriteCoilsDGSource[i].WCPreCfgTotalCount -= ushort.Parse(curRowRegCount);
                    WriteCoilsDGSource[i].UpdateBytesDisp(WriteCoilsDGSource[i].WCCount);
                }
                WriteCoilsDGSource.RemoveAt(curRowIndex);
                vModel.ComprehensiveParamsDGSource[4].Values = (int.Parse(vModel.ComprehensiveParamsDGSource[4].Values) - 1).ToString();

                // This count is read after RemoveAt, so it already reflects the removal, unlike
                // WriteRegDGSourceCount, which belongs to the other table and was never changed.
                int WriteCoilsDGSourceCount = WriteCoilsDGSource.Count;
                if (0 != WriteRegDGSourceCount)
                {
                    vModel.ComprehensiveParamsDGSource[3].Values = (((WriteCoilsDGSourceCount > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0) + WriteRegDGSource[WriteRegDGSourceCount - 1].WRegBytesCount).ToString();
                }
                else
                {
                    vModel.ComprehensiveParamsDGSource[3].Values = ((WriteCoilsDGSource.Count > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0).ToString();
                }

                ushort WCBytesCount = (ushort)((WriteCoilsDGSource.Count > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0);
                CalWCIOCfgParams(WCBytesCount);

                // ToList forces the lazy Select. WCIndex must equal position plus one for
                // WCFocusLost_Event's row check to match.
                WriteCoilsDGSource.Select((x1, x2) => { x1.WCIndex = 1 + x2; return x1; }).ToList();

                e.Handled = true;
            }
            catch (SystemException ex)
            {
            }
        }

        /// <summary>
        /// Applies a changed write-coil count when its box loses focus. It follows the same steps
        /// as RCFocusLost_Event with counts 1 to 1952, but checks against entry 2's read bytes,
        /// reports output-length messages and stores the result in entry 3. LostFocusRowFlagWC is
        /// set before any check.
        /// </summary>
        private void WCFocusLost_Event(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before any early return, so it is true even when the text is empty or the
                // box is on another row. WCFuncCodeSelectedChanged clears it when it consumes
                // AddRowFlagWC.
                LostFocusRowFlagWC = true;

                TextBox tb = sender as TextBox;
                if (string.IsNullOrEmpty(tb.Text)) return;

                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteCoilsVM> WriteCoilsDGSource = vModel.WriteCoilsDGSource;
                int WriteCoilsDGSourceCount = WriteCoilsDGSource.Count;
                int curRowIndex = WriteCoilsDG.SelectedIndex;
                var curData2 = WriteCoilsDG.SelectedItem as DP_LoopWriteCoilsVM;
                var curData = tb.DataContext as DP_LoopWriteCoilsVM;
                // WCIndex is 1-based, so only the box on the selected row passes this check, and a
                // box whose DataContext is not a DP_LoopWriteCoilsVM ends in the catch.
                if (curData.WCIndex - 1 != curRowIndex)
                {
                    return;
                }
                if (-1 == curRowIndex)
                {
                    return;
                }
                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteRegVM> WriteRegDGSource = vModel.WriteRegDGSource;
                int WriteRegDGSourceCount = WriteRegDGSource.Count;
                // Kept false until CalWCIOCfgParams accepts the change. Early returns and
                // rejections leave it false.
                WriteCoilsDGSource[curRowIndex].IsUpdateRegCount = false;

                int outLen = int.Parse(vModel.ComprehensiveParamsDGSource[2].Values);
                if (tb.Text != WriteCoilsDGSource[curRowIndex].WCCount.ToString())
                {
                    // Counts outside 1-1952 are dropped silently, and text above 65535 throws and
                    // is swallowed.
                    ushort count = ushort.Parse(tb.Text);
                    if (0 == count || count > 1952)
                    {
                        return;
                    }
                    if (uint.Parse(WriteCoilsDGSource[curRowIndex].WCAddr) + count > 65536)
                    {
                        return;
                    }
                    string str = WriteCoilsDGSource[curRowIndex].WCCount;
                    // Diff is the old count minus the new one. Raising 2 to 16 gives -14, so later
                    // offsets rise by 14.
                    short Diff = (short)(ushort.Parse(str) - count);

                    if (curRowIndex == WriteCoilsDGSource.Count - 1)
                    {
                        WriteCoilsDGSource[curRowIndex].UpdateBytesDisp(count.ToString());
                    }
                    else
                    {
                        for (int i = curRowIndex + 1; i < WriteCoilsDGSource.Count; i++)
                        {
                            WriteCoilsDGSource[i].WCPreCfgTotalCount -= (ushort)Diff;
                            WriteCoilsDGSource[i].UpdateBytesDisp(WriteCoilsDGSource[i].WCCount);
                        }
                    }

                    int curOutLen = 0;
                    if (0 != WriteRegDGSourceCount)
                    {
                        curOutLen = ((WriteCoilsDGSourceCount > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0) + WriteRegDGSource[WriteRegDGSourceCount - 1].WRegBytesCount;
                    }
                    else
                    {
                        curOutLen = ((WriteCoilsDGSource.Count > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0);
                    }

                    // outLen here is entry 2, the read-side total. An output total above 244, or a
                    // combined total above 360, shows a message and reverses the shift before
                    // returning.
                    if (curOutLen > 244 || outLen + curOutLen > 360)
                    {
                        invalidFlagWC = false;
                        if (curOutLen > 244)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDOutputLenOutOfRange"]);
                        }
                        else if (outLen + curOutLen > 360)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDIOLenOutOfRange"]);
                        }
                        if (curRowIndex == WriteCoilsDGSource.Count - 1)
                        {
                            WriteCoilsDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < WriteCoilsDGSource.Count; i++)
                            {
                                WriteCoilsDGSource[i].WCPreCfgTotalCount += (ushort)Diff;
                                WriteCoilsDGSource[i].UpdateBytesDisp(WriteCoilsDGSource[i].WCCount);
                            }
                        }
                        return;
                    }

                    ushort WCBytesCount = (ushort)((WriteCoilsDGSource.Count > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0);
                    // A refused configuration also reverses the shift, then rebuilds the
                    // configuration from the restored last-row byte count so the view model
                    // matches the table.
                    if (!CalWCIOCfgParams(WCBytesCount))
                    {
                        invalidFlagWC = false;
                        WriteCoilsDGSource[curRowIndex].IsUpdateRegCount = false;
                        if (curRowIndex == WriteCoilsDGSource.Count - 1)
                        {
                            WriteCoilsDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < WriteCoilsDGSource.Count; i++)
                            {
                                WriteCoilsDGSource[i].WCPreCfgTotalCount += (ushort)Diff;
                                WriteCoilsDGSource[i].UpdateBytesDisp(WriteCoilsDGSource[i].WCCount);
                            }
                        }

                        WCBytesCount = (ushort)((WriteCoilsDGSource.Count > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0);
                        CalWCIOCfgParams(WCBytesCount);

                        return;
                    }
                    else
                    {
                        WriteCoilsDGSource[curRowIndex].IsUpdateRegCount = true;
                    }

                    // Entry 3 is written only after every check has passed.
                    vModel.ComprehensiveParamsDGSource[3].Values = curOutLen.ToString();
                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                // Runs on every exit, so invalidFlagWC is true again once focus-lost handling
                // ends.
                e.Handled = true;
                invalidFlagWC = true;
            }
        }

        /// <summary>
        /// Counterpart of WriteCoilsDgAddRow_Clicked for the write-register table. New rows get
        /// function code 6, address "0" and count "1", and pass through the same 20-command,
        /// 244-byte and 360-byte checks before CalWRIOCfgParams. The write total is the new row's
        /// bytes plus the last write-coil row's.
        /// </summary>
        private void WriteRegDgAddRow_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                e.Handled = true;
                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteRegVM> WriteRegDGSource = vModel.WriteRegDGSource;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteCoilsVM> WriteCoilsDGSource = vModel.WriteCoilsDGSource;
                int WriteCoilsDGSourceCount = WriteCoilsDGSource.Count;

                int tcount = int.Parse(vModel.ComprehensiveParamsDGSource[4].Values) + 1;
                int outLen = int.Parse(vModel.ComprehensiveParamsDGSource[2].Values);
                if (tcount > 20)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDTotalLenOutOfRange"]);
                    return;
                }

                // Sum of the existing WRegRegCount values, used as the new row's
                // WRegPreCfgTotalCount. Counts 3 and 2 give an offset of 5.
                ushort prePCCWRegTotalCount = 0;
                foreach (var item in WriteRegDGSource)
                {
                    prePCCWRegTotalCount += ushort.Parse(item.WRegRegCount);
                }
                var newData = new DP_LoopWriteRegVM() { IsUpdateRegCount = true, WRegIndex = WriteRegDGSource.Count + 1, WRegRegAddr = "0", WRegPreCfgTotalCount = prePCCWRegTotalCount, WRegRegCount = "1", WRegFuncCodeSelectedID = 6 };
                int curOutLen = 0;
                if (0 != WriteCoilsDGSourceCount)
                {
                    curOutLen = newData.WRegBytesCount + WriteCoilsDGSource[WriteCoilsDGSourceCount - 1].WCBytesCount;
                }
                else
                {
                    curOutLen = newData.WRegBytesCount;
                }
                if (curOutLen > 244)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDOutputLenOutOfRange"]);
                    return;
                }

                if (outLen + curOutLen > 360)
                {
                    MessageBox.Show(App.Source.LangText["DP_LoopCMDIOLenOutOfRange"]);
                    return;
                }

                // A refusal rebuilds the configuration from the table's current last row and
                // returns without adding the row or touching entries 3 and 4.
                if (!CalWRIOCfgParams(newData.WRegBytesCount))
                {
                    CalWRIOCfgParams((ushort)((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0));
                    return;
                }

                vModel.ComprehensiveParamsDGSource[4].Values = tcount.ToString();
                vModel.ComprehensiveParamsDGSource[3].Values = curOutLen.ToString();
                // Plays the same part for WRFuncCodeSelectedChanged that AddRowFlagWC plays for
                // the coil table. If no selection change follows the add, the flag stays true and
                // the next real code change is the one that gets skipped.
                AddRowFlagWR = true;
                WriteRegDGSource.Add(newData);

            }
            catch (SystemException ex)
            {
            }

        }

        /// <summary>
        /// Removes the selected write-register row. Later offsets drop by its count, entry 4 is
        /// decremented, entry 3 is recomputed from the last write rows, the configuration is
        /// rebuilt without checking the result, and WRegIndex is renumbered from 1. With no
        /// selection a message is shown and the click stays unhandled.
        /// </summary>
        private void WriteRegDgRemoveRow_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteRegVM> WriteRegDGSource = vModel.WriteRegDGSource;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteCoilsVM> WriteCoilsDGSource = vModel.WriteCoilsDGSource;
                int WriteCoilsDGSourceCount = WriteCoilsDGSource.Count;

                int curRowIndex = WriteRegDG.SelectedIndex;
                if (-1 == curRowIndex)
                {
                    MessageBox.Show(App.Source.LangText["DP_MsgLoopIvalidRow"]);
                    return;
                }
                // Example: counts 10, 5 and 1 have offsets 0, 10 and 15. Removing the middle row
                // moves the last row to offset 10.
                string curRowRegCount = WriteRegDGSource[curRowIndex].WRegRegCount;
                for (int i = curRowIndex + 1; i < WriteRegDGSource.Count; i++)
                {
                    WriteRegDGSource[i].WRegPreCfgTotalCount -= ushort.Parse(curRowRegCount);
                    WriteRegDGSource[i].UpdateBytesDisp(WriteRegDGSource[i].WRegRegCount);
                }
                WriteRegDGSource.RemoveAt(curRowIndex);
                vModel.ComprehensiveParamsDGSource[4].Values = (int.Parse(vModel.ComprehensiveParamsDGSource[4].Values) - 1).ToString();

                if (0 != WriteCoilsDGSourceCount)
                {
                    vModel.ComprehensiveParamsDGSource[3].Values = (((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0) + WriteCoilsDGSource[WriteCoilsDGSourceCount - 1].WCBytesCount).ToString();
                }
                else
                {
                    vModel.ComprehensiveParamsDGSource[3].Values = ((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0).ToString();
                }

                ushort WRBytesCount = (ushort)((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0);
                CalWRIOCfgParams(WRBytesCount);

                // ToList forces the lazy Select, so WRegIndex again matches position plus one, as
                // WRFocusLost_Event expects.
                WriteRegDGSource.Select((x1, x2) => { x1.WRegIndex = 1 + x2; return x1; }).ToList();

                e.Handled = true;
            }
            catch (SystemException ex)
            {
            }
        }

        /// <summary>
        /// Applies a changed write-register count when its box loses focus, with counts 1 to 122,
        /// entry 2 as the read-side total and entry 3 as the stored result. The row check here
        /// comes before the empty-text check, so a null DataContext or a box on another row is
        /// dealt with even when the box is empty.
        /// </summary>
        private void WRFocusLost_Event(object sender, RoutedEventArgs e)
        {
            try
            {
                // Set before any check, in the same way as LostFocusRowFlagWC in
                // WCFocusLost_Event.
                LostFocusRowFlagWR = true;

                TextBox tb = sender as TextBox;
                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteRegVM> WriteRegDGSource = vModel.WriteRegDGSource;
                int curRowIndex = WriteRegDG.SelectedIndex;
                var curData2 = WriteRegDG.SelectedItem as DP_LoopWriteRegVM;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteCoilsVM> WriteCoilsDGSource = vModel.WriteCoilsDGSource;
                var curData = tb.DataContext as DP_LoopWriteRegVM;
                // WRegIndex is 1-based, so only the box on the selected row gets past this point.
                if (curData.WRegIndex - 1 != curRowIndex)
                {
                    return;
                }
                if (string.IsNullOrEmpty(tb.Text)) return;
                if (-1 == curRowIndex)
                {
                    return;
                }
                int WriteCoilsDGSourceCount = WriteCoilsDGSource.Count;
                int outLen = int.Parse(vModel.ComprehensiveParamsDGSource[2].Values);
                // Left false until CalWRIOCfgParams accepts the new count.
                WriteRegDGSource[curRowIndex].IsUpdateRegCount = false;
                if (tb.Text != WriteRegDGSource[curRowIndex].WRegRegCount.ToString())
                {
                    ushort count = ushort.Parse(tb.Text);
                    // Register counts must be 1 to 122. Larger text throws in ushort.Parse and is
                    // swallowed.
                    if (0 == count || count > 122)
                    {
                        return;
                    }
                    if (uint.Parse(WriteRegDGSource[curRowIndex].WRegRegAddr) + count > 65536)
                    {
                        return;
                    }
                    string str = WriteRegDGSource[curRowIndex].WRegRegCount;
                    // Diff is old minus new. Reducing 12 registers to 2 gives 10, so later offsets
                    // fall by 10 and would rise by 10 again on rollback.
                    short Diff = (short)(ushort.Parse(str) - count);

                    if (curRowIndex == WriteRegDGSource.Count - 1)
                    {
                        WriteRegDGSource[curRowIndex].UpdateBytesDisp(count.ToString());
                    }
                    else
                    {
                        for (int i = curRowIndex + 1; i < WriteRegDGSource.Count; i++)
                        {
                            WriteRegDGSource[i].WRegPreCfgTotalCount -= (ushort)Diff;
                            WriteRegDGSource[i].UpdateBytesDisp(WriteRegDGSource[i].WRegRegCount);
                        }
                    }

                    int curOutLen = 0;
                    if (0 != WriteCoilsDGSourceCount)
                    {
                        curOutLen = ((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0) + WriteCoilsDGSource[WriteCoilsDGSourceCount - 1].WCBytesCount;
                    }
                    else
                    {
                        curOutLen = ((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0);
                    }

                    // Either limit undoes the change before returning. Entry 3 and
                    // IsUpdateRegCount keep their earlier state.
                    if (curOutLen > 244 || outLen + curOutLen > 360)
                    {
                        invalidFlagWR = false;
                        if (curOutLen > 244)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDOutputLenOutOfRange"]);
                        }
                        else if (curOutLen + outLen > 360)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDIOLenOutOfRange"]);
                        }
                        if (curRowIndex == WriteRegDGSource.Count - 1)
                        {
                            WriteRegDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < WriteRegDGSource.Count; i++)
                            {
                                WriteRegDGSource[i].WRegPreCfgTotalCount += (ushort)Diff;
                                WriteRegDGSource[i].UpdateBytesDisp(WriteRegDGSource[i].WRegRegCount);
                            }
                        }
                        return;

                    }

                    // After a refusal the configuration is rebuilt from the restored last row, so
                    // the view model matches the table again.
                    ushort WRBytesCount = (ushort)((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0);
                    if (!CalWRIOCfgParams(WRBytesCount))
                    {
                        invalidFlagWR = false;
                        WriteRegDGSource[curRowIndex].IsUpdateRegCount = false;
                        if (curRowIndex == WriteRegDGSource.Count - 1)
                        {
                            WriteRegDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < WriteRegDGSource.Count; i++)
                            {
                                WriteRegDGSource[i].WRegPreCfgTotalCount += (ushort)Diff;
                                WriteRegDGSource[i].UpdateBytesDisp(WriteRegDGSource[i].WRegRegCount);
                            }
                        }

                        WRBytesCount = (ushort)((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0);
                        CalWRIOCfgParams(WRBytesCount);
                        return;
                    }
                    else
                    {
                        WriteRegDGSource[curRowIndex].IsUpdateRegCount = true;
                    }

                    // Entry 3 is updated only after every check has passed.
                    vModel.ComprehensiveParamsDGSource[3].Values = curOutLen.ToString();
                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                // Puts invalidFlagWR back to true and marks the event handled on every exit path.
                invalidFlagWR = true;
                e.Handled = true;
            }
        }

        /// <summary>
        /// Set by the write-coil and write-register add handlers just before Add. The matching
        /// function-code handler clears its flag on its next call and returns immediately.
        /// </summary>
        bool AddRowFlagWC = false;
        bool AddRowFlagWR = false;
        /// <summary>
        /// Set to true at the start of WCFocusLost_Event and WRFocusLost_Event.
        /// WCFuncCodeSelectedChanged clears LostFocusRowFlagWC together with AddRowFlagWC.
        /// </summary>
        bool LostFocusRowFlagWC = false;
        bool LostFocusRowFlagWR = false;

        /// <summary>
        /// Rebuilds all four IO configuration blocks. The read-coil block uses RCBytesCount, and
        /// each of the other three uses its table's last-row byte count, or 0 for an empty table.
        /// If IOCfgTotalLen is then above 20, a message is shown, only RCIOLen is set back, and
        /// false is returned; the other three lengths and all four buffers keep the new values. On
        /// success UpdateIOCfgParams runs and true is returned. There is no catch here, so a null
        /// view model throws into the calling handler's catch.
        /// </summary>
        private bool CalRCIOCfgParams(ushort RCBytesCount)
        {
            DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

            ushort inReadCoilsLen = 0;
            // A fresh 16-byte buffer goes in by ref for each block, so the helper can fill it or
            // replace it before it is stored on the view model.
            byte[] ReadCoilsDataOut = new byte[16];
            DP_CalParametersHelper.CalReadCoilsIOCfgParams(RCBytesCount, ref inReadCoilsLen, ref ReadCoilsDataOut);
            // The previous length is kept so that a refusal can restore it. Of the four saved
            // lengths, only this one is put back below.
            int tempReadCoilslen = vModel.RCIOLen;
            vModel.RCIOLen = inReadCoilsLen;
            vModel.ReadCoilsIOCfgData = ReadCoilsDataOut;

            ushort inReadRegLen = 0;
            byte[] ReadRegDataOut = new byte[16];
            DP_CalParametersHelper.CalReadRegIOCfgParam((ushort)((0 != vModel.ReadRegDGSource.Count) ? vModel.ReadRegDGSource[vModel.ReadRegDGSource.Count - 1].ReadRegBytesCount : 0), ref inReadRegLen, ref ReadRegDataOut);
            int TempReadRegLen = vModel.RRIOLen;
            vModel.RRIOLen = inReadRegLen;
            vModel.ReadRegIOCfgData = ReadRegDataOut;

            ushort outWriteCoilsLen = 0;
            byte[] WriteCoilsDataOut = new byte[16];
            DP_CalParametersHelper.CalWriteCoilsIOCfgParam((ushort)((0 != vModel.WriteCoilsDGSource.Count) ? vModel.WriteCoilsDGSource[vModel.WriteCoilsDGSource.Count - 1].WCBytesCount : 0), ref outWriteCoilsLen, ref WriteCoilsDataOut);
            int tempWritecoilslen = vModel.WCIOLen;
            vModel.WCIOLen = outWriteCoilsLen;
            vModel.WriteCoilsIOCfgData = WriteCoilsDataOut;

            ushort outWriteRegLen = 0;
            byte[] WriteRegDataOut = new byte[16];
            DP_CalParametersHelper.CalWriteRegIOCfgParam((ushort)((0 != vModel.WriteRegDGSource.Count) ? vModel.WriteRegDGSource[vModel.WriteRegDGSource.Count - 1].WRegBytesCount : 0), ref outWriteRegLen, ref WriteRegDataOut);
            var tempWriteRegLen = vModel.WRIOLen;
            vModel.WRIOLen = outWriteRegLen;
            vModel.WriteRegIOCfgData = WriteRegDataOut;

            // IOCfgTotalLen is read only after all four lengths and buffers have been stored, so
            // it reflects the whole new configuration.
            if (vModel.IOCfgTotalLen > 20)
            {
                MessageBox.Show(App.Source.LangText["Msg_DP_IOCfgCountOverRange"]);
                vModel.RCIOLen = tempReadCoilslen;
                return false;
            }

            // Reached only when the total is 20 or less, so UpdateIOCfgParams never sees a
            // configuration this method has refused.
            vModel.UpdateIOCfgParams();
            return true;
        }

        /// <summary>
        /// Same procedure as CalRCIOCfgParams, except that the read-register block takes
        /// RRBytesCount. On refusal only RRIOLen is restored, so callers that get false rebuild
        /// again from the register table's current last row.
        /// </summary>
        private bool CalRRIOCfgParams(ushort RRBytesCount)
        {
            DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

            ushort inReadRegLen = 0;
            byte[] ReadRegDataOut = new byte[16];
            DP_CalParametersHelper.CalReadRegIOCfgParam(RRBytesCount, ref inReadRegLen, ref ReadRegDataOut);
            int tempReadRegLen = vModel.RRIOLen;
            vModel.RRIOLen = inReadRegLen;
            vModel.ReadRegIOCfgData = ReadRegDataOut;

            ushort inReadCoilsLen = 0;
            byte[] ReadCoilsDataOut = new byte[16];
            DP_CalParametersHelper.CalReadCoilsIOCfgParams((ushort)((0 != vModel.ReadCoilsDGSource.Count) ? vModel.ReadCoilsDGSource[vModel.ReadCoilsDGSource.Count - 1].RCBytesCount : 0), ref inReadCoilsLen, ref ReadCoilsDataOut);
            int tempReadCoilslen = vModel.RCIOLen;
            vModel.RCIOLen = inReadCoilsLen;
            vModel.ReadCoilsIOCfgData = ReadCoilsDataOut;

            ushort outWriteCoilsLen = 0;
            byte[] WriteCoilsDataOut = new byte[16];
            DP_CalParametersHelper.CalWriteCoilsIOCfgParam((ushort)((0 != vModel.WriteCoilsDGSource.Count) ? vModel.WriteCoilsDGSource[vModel.WriteCoilsDGSource.Count - 1].WCBytesCount : 0), ref outWriteCoilsLen, ref WriteCoilsDataOut);
            int tempWritecoilslen = vModel.WCIOLen;
            vModel.WCIOLen = outWriteCoilsLen;
            vModel.WriteCoilsIOCfgData = WriteCoilsDataOut;

            ushort outWriteRegLen = 0;
            byte[] WriteRegDataOut = new byte[16];
            DP_CalParametersHelper.CalWriteRegIOCfgParam((ushort)((0 != vModel.WriteRegDGSource.Count) ? vModel.WriteRegDGSource[vModel.WriteRegDGSource.Count - 1].WRegBytesCount : 0), ref outWriteRegLen, ref WriteRegDataOut);
            var tempWriteRegLen = vModel.WRIOLen;
            vModel.WRIOLen = outWriteRegLen;
            vModel.WriteRegIOCfgData = WriteRegDataOut;

            // The total is checked after all four blocks have been recomputed from the register
            // argument and the other tables' last rows.
            if (vModel.IOCfgTotalLen > 20)
            {
                MessageBox.Show(App.Source.LangText["Msg_DP_IOCfgCountOverRange"]);
                vModel.RRIOLen = tempReadRegLen;
                return false;
            }

            vModel.UpdateIOCfgParams();
            return true;
        }

        /// <summary>
        /// Same procedure as CalRCIOCfgParams, except that the write-coil block takes WCBytesCount.
        /// On refusal only WCIOLen goes back to its previous value, and the other blocks keep what
        /// was just computed.
        /// </summary>
        private bool CalWCIOCfgParams(ushort WCBytesCount)
        {
            DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

            ushort outWriteCoilsLen = 0;
            byte[] WriteCoilsDataOut = new byte[16];
            DP_CalParametersHelper.CalWriteCoilsIOCfgParam(WCBytesCount, ref outWriteCoilsLen, ref WriteCoilsDataOut);
            int tempWritecoilslen = vModel.WCIOLen;
            vModel.WCIOLen = outWriteCoilsLen;
            vModel.WriteCoilsIOCfgData = WriteCoilsDataOut;

            ushort inReadCoilsLen = 0;
            byte[] ReadCoilsDataOut = new byte[16];
            DP_CalParametersHelper.CalReadCoilsIOCfgParams((ushort)((0 != vModel.ReadCoilsDGSource.Count) ? vModel.ReadCoilsDGSource[vModel.ReadCoilsDGSource.Count - 1].RCBytesCount : 0), ref inReadCoilsLen, ref ReadCoilsDataOut);
            int tempReadCoilslen = vModel.RCIOLen;
            vModel.RCIOLen = inReadCoilsLen;
            vModel.ReadCoilsIOCfgData = ReadCoilsDataOut;

            ushort inReadRegLen = 0;
            byte[] ReadRegDataOut = new byte[16];
            DP_CalParametersHelper.CalReadRegIOCfgParam((ushort)((0 != vModel.ReadRegDGSource.Count) ? vModel.ReadRegDGSource[vModel.ReadRegDGSource.Count - 1].ReadRegBytesCount : 0), ref inReadRegLen, ref ReadRegDataOut);
            int TempReadRegLen = vModel.RRIOLen;
            vModel.RRIOLen = inReadRegLen;
            vModel.ReadRegIOCfgData = ReadRegDataOut;

            ushort outWriteRegLen = 0;
            byte[] WriteRegDataOut = new byte[16];
            DP_CalParametersHelper.CalWriteRegIOCfgParam((ushort)((0 != vModel.WriteRegDGSource.Count) ? vModel.WriteRegDGSource[vModel.WriteRegDGSource.Count - 1].WRegBytesCount : 0), ref outWriteRegLen, ref WriteRegDataOut);
            var tempWriteRegLen = vModel.WRIOLen;
            vModel.WRIOLen = outWriteRegLen;
            vModel.WriteRegIOCfgData = WriteRegDataOut;

            // When the combined total is above 20, the message is shown and false tells the caller
            // to undo its change and rebuild.
            if (vModel.IOCfgTotalLen > 20)
            {
                MessageBox.Show(App.Source.LangText["Msg_DP_IOCfgCountOverRange"]);
                vModel.WCIOLen = tempWritecoilslen;
                return false;
            }

            vModel.UpdateIOCfgParams();
            return true;

        }

        /// <summary>
        /// Same procedure as CalRCIOCfgParams, except that the write-register block takes
        /// WRBytesCount. On refusal only WRIOLen is restored, and on success UpdateIOCfgParams is
        /// called.
        /// </summary>
        private bool CalWRIOCfgParams(ushort WRBytesCount)
        {
            DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;

            ushort outWriteRegLen = 0;
            byte[] WriteRegDataOut = new byte[16];
            DP_CalParametersHelper.CalWriteRegIOCfgParam(WRBytesCount, ref outWriteRegLen, ref WriteRegDataOut);
            var tempWriteRegLen = vModel.WRIOLen;
            vModel.WRIOLen = outWriteRegLen;
            vModel.WriteRegIOCfgData = WriteRegDataOut;

            ushort inReadCoilsLen = 0;
            byte[] ReadCoilsDataOut = new byte[16];
            DP_CalParametersHelper.CalReadCoilsIOCfgParams((ushort)((0 != vModel.ReadCoilsDGSource.Count) ? vModel.ReadCoilsDGSource[vModel.ReadCoilsDGSource.Count - 1].RCBytesCount : 0), ref inReadCoilsLen, ref ReadCoilsDataOut);
            int tempReadCoilslen = vModel.RCIOLen;
            vModel.RCIOLen = inReadCoilsLen;
            vModel.ReadCoilsIOCfgData = ReadCoilsDataOut;

            ushort inReadRegLen = 0;
            byte[] ReadRegDataOut = new byte[16];
            DP_CalParametersHelper.CalReadRegIOCfgParam((ushort)((0 != vModel.ReadRegDGSource.Count) ? vModel.ReadRegDGSource[vModel.ReadRegDGSource.Count - 1].ReadRegBytesCount : 0), ref inReadRegLen, ref ReadRegDataOut);
            int TempReadRegLen = vModel.RRIOLen;
            vModel.RRIOLen = inReadRegLen;
            vModel.ReadRegIOCfgData = ReadRegDataOut;

            ushort outWriteCoilsLen = 0;
            byte[] WriteCoilsDataOut = new byte[16];
            DP_CalParametersHelper.CalWriteCoilsIOCfgParam((ushort)((0 != vModel.WriteCoilsDGSource.Count) ? vModel.WriteCoilsDGSource[vModel.WriteCoilsDGSource.Count - 1].WCBytesCount : 0), ref outWriteCoilsLen, ref WriteCoilsDataOut);
            int tempWritecoilslen = vModel.WCIOLen;
            vModel.WCIOLen = outWriteCoilsLen;
            vModel.WriteCoilsIOCfgData = WriteCoilsDataOut;

            // A total above 20 restores WRIOLen and returns false without calling
            // UpdateIOCfgParams.
            if (vModel.IOCfgTotalLen > 20)
            {
                MessageBox.Show(App.Source.LangText["Msg_DP_IOCfgCountOverRange"]);
                vModel.WRIOLen = tempWriteRegLen;
                return false;
            }

            vModel.UpdateIOCfgParams();
            return true;
        }

        /// <summary>
        /// When the selected write-coil row's function code becomes 5, Modbus's single-coil write,
        /// its count is forced to "1". The change then goes through the same offset shift, byte
        /// limits, configuration rebuild and rollback as WCFocusLost_Event. Any other code leaves
        /// counts untouched. The first call after WriteCoilsDgAddRow_Clicked is skipped through
        /// AddRowFlagWC.
        /// </summary>
        private void WCFuncCodeSelectedChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Consumes the add-row flag and clears LostFocusRowFlagWC, so the selection change
                // raised for a new row does not rewrite any count.
                if (AddRowFlagWC)
                {
                    AddRowFlagWC = false;
                    LostFocusRowFlagWC = false;
                    return;
                }

                ComboBox cb = (sender as ComboBox);
                if (null == cb)
                {
                    return;
                }

                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteCoilsVM> WriteCoilsDGSource = vModel.WriteCoilsDGSource;
                int WriteCoilsDGSourceCount = WriteCoilsDGSource.Count;
                int curRowIndex = WriteCoilsDG.SelectedIndex;
                var curData = WriteCoilsDG.SelectedItem as DP_LoopWriteCoilsVM;

                // With no selected row there is nothing to resize.
                if (-1 == curRowIndex)
                {
                    return;
                }

                // SelectedItem must be a CBNameID, and anything else ends in the catch.
                int id = (cb.SelectedItem as CBNameID).ID;

                if (5 == id)
                {
                    System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteRegVM> WriteRegDGSource = vModel.WriteRegDGSource;
                    int WriteRegDGSourceCount = WriteRegDGSource.Count;
                    int outLen = int.Parse(vModel.ComprehensiveParamsDGSource[2].Values);

                    // Example: a count of 8 is set to 1, so Diff is 8 - 1 = 7 and each later row's
                    // offset drops by 7.
                    string str = WriteCoilsDGSource[curRowIndex].WCCount;
                    WriteCoilsDGSource[curRowIndex].WCCount = 1.ToString();
                    short Diff = (short)(ushort.Parse(str) - 1);
                    if (curRowIndex == WriteCoilsDGSource.Count - 1)
                    {
                        WriteCoilsDGSource[curRowIndex].UpdateBytesDisp("1");
                    }
                    else
                    {
                        for (int i = curRowIndex + 1; i < WriteCoilsDGSource.Count; i++)
                        {
                            WriteCoilsDGSource[i].WCPreCfgTotalCount -= (ushort)Diff;
                            WriteCoilsDGSource[i].UpdateBytesDisp(WriteCoilsDGSource[i].WCCount);
                        }
                    }

                    int curOutLen = 0;
                    if (0 != WriteRegDGSourceCount)
                    {
                        curOutLen = ((WriteCoilsDGSourceCount > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0) + WriteRegDGSource[WriteRegDGSourceCount - 1].WRegBytesCount;
                    }
                    else
                    {
                        curOutLen = ((WriteCoilsDGSource.Count > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0);
                    }

                    // outLen is entry 2, the read side. A breach shows a message and adds Diff
                    // back to later offsets, or refreshes a last row with its old count, before
                    // returning.
                    if (curOutLen > 244 || outLen + curOutLen > 360)
                    {
                        invalidFlagWC = false;
                        if (curOutLen > 244)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDOutputLenOutOfRange"]);
                        }
                        else if (outLen + curOutLen > 360)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDIOLenOutOfRange"]);
                        }
                        if (curRowIndex == WriteCoilsDGSource.Count - 1)
                        {
                            WriteCoilsDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < WriteCoilsDGSource.Count; i++)
                            {
                                WriteCoilsDGSource[i].WCPreCfgTotalCount += (ushort)Diff;
                                WriteCoilsDGSource[i].UpdateBytesDisp(WriteCoilsDGSource[i].WCCount);
                            }
                        }
                        return;
                    }

                    ushort WCBytesCount = (ushort)((WriteCoilsDGSource.Count > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0);
                    // On a refused configuration, the shift is undone and the configuration is
                    // rebuilt from the restored last row.
                    if (!CalWCIOCfgParams(WCBytesCount))
                    {
                        invalidFlagWC = false;
                        WriteCoilsDGSource[curRowIndex].IsUpdateRegCount = false;
                        if (curRowIndex == WriteCoilsDGSource.Count - 1)
                        {
                            WriteCoilsDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < WriteCoilsDGSource.Count; i++)
                            {
                                WriteCoilsDGSource[i].WCPreCfgTotalCount += (ushort)Diff;
                                WriteCoilsDGSource[i].UpdateBytesDisp(WriteCoilsDGSource[i].WCCount);
                            }
                        }

                        WCBytesCount = (ushort)((WriteCoilsDGSource.Count > 0) ? WriteCoilsDGSource[WriteCoilsDGSource.Count - 1].WCBytesCount : 0);
                        CalWCIOCfgParams(WCBytesCount);

                        return;
                    }
                    else
                    {
                        WriteCoilsDGSource[curRowIndex].IsUpdateRegCount = true;
                    }


                    // The write total in entry 3 is stored only after the forced count of 1 has
                    // passed every check.
                    vModel.ComprehensiveParamsDGSource[3].Values = curOutLen.ToString();

                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                // Only Handled is set here. After a rejection, invalidFlagWC stays false until
                // WCFocusLost_Event next finishes.
                e.Handled = true;
            }
        }

        /// <summary>
        /// When the selected write-register row's function code becomes 6, Modbus's single-register
        /// write, its count is forced to "1" and checked, applied or rolled back as in
        /// WRFocusLost_Event. Other codes change nothing. The first call after
        /// WriteRegDgAddRow_Clicked is skipped through AddRowFlagWR, while LostFocusRowFlagWR is
        /// not touched here.
        /// </summary>
        private void WRFuncCodeSelectedChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Consumes the flag set just before the add, so the new row keeps its default
                // count.
                if (AddRowFlagWR)
                {
                    AddRowFlagWR = false;
                    return;
                }

                ComboBox cb = (sender as ComboBox);
                if (null == cb)
                {
                    return;
                }

                DP_LoopModbusVM vModel = this.DataContext as DP_LoopModbusVM;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteRegVM> WriteRegDGSource = vModel.WriteRegDGSource;
                int curRowIndex = WriteRegDG.SelectedIndex;
                var curData = WriteRegDG.SelectedItem as DP_LoopWriteRegVM;
                System.Collections.ObjectModel.ObservableCollection<DP_LoopWriteCoilsVM> WriteCoilsDGSource = vModel.WriteCoilsDGSource;

                if (-1 == curRowIndex)
                {
                    return;
                }

                // SelectedItem must be a CBNameID, and any other item ends in the catch.
                int id = (cb.SelectedItem as CBNameID).ID;

                if (6 == id)
                {
                    int WriteCoilsDGSourceCount = WriteCoilsDGSource.Count;
                    int WriteRegDGSourceCount = vModel.WriteRegDGSource.Count;
                    int outLen = int.Parse(vModel.ComprehensiveParamsDGSource[2].Values);
                    string str = WriteRegDGSource[curRowIndex].WRegRegCount;
                    // Diff is taken from the old count before WRegRegCount is set to "1". For
                    // example, 10 registers give a Diff of 9, so later offsets drop by 9.
                    short Diff = (short)(ushort.Parse(str) - 1);

                    WriteRegDGSource[curRowIndex].WRegRegCount = 1.ToString();
                    if (curRowIndex == WriteRegDGSource.Count - 1)
                    {
                        WriteRegDGSource[curRowIndex].UpdateBytesDisp("1");
                    }
                    else
                    {
                        for (int i = curRowIndex + 1; i < WriteRegDGSource.Count; i++)
                        {
                            WriteRegDGSource[i].WRegPreCfgTotalCount -= (ushort)Diff;
                            WriteRegDGSource[i].UpdateBytesDisp(WriteRegDGSource[i].WRegRegCount);
                        }
                    }

                    int curOutLen = 0;
                    if (0 != WriteCoilsDGSourceCount)
                    {
                        curOutLen = ((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0) + WriteCoilsDGSource[WriteCoilsDGSourceCount - 1].WCBytesCount;
                    }
                    else
                    {
                        curOutLen = ((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0);
                    }

                    // outLen is entry 2. Either limit shows its message and reverses the shift
                    // before returning.
                    if (curOutLen > 244 || outLen + curOutLen > 360)
                    {
                        invalidFlagWR = false;
                        if (curOutLen > 244)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDOutputLenOutOfRange"]);
                        }
                        else if (curOutLen + outLen > 360)
                        {
                            MessageBox.Show(App.Source.LangText["DP_LoopCMDIOLenOutOfRange"]);
                        }
                        if (curRowIndex == WriteRegDGSource.Count - 1)
                        {
                            WriteRegDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < WriteRegDGSource.Count; i++)
                            {
                                WriteRegDGSource[i].WRegPreCfgTotalCount += (ushort)Diff;
                                WriteRegDGSource[i].UpdateBytesDisp(WriteRegDGSource[i].WRegRegCount);
                            }
                        }
                        return;

                    }

                    ushort WRBytesCount = (ushort)((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0);
                    // If CalWRIOCfgParams refuses, the shift is reversed and the configuration is
                    // rebuilt from the restored last row.
                    if (!CalWRIOCfgParams(WRBytesCount))
                    {
                        invalidFlagWR = false;
                        WriteRegDGSource[curRowIndex].IsUpdateRegCount = false;
                        if (curRowIndex == WriteRegDGSource.Count - 1)
                        {
                            WriteRegDGSource[curRowIndex].UpdateBytesDisp(str);
                        }
                        else
                        {
                            for (int i = curRowIndex + 1; i < WriteRegDGSource.Count; i++)
                            {
                                WriteRegDGSource[i].WRegPreCfgTotalCount += (ushort)Diff;
                                WriteRegDGSource[i].UpdateBytesDisp(WriteRegDGSource[i].WRegRegCount);
                            }
                        }

                        WRBytesCount = (ushort)((WriteRegDGSource.Count > 0) ? WriteRegDGSource[WriteRegDGSource.Count - 1].WRegBytesCount : 0);
                        CalWRIOCfgParams(WRBytesCount);
                        return;
                    }
                    else
                    {
                        WriteRegDGSource[curRowIndex].IsUpdateRegCount = true;
                    }

                    // Entry 3 takes the new write total only after every check has passed.
                    vModel.ComprehensiveParamsDGSource[3].Values = curOutLen.ToString();
                }
            }
            catch (SystemException ex)
            {
            }
            finally
            {
                // Only Handled is set here. A rejection leaves invalidFlagWR false until
                // WRFocusLost_Event next finishes.
                e.Handled = true;
            }
        }
    }
}
