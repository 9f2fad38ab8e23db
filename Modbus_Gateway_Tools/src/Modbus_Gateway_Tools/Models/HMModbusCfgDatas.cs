/*
 * Holds one Modbus configuration row for a bindable view: the name is a language-pack key
 * translated on each read, and Values, SelectedID, CbData and SelectIndex raise change
 * notifications through Npc. Only the slave-address row validates its value; any other row accepts
 * whatever is set.
 */
using System.Collections.Generic;

namespace Modbus_Gateway_Tools.Models
{
    public class HMModbusCfgDatas:APNpcBase
    {
        private string _Name;
        public string Name
        {
            get { return ((MultiLang.APLangPack)(System.Windows.Application.Current.Resources["LangPack"])).LangText[_Name]; }
            set { _Name = value;  Npc("Name"); }
        }

        public List<string> _NamesData
        {
            get;
            set;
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

                // The slave-address rule allows 1 to 247 (0xF7), at most three characters and
                // digits only: "247" and "007" are stored, while "0", "248" and "1a" show the
                // message and leave _Values unchanged.
                if (Name == App.Source.LangText["HT_SlaveAddr"])
                {
                    if (!string.IsNullOrWhiteSpace(value))
                    {
                        if (value.Length > 3)
                        {
                            System.Windows.MessageBox.Show(App.Source.LangText["Msg_HTSlaveAddrError"]);
                            return;
                        }
                        // A failed parse leaves param at 0, which the range test then rejects.
                        uint param;
                        uint.TryParse(value, out param);
                        if (((param >= 0x01) && (param <= 0xf7)) && System.Text.RegularExpressions.Regex.IsMatch(value, @"^[0-9]\d*$"))
                        {
                        }
                        else
                        {
                            System.Windows.MessageBox.Show(App.Source.LangText["Msg_HTSlaveAddrError"]);
                            return;
                        }
                    }
                    else
                    {
                        System.Windows.MessageBox.Show(App.Source.LangText["Msg_HTSlaveAddrError"]);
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
                List<CBNameID> list = new List<CBNameID>();
                // Each read returns a fresh list whose names are translated and whose IDs are
                // copied, so edits to it don't change _CbData; a null backing list gives an empty
                // list.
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
            // DataType changes raise no notification.
            set { _DataType = value; }
        }
    }
}
