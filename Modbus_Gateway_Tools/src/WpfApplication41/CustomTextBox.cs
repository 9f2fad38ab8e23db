/*
 * A control that switches between display and edit mode through IsEdit: a double-click sets it to
 * true, and losing keyboard focus sets it back to false. Each time a template is applied, its
 * TextBox named PART_TEXTBOX gets focus with all its text selected. Input is filtered in the
 * tunnelling preview phase, before the inner text box sees it, so only hexadecimal digits get
 * through and spaces are dropped.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Text.RegularExpressions;

namespace WpfApplication41
{
    public class CustomTextBox : Control
    {
        /// <summary>
        /// 注册依赖属性
        /// </summary>
        public static readonly DependencyProperty TextProperty;
        /// <summary>
        /// IsEdit defaults to false, so the control starts in display mode.
        /// </summary>
        public static readonly DependencyProperty IsEditProperty;

      
        static CustomTextBox()
        {
            TextProperty = DependencyProperty.Register("Text", typeof(string), typeof(CustomTextBox), new PropertyMetadata(string.Empty));

            IsEditProperty = DependencyProperty.Register("IsEdit", typeof(bool), typeof(CustomTextBox), new PropertyMetadata(false));
            // Points the default style lookup at this type, so the template comes from the theme
            // resources keyed by CustomTextBox.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CustomTextBox), new FrameworkPropertyMetadata(typeof(CustomTextBox)));
        }
        /// <summary>
        /// 文本內容
        /// </summary>
        public string Text
        {
            get { return (string)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// 是否编辑
        /// </summary>
        public bool IsEdit
        {
            get { return (bool)GetValue(IsEditProperty); }
            set { SetValue(IsEditProperty, value); }
        }

        /// <summary>
        /// 约定，加载控件模板后自动获取焦点
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            TextBox tb = GetTemplateChild("PART_TEXTBOX") as TextBox;

            // A template without a TextBox named PART_TEXTBOX is accepted silently, and nothing
            // receives focus.
            if (tb != null)
            {
                tb.Focus();
                tb.SelectAll();
            }
        }

        /// <summary>
        /// 鼠标双击进入编辑模式
        /// </summary>
        /// <param name="e"></param>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            base.OnMouseDoubleClick(e);
            IsEdit = true;
        }


        /// <summary>
        /// 文本框失去键盘焦点的时候切换回显示模式
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            // LostKeyboardFocus bubbles, so this also runs when focus leaves the inner TextBox,
            // which ends edit mode.
            IsEdit = false;
        }

        protected override void OnPreviewTextInput(TextCompositionEventArgs e)
        {
            base.OnPreviewTextInput(e);
            try
            {
                // Marking the event handled discards the typed text before the inner TextBox
                // receives it. For example, "A" or "7" passes, while "G" or "-" is dropped.
                if (!isHexNumberic(e.Text))//是否可以输入
                {
                    e.Handled = true;
                }
                else
                { 
                    e.Handled = false;
                    
                }
            }
            catch (System.SystemException) 
            { }

        }

        /// <summary>
        /// 验证是否十六进制数字
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        public static bool isHexNumberic(string _string)
        {
            // Null or empty text counts as not hexadecimal, so an empty composition is rejected.
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            // The anchors require every character to match. For example, "1aF" passes, but "0x1F"
            // fails because of the "x".
            if (!Regex.IsMatch(_string, @"^[0-9A-Fa-f]+$"))
            {
                return false;
            }
            return true;
        }

     
        protected override void OnPreviewKeyDown(KeyEventArgs e)
        {
            base.OnPreviewKeyDown(e);
            try 
            {
                // Space is blocked at the key-down level, in addition to the hexadecimal text
                // filter, so spaces never reach the text box.
                if (e.Key == Key.Space)
                {
                    e.Handled = true;
                }
            }
            catch (System.SystemException)
            { }
        }
    }
}
