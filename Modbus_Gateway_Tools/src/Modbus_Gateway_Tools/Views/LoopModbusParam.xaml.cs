/*
 * Code-behind for a WPF view that edits a grid of Modbus command blocks bound to a
 * DP_LoopModbusCMDVM data context. Key and paste handlers limit text boxes to decimal or
 * hexadecimal characters. Selection handlers show only as many rows as the chosen block count and
 * turn the fourth cell of a row on or off for its function code. Edits to a block's count are
 * checked against the view model's input and output data lengths, and the result is stored in the
 * edited row's UpdateSwitch. Each handler marks its event handled and stops quietly on a
 * SystemException.
 */
using System;
using System.Collections.Generic;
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
    /// LoopModbusParam.xaml 的交互逻辑
    /// </summary>
    public partial class LoopModbusParam
    {
        /// <summary>
        /// 构造函数，初始控件
        /// </summary>
        public LoopModbusParam()
        {
            InitializeComponent();
        }

        #region 用来购赛输入框数据的一些方法和事件

        /// <summary>
        /// 对文本框的粘贴事件，正则表达式判断，只能输入0-9 A-F a-f
        /// 用于设备短地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Pasted content that is not text is refused outright; text is accepted only if every
            // character is a hex digit, so an empty string is refused as well.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string clipboard = (string)e.DataObject.GetData(typeof(string));
                if (!LoopModbusParam.isHexNumberic(clipboard))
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
        /// 取消空格的使用-2
        /// 用于设备短地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked at the key level because WPF text boxes can accept a space without
            // passing it through the PreviewTextInput filter.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 预览文本输入事件,设置accept标志位用于控制textbox输入的字符
        /// 用于通讯参数的
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxIsDigitalCheck_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // e.Text holds only the newly typed characters, so each keystroke is checked on its
            // own and rejected by marking the event handled.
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
        /// 判断是否是10进制的数字
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        static public bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;
            // Requires one or more digits and nothing else, so signs, spaces and decimal points
            // all fail.
            if (!Regex.IsMatch(_string, @"^[0-9]\d*$"))
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// 预览文本输入事件,设置accept标志位用于控制textbox输入的字符
        /// 用于设备短地址
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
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
        /// 数据只允许输入0-9 A-F a-f
        /// </summary>
        /// <param name="_string">字符串带键盘输入一个的总和</param>
        /// <returns></returns>
        static public bool isHexNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;
            // Accepts any non-empty run of 0-9, A-F or a-f in either case; length is not limited
            // here.
            if (!Regex.IsMatch(_string, @"^[0-9A-Fa-f]+$"))
            {
                return false;
            }
            return true;
        }
        #endregion

        #region 用户操作用到的一些事件

        /// <summary>
        /// 用于解决对每一行命令块的启用和禁用
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckBox_Clicked(object sender, RoutedEventArgs e)
        {
            // Marking the click handled stops the routed event from bubbling further up to
            // ancestor elements.
            e.Handled = true;
        }

        private void CbSelectModel_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                DP_LoopModbusCMDVM viewModel = this.DataContext as DP_LoopModbusCMDVM;
                // Take returns the whole list when the selected count is larger than it, so the
                // grid never indexes past the source.
                List<DP_LoopModbus> dps = viewModel.LoopModbusDGSource;
                LoopModbusDG.ItemsSource = dps.Take(viewModel.CMDCountSelectedID).ToList(); ;
            }
            catch (SystemException)
            {
                return;
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 判断总数据量是否正确
        /// </summary>
        /// <param name="str">指令块数量输入框内的字符</param>
        /// <returns> true指令内数据的总量小于等于数据长度  false 大于</returns>
        private bool CheckTotalCount(string str)
      {
            try
            {
                DP_LoopModbusCMDVM viewModel = this.DataContext as DP_LoopModbusCMDVM;
                List<DP_LoopModbus> dps = viewModel.LoopModbusDGSource;
                // The selected row is the one being edited; -1 means no row is selected, so every
                // block is read from its stored ByteCount.
                int selectdIndex = LoopModbusDG.SelectedIndex;//判断是否是新增
                #region 方案一

                int inputSum = 0, outputSum = 0;
                int inputByte = 0, outputByte = 0;
                // Only the first CMDCountSelectedID blocks, the ones shown in the grid, count
                // toward the totals.
                for (int i = 0; i < viewModel.CMDCountSelectedID; i++)
                {
                    string currBlockText;
                    if (-1 != selectdIndex && i == selectdIndex)
                    {
                        // The edited row uses the text still in its box, because that text has not
                        // yet been written back to the row's ByteCount.
                        currBlockText = str;
                    }
                    else
                    {
                        currBlockText = dps[i].ByteCount;
                    }
                    // Totals are in bits: coil codes add their count as-is, while register codes
                    // add 16 bits per register. Other function codes add nothing. A non-numeric
                    // count makes int.Parse throw, which the catch turns into false.
                    switch (dps[i].SelectFunCodeID)
                    {
                        case 1:
                        case 2://线圈数转换为BYTE数【线圈数/8=Byte】
                            inputSum += int.Parse(currBlockText);
                            break;
                        case 5:
                        case 15://线圈数转换为BYTE数【线圈数/8=Byte】
                            outputSum += int.Parse(currBlockText);
                            break;
                        case 3:
                        case 4:
                            inputSum += 16 * int.Parse(currBlockText);
                            break;
                        case 6:
                        case 16:
                            outputSum += 16 * int.Parse(currBlockText);
                            break;
                    }
                }
                //计算总字节数
                if (inputSum % 8 == 0)
                    inputByte = inputSum / 8;
                else
                    inputByte = inputSum / 8 + 1;

                if (outputSum % 8 == 0)
                    outputByte = outputSum / 8;
                else
                    outputByte = outputSum / 8 + 1;

                // The check fails if either direction exceeds its configured length; input and
                // output are never pooled together.
                if (
                    (inputByte > viewModel.InputDataLen)
                    ||
                    (outputByte > viewModel.OutputDataLen)
                    )
                {
                    if (-1 != selectdIndex)
                    {
                        // The result is stored on the edited row's UpdateSwitch as well as
                        // returned, so the row keeps the outcome of the last check.
                        viewModel.LoopModbusDGSource[selectdIndex].UpdateSwitch = false;

                    }
                    return false;
                }
                else
                {
                    if (-1 != selectdIndex)
                    {
                        viewModel.LoopModbusDGSource[selectdIndex].UpdateSwitch = true;
                    }
                    return true;
                }

                #endregion
            }
            catch (SystemException)
            {
                return false;
            }
        }

        private void textBox1_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                TextBox eventSender = sender as TextBox;
                // Blank text is skipped rather than checked, so clearing the box leaves
                // UpdateSwitch at its previous value.
                if (!string.IsNullOrWhiteSpace(eventSender.Text))
                {
                    CheckTotalCount(eventSender.Text);
                }
            }
            catch (System.SystemException)
            {
                return;
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 用于解决功能码上去之后输入框参数量
        /// 当功能码为06和05时，数据量不可修改，默认为一个BYTE   1  一个指令块
        /// 当为其他时，可修改数据长度
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CbFuncCode_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Unboxing a null SelectedValue throws and is caught below, so the cell state then
                // stays as it was.
                int value = (int)(sender as ComboBox).SelectedValue;

                int index = LoopModbusDG.SelectedIndex;
                if (-1 == index)
                {
                    e.Handled = true;
                    return;
                }
                // ContainerFromIndex returns a row only once it has been generated; a missing row
                // makes the lookup below throw, and the handler then stops without changes.
                DataGridRow row = (DataGridRow)LoopModbusDG.ItemContainerGenerator.ContainerFromIndex(index);
                //得到此行内的第四个单元格
                DataGridCell checkCell = GetVisualChild<DataGridCellsPresenter>(row).ItemContainerGenerator.ContainerFromIndex(3) as DataGridCell;
                // Function codes 5 and 6 carry a single value, so the count cell at column index 3
                // is locked; all other codes unlock it.
                if (5 == value || 6 == value)
                {
                    checkCell.IsEnabled = false;

                }
                else
                {
                    checkCell.IsEnabled = true;
                }
            }
            catch (SystemException)
            {
                return;
            }
            finally
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 递归查找第一个符合类型的子控件
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="parent"></param>
        /// <returns></returns>
        private T GetVisualChild<T>(Visual parent) where T : Visual
        {
            // The search is depth-first, checking each child before that child's own descendants,
            // and returns the first match in that order, or null if none is found.
            T child = default(T);
            int numVisuals = VisualTreeHelper.GetChildrenCount(parent);
            for (int i = 0; i < numVisuals; i++)
            {
                Visual v = (Visual)VisualTreeHelper.GetChild(parent, i);
                child = v as T;
                if (child == null)
                {
                    // Recursion goes into a child only when the child itself is not a T, and the
                    // loop stops at the first non-null result.
                    child = GetVisualChild<T>(v);
                }
                if (child != null)
                {
                    break;
                }
            }

            return child;
        }

        #endregion
    }
}
