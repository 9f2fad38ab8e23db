/*
 * Plain data holders for a printable summary: a device's manufacturer, type and protocol strings,
 * plus three tables. One table holds Modbus name/value pairs, one holds HART name/value pairs and
 * one holds command rows. Row values are all strings, with no validation or change notification.
 */
using System;
using System.Collections.Generic;

namespace Modbus_Gateway_Tools.Models
{
    public class HT_PrintTableData
    {
        public string MfgID { get; set; }
        public string DevTypeID { get; set; }
        public string ProtocolType { get; set; }
        /// <summary>
        /// The constructor creates all three lists empty, so callers can add rows straight away;
        /// the setters can still replace a list, including with null.
        /// </summary>
        public HT_PrintTableData()
        {
            _ModbusCfgDatasTableList = new List<HTModbusCfgInfo>();
            _HARTCfgParamTableList = new List<HTHARTCfgInfo>();
            _CMDDataTableList = new List<CMDCfgInfo>();
        }
        private List<HTModbusCfgInfo> _ModbusCfgDatasTableList;
        public List<HTModbusCfgInfo> ModbusCfgDatasTableList
        {
            get { return _ModbusCfgDatasTableList; }
            set { _ModbusCfgDatasTableList = value; }
        }

        private List<HTHARTCfgInfo> _HARTCfgParamTableList;
        public List<HTHARTCfgInfo> HARTCfgParamTableList
        {
            get { return _HARTCfgParamTableList; }
            set { _HARTCfgParamTableList = value; }
        }

        private List<CMDCfgInfo> _CMDDataTableList;
        public List<CMDCfgInfo> CMDDataTableList
        {
            get { return _CMDDataTableList; }
            set { _CMDDataTableList = value; }
        }
    }
    /// <summary>
    /// ModbusCfgTable
    /// </summary>
    public class HTModbusCfgInfo
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// HART CfgShortTable
    /// </summary>
    public class HTHARTCfgInfo
    {
        public string Name { get; set; }
        public string Value { get; set; }
    }

    /// <summary>
    /// HARTCMDCfgTable
    /// </summary>
    public class CMDCfgInfo
    {
        /// <summary>
        /// Each command row keeps its index, short address, command number and mode together with
        /// start and length pairs for four address ranges, all stored as text.
        /// </summary>
        public string Index { get; set; }
        public string ShortAddrID { get; set; }
        public string CMDNumber { get; set; }
        public string CMDModeName { get; set; }
        public string SBAStart { get; set; }
        public string SBALength { get; set; }
        public string RBAStart { get; set; }
        public string RBALength { get; set; }
        public string SMdRAStart { get; set; }
        public string SMdbRALength { get; set; }
        public string RMdRaStart { get; set; }
        public string RMdRALength { get; set; }
    }
}
