/*
 * Code-behind for a WPF user control that filters what can be typed or pasted into its text boxes,
 * enables the address-filter controls from a check box, and passes a switch-status request to a
 * callback supplied by the host. Every PreviewTextInput handler follows the same pattern: it runs
 * a static regex check on the typed text and sets Handled to true to reject that text. The host
 * registers a delegate through GetPASwitchCallBackFunc, and the button click invokes it. The host
 * later returns the result through UpdateSwitchData, which writes it into the view model held in
 * DataContext.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    /// Interaction logic for PA_ExclusiveParametersView.xaml
    /// </summary>
    public partial class PA_ExclusiveParametersView : UserControl
    {
        /// <summary>
        /// Holds the host callback; it stays null until one is registered, and until then clicking
        /// the switch button does nothing.
        /// </summary>
        public Modbus_Gateway_Tools.Views.PA_ExclusiveParametersView._GetPASwitchStatusDelegate _SwitchDelegate;
        public delegate void _GetPASwitchStatusDelegate();
        private PA_ExclusiveParametersModel _PAParamsModel;
        public PA_ExclusiveParametersView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 当点击Filter CheckBox触发的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckboxIsEnableAddr_Checked(object sender, RoutedEventArgs e)
        {
            CheckBox enableBtn =sender as CheckBox;
            // IsChecked is a nullable bool, so an indeterminate (null) state takes the else branch
            // and disables the three controls, the same as unchecked.
            if (enableBtn.IsChecked == true)
            {
                cbFunCode.IsEnabled = true;
                cbDataType.IsEnabled = true;
                tbAddr.IsEnabled = true;
            }
            else
            {
                cbFunCode.IsEnabled = false;
                cbDataType.IsEnabled = false;
                tbAddr.IsEnabled = false;
            }
        }

        /// <summary>
        /// 获取主界面获取Switch状态函数的委托
        /// </summary>
        /// <param name="funDelegate">与主界面函数通信的委托</param>
        public void GetPASwitchCallBackFunc(_GetPASwitchStatusDelegate funDelegate)
        {
            // A null argument is ignored, so a delegate registered earlier stays in place instead
            // of being cleared.
            if (funDelegate != null)
            {
                this._SwitchDelegate = funDelegate;
            }
        }

        /// <summary>
        /// 点击获取Switch状态的触发事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GetPASwitch_Clicked(object sender, RoutedEventArgs e)
        {
            if (this._SwitchDelegate != null)
            {
                this._SwitchDelegate();
            }
        }

        /// <summary>
        /// 更新Switch组合框的状态
        /// </summary>
        /// <param name="data"></param>
        public void UpdateSwitchData(bool data)
        {
            // Called from the reply thread, so the view model is set on the view's own thread.
            Dispatcher.Invoke(new Action(() =>
            {
                // If DataContext is not this view model type, the value is dropped without any
                // error.
                var paramsViewModel = DataContext as Modbus_Gateway_Tools.ViewModels.PA_ExclusiveParamsViewModel;
                if (paramsViewModel != null)
                {
                    paramsViewModel.IsEnableSet = data;
                }
            }));
        }

        #region Events
        private void TextBox_GotFocus(object sender, EventArgs e)
        {
            TextBox tb = sender as TextBox;
            if (tb != null)
            {
                tb.Text = tb.Text;
            }
        }

        /// <summary>
        /// 粘贴非16进制内容时取消粘贴
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {

            // Any non-text payload is cancelled outright. Text is accepted only when the whole
            // pasted string is hex, e.g. "1A2b" passes and "0x1A" fails on the 'x'.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {

                String text = (String)e.DataObject.GetData(typeof(String));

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
        private void textBox1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Space is blocked at the key level, so a space cannot be typed into a box that uses
            // this handler.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }
        private void CheckModelName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // e.Text holds the characters of the current composition; setting Handled to true
            // stops them from reaching the box.
            if (!CheckModelNameConten(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
        private static Boolean CheckModelNameConten(String _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;

            // The pattern needs one digit, letter or underscore followed only by digits. For
            // example, "A12" and "_3" pass, while "AB" fails at the second letter; a single typed
            // character passes if it is any of these.
            Regex r = new Regex(@"^([0-9]|[A-Z]|[a-z]|_)\d*$"); //\d 表示 0-9 的数字
            Match match = r.Match(_string);
            if (!match.Success)
                return false;

            return true;
        }
        private void CheckIsNumbericOrChar_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsNumbericOrChar(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
        private static Boolean IsNumbericOrChar(String _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;

            //验证是否含有数字、英文字符或'_'
            Regex r = new Regex(@"[0-9]|[A-Z]|[a-z]|_");
            // The pattern has no ^ or $ anchors, so the match succeeds when any one character
            // qualifies, e.g. "#a" passes because of the 'a'.
            Match match = r.Match(_string);
            if (!match.Success)
                return false;

            return true;
        }

        /// <summary>
        /// 限制文本框中只能输入16进制数据
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The check runs on each piece of typed text, so every keystroke must be a hex digit;
            // empty text fails the null-or-empty guard.
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
        private static Boolean isNumberic(String _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;

            //验证是否只能输入16进制数据
            Regex r = new Regex(@"^[0-9a-fA-F]+$");
            // The ^ and + $ anchors require every character to be hex: "F0" passes, "G" fails.
            Match match = r.Match(_string);
            if (!match.Success)
                return false;

            return true;
        }
        /// <summary>
        /// 限制文本框中只能输入数字
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void CheckIsNumberic(object sender, TextCompositionEventArgs e)
        {
            if (!IsNumberic(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
        private static Boolean IsNumberic(String _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;

            //验证是否只能输入10进制数据
            Regex r = new Regex(@"^[0-9]\d*$"); //\d 表示 0-9 的数字
            // Accepts any run of decimal digits, including leading zeros such as "007"; a sign or
            // decimal point fails.
            Match match = r.Match(_string);
            if (!match.Success)
                return false;

            return true;
        }
        private void CheckIsDateTime(object sender, TextCompositionEventArgs e)
        {
            if (!IsDateTime(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }
        private static Boolean IsDateTime(String _string)
        {
            if (string.IsNullOrEmpty(_string))
                return false;

            //验证是否只能输入数字及'-'
            Regex r = new Regex(@"^[0-9]|-\d*$"); //\d 表示 0-9 的数字
            // The alternation splits the pattern into "^[0-9]" or "-\d*$", so text passes if it
            // starts with a digit or ends with '-' followed by digits. For example, "5x" and "x-3"
            // pass, "x" fails, and a lone typed '-' passes through the second branch.
            Match match = r.Match(_string);
            if (!match.Success)
                return false;

            return true;
        }
        #endregion
    }
}
