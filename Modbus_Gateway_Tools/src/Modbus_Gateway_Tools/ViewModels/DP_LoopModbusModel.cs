/*
 * Three view models hold the settings for a loop read-register, write-coils and write-register
 * entry. Each one stores its values in its own DP_LoopModbusModel. Address and count arrive as
 * strings from the view. Their setters check them, show a localized message box on bad input and
 * keep the old value. A count is only stored if IsUpdateRegCount was set to true first. The setter
 * then clears the flag, so each time it is set, one count can get through. A stored count runs
 * UpdateBytesDisp, which gets the byte display text, byte count, IO config length and config array
 * from DP_CalParametersHelper.
 */
using System;
using System.Collections.Generic;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.ViewModels
{
    /// <summary>
    /// Read-register entry: the function-code list offers 0x03 and 0x04, and the count range is 1
    /// to 122.
    /// </summary>
    public class DP_LoopReadRegVM : APNpcBase
    {
        /// <summary>
        /// Index, function code, address, count, update mode and byte display all live in this
        /// model. The view model only keeps the list, its selection, the gate flag and the helper
        /// outputs.
        /// </summary>
        private DP_LoopModbusModel _ReadRegModel;

        private List<CBNameID> _ReadRegFuncCodeCbDatas;

        /// <summary>
        /// Kept only in this view model; ReadRegSelectedFuncCodeID is a separate value stored in
        /// the model.
        /// </summary>
        private int _ReadRegFuncCodeSelectedID;

        /// <summary>
        /// One-shot gate for ReadRegRegCount. When true, the next count that passes every check is
        /// stored, and the setter sets this back to false.
        /// </summary>
        private bool _IsUpdateRegCount = false;
        /// <summary>
        /// Passed as the first argument to the helper when a count is committed. It stays 0 unless
        /// outside code sets it.
        /// </summary>
        private ushort _ReadRegPreCfgTotalCount;
        /// <summary>
        /// This and the two fields below hold the outputs of the last UpdateBytesDisp call. They
        /// stay null or 0 until a count has been committed.
        /// </summary>
        private byte[] _ReadRegCoilsIOCfgData;
        private ushort _ReadRegIOCfgTotalLen;
        private ushort _ReadRegBytesCount;

        public DP_LoopReadRegVM()
        {
            _ReadRegModel = new DP_LoopModbusModel();
            _ReadRegFuncCodeCbDatas = GetFuncCodeCbDatas();
        }

        /// <summary>
        /// Builds a new list on each call. Each ID is the Modbus function code number shown at the
        /// start of its name.
        /// </summary>
        private List<CBNameID> GetFuncCodeCbDatas()
        {
            return new List<CBNameID>()
            {
                new CBNameID{Name = "03 Read Holding Registers",ID=0x03},
                new CBNameID{Name = "04 Read Input Registers",ID=0x04},
            };
        }
        public List<CBNameID> ReadRegFuncCodeCbDatas
        {
            get { return _ReadRegFuncCodeCbDatas; }
            set
            {
                _ReadRegFuncCodeCbDatas = value;
                Npc("ReadRegFuncCodeCbDatas");
            }
        }

        public int ReadRegFuncCodeSelectedID
        {
            get { return _ReadRegFuncCodeSelectedID; }
            set
            {
                _ReadRegFuncCodeSelectedID = value;
                Npc("ReadRegFuncCodeSelectedID");
            }
        }
        public int ReadRegIndex
        {
            get { return _ReadRegModel.Index; }
            set { _ReadRegModel.Index = value; Npc("ReadRegIndex"); }
        }


        public int ReadRegSelectedFuncCodeID
        {
            get { return _ReadRegModel.SelectedFuncCodeID; }
            set { _ReadRegModel.SelectedFuncCodeID = value; Npc("ReadRegSelectedFuncCodeID"); }
        }

        /// <summary>
        /// Accepts only decimal text from 0 to 65535 whose sum with the current count stays at or
        /// below 65536. Any rejection returns before the model is touched or Npc is called.
        /// </summary>
        public String ReadRegRegAddr
        {
            get { return _ReadRegModel.RegAddr; }
            set
            {
                // Writing the same text again does nothing, so no message box and no Npc call
                // repeat.
                if (_ReadRegModel.RegAddr == value)
                    return;
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_RegAddressError"]);
                    return;
                }
                uint intValue;
                if (!uint.TryParse(value, out intValue) || intValue > 0xFFFF)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_RegAddressError"]);
                    return;
                }
                // A null count counts as 0. Example: address 65500 with count "40" sums to 65540
                // and is rejected, while 65496 sums to exactly 65536 and passes, so the last
                // register reached is 65535.
                if ((uint.Parse(ReadRegRegCount == null ? "0" : ReadRegRegCount) + intValue) > 65536)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DPAddrOutOfRange"]);
                    return;
                }
                _ReadRegModel.RegAddr = value; Npc("ReadRegRegAddr");
            }
        }

        /// <summary>
        /// Accepts counts from 1 to 122 whose sum with the current address stays at or below 65536.
        /// The last check is the IsUpdateRegCount gate.
        /// </summary>
        public String ReadRegRegCount
        {
            get { return _ReadRegModel.RegCount; }
            set
            {
                if (_ReadRegModel.RegCount == value)
                    return;
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DP_RegCountOverRange"]);
                    return;
                }
                uint intValue = uint.Parse(value);
                // The value is unsigned, so "<= 0" can only match 0.
                if (intValue <= 0x0000 || intValue > 122)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DP_RegCountOverRange"]);
                    return;
                }
                // This mirrors the address setter's check, so either field can be entered first.
                // Example: count 122 at address 65414 sums to 65536 and passes.
                if ((uint.Parse(ReadRegRegAddr == null ? "0" : ReadRegRegAddr) + intValue) > 65536)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DPAddrOutOfRange"]);
                    return;
                }
                // If the gate is closed, a valid count is dropped without notice: the model keeps
                // its old count and no recalculation happens. The gate is only used up when every
                // check before it has passed.
                if(!IsUpdateRegCount)
                    return;
                else
                    IsUpdateRegCount = false;
                // The count is stored before UpdateBytesDisp runs, then the count property is
                // announced with Npc.
                _ReadRegModel.RegCount = value; UpdateBytesDisp(value); Npc("ReadRegRegCount");
            }
        }
        /// <summary>
        /// Plain flag with no Npc call. Outside code sets it to true right before a count is
        /// written.
        /// </summary>
        public bool IsUpdateRegCount
        {
            get { return _IsUpdateRegCount; }
            set { _IsUpdateRegCount = value; }
        }

        public byte ReadRegUpdateMode
        {
            get { return _ReadRegModel.UpdateMode; }
            set { _ReadRegModel.UpdateMode = value; Npc("ReadRegUpdateMode"); }
        }

        public String ReadRegByteDisp
        {
            get { return _ReadRegModel.ByteDisp; }
            set { _ReadRegModel.ByteDisp = value; Npc("ReadRegByteDisp"); }
        }




        /// <summary>
        /// Read only when a count is committed. Changing it later does not redo the byte
        /// calculation until another count goes through.
        /// </summary>
        public ushort ReadRegPreCfgTotalCount
        {
            get { return _ReadRegPreCfgTotalCount; }
            set { _ReadRegPreCfgTotalCount = value; }
        }

        public byte[] ReadRegCoilsIOCfgData
        {
            get { return _ReadRegCoilsIOCfgData; }
            set { _ReadRegCoilsIOCfgData = value; }
        }

        public ushort ReadRegIOCfglLen
        {
            get { return _ReadRegIOCfgTotalLen; }
            set { _ReadRegIOCfgTotalLen = value; }
        }


        /// <summary>
        /// Parses regCount as a ushort and hands the helper four things: a 16-byte zeroed buffer
        /// and two zero counters, all by ref, so it can fill or replace them. The returned text
        /// goes to ReadRegByteDisp, the only output that calls Npc. The other three are stored
        /// without notification.
        /// </summary>
        public void UpdateBytesDisp(string regCount)
        {
            ushort ioCfglen = 0x0000;
            ushort bc = 0x0000;

            byte[] ioCfgArr = new byte[16];

            ReadRegByteDisp = Utils.DP_CalParametersHelper.CalReadRegParameters(ReadRegPreCfgTotalCount, ushort.Parse(regCount), ref bc, ref ioCfglen, ref ioCfgArr);
            ReadRegIOCfglLen = ioCfglen;
            ReadRegCoilsIOCfgData = ioCfgArr;
            ReadRegBytesCount = bc;
        }

        public ushort ReadRegBytesCount
        {
            get { return _ReadRegBytesCount; }
            set { _ReadRegBytesCount = value; }
        }
    }

    /// <summary>
    /// Write-coils entry: the function-code list offers 0x05 and 0x0F, and the coil count range is
    /// 1 to 1952.
    /// </summary>
    public class DP_LoopWriteCoilsVM : APNpcBase
    {
        private DP_LoopModbusModel _WCModel;

        private List<CBNameID> _WCFuncCodeCbDatas;

        private int _WCFuncCodeSelectedID;
        /// <summary>
        /// Bound enable state for the count input, set by WCFuncCodeSelectedID.
        /// </summary>
        private bool _RegCountIsEnabled;
        /// <summary>
        /// One-shot gate for WCCount. Choosing function code 0x05 also opens it.
        /// </summary>
        private bool _IsUpdateRegCount = false;
        private ushort _WCPreCfgTotalCount;
        private byte[] _WCCoilsIOCfgData;
        private ushort _IOCfgTotalLen;
        private ushort _RWCBytesCount;

        public DP_LoopWriteCoilsVM()
        {
            _WCModel = new DP_LoopModbusModel();
            _WCFuncCodeCbDatas = GetFuncCodeCbDatas();
        }
        
        

        

        private List<CBNameID> GetFuncCodeCbDatas()
        {
            return new List<CBNameID>()
            {
                new CBNameID{Name = "05 Write Single Coil",ID=0x05},
                new CBNameID{Name = "15 Write Multiple Coils",ID=0x0F},
            };
        }
        public List<CBNameID> WCFuncCodeCbDatas
        {
            get { return _WCFuncCodeCbDatas; }
            set
            {
                _WCFuncCodeCbDatas = value;
                Npc("WCFuncCodeCbDatas");
            }
        }
        /// <summary>
        /// Choosing 0x05 opens the count gate and disables the count input. Any other code enables
        /// the input but leaves the gate as it is.
        /// </summary>
        public int WCFuncCodeSelectedID
        {
            get { return _WCFuncCodeSelectedID; }
            set
            {
                _WCFuncCodeSelectedID = value;
                if (_WCFuncCodeSelectedID == 0x05)
                {
                    IsUpdateRegCount = true;
                    RegCountIsEnabled = false;
                }
                else
                    RegCountIsEnabled = true;
                Npc("WCFuncCodeSelectedID");
            }
        }
        public bool RegCountIsEnabled
        {
            get { return _RegCountIsEnabled; }
            set
            {
                _RegCountIsEnabled = value;
                Npc("RegCountIsEnabled");
            }
        }
        public int WCIndex
        {
            get { return _WCModel.Index; }
            set { _WCModel.Index = value; Npc("WCIndex"); }
        }

        /// <summary>
        /// Same rules as the read entry's address (0 to 65535, sum with count at most 65536), but
        /// messages go through the Windows Forms MessageBox.
        /// </summary>
        public String WCAddr
        {
            get { return _WCModel.RegAddr; }
            set
            {
                if (_WCModel.RegAddr == value)
                    return;
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_RegAddressError"]);
                    return;
                }
                uint intValue;
                if (!uint.TryParse(value, out intValue) || intValue > 0xFFFF)
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_RegAddressError"]);
                    return;
                }
                // A null count counts as 0. Example: address 64000 with count "1952" sums to 65952
                // and is rejected.
                if ((uint.Parse(WCCount == null ? "0" : WCCount) + intValue) > 65536)
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_DPAddrOutOfRange"]);
                    return;
                }
                _WCModel.RegAddr = value; Npc("WCAddr");
            }
        }

        /// <summary>
        /// Accepts 1 to 1952 coils whose sum with the current address stays at or below 65536. It
        /// stores the count only if IsUpdateRegCount is true, and then resets it.
        /// </summary>
        public String WCCount
        {
            get { return _WCModel.RegCount; }
            set
            {
                if (_WCModel.RegCount == value)
                    return;
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_DP_CoilsCountOverRange"]);
                    return;
                }
                uint intValue = uint.Parse(value);
                if (intValue <= 0x0000 || intValue > 1952)
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_DP_CoilsCountOverRange"]);
                    return;
                }
                if ((uint.Parse(WCAddr == null ? "0" : WCAddr) + intValue) > 65536)
                {
                    System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_DPAddrOutOfRange"]);
                    return;
                }
                // If the gate is closed, a valid count is dropped and no byte display update
                // happens.
                if (!IsUpdateRegCount)
                    return;
                else
                    IsUpdateRegCount = false;
                _WCModel.RegCount = value;
                UpdateBytesDisp(value);
                Npc("WCCount");
            }
        }
        public bool IsUpdateRegCount
        {
            get { return _IsUpdateRegCount; }
            set { _IsUpdateRegCount = value; }
        }

        public byte WCUpdateMode
        {
            get { return _WCModel.UpdateMode; }
            set { _WCModel.UpdateMode = value; Npc("WCUpdateMode"); }
        }

        public String WCByteDisp
        {
            get { return _WCModel.ByteDisp; }
            set { _WCModel.ByteDisp = value; Npc("WCByteDisp"); }
        }

        public ushort WCPreCfgTotalCount
        {
            get { return _WCPreCfgTotalCount; }
            set { _WCPreCfgTotalCount = value; }
        }

        public byte[] WCCoilsIOCfgData
        {
            get { return _WCCoilsIOCfgData; }
            set { _WCCoilsIOCfgData = value; }
        }

        public ushort WCIOCfglLen
        {
            get { return _IOCfgTotalLen; }
            set { _IOCfgTotalLen = value; }
        }
        /// <summary>
        /// Same flow as the read entry, but it uses the coil calculation and reads the
        /// _WCPreCfgTotalCount field directly. Only WCByteDisp calls Npc.
        /// </summary>
        public void UpdateBytesDisp(string regCount)
        {
            ushort ioCfglen = 0x0000;
            ushort bc = 0x0000;

            byte[] ioCfgArr = new byte[16];

            WCByteDisp = Utils.DP_CalParametersHelper.CalReadCoilsParameters(_WCPreCfgTotalCount, ushort.Parse(regCount), ref bc, ref ioCfglen, ref ioCfgArr);
            WCIOCfglLen = ioCfglen;
            WCCoilsIOCfgData = ioCfgArr;
            WCBytesCount = bc;
        }

        public ushort WCBytesCount
        {
            get { return _RWCBytesCount; }
            set { _RWCBytesCount = value; }
        }
    }

    /// <summary>
    /// Write-register entry: the function-code list offers 0x06 and 0x10, and the count range is 1
    /// to 122.
    /// </summary>
    public class DP_LoopWriteRegVM : APNpcBase
    {
        private DP_LoopModbusModel _WRegModel;

        private List<CBNameID> _WRegFuncCodeCbDatas;

        private int _WRegFuncCodeSelectedID;
        private bool _RegCountIsEnabled;
        /// <summary>
        /// One-shot gate for WRegRegCount. Choosing function code 0x06 also opens it.
        /// </summary>
        private bool _IsUpdateRegCount = false;
        private ushort _WRegPreCfgTotalCount;
        private byte[] _WRegCoilsIOCfgData;
        private ushort _WRegIOCfgTotalLen;
        private ushort _WRegBytesCount;

        public DP_LoopWriteRegVM()
        {
            _WRegModel = new DP_LoopModbusModel();
            _WRegFuncCodeCbDatas = GetFuncCodeCbDatas();
        }

        private List<CBNameID> GetFuncCodeCbDatas()
        {
            return new List<CBNameID>()
            {
                new CBNameID{Name = "06 Write Single Register",ID=0x06},
                new CBNameID{Name = "16 Write Multiple Registers",ID=0x10},
            };
        }
        public List<CBNameID> WRegFuncCodeCbDatas
        {
            get { return _WRegFuncCodeCbDatas; }
            set
            {
                _WRegFuncCodeCbDatas = value;
                Npc("WRegFuncCodeCbDatas");
            }
        }

        /// <summary>
        /// Choosing 0x06 opens the count gate and disables the count input. Other codes enable the
        /// input without touching the gate.
        /// </summary>
        public int WRegFuncCodeSelectedID
        {
            get { return _WRegFuncCodeSelectedID; }
            set
            {
                _WRegFuncCodeSelectedID = value;
                if (_WRegFuncCodeSelectedID == 0x06)
                {
                    IsUpdateRegCount = true;
                    RegCountIsEnabled = false;
                }
                else
                    RegCountIsEnabled = true;
                Npc("WRegFuncCodeSelectedID");
            }
        }
        public bool RegCountIsEnabled
        {
            get { return _RegCountIsEnabled; }
            set
            {
                _RegCountIsEnabled = value;
                Npc("RegCountIsEnabled");
            }
        }
        public int WRegIndex
        {
            get { return _WRegModel.Index; }
            set { _WRegModel.Index = value; Npc("WRegIndex"); }
        }

        /// <summary>
        /// Address rules match the other two entries: 0 to 65535, and the sum with the current
        /// count must be at most 65536.
        /// </summary>
        public String WRegRegAddr
        {
            get { return _WRegModel.RegAddr; }
            set
            {
                if (_WRegModel.RegAddr == value)
                    return;
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_RegAddressError"]);
                    return;
                }
                uint intValue;
                if (!uint.TryParse(value, out intValue) || intValue > 0xFFFF)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_RegAddressError"]);
                    return;
                }
                if ((uint.Parse(WRegRegCount == null ? "0" : WRegRegCount) + intValue) > 65536)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DPAddrOutOfRange"]);
                    return;
                }
                _WRegModel.RegAddr = value; Npc("WRegRegAddr");
            }
        }
        /// <summary>
        /// Accepts 1 to 122 registers within the address limit, and stores the count only while the
        /// gate is open.
        /// </summary>
        public String WRegRegCount
        {
            get { return _WRegModel.RegCount; }
            set
            {
                if (_WRegModel.RegCount == value)
                    return;
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DP_RegCountOverRange"]);
                    return;
                }
                uint intValue = uint.Parse(value);
                if (intValue <= 0x0000 || intValue > 122)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DP_RegCountOverRange"]);
                    return;
                }
                if ((uint.Parse(WRegRegAddr == null ? "0" : WRegRegAddr) + intValue) > 65536)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DPAddrOutOfRange"]);
                    return;
                }
                // A closed gate drops a valid count without any message, and the byte display is
                // not recalculated.
                if (!IsUpdateRegCount)
                    return;
                else
                    IsUpdateRegCount = false;
                _WRegModel.RegCount = value; UpdateBytesDisp(value); Npc("WRegRegCount");
            }
        }
        public bool IsUpdateRegCount
        {
            get { return _IsUpdateRegCount; }
            set { _IsUpdateRegCount = value; }
        }

        /// <summary>
        /// Read by UpdateBytesDisp when a count is committed, and nowhere else in this class.
        /// </summary>
        public ushort WRegPreCfgTotalCount
        {
            get { return _WRegPreCfgTotalCount; }
            set { _WRegPreCfgTotalCount = value; }
        }


        public byte WRegUpdateMode
        {
            get { return _WRegModel.UpdateMode; }
            set { _WRegModel.UpdateMode = value; Npc("WRegUpdateMode"); }
        }

        public String WRegByteDisp
        {
            get { return _WRegModel.ByteDisp; }
            set { _WRegModel.ByteDisp = value; Npc("WRegByteDisp"); }
        }

        public byte[] WRegCoilsIOCfgData
        {
            get { return _WRegCoilsIOCfgData; }
            set { _WRegCoilsIOCfgData = value; }
        }

        public ushort WRegIOCfglLen
        {
            get { return _WRegIOCfgTotalLen; }
            set { _WRegIOCfgTotalLen = value; }
        }


        /// <summary>
        /// Same flow as the read entry, using the write-register calculation. Only WRegByteDisp
        /// calls Npc.
        /// </summary>
        public void UpdateBytesDisp(string regCount)
        {
            ushort ioCfglen = 0x0000;
            ushort bc = 0x0000;

            byte[] ioCfgArr = new byte[16];

            WRegByteDisp = Utils.DP_CalParametersHelper.CalWriteRegParameters(WRegPreCfgTotalCount, ushort.Parse(regCount), ref bc, ref ioCfglen, ref ioCfgArr);
            WRegIOCfglLen = ioCfglen;
            WRegCoilsIOCfgData = ioCfgArr;
            WRegBytesCount = bc;

        }

        public ushort WRegBytesCount
        {
            get { return _WRegBytesCount; }
            set { _WRegBytesCount = value; }
        }
    }
}
