/*
 * Models one editable row of gateway settings that a WPF view can bind to. The row keeps a
 * language key as its name and shows translated text through the "LangPack" resource. The Values
 * setter picks its checks by comparing that translated name with the translations for the address,
 * serial-number and timeout keys. A rejected value is swapped for the previous one, and change
 * notification is raised either way. The IDataErrorInfo members give a second, separate check
 * whose last result is exposed through Error.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Modbus_Gateway_Tools.Models
{
    public class DgInfo1 : INotifyPropertyChanged, IDataErrorInfo
    {

        private bool _IsStopBitsEnabled;
        /// <summary>
        /// Notification is raised on every set, even when the new value equals the old one.
        /// </summary>
        public bool IsStopBitsEnabled
        {
            get { return _IsStopBitsEnabled; }
            set { 
                _IsStopBitsEnabled = value;
                OnPropertyChanged("IsStopBitsEnabled");
            }
        }


        /// <summary>
        /// Holds a key into the language pack's LangText, not display text.
        /// </summary>
        private string _Name;
        public string Name
        {
            // The key is translated on each read, so the comparisons below and any binding see the
            // text for whatever language pack is loaded at that moment.
            get { return (Application.Current.Resources["LangPack"] as MultiLang.APLangPack).LangText[_Name]; }
            set { _Name = value; OnPropertyChanged("Name"); }
        }

        public List<string> _NamesData { get; set; }

        /// <summary>
        /// Caches the result of the most recent indexer call, so Error reports whichever column was
        /// validated last.
        /// </summary>
        private string _err = null;
        public string Error
        {
            get
            {
                return _err;
            }
        }
        /// <summary>
        /// The binding system calls this with the property name; only "Values" is checked, and any
        /// other name returns an empty string, meaning no error.
        /// </summary>
        public string this[string columnName]
        {
            get
            {
                string err = "";
                switch (columnName)
                {
                    case "Values":
                        // An empty or null value is flagged for every kind of row before any
                        // kind-specific check runs.
                        if (string.IsNullOrEmpty(Values))
                            err = "名称不能为空";
                        else if (this.Name == App.Source.LangText["DG1_Address"])
                        {
                            // Address: more than three characters fails at once; otherwise the
                            // value is parsed and must lie in 1..255, so "256" fails and "12"
                            // passes.
                            if (Values.Length > 3)
                                err = "名称不能为空";
                            else
                            {
                                ushort result = ushort.Parse(Values);
                                if (result < 1 || result > 255)
                                    err = "名称不能为空";
                            }
                        }
                        else if (this.Name == App.Source.LangText["DG1_SN"])
                        {
                            // Serial number: at most 14 characters, all hexadecimal.
                            if (Values.Length > 14)
                                err = "名称不能为空";
                            else
                            {
                                if (!System.Text.RegularExpressions.Regex.IsMatch(Values, "^[0-9A-Fa-f]+$"))
                                    err = "名称不能为空";
                            }
                        }
                        else if (this.Name == App.Source.LangText["DG1_TimeOut"])
                        {
                            // Timeout checks run only when the text is longer than four
                            // characters; four or fewer characters yield no error here.
                            if (!string.IsNullOrEmpty(Values) && Values.Length > 4)
                            {
                                uint result = uint.Parse(Values);
                                if (result < 300 || result > 1000)
                                    err = "名称不能为空";
                                else
                                {
                                    if (System.Text.RegularExpressions.Regex.IsMatch(Values, "^[0-9]\\d*$"))
                                        err = "名称不能为空";
                                }
                            }
                           
                        }
                        break;
                }
                // The empty string stands for no error and is stored so that Error agrees with the
                // value returned.
                _err = err;

                return _err;
            }
        }
        private string _Values;
        public string Values
        {
            get { return _Values; }
            set
            {
                // The row kind is chosen by matching the translated Name against
                // App.Source.LangText entries; rows matching none of them accept any value
                // unchecked.
                if (this.Name == App.Source.LangText["DG1_Address"])
                {
                    // An empty address is accepted without checks.
                    if (!string.IsNullOrEmpty(value))
                    {
                        if (value.Length > 3)
                        {
                            MessageBox.Show(App.Source.LangText["Msg_DG1AddressError"]);
                            // Restoring the old value means the assignment below keeps the
                            // previous text, and the notification lets a bound view re-read it.
                            value = _Values;
                        }
                        else
                        {
                            uint result;
                            // The regex also rejects input that uint.TryParse accepts, such as
                            // "+5" or " 5".
                            if (!uint.TryParse(value, out result) || result < 1 || result > 255 || !System.Text.RegularExpressions.Regex.IsMatch(value, "^[0-9]\\d*$"))
                            {
                                MessageBox.Show(App.Source.LangText["Msg_DG1AddressError"]);
                                value = _Values;
                            }
                        }
                    }
                }
                else if (this.Name == App.Source.LangText["DG1_SN"])
                {
                    // The setter allows at most 12 hex characters: "0A1B" is accepted, while "G1"
                    // is refused.
                    if (value.Length > 12 || !System.Text.RegularExpressions.Regex.IsMatch(value, "^[0-9A-Fa-f]+$"))
                    {
                        MessageBox.Show(App.Source.LangText["Msg_DG1SNError"]);
                        value = _Values;
                    }
                }
                else if (this.Name == App.Source.LangText["DG1_TimeOut"])
                {
                    // Timeout must be non-empty, at most four characters, digits only and within
                    // 300..1000: "500" passes, "1200" fails the range check and "" is refused.
                    if (!string.IsNullOrEmpty(value) && value.Length <= 4)
                    {
                        if (!System.Text.RegularExpressions.Regex.IsMatch(value, "^[0-9]\\d*$"))
                        {
                            MessageBox.Show(App.Source.LangText["Msg_DG1TimeOutError"]);
                            value = _Values;
                        }
                        else
                        {
                            uint result = uint.Parse(value);
                            if (result < 300 || result > 1000)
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
                // Every branch reaches this store, so a refused input leaves _Values as it was.
                _Values = value;


                OnPropertyChanged("Values");
            }
        }

        /// <summary>
        /// Items stored here carry language keys in Name.
        /// </summary>
        private List<CBNameID> _CbData;
        public List<CBNameID> CbData
        {
            get {
                // Each read builds a fresh list with translated names and copied IDs; a null
                // backing list yields an empty list. The setter raises no notification.
                List<CBNameID> _Data = new List<CBNameID>();
                MultiLang.APLangPack _DipLang = Application.Current.Resources["LangPack"] as MultiLang.APLangPack;
                if (this._CbData != null)
                {
                    foreach (CBNameID CbNameId in this._CbData)
                    {
                        _Data.Add(new CBNameID { Name = _DipLang.LangText[CbNameId.Name], ID = CbNameId.ID });
                    }
                }
                return _Data;
            }
            set { _CbData = value; }
        }

        private int _SelectedID;
        public int SelectedID
        {
            get { return _SelectedID; }
            set { _SelectedID = value; OnPropertyChanged("SelectedID"); }
        }

        private int _SelectIndex;
        public int SelectIndex
        {
            get { return _SelectIndex; }
            set { _SelectIndex = value; OnPropertyChanged("SelectIndex"); }
        }

        private string _DataType;
        public string DataType
        {
            get { return _DataType; }
            set
            {
                _DataType = value;
                OnPropertyChanged("DataType");
            }
        }
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // Skips raising the event when nothing is subscribed.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
