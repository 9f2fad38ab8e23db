/*
 * Holds one named DP parameter row for a bound view: a translation key for the label, an editable
 * value, a combo-box list with its selection, and a data type. The displayed name and the
 * combo-box entries are translated on every read through the LangPack application resource. The
 * Values setter chooses its check by comparing the translated Name against App.Source texts for
 * the identifier, ID and command register keys, so Name must be set before Values for the right
 * rule to apply. Rejected input either reverts to the previous value with a message or is dropped
 * silently, depending on the rule.
 */
using MultiLang;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;

namespace Modbus_Gateway_Tools.Models
{
    public class DPExclusiveParameters : APNpcBase
    {
        public string Name
        {
            get
            {
                // _Name holds a lookup key, not display text; the getter returns the current
                // language's text on each read, so a language switch shows on the next read.
                APLangPack tmpLangPack = Application.Current.Resources["LangPack"] as APLangPack;
                return tmpLangPack.LangText[_Name];
            }
            set
            {
                _Name = value;
                Npc("Name");
            }
        }
        public List<string> _NamesData { get; set; }
        public string Values
        {
            get
            {
                return _Values;
            }
            set
            {
                // Unchanged and empty input are dropped before any rule runs, so the stored value
                // can never be cleared through this setter.
                if (_Values == value || string.IsNullOrEmpty(value))
                {
                    return;
                }
                // Name is the translated label, so these checks match only when the LangPack
                // resource and App.Source give the same text for the key.
                if (Name == App.Source.LangText["DP_Identifier1"] || 
                    Name == App.Source.LangText["DP_Identifier2"] ||
                    Name == App.Source.LangText["DP_Identifier3"] ||
                    Name == App.Source.LangText["DP_Identifier4"] ||
                    Name == App.Source.LangText["DP_Identifier5"] ||
                    Name == App.Source.LangText["DP_Identifier6"] ||
                    Name == App.Source.LangText["DP_Identifier7"] ||
                    Name == App.Source.LangText["DP_Identifier8"])
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        // More than three characters is refused before parsing; "0FF" still passes
                        // and parses to 255.
                        if (value.Length > 3)
                        {
                            MessageBox.Show(App.Source.LangText["Msg_DP_EPAddrOverRange"]);
                            value = _Values;
                        }
                        else
                        {
                            int tmp;
                            // The regex rejects forms that TryParse with HexNumber tolerates, such
                            // as surrounding whitespace: "1A" gives 26 and is kept, "1FF" gives
                            // 511 and reverts, " 1A" parses but fails the regex.
                            if (!int.TryParse(value, System.Globalization.NumberStyles.HexNumber, null, out tmp) || tmp < 0 || tmp > 255 || !Regex.IsMatch(value, @"^[0-9a-fA-F]+$"))
                            {
                                MessageBox.Show(App.Source.LangText["Msg_DP_EPAddrOverRange"]);
                                value = _Values;
                            }
                        }
                    }
                }
                else if (Name == App.Source.LangText["DP_ID"])
                {
                    uint tmp;
                    // The ID is read as hexadecimal: "FFFF" is 65535 and is kept, "10000" is 65536
                    // and is discarded with no message, leaving _Values untouched and raising no
                    // change.
                    if (!uint.TryParse(value, System.Globalization.NumberStyles.HexNumber, null, out tmp) || tmp < 0 || tmp > 65535)
                    {
                        return;
                    }
                }
                else if (Name == App.Source.LangText["DP_CMDRegAddr"])
                {
                    // Only up to four decimal digits are accepted, e.g. "1234"; a fifth character
                    // or any non-digit reverts with a message.
                    if (!string.IsNullOrEmpty(value) && value.Length <= 4)
                    {
                        if (!Regex.IsMatch(value, @"^[0-9]\d*$"))
                        {
                            MessageBox.Show(App.Source.LangText["Msg_DP_CMDRegAddrOverRange"]);
                            value = _Values;
                        }
                        else
                        {
                            uint tmp = uint.Parse(value);
                            if (tmp < 0 || tmp > 65535)
                            {
                                MessageBox.Show(App.Source.LangText["Msg_DP_CMDRegAddrOverRange"]);
                                value = _Values;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(App.Source.LangText["Msg_DP_CMDRegAddrOverRange"]);
                        value = _Values;
                    }
                }
                // Reverted values are written back and announced too, so a bound editor that
                // showed the rejected text gets the previous value again.
                _Values = value;
                Npc("Values");
            }
        }
        public int SelectedID
        {
            get
            {
                return _SelectedID;
            }
            set
            {
                _SelectedID = value;
                Npc("SelectedID");
            }
        }
        public List<CBNameID> CbData
        {
            get
            {
                // A new translated list is built on every read from the stored keys; null storage
                // yields an empty list, and edits to the returned list never reach _CbData.
                List<CBNameID> tmp = new List<CBNameID>();
                APLangPack tmpLangPack = Application.Current.Resources["LangPack"] as APLangPack;
                if (_CbData != null)
                {
                    foreach (var item in _CbData)
                    {
                        tmp.Add(new CBNameID() { Name = tmpLangPack.LangText[item.Name], ID = item.ID });
                    }
                }
                return tmp;
            }
            set
            {
                _CbData = value;
                Npc("CbData");
            }
        }
        public int SelectIndex
        {
            get
            {
                return _SelectIndex;
            }
            set
            {
                _SelectIndex = value;
                Npc("SelectIndex");
            }
        }
        public string DataType
        {
            get
            {
                return _DataType;
            }
            set
            {
                // Unlike the other setters, no Npc call is made here, so bindings are not told of
                // a new data type.
                _DataType = value;
            }
        }
        #region private field
        private string _Name;
        private string _Values;
        private int _SelectedID;
        private List<CBNameID> _CbData;
        private int _SelectIndex;
        private string _DataType;       
        #endregion
    }
}
