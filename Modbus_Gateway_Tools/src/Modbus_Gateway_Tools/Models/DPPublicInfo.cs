/*
 * Holds one named row of the DP public settings for a bound view, pairing a translation key with
 * an editable value, a combo-box list with its selection, and a data type. Name and the combo-box
 * entries are translated on each read through the LangPack application resource. The Values setter
 * compares that translated Name with App.Source texts to apply address or timeout checks,
 * reverting rejected input to the previous value with a message. Rows with any other name store
 * whatever is given, including null or an empty string.
 */
using MultiLang;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows;

namespace Modbus_Gateway_Tools.Models
{
    public class DPPublicInfo : APNpcBase
    {


        public string Name
        {
            get
            {
                // Returns the current language's text for the stored key on each read, so a
                // language switch shows on the next read.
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
                // There is no early return for unchanged or empty input here, so every set ends in
                // a change notification unless the empty-address branch returns first.
                if (Name == App.Source.LangText["DG1_Address"])
                {
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (value.Length > 3)
                        {
                            MessageBox.Show(App.Source.LangText["Msg_DG1AddressError"]);
                            value = _Values;
                        }
                        else
                        {
                            uint tmp;
                            // Addresses are decimal 1 to 255: "0" and "256" revert; the regex also
                            // rejects forms TryParse allows, such as a leading sign or padding
                            // spaces.
                            if (!uint.TryParse(value, out tmp) || tmp < 1 || tmp > 255 || !Regex.IsMatch(value, @"^[0-9]\d*$"))
                            {
                                MessageBox.Show(App.Source.LangText["Msg_DG1AddressError"]);
                                value = _Values;
                            }
                        }
                    }
                    else
                    {
                        // An empty address is refused with a message and returns before the store,
                        // so no notification is raised and the old value stays.
                        MessageBox.Show(App.Source.LangText["Msg_DG1AddressError"]);
                        return;
                    }
                }
                else if (Name == App.Source.LangText["DG1_TimeOut"])
                {
                    // Five or more characters are refused before parsing, as is empty input.
                    if (!string.IsNullOrEmpty(value) && value.Length <= 4)
                    {
                        if (!Regex.IsMatch(value, @"^[0-9]\d*$"))
                        {
                            MessageBox.Show(App.Source.LangText["Msg_DG1TimeOutError"]);
                            value = _Values;
                        }
                        else
                        {
                            uint tmp = uint.Parse(value);
                            // The timeout must be a whole number from 300 to 1000: "250" reverts,
                            // "500" is kept.
                            if (tmp < 300 || tmp > 1000)
                            {
                                MessageBox.Show(App.Source.LangText["Msg_DG1TimeOutError"]);
                                value = _Values;
                            }
                        }
                    }
                    else
                    {
                        MessageBox.Show(App.Source.LangText["Msg_DG1TimeOutError"]);
                        value = _Values;
                    }
                }
                // Reverted values are still written and announced so the bound editor is reset to
                // the old text.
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
                // A new translated list is built on each read; null storage gives an empty list,
                // and edits to the returned list never reach _CbData.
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
                // No notification is raised for a data type change.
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
