/*
 * Builds a GSD text file from a template and the DP_GSDFileModel in the DataContext, and filters
 * keyboard and paste input for the view's text boxes. On click, the user picks a target path. The
 * template at the model's _FilePath is then copied line by line, and the model's values are
 * written into the four header lines after the first and into lines keyed Vendor_Name, Model_Name,
 * Ident_Number, Bitmap_Device, Module and the user parameter entries. The remaining handlers each
 * pair a preview event with a static regex check and cancel input that fails it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Text.RegularExpressions;
using Modbus_Gateway_Tools.Models;
using Microsoft.Win32;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    /// DP_GSDFileView.xaml 的交互逻辑
    /// </summary>
    public partial class DP_GSDFileView : UserControl
    {
        public DP_GSDFileView()
        {
            InitializeComponent();
        }

        private void GenerateGSD_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                DP_GSDFileModel gsd = this.DataContext as DP_GSDFileModel;
                
                SaveFileDialog saveFileDialog = new SaveFileDialog();

                gsd.FileName = gsd.ManufacturerAbbreviation + gsd.IdentNumber;
                saveFileDialog.FileName = gsd.FileName;

                saveFileDialog.Filter = "GSD File（*.gsd）|*.gsd";
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                // ShowDialog returns a nullable bool, so only an explicit OK proceeds; cancelling
                // writes nothing.
                if (true == saveFileDialog.ShowDialog())
                {
                    string strFileName = saveFileDialog.FileName.ToString();
                    gsd.FileName = saveFileDialog.SafeFileName;

                    // Both files use the system default encoding, and the writer overwrites an
                    // existing file because append is false. Counter i is the zero-based template
                    // line number, so cases 1 to 4 are the second to fifth lines.
                    using (StreamReader rd = new StreamReader(gsd._FilePath, System.Text.Encoding.Default))//读取模板文件
                    {
                    string lineTxt;
                    int i = 0;
                    using (StreamWriter wt = new StreamWriter(strFileName, false, System.Text.Encoding.Default))
                    {
                    string strwt = string.Empty;
                    while ((lineTxt = rd.ReadLine()) != null)
                    {
                        switch (i)
                        {
                            // The text after the first ';' serves as a regex pattern, and every
                            // case-insensitive match in the line is replaced. A line without ';'
                            // throws IndexOutOfRangeException, which the catch below reports.
                            case 1:
                                string[] _space1 = lineTxt.Split(';');
                                strwt = Regex.Replace(lineTxt, _space1[1], " " + gsd.GSDFileDsc, RegexOptions.IgnoreCase);
                                break;
                            case 2:
                                string[] _space2 = lineTxt.Split(';');
                                strwt = Regex.Replace(lineTxt, _space2[1], " Date: " + DateTime.Now.ToShortDateString(), RegexOptions.IgnoreCase);
                                break;
                            case 3:
                                string[] _space3 = lineTxt.Split(';');
                                strwt = Regex.Replace(lineTxt, _space3[1], " File: " + gsd.FileName, RegexOptions.IgnoreCase);
                                break;
                            case 4:
                                string[] _space4 = lineTxt.Split(';');
                                // Doubling each $ stops vendor or author text from being read by
                                // Regex.Replace as a substitution token such as $1.
                                strwt = Regex.Replace(lineTxt, _space4[1], (" " + gsd.Vendor_Name + "," + gsd.AuthorInfo).Replace("$", "$$"), RegexOptions.IgnoreCase);
                                break;
                            default:
                                // Keys are tested in this order, and only the first match is
                                // rewritten. The first five patterns are anchored to the line
                                // start; the last two match anywhere in the line.
                                if (Regex.IsMatch(lineTxt, @"^Vendor_Name[\s]*="))
                                {
                                    string[] _space0 = lineTxt.Split('=');
                                    strwt = Regex.Replace(lineTxt, _space0[1], (" \"" + gsd.Vendor_Name + "\"").Replace("$", "$$"), RegexOptions.IgnoreCase);
                                }
                                else if (Regex.IsMatch(lineTxt, @"^Model_Name[\s]*="))
                                {
                                    string[] _space0 = lineTxt.Split('=');
                                    strwt = Regex.Replace(lineTxt, _space0[1], (" \"" + gsd.Model_Name + "\"").Replace("$", "$$"), RegexOptions.IgnoreCase);
                                }
                                else if (Regex.IsMatch(lineTxt, @"^Ident_Number[\s]*="))
                                {
                                    string[] _space0 = lineTxt.Split('=');
                                    // The ident number is written after a 0x prefix, so the model
                                    // holds it as bare hex digits.
                                    strwt = Regex.Replace(lineTxt, _space0[1], " 0x" + gsd.IdentNumber, RegexOptions.IgnoreCase);
                                }
                                else if (Regex.IsMatch(lineTxt, @"^Bitmap_Device[\s]*="))
                                {
                                    string[] _space0 = lineTxt.Split('=');
                                    strwt = Regex.Replace(lineTxt, _space0[1], " \"" + gsd.ManufacturerAbbreviation + gsd.IdentNumber + "\"", RegexOptions.IgnoreCase);
                                }
                                else if (Regex.IsMatch(lineTxt, @"^Module[\s]*="))
                                {
                                    string[] _space0 = lineTxt.Split('=');
                                    // Example: InputLen 8, OutputLen 4 and Module M give "8in
                                    // 4out" M in place of the template's value.
                                    strwt = Regex.Replace(lineTxt, _space0[1], "\"" + gsd.InputLen + "in " + gsd.OutputLen + "out\" " + gsd.Module, RegexOptions.IgnoreCase);
                                }
                                else if (Regex.IsMatch(lineTxt, @"Max_User_Prm_Data_Len[\s]*="))
                                {
                                    string[] _space0 = lineTxt.Split('=');
                                    // The template value is raised by the model's extra length.
                                    // ushort.Parse accepts the leading space after '=', so " 10"
                                    // with Ext_Module_Prm_Data_Len "4" is replaced by "14".
                                    // Non-numeric or too-large text throws, and the catch shows
                                    // the error.
                                    strwt = Regex.Replace(lineTxt, _space0[1], (ushort.Parse(gsd.Ext_Module_Prm_Data_Len) + ushort.Parse(_space0[1])).ToString(), RegexOptions.IgnoreCase);
                                }
                                else if (Regex.IsMatch(lineTxt, @"Ext_User_Prm_Data_Const\(0\)[\s]*="))
                                {
                                    string[] _space0 = lineTxt.Split('=');
                                    // Adding the char '0' appends a digit to the string, so "12"
                                    // is parsed as 120. The test is therefore positive exactly
                                    // when the length contains a nonzero digit.
                                    if (ushort.Parse(gsd.Ext_Module_Prm_Data_Len + '0') > 0)
                                    {
                                        // The original value is kept and followed by a comma, a
                                        // backslash and a line break, so the model's constant data
                                        // continues this entry on the next line.
                                        strwt = Regex.Replace(lineTxt, _space0[1],  _space0[1]+",\\\r\n" + gsd.Ext_User_Prm_Data_Const, RegexOptions.IgnoreCase);
                                    }
                                    else
                                    {
                                        strwt = lineTxt;
                                    }
                                }
                                else
                                {
                                    strwt = lineTxt;
                                }
                                break;

                        }
                        i++;
                        wt.WriteLine(strwt);
                    }
                    wt.Flush();
                    }
                    }
                }
            }
            catch (SystemException ex)
            {
                // A SystemException from a null DataContext, file I/O, a template line without a
                // separator or a failed parse is shown in a message box instead of propagating.
                string message = ex.Message;
                MessageBox.Show(message);
            }
        }

        /// <summary>
        /// Pastes must pass the same hex rule that isNumberic applies to typed input, and non-text
        /// data is refused.
        /// </summary>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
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

        private void CheckModelName_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!CheckModelNameConten(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void CheckIsNumbericOrChar_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!CheckIsNumbericOrChar(e.Text))
            {
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// The alternatives are ungrouped, so text passes if it starts with a digit, contains any
        /// ASCII letter, or ends with an underscore. For one typed character, this admits digits,
        /// letters and underscore.
        /// </summary>
        private static bool CheckIsNumbericOrChar(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            if (!Regex.IsMatch(_string, @"^[0-9]|[A-Z]|[a-z]|_$"))
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Every character must be an ASCII letter, digit or underscore, and at least one is
        /// required.
        /// </summary>
        private static bool CheckModelNameConten(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            //^ 代表从首字符匹配
            //\d * 匹配任意多个数字
            //$ 匹配结束符
            if (!Regex.IsMatch(_string, @"^[0-9A-Za-z_]+$"))
            {
                return false;
            }
            return true;
        }

        private void CheckIsNumbericOrUpperChar_PreviewTextInput(object sender, TextCompositionEventArgs e)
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


        /// <summary>
        /// The pattern is unanchored, so text passes if it holds any digit, uppercase ASCII letter
        /// or underscore. For one typed character, lowercase letters are rejected.
        /// </summary>
        private static bool IsNumbericOrChar(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            if (!Regex.IsMatch(_string, @"[0-9]|[A-Z]|_"))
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
            }
            else
            {
                e.Handled = false;
            }
        }

        /// <summary>
        /// Despite the name, this accepts one or more hex digits: "ff" passes and "g" fails.
        /// </summary>
        private static bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            if (!Regex.IsMatch(_string, @"^[0-9a-fA-F]+$"))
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
            }
            else
            {
                e.Handled = false;
            }
        }


        /// <summary>
        /// The first character must be ASCII 0-9, and \d lets the rest be any Unicode decimal
        /// digit.
        /// </summary>
        private static bool IsNumberic(string _string)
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

        /// <summary>
        /// There are two alternatives: text starting with a digit, or text containing '-' followed
        /// only by digits to the end. For one typed character, only 0-9 and '-' pass.
        /// </summary>
        private static bool IsDateTime(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            if (!Regex.IsMatch(_string, @"^[0-9]|-\d*$"))
            {
                return false;
            }
            return true;
        }
    }
}
