/*
 * Holds the data of a Modbus print table as plain in-memory lists with no behaviour of its own.
 * ModbusPrintTable creates eleven empty lists when it is constructed and exposes each one through
 * a get-only property, so callers fill a table by adding items to those lists rather than by
 * assigning new lists. Two of the lists hold PublicTableInfo name and value pairs, and the other
 * nine hold ParameterTableInfo rows grouped by signal kind or data type. Every field of both row
 * types is a string, so any parsing or checking of function codes, formats or addresses is left to
 * the code that reads them.
 */
using System.Collections.Generic;

namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Class for Modbus print table
    /// </summary>
    public class ModbusPrintTable
    {
        #region PrivateMembers
        /// <summary>
        /// These fields are assigned only in the constructor, so each property returns the same
        /// list instance for the life of the object, and a reference a caller keeps stays in step
        /// with later additions made through the property.
        /// </summary>
        private List<PublicTableInfo> _PublicTableList;
        private List<ParameterTableInfo> _AnalogInputParamTableList;
        private List<ParameterTableInfo> _AnalogOutputParamTableList;
        private List<ParameterTableInfo> _DigitalInputParamTableList;
        private List<ParameterTableInfo> _DigitalOutputParamTableList;
        private List<ParameterTableInfo> _FloatParamTableList;
        private List<ParameterTableInfo> _USIGN32ParamTableList;
        private List<ParameterTableInfo> _USIGN16ParamTableList;
        private List<ParameterTableInfo> _USIGN8ParamTableList;
        private List<ParameterTableInfo> _OctetParamTableList;
        /// <summary>
        /// This list uses the same name and value row type as the public list, so the two hold
        /// entries of the same shape and only the list an entry is placed in tells them apart.
        /// </summary>
        private List<PublicTableInfo> _ExclusiveTableList;
        #endregion
        
        #region PublicMembers

        /// <summary>
        /// 厂商ID
        /// </summary>
        public string MfgID { get; set; }
        /// <summary>
        /// 设备ID
        /// </summary>
        public string DevTypeID { get; set; }

        /// <summary>
        /// 协议类型
        /// </summary>
        public string ProtocolType { get; set; }

        /// <summary>
        /// Creating every list up front means a new table reports each list as empty, with Count 0
        /// rather than null, so readers can enumerate or add without null checks. The three string
        /// properties are not set here and start as null.
        /// </summary>
        public ModbusPrintTable()
        {
            _PublicTableList = new List<PublicTableInfo>();
            _AnalogInputParamTableList = new List<ParameterTableInfo>();
            _AnalogOutputParamTableList = new List<ParameterTableInfo>();
            _DigitalInputParamTableList = new List<ParameterTableInfo>();
            _DigitalOutputParamTableList = new List<ParameterTableInfo>();
            _FloatParamTableList = new List<ParameterTableInfo>();
            _USIGN32ParamTableList = new List<ParameterTableInfo>();
            _USIGN16ParamTableList = new List<ParameterTableInfo>();
            _USIGN8ParamTableList = new List<ParameterTableInfo>();
            _OctetParamTableList = new List<ParameterTableInfo>();
            _ExclusiveTableList = new List<PublicTableInfo>();
        }
        /// <summary>
        /// 公共参数列表
        /// </summary>
        public List<PublicTableInfo> PublicTableList
        {
            // Returns the live list rather than a copy, so calling Add, Remove or Clear through
            // this property changes the table itself.
            get { return _PublicTableList; }
        }
        /// <summary>
        /// 模拟量输入参数列表
        /// </summary>
        public List<ParameterTableInfo> AnalogInputParamTableList
        {
            get { return _AnalogInputParamTableList; }
        }
        /// <summary>
        /// 模拟量输出参数列表
        /// </summary>
        public List<ParameterTableInfo> AnalogOutputParamTableList
        {
            get { return _AnalogOutputParamTableList; }
        }
        /// <summary>
        /// 离散量输入参数列表
        /// </summary>
        public List<ParameterTableInfo> DigitalInputParamTableList
        {
            get { return _DigitalInputParamTableList; }
        }
        /// <summary>
        /// 离散量输出参数列表
        /// </summary>
        public List<ParameterTableInfo> DigitalOutputParamTableList
        {
            get { return _DigitalOutputParamTableList; }
        }
        /// <summary>
        /// Float类型参数列表
        /// </summary>
        public List<ParameterTableInfo> FloatParamTableList
        {
            get { return _FloatParamTableList; }
        }
        /// <summary>
        /// USIGN32参数类型列表
        /// </summary>
        public List<ParameterTableInfo> USIGN32ParamTableList
        {
            get { return _USIGN32ParamTableList; }
        }
        /// <summary>
        /// USIGN16参数类型列表
        /// </summary>
        public List<ParameterTableInfo> USIGN16ParamTableList
        {
            get { return _USIGN16ParamTableList; }
        }
        /// <summary>
        /// USIGN8参数类型列表
        /// </summary>
        public List<ParameterTableInfo> USIGN8ParamTableList
        {
            get { return _USIGN8ParamTableList; }
        }
        /// <summary>
        /// Octet参数列表
        /// </summary>
        public List<ParameterTableInfo> OctetParamTableList
        {
            get { return _OctetParamTableList; }
        }

        /// <summary>
        /// 专属参数列表
        /// </summary>
        public List<PublicTableInfo> ExclusiveTableList
        {
            // No list property has a setter, so a list cannot be replaced; to reset the table, a
            // caller clears each list in place.
            get { return _ExclusiveTableList; }
        }
        #endregion
    }

    /// <summary>
    /// 类型是公共参数
    /// </summary>
    public class PublicTableInfo
    {
        /// <summary>
        /// 参数名称
        /// </summary>
        public string Name { get; set; }
        /// <summary>
        /// 参数值
        /// </summary>
        public string Value { get; set; }
    }

    /// <summary>
    /// 类型是参数类型
    /// </summary>
    public class ParameterTableInfo
    {
        /// <summary>
        /// 方式
        /// </summary>
        public string ReadMode { get; set; }
        /// <summary>
        /// 读取功能码
        /// </summary>
        public string ReadFunCode { get; set; }
        /// <summary>
        /// 写入功能码
        /// </summary>
        public string WriteFunCode { get; set; }
        /// <summary>
        /// 数据格式
        /// </summary>
        public string DataFormat { get; set; }
        /// <summary>
        /// 数据地址
        /// </summary>
        public string Address { get; set; }

    }

}
