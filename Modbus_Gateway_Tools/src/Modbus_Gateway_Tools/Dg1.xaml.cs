/*
 * Code-behind for a grid of settings rows whose DataContext is a List<DgInfo1>. Text boxes in the
 * grid are filtered at key, text-input and paste time so only hex digits or decimal digits reach
 * them, and spaces are blocked. Combo box changes enforce two rules across fixed list positions:
 * rows 2 and 4 may not both have SelectedID 0, and the parity row's choice sets row 15 from row
 * 13. Flag switches the rule checks off while the handler changes selections itself.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools
{
    public partial class Dg1 : UserControl
    {
        /// <summary>
        /// False only while CbSelect_OnSelectionChanged is changing a selection itself; any
        /// SelectionChanged raised in that window skips the rule checks.
        /// </summary>
        bool Flag = true;
        public Dg1()
        {
            InitializeComponent();
        }
        /// <summary>
        /// xaml set events copying and pasting
        /// when copying hexValue string only allow input hexValue string
        /// </summary>
        private void textBox1_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Non-text data is refused, and text is accepted only if every character is a hex
            // digit, e.g. "1aF" passes, "0x1F" fails.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                String text = (String)e.DataObject.GetData(typeof(String));
                if (!Dg1.isHexNumberic(text))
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

        private void TextBoxIsDigitalCheck_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            if (!isNumberic(e.Text))
            {
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }
        /// <summary>
        /// True for one or more characters matched by the digit pattern, e.g. "042" true, "4a"
        /// false; null or empty text is false.
        /// </summary>
        public static bool isNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(_string, @"^[0-9]\d*$"))
            {
                return false;
            }
            return true;
        }

        private void textBox1_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // Setting Handled keeps a non-hex character out of the text box.
            if (!isHexNumberic(e.Text))
            {
                e.Handled = true;
                return;
            }
            e.Handled = false;
        }
        public static bool isHexNumberic(string _string)
        {
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            if (!System.Text.RegularExpressions.Regex.IsMatch(_string, @"^[0-9A-Fa-f]+$"))
            {
                return false;
            }
            return true;
        }
        private void CbSelect_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                if (Flag)
                {
                    var cb = sender as ComboBox;
                    var dgItem = DgData1.SelectedItem as DgInfo1;

                    if (dgItem != null && !string.IsNullOrEmpty(cb.Text))
                    {
                        // Fixed positions in the DataContext list; a null context or a list
                        // shorter than these indices throws, and the SystemException catch absorbs
                        // it.
                        DgInfo1 Di = (DataContext as List<DgInfo1>)[2];
                        DgInfo1 Ai = (DataContext as List<DgInfo1>)[4];
                        // Both rows at 0 is rejected: the combo box's SelectedIndex is set to the
                        // number in its own text, the DI_AI_0 message is shown and no further rule
                        // runs. Text that is not a number makes Convert.ToInt32 throw into the
                        // catch.
                        if (Di.SelectedID == 0 && Ai.SelectedID == 0)
                        {
                            if (!string.IsNullOrEmpty(cb.Text))
                            {
                                if (Di.SelectedID == 0)
                                {
                                    // Flag is cleared so any SelectionChanged raised by the next
                                    // assignment does not re-enter the checks and show the message
                                    // again.
                                    Flag = false;
                                    cb.SelectedIndex = Convert.ToInt32(cb.Text);
                                    MessageBox.Show(App.Source.LangText["DI_AI_0"]);
                                    Flag = true;
                                }
                                else
                                {
                                    if (Ai.SelectedID == 0)
                                    {
                                        Flag = false;
                                        cb.SelectedIndex = Convert.ToInt32(cb.Text);
                                        MessageBox.Show(App.Source.LangText["DI_AI_0"]);
                                        Flag = true;
                                    }
                                }
                            }
                            return;
                        }

                        // The parity row ties row 15 to row 13: row 13 at 0 sets row 15 to 1, any
                        // other value sets it to 0, e.g. row 13 = 2 gives row 15 = 0.
                        if (dgItem.Name == App.Source.LangText["DG1_Parity"])
                        {
                            DgInfo1 sp = (DataContext as List<DgInfo1>)[13];
                            DgInfo1 stop = (DataContext as List<DgInfo1>)[15];
                            if (!string.IsNullOrEmpty(cb.Text))
                            {
                                if (sp.SelectedID == 0)
                                {
                                    Flag = false;
                                    stop.SelectedID = 1;
                                    Flag = true;
                                }
                                else
                                {
                                    Flag = false;
                                    stop.SelectedID = 0;
                                    Flag = true;
                                }
                            }
                            return;
                        }
                        e.Handled = true;
                    }
                }
                else
                {
                    e.Handled = false;
                }
            }
            catch (SystemException)
            {
                // Flag is restored here because an exception thrown between clearing and setting
                // it would otherwise leave the rule checks off from then on.
                Flag = true;
                e.Handled = true;
            }
        }
    }
}
