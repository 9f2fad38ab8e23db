/*
 * Edits the PA parameters of one device in a window and writes a GSD file from a template. The
 * constructor copies a PAParams object into a new PAParamsViewModel, and that view model serves as
 * the data context. The owner registers two callbacks. One receives the view model's parameters
 * when the download button is clicked, and the other is invoked by the PA switch button.
 * UpdateSwitchData sets the enable flag from outside. Saving reads the template line by line,
 * rewrites the four header lines after the first and a few key lines from view-model values, and
 * copies the rest unchanged. The text handlers filter keystrokes and pastes with regular
 * expressions, and a multi-value converter ANDs two booleans.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.IO;
using Modbus_Gateway_Tools.ViewModels;
using Modbus_Gateway_Tools.Models;
using System.Text.RegularExpressions;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    /// GSDFile.xaml 的交互逻辑
    /// </summary>
    public partial class GSDFile : Window
    {
        /// <summary>
        /// 委托：把PA参数传送给调用方。
        /// </summary>
        public delegate void _PASetDatasDelegate(PAParams datas);

        /// <summary>
        /// 委托：把PA协议的使能开关状态传送给主界面。
        /// </summary>
        public delegate void _GetPASwitchStatusDelegate();
        
        /// <summary>
        /// 传送PA参数的回调
        /// </summary>
        public _PASetDatasDelegate sendEvent = null;

        /// <summary>
        /// Invoked by the PA switch button. It stays null until GetPASwitchCallBackFunc receives a
        /// non-null delegate, and until then the button does nothing.
        /// </summary>
        public _GetPASwitchStatusDelegate _SwitchDelegate = null;

        /// <summary>
        /// The only view model, created in the constructor and used as DataContext. It is never
        /// reassigned, and every handler reads or writes it.
        /// </summary>
        PAParamsViewModel _PAParamsViewModel = null;
        
        
		/// <summary>
        /// GSD 构造函数
        /// </summary>
        /// <param name="datas"></param>
        public GSDFile(PAParams datas)
        {
            InitializeComponent();
            
            // Each field of datas is copied into a fresh view model. datas itself is not kept by
            // this window.
            _PAParamsViewModel = new PAParamsViewModel();

            _PAParamsViewModel.ManufacturerID = datas.ManufacturerID;            

            _PAParamsViewModel.DevID = datas.DevID;

            _PAParamsViewModel.Profile = datas.Profile;

            _PAParamsViewModel.DevType = datas.DevType;

            _PAParamsViewModel.DevSN = datas.DevSN;

            _PAParamsViewModel.DeviceAuthentication = datas.DeviceAuthentication;

            _PAParamsViewModel.InstallationTime = datas.InstallationTime;

            _PAParamsViewModel.IsEnabled = datas.IsEnabled;

            _PAParamsViewModel.SelectedDataTypeID = datas.SelectedDataTypeID;

            _PAParamsViewModel.Addr = datas.Addr;

            _PAParamsViewModel.SelectedFunCodeID = datas.SelectedFunCodeID;

            _PAParamsViewModel.IsEnableSet = datas.IsEnableSet;
         
            this.DataContext = _PAParamsViewModel;
  
        }

        public void UpdateSwitchData(bool data)
        {
            // This only changes the view-model flag. CheckboxIsEnableAddr_Checked reads it the
            // next time the check box event fires.
            _PAParamsViewModel.IsEnableSet = data;
        }

		/// <summary>
        /// GSD 设置GSD专用回调函数
        /// </summary>
        /// <param name="sendEvent"></param>
        public void SetPADatasCallBackFunc(_PASetDatasDelegate sendEvent)
        {
            // A null argument is ignored, so this call cannot clear a callback that is already
            // registered.
            if (sendEvent != null)
            {
                this.sendEvent = sendEvent;
            }                      
        }

        /// <summary>
        /// GSD 回调函数
        /// </summary>
        /// <param name="funDelegate"></param>
        public void GetPASwitchCallBackFunc(_GetPASwitchStatusDelegate funDelegate)
        {
            // As with the PA data callback, passing null keeps the delegate already stored.
            if (funDelegate != null)
            {
                _SwitchDelegate = funDelegate;
            }
        }

        /// <summary>
        /// GSD 修改GSD协议文件
        /// </summary>
        private void Modify_Clicked(object sender, RoutedEventArgs e)
        {
            // The name is the manufacturer abbreviation followed by DevID, e.g. "ABC" and "1234"
            // give "ABC1234". It is also written into the header, and Bitmap_Device is built from
            // the same two values.
            _PAParamsViewModel.FileName = _PAParamsViewModel.ManufacturerAbbreviation + _PAParamsViewModel.DevID;
            string path;
            Microsoft.Win32.SaveFileDialog sfd = new Microsoft.Win32.SaveFileDialog();
            sfd.FileName = _PAParamsViewModel.FileName;            
            sfd.Filter = "GSD File（*.gsd）|*.gsd";
            sfd.FilterIndex = 1;
            sfd.RestoreDirectory = true;
            // ShowDialog returns a nullable bool, so comparing with true skips both Cancel (false)
            // and null.
            if (true == sfd.ShowDialog())
            {
                path = sfd.FileName.ToString();
                // The template path comes from the view model. It is read with the system default
                // code page, while the output is written as UTF-8.
                StreamReader sr = new StreamReader(_PAParamsViewModel._FilePath, Encoding.Default);
                string line;
                // Zero-based counter of lines read. Values 1 to 4 select the second to fifth
                // template lines, whose text after the first ';' is replaced.
                int index = 0;
                string[] tmp;
                StreamWriter sw = null;
                try
                {
                sw = new StreamWriter(path, false, System.Text.Encoding.UTF8);
                while ((line = sr.ReadLine()) != null)
                {
                    string tmpline;
                    if (index == 1)
                    {
                        // tmp[1] is the text between the first and second ';'. Regex.Escape turns
                        // it into a literal pattern, and Regex.Replace swaps every
                        // case-insensitive occurrence in the line, e.g. "; Old text" becomes ";"
                        // plus a space and the description.
                        tmp = line.Split(';');
                        tmpline = Regex.Replace(line, Regex.Escape(tmp[1]), " " + _PAParamsViewModel.GSDDiscription, RegexOptions.IgnoreCase);
                    }
                    else if (index == 2)
                    {
                        tmp = line.Split(';');
                        // The date uses the current culture's short date pattern, so the header
                        // text depends on the machine's regional settings.
                        tmpline = Regex.Replace(line, Regex.Escape(tmp[1]), " Date: " + DateTime.Now.ToShortDateString(), RegexOptions.IgnoreCase);
                    }
                    else if (index == 3)
                    {
                        tmp = line.Split(';');
                        tmpline = Regex.Replace(line, Regex.Escape(tmp[1]), " File: " + _PAParamsViewModel.FileName + ".gsd", RegexOptions.IgnoreCase);
                    }
                    else if (index == 4)
                    {
                        tmp = line.Split(';');
                        // Every '$' is doubled because Regex.Replace treats '$' in a replacement
                        // as a substitution marker, and "$$" yields a literal '$'.
                        tmpline = Regex.Replace(line, Regex.Escape(tmp[1]), (" " + _PAParamsViewModel.Vendor_Name + "," + _PAParamsViewModel.AuthorInfo).Replace("$", "$$"), RegexOptions.IgnoreCase);
                    }
                    else if (Regex.IsMatch(line, @"^Vendor_Name[\s]*="))
                    {
                        // A key is recognized only at the start of a line. tmp[1] is the text
                        // after the first '=' up to any next '=', e.g. 'Vendor_Name = "Old"' gives
                        // ' "Old"', which is replaced by a space and the quoted vendor name.
                        tmp = line.Split('=');
                        tmpline = Regex.Replace(line, Regex.Escape(tmp[1]), (" \"" + _PAParamsViewModel.Vendor_Name + "\"").Replace("$", "$$"), RegexOptions.IgnoreCase);
                    }
                    else if (Regex.IsMatch(line, @"^Model_Name[\s]*="))
                    {
                        tmp = line.Split('=');
                        tmpline = Regex.Replace(line, Regex.Escape(tmp[1]), (" \"" + _PAParamsViewModel.Model_Name + "\"").Replace("$", "$$"), RegexOptions.IgnoreCase);
                    }
                    else if (Regex.IsMatch(line, @"^Ident_Number[\s]*="))
                    {
                        tmp = line.Split('=');
                        // The value is written as "0x" followed by the DevID text, e.g. "1234"
                        // gives " 0x1234".
                        tmpline = Regex.Replace(line, Regex.Escape(tmp[1]), " 0x" + _PAParamsViewModel.DevID, RegexOptions.IgnoreCase);
                    }
                    else if (Regex.IsMatch(line, @"^Bitmap_Device[\s]*="))
                    {
                        tmp = line.Split('=');
                        tmpline = Regex.Replace(line, Regex.Escape(tmp[1]), " \"" + _PAParamsViewModel.ManufacturerAbbreviation + _PAParamsViewModel.DevID + "\"", RegexOptions.IgnoreCase);
                    }
                    else
                    {
                        // Every other line is copied unchanged, including the first line, unless
                        // it starts with one of the keys above.
                        tmpline = line;
                    }
                    // The counter advances for every line, rewritten or not, so header lines are
                    // chosen by position alone.
                    index++;
                    sw.WriteLine(tmpline);


                }
                }
                finally
                {
                    // The reader is opened before try, so finally still closes it when creating
                    // the writer fails. The writer is closed first, and only if it was created.
                    if (sw != null)
                    {
                        sw.Close();
                    }
                    sr.Close();
                }
            }
        }

        /// <summary>
        /// GSD 下载配置
        /// </summary>
        private void DownloadPAParams_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> downLoadList = new List<string>();

                // Without a registered callback the click does nothing.
                if (downLoadList != null && null != sendEvent)
                {
                    // This passes the view model's _PAParams object, not the PAParams given to the
                    // constructor.
                    sendEvent(_PAParamsViewModel._PAParams);
                } 
            }
            catch (SystemException ex)
            {
                // Only SystemException-derived errors from the callback are caught and shown in a
                // message box.
                string s = ex.Message;
                MessageBox.Show(s);
            }
        }

        /// <summary>
        /// GSD 重新设置TextBox上的值.
        /// </summary>
        private void TextBox_GotFocus(object sender, System.EventArgs e)
        {
            TextBox textBox = sender as TextBox;
            if (textBox != null)
            {
                textBox.Text = textBox.Text;
            }
        }
		
		#region TextBox规制

        /// <summary>
        /// Cancels a paste unless the data is text that passes isNumberic. Non-text data is always
        /// rejected.
        /// </summary>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!isNumberic(text))
                {
                    e.CancelCommand();
                    return;
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        private void textBox1_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Space is blocked at key level, so no space can enter the box whatever the text-input
            // filters allow.
            if (e.Key == Key.Space)
            {
                e.Handled = true;
            }

        }


        private void CheckModelName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled to true drops the typed text, and false lets it through. The other
            // input handlers below follow the same pattern.
            if (!CheckModelNameConten(e.Text))
            {
                e.Handled = true;
                return;
            }
            else
            {
                e.Handled = false;
                return;
            }
        }

        private static bool CheckModelNameConten(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            // The pattern is anchored at both ends, so every character must be a letter, digit or
            // underscore: "A_1" passes, "A-1" fails.
            Regex r = new Regex(@"^[0-9A-Za-z_]+$");
            if (!r.IsMatch(_string))
            {
                return false;
            }

            return true;
        }

        private void CheckIsNumbericOrChar_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!IsNumbericOrChar(e.Text))
            {
                e.Handled = true;
                return;
            }
            else
            {
                e.Handled = false;
                return;
            }
        }

        private static bool IsNumbericOrChar(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            // The pattern is unanchored, so text passes if any one character is a letter, digit or
            // underscore. For a single typed character this is the same as a per-character check.
            Regex r = new Regex(@"[0-9]|[A-Z]|[a-z]|_");
            if (!r.IsMatch(_string))
            {
                return false;
            }

            return true;
        }

        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
                return;
            }
            else
            {
                e.Handled = false;
                return;
            }
        }

        private static bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            // The three alternatives are a digit at the start, any a to f anywhere, or A to F
            // followed only by digits to the end. So "7", "c" and "B" pass, while "g" and "G"
            // fail.
            Regex r = new Regex(@"^[0-9]|[a-f]|[A-F]\d*$");
            if (!r.IsMatch(_string))
            {
                return false;
            }

            return true;
        }

        private void CheckIsNumberic(object sender, TextCompositionEventArgs e)
        {
            if (!IsNumberic(e.Text))
            {
                e.Handled = true;
                return;
            }
            else
            {
                e.Handled = false;
                return;
            }
        }

        private static bool IsNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            // Only digits from start to end: "42" passes, "4a" fails.
            Regex r = new Regex(@"^[0-9]\d*$");
            if (!r.IsMatch(_string))
            {
                return false;
            }

            return true;
        }

        private void CheckIsDateTime(object sender, TextCompositionEventArgs e)
        {
            if (!IsDateTime(e.Text))
            {
                e.Handled = true;
                return;
            }
            else
            {
                e.Handled = false;
                return;
            }
        }

        private static bool IsDateTime(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            // Passes text that starts with a digit, or that contains '-' followed only by digits
            // to the end: "5" and "-" pass, "/" fails.
            Regex r = new Regex(@"^[0-9]|-\d*$");
            if (!r.IsMatch(_string))
            {
                return false;
            }

            return true;
        }
        
        #endregion

        private void CheckboxIsEnableAddr_Checked(object sender, RoutedEventArgs e)
        {
            // The three address controls are enabled only when the box is checked and IsEnableSet
            // is true. An unchecked or null check state disables them.
            if (((CheckBox)sender).IsChecked == true && _PAParamsViewModel.IsEnableSet)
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
        /// GSD 获取PA是否使能的按钮
        /// </summary>
        private void GetPASwitch_Clicked(object sender, RoutedEventArgs e)
        {
            // Does nothing when no delegate was registered.
            if (_SwitchDelegate != null)
            {
                _SwitchDelegate();
            }            
        }
        
        
    }


    /// <summary>
    /// Multi-binding converter that yields true only when the first two bound values are both true.
    /// </summary>
    public class LogonButtonEnableConvert : IMultiValueConverter
    {
        public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // Values are unboxed directly, so a non-bool value throws, and a null one throws
            // NullReferenceException. Any values after the second are ignored.
            bool tmp = (bool)values[0];
            bool tmp1 = (bool)values[1];
            if (!tmp || !tmp1)
            {
                return false;
            }
            else
            {
                return true;
            }
            

        }

        public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            // Only one-way multi-bindings can use this converter.
            throw new NotSupportedException();
        }
    }
}
