using System.Collections.Generic;
using System.Collections.ObjectModel;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.ViewModels
{
    /// <summary>
    /// Data of the cyclic Modbus command page (DP_LoopModbusCMD): the four command tables, the
    /// summary rows, the I/O configuration made from the tables and the serial address setting.
    /// ComprehensiveParamsDGSource holds, as text: [0] the ident number (hex), [1] the number of
    /// I/O identifiers, [2] the input bytes, [3] the output bytes and [4] the number of commands.
    /// </summary>
    public class DP_LoopModbusVM : APNpcBase
    {
        private List<DP_ComprehensiveParamsModel> _ComprehensiveParamsDGSource;
        private ObservableCollection<DP_IOCfgModel> _IOCfgDGSource;
        private ObservableCollection<SerialSetAddrModel> _SerialSetAddrDGSource;
        private ObservableCollection<DP_LoopReadCoilsVM> _ReadCoilsDGSource;
        private ObservableCollection<DP_LoopReadRegVM> _ReadRegDGSource;
        private ObservableCollection<DP_LoopWriteCoilsVM> _WriteCoilsDGSource;
        private ObservableCollection<DP_LoopWriteRegVM> _WriteRegDGSource;

        // Identifiers of each table, and how many of each array are used.
        private int _RCIOLen;
        private int _RRIOLen;
        private int _WCIOLen;
        private int _WRIOLen;
        private int _IOCfgTotalLen;
        private byte[] _ReadCoilsIOCfgData = new byte[16];
        private byte[] _ReadRegIOCfgData = new byte[16];
        private byte[] _WriteCoilsIOCfgData = new byte[16];
        private byte[] _WriteRegIOCfgData = new byte[16];

        public DP_LoopModbusVM()
        {
            _ComprehensiveParamsDGSource = new List<DP_ComprehensiveParamsModel>
            {
                new DP_ComprehensiveParamsModel { Name = "PA_DevID", DataType = "Tb", Values = "0" },
                new DP_ComprehensiveParamsModel { Name = "DP_IdentifierLength", DataType = "TbR", Values = "0" },
                new DP_ComprehensiveParamsModel { Name = "DP_InputDataCount", DataType = "TbR", Values = "0" },
                new DP_ComprehensiveParamsModel { Name = "DP_OutputDataCount", DataType = "TbR", Values = "0" },
                new DP_ComprehensiveParamsModel { Name = "DP_LoopModbusCMDCount", DataType = "TbR", Values = "0" }
            };
            _IOCfgDGSource = new ObservableCollection<DP_IOCfgModel>();
            _SerialSetAddrDGSource = new ObservableCollection<SerialSetAddrModel>
            {
                new SerialSetAddrModel { IsSetEnabled = 0, SetAddrSelectedID = 0x03, SSAddr = "0", EffectiveByte = 0 }
            };
            _ReadCoilsDGSource = new ObservableCollection<DP_LoopReadCoilsVM>();
            _ReadRegDGSource = new ObservableCollection<DP_LoopReadRegVM>();
            _WriteCoilsDGSource = new ObservableCollection<DP_LoopWriteCoilsVM>();
            _WriteRegDGSource = new ObservableCollection<DP_LoopWriteRegVM>();
        }

        public List<DP_ComprehensiveParamsModel> ComprehensiveParamsDGSource
        {
            get { return _ComprehensiveParamsDGSource; }
            set { _ComprehensiveParamsDGSource = value; Npc("ComprehensiveParamsDGSource"); }
        }

        public ObservableCollection<DP_IOCfgModel> IOCfgDGSource
        {
            get { return _IOCfgDGSource; }
        }

        public ObservableCollection<SerialSetAddrModel> SerialSetAddrDGSource
        {
            get { return _SerialSetAddrDGSource; }
        }

        public ObservableCollection<DP_LoopReadCoilsVM> ReadCoilsDGSource
        {
            get { return _ReadCoilsDGSource; }
        }

        public ObservableCollection<DP_LoopReadRegVM> ReadRegDGSource
        {
            get { return _ReadRegDGSource; }
        }

        public ObservableCollection<DP_LoopWriteCoilsVM> WriteCoilsDGSource
        {
            get { return _WriteCoilsDGSource; }
        }

        public ObservableCollection<DP_LoopWriteRegVM> WriteRegDGSource
        {
            get { return _WriteRegDGSource; }
        }

        /// <summary>
        /// Identifiers used in ReadCoilsIOCfgData. Each of the four lengths keeps IOCfgTotalLen
        /// at their sum, so a caller can test the sum before UpdateIOCfgParams.
        /// </summary>
        public int RCIOLen
        {
            get { return _RCIOLen; }
            set { _RCIOLen = value; SumIOLen(); }
        }

        public int RRIOLen
        {
            get { return _RRIOLen; }
            set { _RRIOLen = value; SumIOLen(); }
        }

        public int WCIOLen
        {
            get { return _WCIOLen; }
            set { _WCIOLen = value; SumIOLen(); }
        }

        public int WRIOLen
        {
            get { return _WRIOLen; }
            set { _WRIOLen = value; SumIOLen(); }
        }

        /// <summary>
        /// Number of I/O identifiers. Setting it (the library loader, UpdateIOCfgParams) also
        /// writes row [1], which the save, the download and the GSD text read.
        /// </summary>
        public int IOCfgTotalLen
        {
            get { return _IOCfgTotalLen; }
            set
            {
                _IOCfgTotalLen = value;
                _ComprehensiveParamsDGSource[1].Values = value.ToString();
                Npc("IOCfgTotalLen");
            }
        }

        public byte[] ReadCoilsIOCfgData
        {
            get { return _ReadCoilsIOCfgData; }
            set { _ReadCoilsIOCfgData = value; }
        }

        public byte[] ReadRegIOCfgData
        {
            get { return _ReadRegIOCfgData; }
            set { _ReadRegIOCfgData = value; }
        }

        public byte[] WriteCoilsIOCfgData
        {
            get { return _WriteCoilsIOCfgData; }
            set { _WriteCoilsIOCfgData = value; }
        }

        public byte[] WriteRegIOCfgData
        {
            get { return _WriteRegIOCfgData; }
            set { _WriteRegIOCfgData = value; }
        }

        private void SumIOLen()
        {
            _IOCfgTotalLen = _RCIOLen + _RRIOLen + _WCIOLen + _WRIOLen;
        }

        /// <summary>
        /// Rebuilds the I/O configuration rows from the identifiers of the four tables, in the
        /// order read coils, read registers, write coils, write registers (inputs before
        /// outputs), numbered from 1, and sets IOCfgTotalLen to the row count.
        /// </summary>
        public void UpdateIOCfgParams()
        {
            _IOCfgDGSource.Clear();
            AddIOCfgRows(_ReadCoilsIOCfgData, _RCIOLen);
            AddIOCfgRows(_ReadRegIOCfgData, _RRIOLen);
            AddIOCfgRows(_WriteCoilsIOCfgData, _WCIOLen);
            AddIOCfgRows(_WriteRegIOCfgData, _WRIOLen);
            IOCfgTotalLen = _IOCfgDGSource.Count;
        }

        private void AddIOCfgRows(byte[] ioCfgData, int len)
        {
            for (int i = 0; i < len; i++)
            {
                var tempIOCfg = new DP_IOCfgModel();
                tempIOCfg.InitFlag = true;
                tempIOCfg.Index = _IOCfgDGSource.Count + 1;
                tempIOCfg.IOData = ioCfgData[i];
                _IOCfgDGSource.Add(tempIOCfg);
            }
        }
    }
}
