/*
 * Holds editable device parameters for a view in private fields of its own, validates each text
 * value in its setter and announces accepted changes through PropertyChanged. Text setters ignore
 * an unchanged value. An empty value, or for Addr a value outside 0 to 65535, is rejected: a
 * message box is shown and the old value stays, with no notification. The constructor only fills
 * the function-code and data-type choice lists. IsEnableSet also drives IsSerialPortEnableSet and
 * IsBusEnableSet, and GetErrorFor reports validation messages for the text properties.
 */
using System;
using System.Collections.Generic;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.ViewModels
{
    public class PA_ExclusiveParamsViewModel : BaseDataErrorInfo, System.ComponentModel.INotifyPropertyChanged
    {
        #region 【Log】
        /// <summary>
        /// 异常日志记录
        /// </summary>
        /// <param name="ex"></param>
        private void WriteExceptionLog(System.Exception ex)
        {
            // Swallows any logging failure, so it never escapes from the constructor's catch
            // block.
            try
            {
                string errorText = "UnhandledException:\n";
                errorText += "Message: \n" + ex.Message + "\n\n";
                errorText += "Data: \n" + ex.Data + "\n\n";
                errorText += "Call Stack: \n" + ex.StackTrace + "\n\n";
                errorText += "Source: \n" + ex.Source;

                //写日志
                m_LogToFile.Writelog($"{errorText}");
            }
            catch (System.Exception)
            {
                // ignored
            }
        }
        /// <summary>
        /// Log writer named after this class; as a field initializer it is ready before the
        /// constructor body runs.
        /// </summary>
        private LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("PA_ExclusiveParamsViewModel");
        #endregion

        public PA_ExclusiveParamsViewModel()
        {
            // Only list assignment happens here; the setters raise PropertyChanged, which has no
            // subscribers yet during construction.
            try
            {
                //功能码
                FunCode = new List<NameIDMap>()
                {
                    new NameIDMap() {Name = "Read Holding Registers", ID = 3},
                    new NameIDMap() {Name = "Read Input Registers", ID = 4}
                };
                //数据类型
                DataType = new List<NameIDMap>()
                {
                    new NameIDMap() {Name = "Unsigned8_0", ID = 5},
                    new NameIDMap() {Name = "Unsigned8_1", ID = 6}
                };
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        private string _ManufacturerID;
        public string ManufacturerID
        {
            get { return _ManufacturerID; }
            set
            {
                // Returning on an equal value means repeated writes neither re-validate nor
                // re-notify. It also means that writing null while the field is still null does
                // nothing and shows no message.
                if (_ManufacturerID == value)
                    return;

                // A rejected empty value leaves the previous value in place. The field can
                // therefore be null only before the first accepted write, which is the only case
                // GetErrorFor reports for it.
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_PA_NoNull"]);
                    return;
                }
                _ManufacturerID = value;
                OnPropertyChanged("ManufacturerID");
            }
        }

        private string _DevID;
        public string DevID
        {
            get { return _DevID; }
            set
            {
                if (_DevID == value)
                    return;

                // The same two rules as ManufacturerID apply to this and each following text
                // setter.
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_PA_NoNull"]);
                    return;
                }
                _DevID = value;
                OnPropertyChanged("DevID");
            }
        }

        private string _Profile;
        public string Profile
        {
            get { return _Profile; }
            set
            {
                if (_Profile == value)
                    return;

                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_PA_NoNull"]);
                    return;
                }
                _Profile = value;
                OnPropertyChanged("Profile");
            }
        }

        private string _DevType;
        public string DevType
        {
            get { return _DevType; }
            set
            {
                if (_DevType == value)
                    return;

                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_PA_NoNull"]);
                    return;
                }
                _DevType = value;
                OnPropertyChanged("DevType");
            }
        }

        private string _DevSN;
        public string DevSN
        {
            get { return _DevSN; }
            set
            {
                if (_DevSN == value)
                    return;

                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_PA_NoNull"]);
                    return;
                }
                _DevSN = value;
                OnPropertyChanged("DevSN");
            }
        }

        private string _DeviceAuthentication;
        public string DeviceAuthentication
        {
            get { return _DeviceAuthentication; }
            set
            {
                if (_DeviceAuthentication == value)
                    return;

                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_PA_NoNull"]);
                    return;
                }
                _DeviceAuthentication = value;
                OnPropertyChanged("DeviceAuthentication");
            }
        }

        private string _InstallationTime;
        public string InstallationTime
        {
            get { return _InstallationTime; }
            set
            {
                if (_InstallationTime == value)
                    return;

                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_PA_NoNull"]);
                    return;
                }
                _InstallationTime = value;
                OnPropertyChanged("InstallationTime");
            }
        }

        /// <summary>
        /// Has no equality guard, so every write raises PropertyChanged; IsEnableSet also
        /// overwrites it.
        /// </summary>
        private bool _IsBusEnableSet;
        public bool IsBusEnableSet
        {
            get { return _IsBusEnableSet; }
            set
            {
                _IsBusEnableSet = value;
                OnPropertyChanged("IsBusEnableSet");
            }
        }

        private bool _IsEnableSet;
        public bool IsEnableSet
        {
            get
            {
                return _IsEnableSet;
            }
            set
            {
                _IsEnableSet = value;
                // Both other flags are set to the inverse. For example, true gives serial-port
                // false and bus false, with notifications raised in the order
                // IsSerialPortEnableSet, IsBusEnableSet, IsEnableSet. Setting either of those two
                // directly leaves IsEnableSet unchanged.
                IsSerialPortEnableSet = !value;
                IsBusEnableSet = !value;
                OnPropertyChanged("IsEnableSet");
            }
        }

        private bool _IsSerialPortEnableSet;
        public bool IsSerialPortEnableSet
        {
            get { return _IsSerialPortEnableSet; }
            set
            {
                _IsSerialPortEnableSet = value;
                OnPropertyChanged("IsSerialPortEnableSet");
            }
        }

        private bool _IsEnabled;
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                _IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        private List<NameIDMap> _FunCode;
        public List<NameIDMap> FunCode
        {
            // The constructor sets this to two entries whose IDs are the Modbus function codes 3
            // and 4.
            get { return _FunCode; }
            set
            {
                _FunCode = value;
                OnPropertyChanged("FunCode");
            }
        }

        private int _SelectedFunCodeID;
        public int SelectedFunCodeID
        {
            // Starts at 0, which matches no FunCode entry until a value is written.
            get { return _SelectedFunCodeID; }
            set
            {
                _SelectedFunCodeID = value;
                OnPropertyChanged("SelectedFunCodeID");
            }
        }

        private List<NameIDMap> _DataType;
        public List<NameIDMap> DataType
        {
            get { return _DataType; }
            set { _DataType = value; OnPropertyChanged("DataType"); }
        }

        private int _SelectedDataTypeID;
        public int SelectedDataTypeID
        {
            // Starts at 0, while the constructor's DataType entries carry IDs 5 and 6.
            get { return _SelectedDataTypeID; }
            set
            {
                _SelectedDataTypeID = value;
                OnPropertyChanged("SelectedDataTypeID");
            }
        }

        private string _Addr;
        public string Addr
        {
            get { return _Addr; }
            set
            {
                if (_Addr == value)
                    return;

                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_PA_NoNull"]);
                    return;
                }

                uint addrValue;
                // For example, "65535" is stored, while "65536" and "abc" show the address message
                // and leave the previous value.
                if (!uint.TryParse(value, out addrValue) || addrValue > 65535)
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_RegAddressError"]);
                    return;
                }

                // Only text that passed both checks is stored, so a non-null _Addr always parses
                // as a uint no greater than 65535.
                _Addr = value;
                OnPropertyChanged("Addr");
            }
        }

        /// <summary>
        /// 错误检查
        /// </summary>
        /// <param name="columnName"></param>
        /// <returns></returns>
        public override string GetErrorFor(string columnName)
        {
            // Returns the first failing rule's localized message for the named property; for any
            // other property, or when the value passes, it returns the base class result.
            switch (columnName)
            {
                case "ManufacturerID":
                    // Setters never store empty text, so these checks report an error only while
                    // the field still holds its initial null.
                    if (string.IsNullOrEmpty(ManufacturerID)) return App.Source.LangText["Msg_PA_NoNull"];
                    break;
                case "DevID":
                    if (string.IsNullOrEmpty(DevID)) return App.Source.LangText["Msg_PA_NoNull"];
                    break;
                case "Profile":
                    if (string.IsNullOrEmpty(Profile)) return App.Source.LangText["Msg_PA_NoNull"];
                    break;
                case "DevType":
                    if (string.IsNullOrEmpty(DevType)) return App.Source.LangText["Msg_PA_NoNull"];
                    break;
                case "DevSN":
                    if (string.IsNullOrEmpty(DevSN)) return App.Source.LangText["Msg_PA_NoNull"];
                    break;
                case "DeviceAuthentication":
                    if (string.IsNullOrEmpty(DeviceAuthentication)) return App.Source.LangText["Msg_PA_NoNull"];
                    break;
                case "InstallationTime":
                    if (string.IsNullOrEmpty(InstallationTime)) return App.Source.LangText["Msg_PA_NoNull"];
                    break;
                case "Addr":
                    if (string.IsNullOrEmpty(Addr)) return App.Source.LangText["Msg_PA_NoNull"];
                    // Convert.ToUInt32 throws on non-numeric text, but the setter stores only
                    // values that already parsed within 0 to 65535. After the null check, this
                    // conversion therefore succeeds and the range test passes for any stored
                    // value.
                    if (Convert.ToUInt32(Addr) > 65535 || Convert.ToUInt32(Addr) < 0)
                        return App.Source.LangText["Msg_RegAddressError"];
                    break;
            }
            // Properties with no case here, and values that passed, fall through to the base
            // class.
            return base.GetErrorFor(columnName);
        }

        #region [INotifyChange]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 调用外部的方法
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // The event is null when nothing has subscribed, so this test avoids a
            // NullReferenceException, for example during construction.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
