/*
 * Holds editable rows for cyclic Modbus mappings. DP_LoopModbus raises PropertyChanged itself
 * through OnPropertyChanged, and DP_LoopModbusModel stores similar data as plain values. In
 * DP_LoopModbus, choosing a function code through SelectFunCodeID writes ByteCount and
 * ByteCountIsEnabled, so ByteCount's checks run during that choice. Address and ByteCount store
 * text only after it parses, and the indexer parses Address again whenever a binding asks for its
 * error.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;

namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Row for one cyclic Modbus mapping. Setters check input and report it with message boxes.
    /// IDataErrorInfo checks only Address.
    /// </summary>
    public class DP_LoopModbus : INotifyPropertyChanged, IDataErrorInfo
    {
        /// <summary>
        /// Index is stored as given and notifies on every set, even an unchanged one.
        /// </summary>
        public string Index
        {
            get { return _Index; }
            set
            {
                _Index = value;
                OnPropertyChanged("Index");
            }
        }
        /// <summary>
        /// 功能码而ID
        /// </summary>

        public int SelectFunCodeID
        {
            get { return _SelectFunCodeID; }
            set
            {
                // A repeated code returns here, so selecting the same code again does not reset
                // ByteCount or the lock.
                if (_SelectFunCodeID==value) { return; }
                _SelectFunCodeID = value;
                // Function codes 5 and 6 fix the byte count at 1 and lock the field. Any other
                // code unlocks it but keeps its current count.
                if (value == 5 || value == 6)
                {                    
                    // Goes through the ByteCount setter, so its range check and notification
                    // apply. If ByteCount is already "1", nothing is raised.
                    ByteCount = "1";
                    ByteCountIsEnabled = false;
                }
                else
                {
                    // Switching from 5 or 6 to another code leaves ByteCount at "1" until it is
                    // edited.
                    ByteCountIsEnabled = true;
                }
                OnPropertyChanged("SelectFunCodeID");
            }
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
        /// <summary>
        /// Error is null until the indexer has been read, and after that it holds the indexer's
        /// latest result.
        /// </summary>
        public string Error
        {
            get { return _err; }
        }

        public string this[string columnName]
        {
            get
            {
                String result = "";
                // Only the Address column is checked. The result also goes to _err, so Error
                // reports the last column queried.
                if (columnName == "Address")
                {
                    // An empty Address yields the fixed error text without a dialog.
                    if (string.IsNullOrEmpty(Address))
                    {
                        result = "名称不能为空";
                    }
                    else
                    {
                        try
                        {
                            // UInt16.Parse throws for non-numeric text or values above 65535. In
                            // that state the catch shows a dialog each time the column is queried.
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
                    // Unchanged or empty input is ignored. Non-numeric or negative text shows the
                    // range message and leaves the old address.
                    if (_Address == value || string.IsNullOrEmpty(value)) { return; }
                    // UInt32.Parse also throws for text beyond 4294967295, which lands in the
                    // catch below with the same message.
                    UInt32 tmp = UInt32.Parse(value);
                    // The accepted range here is 0..65535.
                    if (tmp> 65535 || tmp< 0)
                    {
                        MessageBox.Show(App.Source.LangText["Msg_DP_AddrOverRange"]);
                        return;
                    }
                    _Address = value;
                    OnPropertyChanged("Address");
                }
                catch (SystemException ex)
                {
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
                // UpdateSwitch raises no change notification.
                if (value == _UpdateSwitch) { return; }
                _UpdateSwitch = value;
            }
        }
        /// <summary>
        /// Notifies on every set, even when the value is unchanged.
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
        public String ByteCount
        {
            get
            {
                return _ByteCount;
            }
            set
            {
                // Unchanged or empty input returns before parsing, so an empty cell keeps the old
                // count.
                if (value == _ByteCount || string.IsNullOrEmpty(value))
                {
                    return;
                }
                // UInt16.Parse throws on non-numeric text or values above 65535, and nothing here
                // catches it.
                UInt16 tmp = UInt16.Parse(value);

                // Accepts counts 0..99.
                if (tmp > 99)
                {
                    MessageBox.Show(App.Source.LangText["Msg_DP_CountOverRange"]);
                    return ;
                }

                // The text is kept as typed, so "007" passes as 7 and is stored as "007".
                _ByteCount = value;
                OnPropertyChanged("ByteCount");
            }
        }
        #region 集合
        private string _Index;
        private int _SelectFunCodeID;
        private List<CBNameID> _FunCodeList;
        private string _err;
        private string _Address;
        private bool _UpdateSwitch;
        private bool _ByteCountIsEnabled;
        private string _ByteCount;
        #endregion
        /// <summary>
        /// Raised by OnPropertyChanged, whose null check means nothing is sent when there are no
        /// subscribers.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if(PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    /// <summary>
    /// Plain data holder with no validation or notification. RegAddr and RegCount are stored as
    /// given.
    /// </summary>
    public class DP_LoopModbusModel
    {
        /// <summary>
        /// Index is an int here, while DP_LoopModbus keeps it as text.
        /// </summary>
        public int Index
        {
            get { return _Index; }
            set { _Index = value; }
        }
        public List<CBNameID> FuncCodeList
        {
            get { return _FuncCodeList; }
            set { _FuncCodeList = value; }
        }
        public int SelectedFuncCodeID
        {
            get { return _SelectedFuncCodeID; }
            set { _SelectedFuncCodeID = value; }
        }
        public string RegAddr
        {
            get { return _RegAddr; }
            set { _RegAddr = value; }
        }
        public string RegCount
        {
            get { return _RegCount; }
            set { _RegCount = value; }
        }
        /// <summary>
        /// UpdateMode is a Byte, where DP_LoopModbus keeps a bool UpdateSwitch.
        /// </summary>
        public Byte UpdateMode
        {
            get { return _UpdateMode; }
            set { _UpdateMode = value; }
        }
        public string ByteDisp
        {
            get { return _ByteDisp; }
            set { _ByteDisp = value; }
        }
        #region Fields 
        private int _Index;
        private List<CBNameID> _FuncCodeList;
        private int _SelectedFuncCodeID;
        private string _RegAddr;
        private string _RegCount;
        private Byte _UpdateMode;
        private string _ByteDisp;
        #endregion

    }
}
