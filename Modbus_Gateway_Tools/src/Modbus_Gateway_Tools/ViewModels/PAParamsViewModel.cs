/*
 * Loads header and identification text from a fixed configuration file when constructed, and
 * exposes it together with editable device parameters as bindable properties. The constructor
 * opens _Reader, fills the data-type and function-code choice lists, lets InitDisp read the file
 * line by line into the GSD properties, then closes the reader. Each property reads and writes
 * through one of two model objects: _PAGSDFile holds the file-derived text and _PAParams holds the
 * device parameters, so all state lives in those objects. GetErrorFor supplies per-property
 * validation messages, and OnPropertyChanged announces changes to bindings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using Modbus_Gateway_Tools.Models;
using System.Text;

namespace Modbus_Gateway_Tools.ViewModels
{
    public class PAParamsViewModel : BaseDataErrorInfo, System.ComponentModel.INotifyPropertyChanged
    {
        #region 【Field】
        /// <summary>
        /// Backing model for the file-derived properties from GSDDiscription to Bitmap_Device; it
        /// must exist before InitDisp runs, because InitDisp assigns through those properties.
        /// </summary>
        private PAGSDFile _PAGSDFile;
        /// <summary>
        /// Backing model for the device-parameter properties from ManufacturerID to FunCode,
        /// including both choice lists and the selected IDs.
        /// </summary>
        public PAParams _PAParams;
        /// <summary>
        /// Opened on _FilePath in the constructor and read to its end by InitDisp; the constructor
        /// closes it afterwards, so after a normal construction it is exhausted and closed.
        /// </summary>
        public StreamReader _Reader;

        private ushort _SelectedDataTypeID;
        private ushort _SelectedFunCodeID;

        /// <summary>
        /// Set in the constructor by appending a relative path directly to the application base
        /// directory; the concatenation inserts no separator of its own.
        /// </summary>
        public string _FilePath = "";
        #endregion

        #region 【Log】
        /// <summary>
        /// 异常日志记录
        /// </summary>
        /// <param name="ex"></param>
        private void WriteExceptionLog(System.Exception ex)
        {
            // Catches everything, so a failure while logging cannot escape from the catch blocks
            // that call this method.
            try
            {
                // Builds one text block from the message, Data, stack trace and source, which is
                // then written to the log in a single call.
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
        /// Log writer named after this class; as a field initializer it runs before the constructor
        /// body, so it is ready for any WriteExceptionLog call made there.
        /// </summary>
        private LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("PAParamsViewModel");
        #endregion

        /// <summary>
        /// 构造函数
        /// </summary>
        public PAParamsViewModel()
        {
            try
            {
                _FilePath = AppDomain.CurrentDomain.BaseDirectory + "Conf\\PRINEVIO0000";
                // Both models are created before the file is opened, so if opening fails every
                // property getter still has a non-null object to read from.
                _PAGSDFile = new PAGSDFile();
                _PAParams = new PAParams();
                // Decodes with Encoding.Default, whose code page depends on platform and runtime.
                // If the file cannot be opened, the exception is caught below, and the list setup,
                // InitDisp and Close are all skipped.
                _Reader = new StreamReader(_FilePath, Encoding.Default);
                
                //数据类型
                DataType = new List<NameIDMap>()
                {
                    new NameIDMap() {Name = "Unsigned8_0", ID = 5},
                    new NameIDMap() {Name = "Unsigned8_1", ID = 6}
                };
                //功能码
                FunCode = new List<NameIDMap>()
                {
                    new NameIDMap() {Name = "Read Holding Registers", ID = 3},
                    new NameIDMap() {Name = "Read Input Registers", ID = 4}
                };
                // Must run while the reader is open and still at the start of the file, because
                // InitDisp identifies the header lines by their position.
                InitDisp();
                // Reached only if nothing escaped; InitDisp catches its own parsing errors, so a
                // malformed file still gets here and is closed.
                _Reader.Close();
            }
            catch (System.SystemException ex)
            {
                // Only SystemException-derived failures are logged and swallowed; construction
                // then completes with whatever properties were set before the failure.
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// 初始化设备文本框内容
        /// </summary>
        /// <returns></returns>
        private bool InitDisp()
        {
            //初始化GSD内容
            string lineContent;
            // Zero-based line index. Because the switch post-increments it, the first line (index
            // 0) falls to the default case, and indexes 1 to 4 are the fixed-position header
            // lines.
            int cnt = 0;
            try
            {
                // Reads until ReadLine returns null at end of file; every line passes through the
                // switch exactly once.
                while ((lineContent = _Reader.ReadLine()) != null)
                {
                    string[] strArray;
                    switch (cnt++)
                    {
                        case 1:
                            // Second line: keeps the text after the first ';'. For example, ";
                            // Sample text" splits into "" and " Sample text", which gives "Sample
                            // text".
                            strArray = lineContent.Split(';');
                            GSDDiscription = strArray[1].TrimStart();
                            break;
                        case 2:
                            strArray = lineContent.Split(';');
                            // Date is stored untrimmed, and its setter raises no notification.
                            Date = strArray[1];
                            break;
                        case 3:
                            strArray = lineContent.Split(':');
                            // Takes the text after the first ':', drops leading spaces and keeps
                            // exactly four characters, so "X: ABCDEF" gives "ABCD". A value
                            // shorter than four characters, or a line without ':', throws, and the
                            // catch below then ends parsing.
                            ManufacturerAbbreviation = strArray[1].TrimStart().Substring(0, 4);
                            break;
                        case 4:
                            strArray = lineContent.Split(',');
                            // Fifth line: keeps the text after the first ',' with leading spaces
                            // removed.
                            AuthorInfo = strArray[1].TrimStart();
                            break;
                        default:
                            // The four patterns are unanchored and tested independently, so every
                            // line, including the first and all lines after the header, is checked
                            // against all of them. A later matching line overwrites an earlier
                            // value.
                            if (Regex.IsMatch(lineContent, @"Vendor_Name[\s]*="))
                            {
                                strArray = lineContent.Split('=');
                                // Keeps only the part between the first and second '=', then
                                // removes every double quote and the leading spaces. Trailing
                                // spaces remain here, but they are trimmed for Model_Name.
                                Vendor_Name = strArray[1].Replace("\"", "").TrimStart();
                            }
                            if (Regex.IsMatch(lineContent, @"Model_Name[\s]*="))
                            {
                                strArray = lineContent.Split('=');
                                Model_Name = strArray[1].Replace("\"", "").TrimStart().TrimEnd();
                            }
                            if (Regex.IsMatch(lineContent, @"Ident_Number[\s]*="))
                            {
                                strArray = lineContent.Split('=');
                                // Removes every "0x" and the leading spaces but does not trim the
                                // end; for example " 0x1234" becomes "1234".
                                Ident_Number = strArray[1].Replace("0x", "").TrimStart();
                            }
                            if (Regex.IsMatch(lineContent, @"Bitmap_Device[\s]*="))
                            {
                                strArray = lineContent.Split('=');
                                // Stored exactly as it follows the '=', including any leading
                                // space and quotes.
                                Bitmap_Device = strArray[1];
                            }
                            break;
                    }
                }
            }
            catch (System.SystemException ex)
            {
                // Any SystemException, such as an index out of range when a separator is absent or
                // a too-short Substring, stops the loop. Properties already assigned keep their
                // values, and the rest of the file is not read.
                WriteExceptionLog(ex);
            }
            // Returns true in every case, so the result does not show whether parsing succeeded.
            return true;
        }

        public bool SetGsdFileContent()
        {
            return true;
        }

        public bool ImportGSDFile()
        {
            return true;
        }

        #region 【Property】
        /// <summary>
        /// GSD file property
        /// </summary>
        public string GSDDiscription
        {
            get { return _PAGSDFile.GSDDiscription; }
            set
            {
                _PAGSDFile.GSDDiscription = value;
                // Notifies bindings after writing through to the model, so a view shows values
                // that InitDisp assigns after binding.
                OnPropertyChanged("GSDDiscription");
            }
        }

        /// <summary>
        /// Date, FileName, Caption and Bitmap_Device raise no PropertyChanged, so changes made to
        /// them after a view has bound are not announced.
        /// </summary>
        public string Date
        {
            get { return _PAGSDFile.Date; }
            set
            {
                _PAGSDFile.Date = value;
            }
        }

        public string FileName
        {
            get { return _PAGSDFile.FileName; }
            set
            {
                _PAGSDFile.FileName = value;
            }
        }

        public string Caption
        {
            get { return _PAGSDFile.Caption; }
            set
            {
                _PAGSDFile.Caption = value;
            }
        }

        public string AuthorInfo
        {
            get { return _PAGSDFile.AuthorInfo; }
            set
            {
                _PAGSDFile.AuthorInfo = value;
                OnPropertyChanged("AuthorInfo");
            }
        }

        public string ManufacturerAbbreviation
        {
            get { return _PAGSDFile.ManufacturerAbbreviation; }
            set
            {
                _PAGSDFile.ManufacturerAbbreviation = value;
                OnPropertyChanged("ManufacturerAbbreviation");
            }
        }

        public string Vendor_Name
        {
            get { return _PAGSDFile.Vendor_Name; }
            set
            {
                _PAGSDFile.Vendor_Name = value;
                OnPropertyChanged("Vendor_Name");
            }
        }

        public string Model_Name
        {
            get { return _PAGSDFile.Model_Name; }
            set
            {
                _PAGSDFile.Model_Name = value;
                OnPropertyChanged("Model_Name");
            }
        }

        public string Ident_Number
        {
            get { return _PAGSDFile.Ident_Number; }
            set
            {
                _PAGSDFile.Ident_Number = value;
                OnPropertyChanged("Ident_Number");
            }
        }

        public string Bitmap_Device
        {
            get { return _PAGSDFile.Bitmap_Device; }
            set
            {
                _PAGSDFile.Bitmap_Device = value;
            }
        }

        /// <summary>
        /// Device params
        /// </summary>
        public string ManufacturerID
        {
            // Device parameters are not validated in their setters: empty text is stored and then
            // reported through GetErrorFor.
            get { return _PAParams.ManufacturerID; }
            set
            {
                _PAParams.ManufacturerID = value;
                OnPropertyChanged("ManufacturerID");
            }
        }

        public string DevID
        {
            get { return _PAParams.DevID; }
            set
            {
                _PAParams.DevID = value;
                OnPropertyChanged("DevID");
            }
        }

        public string Profile
        {
            get { return _PAParams.Profile; }
            set
            {
                _PAParams.Profile = value;
                OnPropertyChanged("Profile");
            }
        }

        public string DevType
        {
            get { return _PAParams.DevType; }
            set
            {
                _PAParams.DevType = value;
                OnPropertyChanged("DevType");
            }
        }

        public string DevSN
        {
            get { return _PAParams.DevSN; }
            set
            {
                _PAParams.DevSN = value;
                OnPropertyChanged("DevSN");
            }
        }

        public string DeviceAuthentication
        {
            get { return _PAParams.DeviceAuthentication; }
            set
            {
                _PAParams.DeviceAuthentication = value;
                OnPropertyChanged("DeviceAuthentication");
            }
        }

        public string InstallationTime
        {
            get { return _PAParams.InstallationTime; }
            set
            {
                _PAParams.InstallationTime = value;
                OnPropertyChanged("InstallationTime");
            }
        }

        public bool IsEnableSet
        {
            get { return _PAParams.IsEnableSet; }
            set
            {
                _PAParams.IsEnableSet = value;
                OnPropertyChanged("IsEnableSet");
            }
        }

        public bool IsEnabled
        {
            get { return _PAParams.IsEnabled; }
            set
            {
                _PAParams.IsEnabled = value;
                OnPropertyChanged("IsEnabled");
            }
        }

        public string Addr
        {
            get { return _PAParams.Addr; }
            set
            {
                _PAParams.Addr = value;
                OnPropertyChanged("Addr");
            }
        }

        public int SelectedDataTypeID
        {
            get { return _PAParams.SelectedDataTypeID; }
            set
            {
                _PAParams.SelectedDataTypeID = value;
                OnPropertyChanged("SelectedDataTypeID");
            }
        }

        public List<NameIDMap> DataType
        {
            // The constructor replaces this list with two entries whose IDs are 5 and 6;
            // SelectedDataTypeID is an int holding one such ID.
            get { return _PAParams.DataType; }
            set { _PAParams.DataType = value; OnPropertyChanged("DataType"); }
        }

        public int SelectedFunCodeID
        {
            get { return _PAParams.SelectedFunCodeID; }
            set
            {
                _PAParams.SelectedFunCodeID = value;
                OnPropertyChanged("SelectedFunCodeID");
            }
        }

        public List<NameIDMap> FunCode
        {
            // The constructor's entries use the Modbus function codes 3 and 4 as IDs, for reading
            // holding and input registers.
            get { return _PAParams.FunCode; }
            set { _PAParams.FunCode = value; OnPropertyChanged("FunCode"); }
        }
        #endregion

        #region 【Error】
        /// <summary>
        /// Returns a localized message from App.Source.LangText for the first rule that fails on
        /// the named property, and defers to the base class for every other property or when the
        /// value passes.
        /// </summary>
        public override string GetErrorFor(string columnName)
        {
            switch (columnName)
            {
                case "ManufacturerID":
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
                    // Empty is tested first, so an empty address reports the not-null message
                    // rather than the address message.
                    if (string.IsNullOrEmpty(Addr)) return App.Source.LangText["Msg_PA_NoNull"];
                    uint addrValue;
                    // TryParse fails on non-numeric text, negative numbers and values above
                    // uint.MaxValue, and the second test narrows the range to 0 through 65535. For
                    // example, "70000" parses but is rejected, while "65535" passes.
                    if (!uint.TryParse(Addr, out addrValue) || addrValue > 65535)
                        return App.Source.LangText["Msg_RegAddressError"];
                    break;
            }
            // Properties with no case here, and values that passed, get the base class result.
            return base.GetErrorFor(columnName);
        }
        #endregion

        #region [INotifyChange]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 调用外部的方法
        /// </summary>
        /// <param name="propertyName"></param>
        public void OnPropertyChanged(string propertyName)
        {
            // The event is null when nothing has subscribed, so this test avoids a
            // NullReferenceException when no view is bound.
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion
    }
}
