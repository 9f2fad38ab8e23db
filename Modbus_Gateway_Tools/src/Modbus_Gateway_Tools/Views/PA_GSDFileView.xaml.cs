/*
 * Edits a GSD text file for the view model the view is built with, and filters what users can type
 * or paste into its text boxes. On Modify, a file name is built from the view model, a save dialog
 * asks where to write, and the template at the view model's _FilePath is copied line by line into
 * the chosen file. Header lines two to five and the Vendor_Name, Model_Name, Ident_Number and
 * Bitmap_Device keys get new values from the view model; every other line is copied unchanged. The
 * remaining handlers set e.Handled or cancel a paste when text fails a regex check.
 */
using System;
using Modbus_Gateway_Tools.ViewModels;
using System.Windows.Controls;
using System.Windows;
using Microsoft.Win32;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    /// PA_GSDFileView.xaml 的交互逻辑
    /// </summary>
    public partial class PA_GSDFileView
    {
        /// <summary>
        /// The view model passed to the constructor; Modify_Clicked reads its fields and writes its
        /// FileName.
        /// </summary>
        private PA_GSDFileViewModel _GSDFileViewModel;
        public PA_GSDFileView._GetPASwitchStatusDelegate _SwitchDelegate;

        public delegate void _GetPASwitchStatusDelegate();

        public PA_GSDFileView(PA_GSDFileViewModel datas)
        {
            InitializeComponent();
            _GSDFileViewModel = new PA_GSDFileViewModel();
            _GSDFileViewModel = datas;
        }

        private void TextBox_GotFocus(object sender, EventArgs e)
        {
            var tmpTextBox = sender as TextBox;
            if (tmpTextBox != null) tmpTextBox.Text = tmpTextBox.Text;
        }

        private void Modify_Clicked(object sender, RoutedEventArgs e)
        {
            // For example, abbreviation "ABC" and DevID "1234" give "ABC1234". This name is also
            // written into the header's File line, even if the user picks another name in the
            // dialog.
            _GSDFileViewModel.FileName = _GSDFileViewModel.ManufacturerAbbreviation +
                                         _GSDFileViewModel.DevID;
            var saveFileDialog = new SaveFileDialog
            {
                FileName = _GSDFileViewModel.FileName,
                Filter = @"GSD File（*.gsd）|*.gsd",
                FilterIndex = 1,
                RestoreDirectory = true
            };

            if (saveFileDialog.ShowDialog() == true)
            {
                var savePath = saveFileDialog.FileName.ToString();
                // The template is read with the system default encoding, and the output file is
                // overwritten and written as UTF-8.
                using (var file = new StreamReader(_GSDFileViewModel._FilePath, Encoding.Default))
                using (var sw1 = new StreamWriter(savePath, false, Encoding.UTF8))
                {
                string line;
                // Ln counts from zero, so cases 1 to 4 are the file's second to fifth lines. The
                // first line goes to the default branch.
                var Ln = 0;
                string[] parts;
                while ((line = file.ReadLine()) != null)
                {
                    string newText;
                    switch (Ln)
                    {
                        // Each header case needs a ';' in its line, because parts[1] is the text
                        // after it. For example, "; Date: 1/1/2020" splits into "" and " Date:
                        // 1/1/2020", and the second part becomes " Date: " plus today's date.
                        case 1:
                            parts = line.Split(';');
                            // The old text after the first ';' is matched as literal text and
                            // replaced case-insensitively.
                            newText = ReplaceValue(line, parts[1],
                                " " + _GSDFileViewModel.GSDDiscription,
                                RegexOptions.IgnoreCase);
                            break;
                        case 2:
                            parts = line.Split(';');
                            newText = ReplaceValue(line, parts[1],
                                " Date: " + DateTime.Now.ToShortDateString(),
                                RegexOptions.IgnoreCase);
                            break;
                        case 3:
                            parts = line.Split(';');
                            newText = ReplaceValue(line, parts[1],
                                " File: " + _GSDFileViewModel.FileName + ".gsd",
                                RegexOptions.IgnoreCase);
                            break;
                        case 4:
                            parts = line.Split(';');
                            newText = ReplaceValue(line, parts[1],
                                " " + _GSDFileViewModel.Vendor_Name + "," +
                                _GSDFileViewModel.AuthorInfo,
                                RegexOptions.IgnoreCase);
                            break;
                        // Keys are matched only at the very start of a line and case-sensitively,
                        // with optional whitespace before '='. Only the text between the first and
                        // second '=' is replaced.
                        default:
                            if (Regex.IsMatch(line, "^Vendor_Name[\\s]*="))
                            {
                                parts = line.Split('=');
                                newText = ReplaceValue(line, parts[1],
                                    " \"" + _GSDFileViewModel.Vendor_Name + "\"",
                                    RegexOptions.IgnoreCase);
                            }
                            else if (Regex.IsMatch(line, "^Model_Name[\\s]*="))
                            {
                                parts = line.Split('=');
                                newText = ReplaceValue(line, parts[1],
                                    " \"" + _GSDFileViewModel.Model_Name + "\"",
                                    RegexOptions.IgnoreCase);
                            }
                            else if (Regex.IsMatch(line, "^Ident_Number[\\s]*="))
                            {
                                // For example, "Ident_Number = 0x0815" splits into " 0x0815",
                                // which is replaced by " 0x" plus DevID.
                                parts = line.Split('=');
                                newText = ReplaceValue(line, parts[1],
                                    " 0x" + _GSDFileViewModel.DevID,
                                    RegexOptions.IgnoreCase);
                            }
                            else if (Regex.IsMatch(line, "^Bitmap_Device[\\s]*="))
                            {
                                // The bitmap name is the same abbreviation-plus-DevID string used
                                // for the file name, in quotes.
                                parts = line.Split('=');
                                newText = ReplaceValue(line, parts[1],
                                    " \"" + _GSDFileViewModel.ManufacturerAbbreviation +
                                    _GSDFileViewModel.DevID + "\"",
                                    RegexOptions.IgnoreCase);
                            }
                            else
                            {
                                newText = line;
                            }
                            break;
                    }
                    // Ln advances for every line, including unchanged ones, so the header cases
                    // always refer to absolute line positions.
                    Ln++;
                    sw1.WriteLine(newText);
                }
                }
            }
        }

        /// <summary>
        /// Replaces every occurrence of oldValue in the line, not only the one after the separator.
        /// </summary>
        private static string ReplaceValue(string line, string oldValue, string newValue, RegexOptions options)
        {
            // An empty old value would match at every position, so the new value is appended
            // instead. For example, "Model_Name=" becomes "Model_Name= \"X\"".
            if (oldValue.Length == 0) return line + newValue;
            // Escaping makes oldValue match as literal text, and doubling '$' keeps the new value
            // from being read as a substitution pattern.
            return Regex.Replace(line, Regex.Escape(oldValue), newValue.Replace("$", "$$"), options);
        }

        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only string data can be pasted, and it must pass the same isNumberic check as typed
            // input. Any other data format is cancelled.
            if (e.DataObject.GetDataPresent(typeof (string)))
            {
                String text = (String) e.DataObject.GetData(typeof (String));

                if (!isNumberic(text)) e.CancelCommand();
            }
            else e.CancelCommand();
        }

        private void textBox1_PreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            // Space is swallowed at key-down, so it never reaches the box whatever the text
            // filters allow.
            if (e.Key == System.Windows.Input.Key.Space)
            {
                e.Handled = true;
            }
        }

        private void CheckModelName_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            // Setting Handled to true stops the typed text from entering the box.
            if (!CheckModelNameConten(e.Text)) e.Handled = true;
            else e.Handled = false;
        }

        private static bool CheckModelNameConten(string _string)
        {
            // Null is invalid
            if (string.IsNullOrEmpty(_string)) return false;

            // Anchored, so the whole input must be letters, digits or underscores.
            return Regex.IsMatch(_string, @"^[0-9A-Za-z_]+$");
        }

        private void CheckIsNumbericOrChar_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!IsNumbericOrChar(e.Text)) e.Handled = true;
            else e.Handled = false;
        }

        private static bool IsNumbericOrChar(string _string)
        {
            // Null is invalid
            if (string.IsNullOrEmpty(_string)) return false;

            // Unanchored, so the input passes if any one of its characters is a letter, digit or
            // underscore.
            return Regex.IsMatch(_string, @"[0-9]|[A-Z]|[a-z]|_");
        }

        private void textBox1_PreviewTextInput(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!isNumberic(e.Text)) e.Handled = true;
            else e.Handled = false;
        }

        private static bool isNumberic(string _string)
        {
            // Null is invalid
            if (string.IsNullOrEmpty(_string)) return false;

            // The alternation passes text that starts with a digit, contains any of a to f, or has
            // A to F followed only by digits to its end. For example, "9" and "c" pass, and "g"
            // fails.
            return Regex.IsMatch(_string, @"^[0-9]|[a-f]|[A-F]\d*$");
        }

        private void CheckIsNumberic(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!IsNumberic(e.Text)) e.Handled = true;
            else e.Handled = false;
        }

        private static bool IsNumberic(string _string)
        {
            // Null is invalid
            if (string.IsNullOrEmpty(_string)) return false;

            // Only one or more decimal digits pass. For example, "42" passes, and "4a" fails.
            return Regex.IsMatch(_string, @"^[0-9]\d*$");
        }

        private void CheckIsDateTime(object sender, System.Windows.Input.TextCompositionEventArgs e)
        {
            if (!IsDateTime(e.Text)) e.Handled = true;
            else e.Handled = false;
        }

        private static bool IsDateTime(string _string)
        {
            // Null is invalid
            if (string.IsNullOrEmpty(_string)) return false;

            // Passes text that starts with a digit or ends in '-' followed by digits. For example,
            // "-" and "7" pass, and "/" fails.
            return Regex.IsMatch(_string, @"^[0-9]|-\d*$");
        }
    }
}
