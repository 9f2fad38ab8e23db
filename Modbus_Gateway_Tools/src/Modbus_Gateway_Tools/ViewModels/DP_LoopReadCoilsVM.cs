using System;
using System.Collections.Generic;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.ViewModels
{
    /// <summary>
    /// Cyclic read-coils entry, the coil twin of DP_LoopReadRegVM: function codes 01 and 02 and
    /// 1 to 1952 coils (244 bytes). Edits go through the setters, which validate and then write
    /// to one DP_LoopModbusModel.
    /// </summary>
    public class DP_LoopReadCoilsVM : APNpcBase
    {
        private DP_LoopModbusModel _RCModel;

        private List<CBNameID> _RCFuncCodeCbDatas;

        private int _RCFuncCodeSelectedID;

        /// <summary>
        /// One-shot gate for RCRegCount, as in DP_LoopReadRegVM.
        /// </summary>
        private bool _IsUpdateRegCount = false;
        private ushort _RCPreCfgTotalCount;
        private ushort _RCBytesCount;

        public DP_LoopReadCoilsVM()
        {
            _RCModel = new DP_LoopModbusModel();
            _RCFuncCodeCbDatas = GetFuncCodeCbDatas();
        }

        /// <summary>
        /// Only function codes 01 and 02 are offered. Each ID is the Modbus function code itself.
        /// </summary>
        private List<CBNameID> GetFuncCodeCbDatas()
        {
            return new List<CBNameID>()
            {
                new CBNameID{Name = "01 Read Coils",ID=0x01},
                new CBNameID{Name = "02 Read Discrete Inputs",ID=0x02},
            };
        }
        public List<CBNameID> RCFuncCodeCbDatas
        {
            get { return _RCFuncCodeCbDatas; }
            set
            {
                _RCFuncCodeCbDatas = value;
                Npc("RCFuncCodeCbDatas");
            }
        }

        public int RCFuncCodeSelectedID
        {
            get { return _RCFuncCodeSelectedID; }
            set
            {
                _RCFuncCodeSelectedID = value;
                Npc("RCFuncCodeSelectedID");
            }
        }
        public int RCIndex
        {
            get { return _RCModel.Index; }
            set { _RCModel.Index = value; Npc("RCIndex"); }
        }

        public String RCRegAddr
        {
            get { return _RCModel.RegAddr; }
            set
            {
                if (_RCModel.RegAddr == value)
                    return;
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_RegAddressError"]);
                    return;
                }
                uint intValue = uint.Parse(value);
                if (intValue < 0x0000 || intValue > 0xFFFF)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_RegAddressError"]);
                    return;
                }
                // Address plus coil count may reach 65536 but not exceed it. A null count is
                // treated as 0.
                if ((uint.Parse(RCRegCount == null ? "0" : RCRegCount) + intValue) > 65536)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DPAddrOutOfRange"]);
                    return;
                }
                _RCModel.RegAddr = value; Npc("RCRegAddr");
            }
        }

        public String RCRegCount
        {
            get { return _RCModel.RegCount; }
            set
            {
                if (_RCModel.RegCount == value)
                    return;
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DP_CoilsCountOverRange"]);
                    return;
                }
                uint intValue = uint.Parse(value);
                // 1 to 1952 coils: 1952 bits are 244 bytes, the same as 122 registers.
                if (intValue <= 0x0000 || intValue > 1952)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DP_CoilsCountOverRange"]);
                    return;
                }
                if ((uint.Parse(RCRegAddr == null ? "0" : RCRegAddr) + intValue) > 65536)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DPAddrOutOfRange"]);
                    return;
                }
                // One accepted count consumes the gate.
                if (!IsUpdateRegCount)
                    return;
                else
                    IsUpdateRegCount = false;
                _RCModel.RegCount = value; UpdateBytesDisp(value); Npc("RCRegCount");
            }
        }
        public bool IsUpdateRegCount
        {
            get { return _IsUpdateRegCount; }
            set { _IsUpdateRegCount = value; }
        }

        public byte RCUpdateMode
        {
            get { return _RCModel.UpdateMode; }
            set { _RCModel.UpdateMode = value; Npc("RCUpdateMode"); }
        }

        public String RCByteDisp
        {
            get { return _RCModel.ByteDisp; }
            set { _RCModel.ByteDisp = value; Npc("RCByteDisp"); }
        }

        /// <summary>
        /// Sum of the coil counts of the rows above this one, set by the caller.
        /// </summary>
        public ushort RCPreCfgTotalCount
        {
            get { return _RCPreCfgTotalCount; }
            set { _RCPreCfgTotalCount = value; }
        }

        /// <summary>
        /// Recomputes the byte display and the byte count of the coil block up to this row from
        /// RCPreCfgTotalCount and this count. regCount must parse as a ushort.
        /// </summary>
        public void UpdateBytesDisp(string regCount)
        {
            ushort ioCfglen = 0x0000;
            ushort bc = 0x0000;

            byte[] ioCfgArr = new byte[16];

            RCByteDisp = Utils.DP_CalParametersHelper.CalReadCoilsParameters(RCPreCfgTotalCount, ushort.Parse(regCount), ref bc, ref ioCfglen, ref ioCfgArr);
            RCBytesCount = bc;
        }

        public ushort RCBytesCount
        {
            get { return _RCBytesCount; }
            set { _RCBytesCount = value; }
        }
    }
}
