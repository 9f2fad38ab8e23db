/*
 * Holds one HART configuration row for a bindable view. The row's display name is stored as a
 * language-pack key and translated on every read, and its value, selection and combo-box entries
 * raise change notifications through Npc. The Values setter checks input only when the translated
 * name matches the polling-time or response-time text. In those rows it requires a digits-only
 * number from 256 to 65535, and on rejection it shows a message and keeps the previous value. The
 * constructor fills MultiDataList with sixteen choices, 0 to 15, and CbData hands out translated
 * copies of its stored entries.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Modbus_Gateway_Tools.Models
{
    public class HMHARTCfgParam : APNpcBase
    {
        /// <summary>
        /// Each of the sixteen entries uses the same text for Id and Desc, so a selected Id reads
        /// back directly as the number 0 to 15; UnCheckable is left false on all of them.
        /// </summary>
        public HMHARTCfgParam()
        {
            List<InterestDataItem> muilti_list = new List<InterestDataItem>();
            muilti_list.Add(new InterestDataItem() { Id = "0", Desc = "0" });
            muilti_list.Add(new InterestDataItem() { Id = "1", Desc = "1" });
            muilti_list.Add(new InterestDataItem() { Id = "2", Desc = "2" });
            muilti_list.Add(new InterestDataItem() { Id = "3", Desc = "3" });
            muilti_list.Add(new InterestDataItem() { Id = "4", Desc = "4" });
            muilti_list.Add(new InterestDataItem() { Id = "5", Desc = "5" });
            muilti_list.Add(new InterestDataItem() { Id = "6", Desc = "6" });
            muilti_list.Add(new InterestDataItem() { Id = "7", Desc = "7" });
            muilti_list.Add(new InterestDataItem() { Id = "8", Desc = "8" });
            muilti_list.Add(new InterestDataItem() { Id = "9", Desc = "9" });
            muilti_list.Add(new InterestDataItem() { Id = "10", Desc = "10" });
            muilti_list.Add(new InterestDataItem() { Id = "11", Desc = "11" });
            muilti_list.Add(new InterestDataItem() { Id = "12", Desc = "12" });
            muilti_list.Add(new InterestDataItem() { Id = "13", Desc = "13" });
            muilti_list.Add(new InterestDataItem() { Id = "14", Desc = "14" });
            muilti_list.Add(new InterestDataItem() { Id = "15", Desc = "15" });
            MultiDataList = muilti_list;
        }

        public class InterestDataItem : Demo.IAPMsbDropDownData
        {
            public string Id { get; set; }
            public string Desc { get; set; }
            public bool UnCheckable { get; set; }
        }
        private List<InterestDataItem> _MultiDataList;
        public List<InterestDataItem> MultiDataList
        {
            get { return _MultiDataList; }
            set { _MultiDataList = value; }
        }
        private string _Name;
        public string Name
        {
            // The stored value is a key, not display text: every read looks it up in the LangPack
            // resource, so the name follows whichever language pack is loaded, and Values compares
            // against this translated form.
            get { return ((MultiLang.APLangPack)(System.Windows.Application.Current.Resources["LangPack"])).LangText[_Name]; }
            set { _Name = value; Npc("Name"); }
        }
        public List<string> _NamesData
        {
            get;
            set;
        }

        public List<string> MuiltiData
        {
            get;
            set;
        }
        /// <summary>
        /// Joins the bytes with a comma and a space, so {1, 5, 12} gives "1, 5, 12"; an empty list
        /// gives an empty string, and seeding the builder with the first item keeps a separator
        /// from leading the result.
        /// </summary>
        private static string WriteSelectedAnimalsString(IList<byte> list)
        {
            if (list.Count == 0)
            {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder(list[0].ToString());
            for (int i = 1; i < list.Count; ++i)
            {
                sb.Append(", ");
                sb.Append(list[i]);
            }

            return sb.ToString();
        }

        private string _SelectedText;
        public string SelectedText
        {
            get
            {
                return _SelectedText;
            }
            set
            {
                // A null or empty entry is reported and then stored as "0" rather than rejected; a
                // whitespace-only entry passes through unchanged.
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_HTShortAddrError"]);
                    value = "0";
                }
                _SelectedText = value;
                Npc("SelectedText");
            }
        }

        private string _Values;
        public string Values
        {
            get
            {
                return _Values;
            }
            set
            {
                // The rule is chosen by comparing the translated Name with the translated keys, so
                // a row whose name matches neither accepts any value, null included.
                if (Name == App.Source.LangText["HT_PollingTime"])
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        // The five-character limit rejects long input before parsing; 65535, the
                        // top of the range, is five digits.
                        if (value.Length > 5)
                        {
                            System.Windows.MessageBox.Show(App.Source.LangText["Msg_HTPollingTimeError"]);
                            return;
                        }
                        // If TryParse fails, param stays 0 and the range test rejects it; the
                        // regex also demands digits only, so "0300" passes as 300 while "255",
                        // "+300" or " 300" are refused.
                        uint param;
                        uint.TryParse(value, out param);
                        if (((param >= 0x0100) && (param <= 0xffff)) && System.Text.RegularExpressions.Regex.IsMatch(value, @"^[0-9]\d*$"))
                        {
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(App.Source.LangText["Msg_HTPollingTimeError"]);
                            // Every rejection returns before the assignment, so _Values keeps its
                            // old content and no change notification is raised.
                            return;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(App.Source.LangText["Msg_HTPollingTimeError"]);
                        return;
                    }

                }
                else if (Name == App.Source.LangText["HT_ResponseTime"])
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        if (value.Length > 5)
                        {
                            System.Windows.MessageBox.Show(App.Source.LangText["Msg_HTPollingTimeError"]);
                            return;
                        }
                        uint param;
                        uint.TryParse(value, out param);
                        if (((param >= 0x0100) && (param <= 0xffff)) && System.Text.RegularExpressions.Regex.IsMatch(value, @"^[0-9]\d*$"))
                        {
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(App.Source.LangText["Msg_HTPollingTimeError"]);
                            return;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(App.Source.LangText["Msg_HTPollingTimeError"]);
                        return;
                    }
                }
                _Values = value;
                Npc("Values");
            }
        }

        private int _SelectedID;
        public int SelectedID
        {
            get { return _SelectedID; }
            set { _SelectedID = value; Npc("SelectedID"); }
        }

        private List<CBNameID> _CbData;
        public List<CBNameID> CbData
        {
            get
            {
                // A new list is built on every read, with each Name translated and ID copied, so
                // changes to the returned list never reach _CbData; a null backing list yields an
                // empty list.
                List<CBNameID> list = new List<CBNameID>();
                MultiLang.APLangPack Source = (MultiLang.APLangPack)System.Windows.Application.Current.Resources["LangPack"];
                if (_CbData != null)
                {

                    foreach (var item in _CbData)
                    {
                        list.Add(new CBNameID() { Name = Source.LangText[item.Name], ID = item.ID });
                    }
                }

                return list;
            }
            set { _CbData = value; Npc("CbData"); }
        }

        private int _SelectIndex;
        public int SelectIndex
        {
            get { return _SelectIndex; }
            set { _SelectIndex = value; Npc("SelectIndex"); }
        }

        private string _DataType;
        public string DataType
        {
            get { return _DataType; }
            // Unlike the other properties, DataType raises no change notification.
            set { _DataType = value; }
        }
    }

}
