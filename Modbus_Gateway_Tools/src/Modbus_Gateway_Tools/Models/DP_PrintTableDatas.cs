/*
 * Holds the rows of several tables, all as plain strings, together with three header strings kept
 * on the top-level object. The constructor gives every one of the ten lists an empty instance, and
 * each property hands out the live list. Callers can therefore fill a table by adding rows to it,
 * or swap in a whole new list through the setter. Five of the lists share the DPLoopCMDInfo row
 * type, so their rows have the same columns. No value is parsed or checked here.
 */
using System.Collections.Generic;

namespace Modbus_Gateway_Tools.Models
{
    public class DP_PrintTableDatas
    {
        private List<DPPublicPrintInfo> _DPPublicInfoTableList;
        private List<DPExclusiveInfo> _DPExclusiveInfoTableList;
        private List<DPLoopCMDInfo> _DPLoopCMDInfoTableList;
        private List<DPParametricInfo> _DPParametricInfoTableList;
        /// <summary>
        /// These four lists reuse DPLoopCMDInfo, as does _DPLoopCMDInfoTableList. The compiler
        /// therefore cannot stop a row meant for one table from being added to another; only the
        /// list it is placed in sets it apart.
        /// </summary>
        private List<DPLoopCMDInfo> _DPReadCoilsInfoTableList;
        private List<DPLoopCMDInfo> _DPReadRegInfoTableList;
        private List<DPLoopCMDInfo> _DPWriteCoilsInfoTableList;
        private List<DPLoopCMDInfo> _DPWriteRegInfoTableList;
        private List<DPIOCfgInfo> _DPIOCfgInfoTableList;
        private List<DPSetSerialAddrInfo> _DPSetSerialAddrTableList;

        //上层的一些版信息
        public string MfgID { get; set; }
        public string DevTypeID { get; set; }
        public string ProtocolType { get; set; }

        /// <summary>
        /// Creating every list here means a fresh object never has a null table. A caller may still
        /// assign null through a setter later, because no setter checks its value.
        /// </summary>
        public DP_PrintTableDatas()
        {
            _DPPublicInfoTableList = new List<DPPublicPrintInfo>();
            _DPExclusiveInfoTableList = new List<DPExclusiveInfo>();
            _DPLoopCMDInfoTableList = new List<DPLoopCMDInfo>();
            _DPParametricInfoTableList = new List<DPParametricInfo>();
            _DPReadCoilsInfoTableList = new List<DPLoopCMDInfo>();
            _DPReadRegInfoTableList = new List<DPLoopCMDInfo>();
            _DPWriteCoilsInfoTableList = new List<DPLoopCMDInfo>();
            _DPWriteRegInfoTableList = new List<DPLoopCMDInfo>();
            _DPIOCfgInfoTableList = new List<DPIOCfgInfo>();
            _DPSetSerialAddrTableList = new List<DPSetSerialAddrInfo>();
        }
        /// <summary>
        /// The getter returns the stored list itself, not a copy. Rows added through it change this
        /// object, and any list passed to the setter is shared with the caller.
        /// </summary>
        public List<DPLoopCMDInfo> DPReadCoilsInfoTableList
        {
            get { return _DPReadCoilsInfoTableList; }
            set { _DPReadCoilsInfoTableList = value; }
        }
        public List<DPLoopCMDInfo> DPReadRegInfoTableList
        {
            get { return _DPReadRegInfoTableList; }
            set { _DPReadRegInfoTableList = value; }
        }
        public List<DPLoopCMDInfo> DPWriteCoilsInfoTableList
        {
            get { return _DPWriteCoilsInfoTableList; }
            set { _DPWriteCoilsInfoTableList = value; }
        }
        public List<DPLoopCMDInfo> DPWriteRegInfoTableList
        {
            get { return _DPWriteRegInfoTableList; }
            set { _DPWriteRegInfoTableList = value; }
        }
        public List<DPIOCfgInfo> DPIOCfgInfoTableList
        {
            get { return _DPIOCfgInfoTableList; }
            set { _DPIOCfgInfoTableList = value; }
        }

        public List<DPSetSerialAddrInfo> DPSetSerialAddrTableList
        {
            get { return _DPSetSerialAddrTableList; }
            set { _DPSetSerialAddrTableList = value; }
        }

        public List<DPPublicPrintInfo> DPPublicInfoTableList
        {
            get { return _DPPublicInfoTableList; }
            set { _DPPublicInfoTableList = value; }
        }
        public List<DPExclusiveInfo> DPExclusiveInfoTableList
        {
            get { return _DPExclusiveInfoTableList; }
            set { _DPExclusiveInfoTableList = value; }
        }
        public List<DPLoopCMDInfo> DPLoopCMDInfoTableList
        {
            get { return _DPLoopCMDInfoTableList; }
            set { _DPLoopCMDInfoTableList = value; }
        }
        public List<DPParametricInfo> DPParametricInfoTableList
        {
            get { return _DPParametricInfoTableList; }
            set { _DPParametricInfoTableList = value; }
        }
    }

    /// <summary>
    /// Has the same Name and Value shape as DPExclusiveInfo. Keeping the two as separate classes
    /// means rows for the two tables cannot be mixed in one list.
    /// </summary>
    public class DPPublicPrintInfo
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    public class DPExclusiveInfo
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// Index, Data and Mode are all strings, so whatever text is assigned is kept exactly as given.
    /// </summary>
    public class DPIOCfgInfo
    {
        public string Index { get; set; }
        public string Data { get; set; }
        public string Mode { get; set; }
    }


    /// <summary>
    /// Serves as the row type for five tables. Index, FuncCode, Address and ByteCount are text, not
    /// numbers, so nothing here checks their form or range.
    /// </summary>
    public class DPLoopCMDInfo
    {
        public string Index { get; set; }
        public string FuncCode { get; set; }
        public string Address { get; set; }
        public string ByteCount { get; set; }
        public string BytesDisp { get; set; }
        public string Mode { get; set; }
    }

    /// <summary>
    /// IsEnabled and IsValid are strings rather than bools. Any text, including null, is kept and
    /// not read as true or false.
    /// </summary>
    public class DPSetSerialAddrInfo
    {
        public string IsEnabled { get; set; }
        public string FuncCode { get; set; }
        public string Address { get; set; }
        public string IsValid { get; set; }
    }

    /// <summary>
    /// Has the same first four columns as DPLoopCMDInfo, then GSDValue where that class has
    /// BytesDisp and Mode.
    /// </summary>
    public class DPParametricInfo
    {
        public string Index
        { get; set; }
        public string FuncCode
        { get; set; }
        public string Address
        { get; set; }
        public string ByteCount
        { get; set; }
        public string GSDValue
        { get; set; }
    }
}
