/*
 * Models one parametric Modbus write entry for a bound grid row: a write function code picked from
 * a list, a start address, a count of coils or registers, and a comma-separated hex byte string
 * sized from that count. The function code, address and count setters check one another so that
 * address plus count stays within 65536 and the count fits the chosen code's limit. Changing the
 * function code arms IsUpdateData and reruns the ByteCount setter, which recomputes CalBytes and
 * rebuilds GSDValue as zero bytes. Rejected input is reported with a message box and the setter
 * returns without storing it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;

namespace Modbus_Gateway_Tools.Models
{
    public class DP_ParametricModbusModel : INotifyPropertyChanged, IDataErrorInfo
    {
        public DP_ParametricModbusModel() 
        {
            // Starts with the write function codes from CBDataResource; at construction no handler
            // is attached yet, so the notification from the property setter reaches no one.
            _FunCodeList = FunCodeList = CBDataResource.GetWriteFunCode();
        }
        public string Index
        {
            get { return _Index; }
            set
            {
                _Index = value;
                OnPropertyChanged("Index");
            }
        }

        public bool IsUpdateFuncCodeValue
        {
            get { return _IsUpdateFuncCodeValue; }
            set { _IsUpdateFuncCodeValue = value; }
        }
        public int OldSelectedID
        {
            get { return _OldSelectedID; }
            set { _OldSelectedID = value; }
        }
        /// <summary>
        /// 功能码而ID
        /// </summary>

        public int SelectFunCodeID
        {
            get { return _SelectFunCodeID; }
            set
            {
                // The previous code is recorded before the equality test, so setting the same code
                // again makes OldSelectedID equal the current code.
                _OldSelectedID = _SelectFunCodeID;
                if (_SelectFunCodeID == value) { return; }
                // Switching to code 16 with a stored count above 100 is refused; the notification
                // lets the bound control read back the unchanged code.
                if (value == 16 && !string.IsNullOrEmpty(_ByteCount) && UInt16.Parse(_ByteCount) > 100)
                {
                    MessageBox.Show(App.Source.LangText["Msg_DP_ParamicRegCountOverRange"]);
                    OnPropertyChanged("SelectFunCodeID");
                    return;
                }
                _SelectFunCodeID = value;
                // Codes 5 and 6 are the Modbus single coil and single register writes, so the
                // count is fixed to 1 and editing it is switched off.
                if (value == 5 || value == 6)
                {
                    _ByteCount = "1";
                    ByteCountIsEnabled = false;
                }
                else
                {
                    ByteCountIsEnabled = true;
                }
                // ByteCount ignores sets unless IsUpdateData is true, so the flag is raised here
                // to make the reassignment below recompute CalBytes and GSDValue for the new code.
                IsUpdateData = true;
                ByteCount = _ByteCount;
                OnPropertyChanged("SelectFunCodeID");
            }
        }
        public bool IsUpdateFuncCodeCalBytes
        {
            get { return _IsUpdateFuncCodeCalBytes; }
            set { _IsUpdateFuncCodeCalBytes = value; }
        }
        public List<CBNameID> FunCodeList
        {
            get { return _FunCodeList; }
            set
            {
                _FunCodeList = value;
                OnPropertyChanged("FunCodeList");
            }
        }
        public string Error
        {
            get { return _err; }
        }

        public string this[string columnName]
        {
            get
            {
                // Only the Address column is validated; the message is kept in _err, so Error
                // reports whichever column was queried last.
                String result = "";
                if (columnName == "Address")
                {
                    if (string.IsNullOrEmpty(Address))
                    {
                        result = "名称不能为空";
                    }
                    else
                    {
                        try
                        {
                            // The parse only detects non-numbers and values outside 0 to 65535;
                            // its result is discarded.
                            UInt16 tmp = UInt16.Parse(Address);
                        }
                        catch (SystemException)
                        {
                            MessageBox.Show("请输入0~65535");
                            result = "名称不能为空";
                        }
                    }
                }
                _err = result;
                return _err;
            }
        }
        public string Address
        {
            get { return _Address; }
            set
            {
                try
                {
                    if (_Address == value || string.IsNullOrEmpty(value)) { return; }
                    UInt32 tmp = UInt32.Parse(value);
                    // Address plus the current count may reach 65536 at most: address 65530 with
                    // count 6 is kept, with count 10 it gives 65540 and is refused.
                    if (tmp > 65535 || tmp < 0) 
                    {
                        MessageBox.Show(App.Source.LangText["Msg_DP_AddrOverRange"]);
                        return;
                    }
                    if(uint.Parse(ByteCount == null?"0":ByteCount) + tmp> 65536)
                    {
                        MessageBox.Show(App.Source.LangText["Msg_DPAddrOutOfRange"]);
                        return;
                    }
                    _Address = value;
                    OnPropertyChanged("Address");
                }
                catch (SystemException ex)
                {
                    // Non-numeric or too-large text makes Parse throw FormatException or
                    // OverflowException, both caught here and reported as out of range.
                    MessageBox.Show(App.Source.LangText["Msg_DP_AddrOverRange"]);
                }
            }
        }
        //是否更新
        public bool UpdateSwitch
        {
            get { return _UpdateSwitch; }
            set
            {
                if (value == _UpdateSwitch) { return; }
                // Unlike most setters this raises no change notification, so bound views are not
                // told of the new value.
                _UpdateSwitch = value;
            }
        }
        /// <summary>
        /// 是否允许编辑字节数
        /// </summary>
        public bool ByteCountIsEnabled
        {
            get
            {
                return _ByteCountIsEnabled;
            }
            set
            {
                _ByteCountIsEnabled = value;
                OnPropertyChanged("ByteCountIsEnabled");
            }
        }
        public bool IsUpdateData
        {
            get { return _IsUpdateData; }
            set{ _IsUpdateData = value; }
        }
        /// <summary>
        /// 字节数/线圈数/寄存器数改变，需要更改GSD值列表
        /// </summary>

        public String ByteCount
        {
            get
            {
                return _ByteCount;
            }
            set
            {
                // The flag is one-shot: it is cleared before any check, so one armed call is
                // processed and later sets are ignored until SelectFunCodeID arms it again, even
                // when the armed call is refused.
                if(!IsUpdateData)
                {
                    return;
                }
                IsUpdateData = false;
                if (string.IsNullOrEmpty(value))
                {
                    return;
                }
                UInt16 tmp = UInt16.Parse(value);
                // The same 65536 limit as in Address is applied from the count side.
                if (uint.Parse(Address == null?"0":Address) + tmp> 65536)
                {
                    MessageBox.Show(App.Source.LangText["Msg_DPAddrOutOfRange"]);
                    return;
                }
                // Coil codes pack eight coils per byte, rounding up: 10 coils give CalBytes 2, 16
                // give 2, 17 give 3.
                if (_SelectFunCodeID == 5 || _SelectFunCodeID == 15)//线圈类
                {
                    if (tmp > 1600)
                    {
                        MessageBox.Show(App.Source.LangText["Msg_DP_ParamicCoilsCountOverRange"]);
                        return;
                    }
                    CalBytes = (UInt16)(tmp % 8 == 0 ? tmp / 8 : tmp / 8 + 1);
                }
                else if (_SelectFunCodeID == 6 || _SelectFunCodeID == 16)
                {
                    if (tmp > 100)
                    {
                        MessageBox.Show(App.Source.LangText["Msg_DP_ParamicRegCountOverRange"]);
                        return;
                    }
                    // Register codes use two bytes per register: 3 registers give CalBytes 6.
                    CalBytes = (UInt16)(2 * tmp);
                }

                // For any other code CalBytes keeps its previous value while the new count is
                // still stored.
                _ByteCount = value;

                StringBuilder sb = new StringBuilder();
                // Builds CalBytes zero bytes, e.g. CalBytes 3 gives "00,00,00", which the GSDValue
                // setter accepts because its entry count matches.
                for (int i = 0; i < CalBytes; i++)
                {
                    sb.Append("00");
                    if (i < CalBytes - 1)
                    {
                        sb.Append(",");
                    }
                }
                GSDValue = sb.ToString();
                sb.Clear();
                sb = null;
                OnPropertyChanged("ByteCount");
            }
        }
        public string GSDValue
        {
            get
            {
                return _GSDValue;
            }
            set
            {
                string[] values = value.Split(',');
                // The entry count must equal CalBytes and each entry must have one or two
                // characters, otherwise the set is ignored; with CalBytes 0 the generated empty
                // string splits into one entry and is ignored, keeping the old value.
                if (values.Count() != CalBytes) { return; }
                if (values.Where(c => c.Length > 2 || string.IsNullOrEmpty(c)).Count() > 0)
                {
                    return;
                }
                StringBuilder sb = new StringBuilder();
                //转换成大写
                for (int i = 0; i < values.Count(); i++)
                {
                    // Each entry is read as hex and rewritten as two uppercase digits, so "a,0f"
                    // becomes "0A,0F".
                    Byte tmp = Byte.Parse(values[i], System.Globalization.NumberStyles.HexNumber);
                    sb.Append(String.Format("{0:X2}", tmp));
                    if (i < values.Count() - 1)
                    {
                        sb.Append(",");
                    }
                }
                _GSDValue = sb.ToString();
                sb.Clear();
                sb = null;
                OnPropertyChanged("GSDValue");
            }
        }

        #region 公用字段
        private string _Index;
        private bool _IsUpdateFuncCodeValue;
        private int _OldSelectedID;
        private int _SelectFunCodeID;
        private bool _IsUpdateFuncCodeCalBytes;
        private List<CBNameID> _FunCodeList;
        private string _err;
        private string _Address;
        private bool _UpdateSwitch;
        private bool _ByteCountIsEnabled;
        private bool _IsUpdateData;
        private string _ByteCount;
        private string _GSDValue;
        #endregion

        #region 下面是独有的属性
        private UInt16 _CalBytes;
        /// <summary>
        /// Derived from the count and function code by the ByteCount setter and used to size
        /// GSDValue; it raises no notification.
        /// </summary>
        public UInt16 CalBytes
        {
            get
            {
                return _CalBytes;
            }
            set
            {
                _CalBytes = value;
            }
        }
        #endregion

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            // PropertyChanged is null while no handler is attached, hence the check before
            // raising.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
