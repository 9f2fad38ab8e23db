/*
 * Reads a device-library XML file for one of four protocols (FF, PA, HART or DP) and flattens
 * chosen sections of it into public lists of trimmed strings. The constructor stores the path and
 * the protocol string and creates only the lists that protocol uses. LoadXMLFile then loads the
 * file with LINQ to XML and, switching on the same string, runs one decoder per section. Each
 * decoder finds every descendant element with a fixed name, clears its list, and appends the text
 * of that element's children or grandchildren in document order. Exceptions derived from
 * SystemException are logged through a file logger rather than thrown to the caller.
 */
using LogToFile;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;

namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// State is only the path, the protocol and the lists, so use it in this order: construct with
    /// both strings, call LoadXMLFile, then read the public lists. Calling LoadXMLFile again
    /// rereads the file and replaces each list's contents, because every decoder clears its list
    /// before filling it.
    /// </summary>
    class FilesLibrariesModel
    {
        /// <summary>
        /// 存储日志的实例化
        /// </summary>
        private LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("FilesLibrariesModel");

        #region 设备信息
        /// <summary>
        /// Created in all four constructor branches. It gets one trimmed string per direct child
        /// element of every DevInfo element, e.g. a DevInfo with children holding " A " and "1"
        /// gives "A", "1".
        /// </summary>
        public List<string> _DevInfoValuesList;
        #endregion

        #region FF公共参数
        /// <summary>
        /// FF and PA only; filled from the direct children of PublicInfo elements. DP reads the
        /// same PublicInfo elements into _DPPublicInfoDataList instead, and this list stays null
        /// for DP.
        /// </summary>
        public List<string> _PublicValuesList;
        #endregion

        #region FF模拟量输入
        /// <summary>
        /// FF and PA only; one entry per grandchild of each AnalogInputInfo element. Each child of
        /// AnalogInputInfo acts as a group whose members are flattened in order, with no marker
        /// between groups.
        /// </summary>
        public List<string> _AnalogInputValuesList;
        #endregion

        #region FF模拟量输出
        /// <summary>
        /// FF and PA only; grandchildren of AnalogOutputInfo elements, flattened the same way as
        /// the analog input list.
        /// </summary>
        public List<string> _AnalogOutputValuesList;
        #endregion

        #region FF开关量输入
        /// <summary>
        /// FF and PA only; grandchildren of DigitalInputInfo elements.
        /// </summary>
        public List<string> _DigitalInputValuesList;
        #endregion

        #region FF开关量输出
        /// <summary>
        /// FF and PA only; grandchildren of DigitalOutputInfo elements.
        /// </summary>
        public List<string> _DigitalOutputValuesList;
        #endregion

        #region FF单精度浮点型
        /// <summary>
        /// FF and PA only; grandchildren of FloatInfo elements.
        /// </summary>
        public List<string> _FloatValuesList;
        #endregion

        #region FF无符号整数32位
        /// <summary>
        /// FF and PA only; grandchildren of elements named USING32Info, the exact name the decoder
        /// searches for.
        /// </summary>
        public List<string> _USIGN32ValuesList;
        #endregion

        #region FF无符号整数16位
        /// <summary>
        /// FF and PA only; grandchildren of elements named USING16Info.
        /// </summary>
        public List<string> _USIGN16ValuesList;
        #endregion

        #region FF无符号整数8位
        /// <summary>
        /// FF and PA only; grandchildren of elements named USING8Info.
        /// </summary>
        public List<string> _USIGN8ValuesList;
        #endregion

        #region FFOctet型
        /// <summary>
        /// FF and PA only; grandchildren of OctetInfo elements.
        /// </summary>
        public List<string> _OctetValuesList;
        #endregion

        #region PA专用信息
        /// <summary>
        /// PA only; direct children of ExclusiveInfo elements, which are a different element from
        /// the ExclusiveParameters read for DP.
        /// </summary>
        public List<string> _PAExclusiveInfoList;
        #endregion

        #region HART设备 Modbus配置信息
        /// <summary>
        /// HART only; direct children of ModbusCfgInfo elements.
        /// </summary>
        public List<string> _HMModbusCfgValuesList;
        #endregion

        #region HART设备 HART配置信息
        /// <summary>
        /// HART only; direct children of HARTCfgInfo elements.
        /// </summary>
        public List<string> _HMHARTCfgValuesList;
        #endregion

        #region HART设备 自定义命令配置信息
        /// <summary>
        /// HART only; grandchildren of CustomCMDCfgInfo elements, so the fields of all command
        /// groups end up side by side in one list.
        /// </summary>
        public List<string> _HMCustomCMDCfgValuesList;
        #endregion

        #region DP 公共参数
        /// <summary>
        /// DP only; direct children of PublicInfo elements, the same element the FF/PA public list
        /// is read from.
        /// </summary>
        public List<string> _DPPublicInfoDataList;
        #endregion

        #region DP物理变量专用参数
        /// <summary>
        /// DP only; direct children of ExclusiveParameters elements.
        /// </summary>
        public List<string> _DPExclusiveParametersDataList;
        #endregion

        #region DP IO配置
        /// <summary>
        /// DP only; grandchildren of IOCfg elements.
        /// </summary>
        public List<string> _DPIOCfgDataList;
        #endregion

        #region DP 设备轮询MODBUS命令
        /// <summary>
        /// DP only; direct children of LoopModbusCMD elements.
        /// </summary>
        public List<string> _DPLoopModbusCMDDatasList;
        #endregion

        #region DP 参数化的MODBUS命令配置
        /// <summary>
        /// DP only; mixes direct children and grandchildren of ParametricModbus elements, as laid
        /// out in DP_DecodeParametricModbusDatas.
        /// </summary>
        public List<string> _DPParametricModbusDatasList;
        #endregion

        #region DP 读线圈数据
        /// <summary>
        /// DP only; grandchildren of RCLoopModbusCMD elements.
        /// </summary>
        public List<string> _DPReadCoilsCMDList;
        #endregion

        #region DP 读保持寄存器命令
        /// <summary>
        /// DP only; grandchildren of RRLoopModbusCMD elements.
        /// </summary>
        public List<string> _DPReadRegCMDList;
        #endregion

        #region DP 写线圈命令
        /// <summary>
        /// DP only; grandchildren of WCLoopModbusCMD elements.
        /// </summary>
        public List<string> _DPWriteCoilsCMDList;
        #endregion

        #region DP 写保持寄存器命令
        /// <summary>
        /// DP only; grandchildren of WRLoopModbusCMD elements.
        /// </summary>
        public List<string> _DPWriteRegCMDList;
        #endregion

        /// <summary>
        /// Read only by LoadXMLFile, where it is handed to XElement.Load; it is not checked when
        /// stored, so a bad path only shows up as a false result from LoadXMLFile.
        /// </summary>
        private string _Path = "";
        /// <summary>
        /// Selects the decoders in LoadXMLFile. It must stay equal to the string the constructor
        /// switched on, because each decoder clears and fills a list that only that protocol's
        /// branch created.
        /// </summary>
        private string _LoadProtocol=string.Empty;

        /// <summary>
        /// 构造函数
        /// </summary>
        /// <param name="path"></param>
        /// <param name="protoclStr"></param>
        public FilesLibrariesModel(string path, string protoclStr)
        {
            _Path = path;
            _LoadProtocol = protoclStr;
            // The match is exact and case-sensitive, so "ff" or "Dp" falls to default. In that
            // case every list stays null, and LoadXMLFile runs no decoder for that value.
            switch (protoclStr)
            {
                case "FF":
                    {
                        #region 初始化
                        // Eleven lists, matching the eleven decoders the FF branch of LoadXMLFile
                        // calls.
                        _DevInfoValuesList = new List<string>();
                        _PublicValuesList = new List<string>();
                        _AnalogInputValuesList = new List<string>();
                        _AnalogOutputValuesList = new List<string>();
                        _DigitalInputValuesList = new List<string>();
                        _DigitalOutputValuesList = new List<string>();
                        _FloatValuesList = new List<string>();
                        _USIGN32ValuesList = new List<string>();
                        _USIGN16ValuesList = new List<string>();
                        _USIGN8ValuesList = new List<string>();
                        _OctetValuesList = new List<string>();
                        #endregion
                        break;
                    }
                case "PA":
                    {
                        #region 初始化
                        // The FF set plus _PAExclusiveInfoList, matching the one extra decoder in
                        // the PA branch of LoadXMLFile.
                        _DevInfoValuesList = new List<string>();
                        _PublicValuesList = new List<string>();
                        _AnalogInputValuesList = new List<string>();
                        _AnalogOutputValuesList = new List<string>();
                        _DigitalInputValuesList = new List<string>();
                        _DigitalOutputValuesList = new List<string>();
                        _FloatValuesList = new List<string>();
                        _USIGN32ValuesList = new List<string>();
                        _USIGN16ValuesList = new List<string>();
                        _USIGN8ValuesList = new List<string>();
                        _OctetValuesList = new List<string>();
                        _PAExclusiveInfoList = new List<string>();
                        #endregion
                        break;
                    }
                case "HART":
                    {
                        #region 初始化
                        // Device info plus the three HART configuration lists; the FF/PA value
                        // lists stay null for HART.
                        _DevInfoValuesList = new List<string>();
                        _HMModbusCfgValuesList = new List<string>();
                        _HMHARTCfgValuesList = new List<string>();
                        _HMCustomCMDCfgValuesList = new List<string>();
                        #endregion
                        break;
                    }
                case "DP":
                    {
                        #region 初始化
                        // Ten lists, one for each decoder the DP branch of LoadXMLFile calls;
                        // _PublicValuesList is not among them.
                        _DevInfoValuesList = new List<string>();
                        _DPPublicInfoDataList = new List<string>();
                        _DPExclusiveParametersDataList = new List<string>();
                        _DPLoopModbusCMDDatasList = new List<string>();
                        _DPParametricModbusDatasList = new List<string>();
                        _DPReadCoilsCMDList = new List<string>();
                        _DPReadRegCMDList = new List<string>();
                        _DPWriteCoilsCMDList = new List<string>();
                        _DPWriteRegCMDList = new List<string>();
                        _DPIOCfgDataList = new List<string>();
                        #endregion
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
            
        }

        /// <summary>
        /// 加载各种层次结构
        /// </summary>
        /// <returns></returns>
        public bool LoadXMLFile()
        {
            try
            {
                // Reads and parses the whole file into memory first. A missing file or malformed
                // XML throws here, skips every decoder, and leads to the catch and a false result.
                XElement element = XElement.Load(_Path);
                // Uses the protocol stored by the constructor, so each decoder it calls writes to
                // a list that branch created. A value no case matches decodes nothing and still
                // returns true.
                switch (_LoadProtocol)
                {
                    case "FF":
                        {
                            // Each decoder has its own try/catch, so one failing section is logged
                            // and the rest still run. No decoder reads another's output, so this
                            // order only decides the order of log entries.
                            DecodeDevInfoDatas(element);                //解析设备信息
                            DecodePublicInfoDatas(element);             //解析公共参数
                            DecodeAnalogInputDatas(element);            //解析模拟量输入
                            DecodeAnalogOutputDatas(element);           //解析模拟量输出
                            DecodeDigitalInputDatas(element);           //解析开关量输入
                            DecodeDigitalOutputDatas(element);          //解析开关量输出
                            DecodeFloatDatas(element);                  //解析单精度浮点型
                            DecodeUSIGN32Datas(element);                //解析无符号整数32位
                            DecodeUSIGN16Datas(element);                //解析无符号整数16位
                            DecodeUSIGN8Datas(element);                 //解析无符号整数8位
                            DecodeOctetDatas(element);                  //解析Octet型


                           break;
                        }
                    case "PA":
                        {
                            DecodeDevInfoDatas(element);                //解析设备信息
                            DecodePublicInfoDatas(element);             //解析公共参数
                            DecodeAnalogInputDatas(element);            //解析模拟量输入
                            DecodeAnalogOutputDatas(element);           //解析模拟量输出
                            DecodeDigitalInputDatas(element);           //解析开关量输入
                            DecodeDigitalOutputDatas(element);          //解析开关量输出
                            DecodeFloatDatas(element);                  //解析单精度浮点型
                            DecodeUSIGN32Datas(element);                //解析无符号整数32位
                            DecodeUSIGN16Datas(element);                //解析无符号整数16位
                            DecodeUSIGN8Datas(element);                 //解析无符号整数8位
                            DecodeOctetDatas(element);                  //解析Octet型
                            // The only call that differs from the FF branch; it fills the PA-only
                            // list from ExclusiveInfo elements.
                            DecodePAExclusiveInfoDatas(element);        //解析PA专用信息
                            break;
                        }
                    case "HART":
                        {
                            // HART uses the shared device-info decoder plus three HART-specific
                            // ones.
                            DecodeDevInfoDatas(element);                //解析设备信息
                            DecodeModbusCfgInfoDatas(element);          //解析Modbus配置信息
                            DecodeHARTCfgInfoDatas(element);            //解析HART配置信息
                            DecodeCustomCMDCfgInfoDatas(element);       //解析自定义命令配置信息
                            break;
                        }
                    case "DP":
                        {
                            DecodeDevInfoDatas(element);                //解析设备信息
                            // Reads PublicInfo like DecodePublicInfoDatas, but into the DP list;
                            // the FF/PA decoder is not called here because its list is null for
                            // DP.
                            DP_DecodePublicInfoDatas(element);          //解析公共参数
                            DP_DecodeExclusiveParametersDatas(element); //解析物理变量专用参数
                            DP_DecodeLoopModbusCMDDatas(element);       //解析设备轮询MODBUS命令
                            DP_DecodeParametricModbusDatas(element);    //解析参数化MODBUS命令
                            DP_DecodeReadCoilsModbusDatas(element);     //解析读线圈数据
                            DP_DecodeReadRegModbusDatas(element);       //解析读保持寄存器命令
                            DP_DecodeWriteCoilsModbusDatas(element);    //解析写线圈命令
                            DP_DecodeWriteRegModbusDatas(element);      //解析写保持寄存器命令
                            DP_IOCfgDatas(element);                     //解析IO配置信息
                            break;
                        }
                }
                // True means the file loaded and parsed. Decoders that failed part-way have
                // already logged and returned, so some lists can be partly filled even when this
                // returns true.
                return true;
            }
            catch(System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
            // Reached only after the catch, i.e. when loading or parsing the file threw.
            return false;
        }

        #region 解析Modbus配置信息
        /// <summary>
        /// 解析Modbus配置信息
        /// </summary>
        private void DecodeModbusCfgInfoDatas(XElement element)
        {
            // Descendants searches every depth below the root, so ModbusCfgInfo elements anywhere
            // in the file are merged into one list in document order. The root element itself is
            // never matched.
            try
            {
                //解析Modbus配置信息
                IEnumerable<XElement> ModbusCfgInfoXmls = from target in element.Descendants("ModbusCfgInfo") select target;
                // Clearing before the loop makes a repeated LoadXMLFile replace the previous
                // contents instead of appending to them.
                _HMModbusCfgValuesList.Clear();
                foreach (XElement ModbusCfgInfoXml in ModbusCfgInfoXmls)
                {
                    // Nodes also returns text and comment nodes. For such a node the as-cast gives
                    // null and reading Value throws; the catch logs it and the list keeps only the
                    // entries added before it. An element's Value joins all of its descendant
                    // text, so a child with children of its own yields one concatenated string.
                    foreach (XNode CfgNode in ModbusCfgInfoXml.Nodes())
                    {
                        //存入本地集合
                        _HMModbusCfgValuesList.Add((CfgNode as XElement).Value.Trim());
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析HART配置信息
        /// <summary>
        /// 解析HART配置信息
        /// </summary>
        private void DecodeHARTCfgInfoDatas(XElement element)
        {
            // Same two-level pattern as the Modbus configuration decoder, applied to HARTCfgInfo
            // elements.
            try
            {
                //解析HART配置信息
                IEnumerable<XElement> HARTCfgInfoXmls = from target in element.Descendants("HARTCfgInfo") select target;
                // Cleared first so a reload replaces the entries rather than doubling them.
                _HMHARTCfgValuesList.Clear();
                foreach (XElement HARTCfgInfoXml in HARTCfgInfoXmls)
                {
                    foreach (XNode CfgNode in HARTCfgInfoXml.Nodes())
                    {
                        //存入本地集合
                        _HMHARTCfgValuesList.Add((CfgNode as XElement).Value.Trim());
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析自定义命令配置信息
        /// <summary>
        /// 解析自定义命令配置信息
        /// </summary>
        private void DecodeCustomCMDCfgInfoDatas(XElement element)
        {
            // Works three levels deep. Each child of CustomCMDCfgInfo is taken as a command group,
            // and only the group's children become entries. A group with 3 fields followed by one
            // with 2 gives 5 consecutive strings with no boundary between them.
            try
            {
                //解析自定义命令配置信息
                IEnumerable<XElement> CustomCMDCfgInfoXmls = from target in element.Descendants("CustomCMDCfgInfo") select target;
                // Cleared before the search so the list reflects only the current file.
                _HMCustomCMDCfgValuesList.Clear();
                foreach (XElement CustomCMDCfgInfoXml in CustomCMDCfgInfoXmls)
                {
                    foreach (XNode HMCustomCMDCfgInfoXmlNode in CustomCMDCfgInfoXml.Nodes())
                    {
                        // The explicit XElement cast throws InvalidCastException if a group-level
                        // node is text or a comment. That exception derives from SystemException,
                        // so it ends in the catch below.
                        foreach (XNode HMCMDCfgInfoXmlNode in ((XElement)HMCustomCMDCfgInfoXmlNode).Nodes())
                        {
                            //存入本地集合
                            _HMCustomCMDCfgValuesList.Add((HMCMDCfgInfoXmlNode as XElement).Value.Trim());
                        }                      
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析DP公共参数
        /// <summary>
        /// Two levels: each direct child of a PublicInfo element gives one trimmed string in the DP
        /// public list.
        /// </summary>
        private void DP_DecodePublicInfoDatas(XElement element)
        {
            try
            {
                //解析公共参数
                IEnumerable<XElement> PubliceInformationXmls = from target in element.Descendants("PublicInfo") select target;
                // Cleared first, so repeated loads replace rather than append.
                _DPPublicInfoDataList.Clear();
                foreach (XElement PublicInfomationXml in PubliceInformationXmls)
                {
                    foreach (XNode PublicInfoNode in PublicInfomationXml.Nodes())
                    {
                        //存入本地集合
                        _DPPublicInfoDataList.Add((PublicInfoNode as XElement).Value.Trim());
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region DP 物理变量专用参数
        /// <summary>
        /// Two levels: each direct child of an ExclusiveParameters element gives one trimmed
        /// string.
        /// </summary>
        private void DP_DecodeExclusiveParametersDatas(XElement element)
        {
            try
            {
                //解析物理变量专用参数
                IEnumerable<XElement> ExclusiveParametersXmls = from target in element.Descendants("ExclusiveParameters") select target;
                // Cleared before filling, like every other decoder list.
                _DPExclusiveParametersDataList.Clear();
                foreach (XElement ExclusiveParameter in ExclusiveParametersXmls)
                {
                    foreach (XNode ExclusiveParam in ExclusiveParameter.Nodes())
                    {
                        //存入本地集合
                        _DPExclusiveParametersDataList.Add((ExclusiveParam as XElement).Value.Trim());
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region DP IO配置
        /// <summary>
        /// Three levels: children of IOCfg are groups whose own children are flattened into
        /// _DPIOCfgDataList. The DP branch runs it last, though it does not depend on any other
        /// decoder's output.
        /// </summary>
        private void DP_IOCfgDatas(XElement element)
        {
            try
            {
                //解析IO配置
                IEnumerable<XElement> IOCfgDatasXmls = from target in element.Descendants("IOCfg") select target;
                _DPIOCfgDataList.Clear();
                foreach (XElement IOCfgDatasXml in IOCfgDatasXmls)
                {
                    foreach (XNode IOCfgDataNode in IOCfgDatasXml.Nodes())
                    {
                        // The direct cast throws if a child of IOCfg is not an element; the catch
                        // logs it and stops this decoder only.
                        foreach (XNode IOCfgDataChidNode in ((XElement)IOCfgDataNode).Nodes())
                        {
                            //存入本地集合
                            _DPIOCfgDataList.Add((IOCfgDataChidNode as XElement).Value.Trim());
                        }
                        
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region DP 设备轮询MODBUS命令解析
        /// <summary>
        /// Two levels: each direct child of a LoopModbusCMD element gives one trimmed string.
        /// </summary>
        private void DP_DecodeLoopModbusCMDDatas(XElement element)
        {
            try
            {
                //解析设备轮询MODBUS命令
                IEnumerable<XElement> LoopModbusCMDDatasXmls = from target in element.Descendants("LoopModbusCMD") select target;
                _DPLoopModbusCMDDatasList.Clear();
                foreach (XElement LoopModbusCMDXml in LoopModbusCMDDatasXmls)
                {
                    // Declaring the loop variable as XElement inserts a cast for each node. A text
                    // or comment child therefore throws InvalidCastException here, where the
                    // as-casts elsewhere end in a NullReferenceException; both are caught below.
                    foreach (XElement LoopModbusCMDDatas in LoopModbusCMDXml.Nodes())
                    {
                        //存入本地集合
                        _DPLoopModbusCMDDatasList.Add(LoopModbusCMDDatas.Value.Trim());
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region DP 参数化的MODBUS命令配置解析
        /// <summary>
        /// Mixes both depths. For each ParametricModbus element, the first two children are stored
        /// whole and every later child is split into its children.
        /// </summary>
        private void DP_DecodeParametricModbusDatas(XElement element)
        {
            try
            {
                //解析参数化的MODBUS命令配置
                IEnumerable<XElement> ParametricModbusDatasXmls = from target in element.Descendants("ParametricModbus") select target;
                _DPParametricModbusDatasList.Clear();

                // i counts the children of each ParametricModbus element and is reset per
                // element, so the first two children of every such element are taken whole.
                foreach (XElement ParametricModbusXml in ParametricModbusDatasXmls)
                {
                    int i = 0;
                    // Example: children A, B, C holding c1 and c2, and D holding d1 give A, B, c1,
                    // c2, d1. A second ParametricModbus element then appends its own first two
                    // children whole, followed by the split later ones.
                    foreach (XElement ParametricModbusDatas in ParametricModbusXml.Nodes())
                    {
                        // Taken for every child, but enumerated only in the else branch.
                        IEnumerable<XNode> _ModbusNodes = ParametricModbusDatas.Nodes();
                        //前两个节点直接存储其值，其余节点存储各子节点的值
                        if (i >= 0 && i <= 1)
                        {
                            // Value joins all descendant text, so a first or second child that has
                            // children of its own still yields one string.
                            _DPParametricModbusDatasList.Add(ParametricModbusDatas.Value.Trim());
                        }
                        else
                        {
                            foreach (XNode _Node in _ModbusNodes)
                            {
                                //存入本地集合
                                _DPParametricModbusDatasList.Add((_Node as XElement).Value.Trim());
                            }
                        }
                        // Counts every child, including those split in the else branch, so only
                        // positions 0 and 1 are kept whole.
                        i++;
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region DP 读线圈数据解析
        /// <summary>
        /// Three levels: each child of an RCLoopModbusCMD element is a group whose children become
        /// consecutive entries in _DPReadCoilsCMDList.
        /// </summary>
        private void DP_DecodeReadCoilsModbusDatas(XElement element)
        {
            try
            {
                //解析读线圈数据
                IEnumerable<XElement> ReadCoilsXmls = from target in element.Descendants("RCLoopModbusCMD") select target;
                // Cleared first so the list holds only this load's entries.
                _DPReadCoilsCMDList.Clear();
                foreach (XElement RCLoopModbusCMDXml in ReadCoilsXmls)
                {
                    foreach (XNode ReadCoilsInfoXml in RCLoopModbusCMDXml.Nodes())
                    {
                        foreach (XNode ReadCoilsInfoXmlNode in ((XElement)ReadCoilsInfoXml).Nodes())
                        {
                            //存入本地集合
                            _DPReadCoilsCMDList.Add((ReadCoilsInfoXmlNode as XElement).Value.Trim());
                        }
                         
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region DP 读保持寄存器命令解析
        /// <summary>
        /// Same three-level flattening, for RRLoopModbusCMD elements into _DPReadRegCMDList.
        /// </summary>
        private void DP_DecodeReadRegModbusDatas(XElement element)
        {
            try
            {
                //读保持寄存器命令解析
                IEnumerable<XElement> ReadRegXmls = from target in element.Descendants("RRLoopModbusCMD") select target;
                _DPReadRegCMDList.Clear();
                foreach (XElement RRLoopModbusCMDXml in ReadRegXmls)
                {
                    foreach (XNode ReadRegInfoXml in RRLoopModbusCMDXml.Nodes())
                    {
                        // The direct cast throws for a non-element node at the group level; the
                        // catch logs it and keeps the entries added so far.
                        foreach (XNode ReadRegInfoXmlNode in ((XElement)ReadRegInfoXml).Nodes())
                        {
                            //存入本地集合
                            _DPReadRegCMDList.Add((ReadRegInfoXmlNode as XElement).Value.Trim());
                        }
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region DP 写线圈命令解析
        /// <summary>
        /// Same three-level flattening, for WCLoopModbusCMD elements into _DPWriteCoilsCMDList.
        /// </summary>
        private void DP_DecodeWriteCoilsModbusDatas(XElement element)
        {
            try
            {
                //写线圈命令解析
                IEnumerable<XElement> WriteCoilsXmls = from target in element.Descendants("WCLoopModbusCMD") select target;
                _DPWriteCoilsCMDList.Clear();
                foreach (XElement WCLoopModbusCMDXml in WriteCoilsXmls)
                {
                    foreach (XNode WriteCoilsInfoXml in WCLoopModbusCMDXml.Nodes())
                    {
                        foreach (XNode WriteCoilsInfoXmlNode in ((XElement)WriteCoilsInfoXml).Nodes())
                        {
                            //存入本地集合
                            _DPWriteCoilsCMDList.Add((WriteCoilsInfoXmlNode as XElement).Value.Trim());
                        }
                        
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region DP 写保持寄存器命令解析
        /// <summary>
        /// Same three-level flattening, for WRLoopModbusCMD elements into _DPWriteRegCMDList.
        /// </summary>
        private void DP_DecodeWriteRegModbusDatas(XElement element)
        {
            try
            {
                //写保持寄存器命令解析
                IEnumerable<XElement> WriteRegXmls = from target in element.Descendants("WRLoopModbusCMD") select target;
                _DPWriteRegCMDList.Clear();
                foreach (XElement WRLoopModbusCMDXml in WriteRegXmls)
                {
                    foreach (XNode WriteRegInfoXml in WRLoopModbusCMDXml.Nodes())
                    {
                        foreach (XNode WriteRegInfoXmlNode in ((XElement)WriteRegInfoXml).Nodes())
                        {
                            //存入本地集合
                            _DPWriteRegCMDList.Add((WriteRegInfoXmlNode as XElement).Value.Trim());
                        }
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析设备信息
        /// <summary>
        /// The only decoder every protocol branch calls, and its list is created in all four
        /// constructor branches. It works two levels deep: one string per direct child of each
        /// DevInfo element.
        /// </summary>
        private void DecodeDevInfoDatas(XElement element)
        {
            try
            {
                //解析设备信息
                IEnumerable<XElement> DevInfoValuesXmls = from target in element.Descendants("DevInfo") select target;
                // Cleared first, so a reload replaces the device entries instead of appending a
                // second copy.
                _DevInfoValuesList.Clear();
                foreach (XElement DevInfoValuesXml in DevInfoValuesXmls)
                {
                    foreach (XNode DevInfoValuesNode in DevInfoValuesXml.Nodes())
                    {
                        //存入本地集合
                        _DevInfoValuesList.Add((DevInfoValuesNode as XElement).Value.Trim());
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析公共参数
        /// <summary>
        /// FF/PA reader of PublicInfo, two levels deep. Its list is null under DP or HART, but
        /// neither of those branches calls it.
        /// </summary>
        private void DecodePublicInfoDatas(XElement element)
        {
            try
            {
                //解析公共参数
                IEnumerable<XElement> PublicValuesXmls = from target in element.Descendants("PublicInfo") select target;
                _PublicValuesList.Clear();
                foreach (XElement PublicValuesXml in PublicValuesXmls)
                {
                    foreach (XNode PublicValuesNode in PublicValuesXml.Nodes())
                    {
                        //存入本地集合
                        _PublicValuesList.Add((PublicValuesNode as XElement).Value.Trim());
                    }    
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析模拟量输入
        /// <summary>
        /// Three levels deep. For example, an AnalogInputInfo with two children of 4 fields each
        /// yields 8 entries: the first child's fields, then the second's. The list keeps no group
        /// boundary, so splitting it back into groups needs a known field count.
        /// </summary>
        private void DecodeAnalogInputDatas(XElement element)
        {
            try
            {
                //解析模拟量输入
                IEnumerable<XElement> AnalogInputValuesXmls= from target in element.Descendants("AnalogInputInfo") select target;
                // Cleared before the search so entries from an earlier load are dropped.
                _AnalogInputValuesList.Clear();
                foreach (XElement AnalogInputValuesXml in AnalogInputValuesXmls)
                {
                    foreach (XNode AnalogInputValuesXmlNode in AnalogInputValuesXml.Nodes())
                    {
                        foreach (XNode AnalogInputValuesNode in ((XElement)AnalogInputValuesXmlNode).Nodes())
                        {
                            //存入本地集合
                            _AnalogInputValuesList.Add((AnalogInputValuesNode as XElement).Value.Trim());
                        }
                        
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析模拟量输出
        /// <summary>
        /// Same three-level flattening as the analog input decoder, for AnalogOutputInfo elements.
        /// </summary>
        private void DecodeAnalogOutputDatas(XElement element)
        {
            try
            {
                //解析模拟量输出
                IEnumerable<XElement> AnalogOutputValuesXmls = from target in element.Descendants("AnalogOutputInfo") select target;
                _AnalogOutputValuesList.Clear();
                foreach (XElement AnalogOutputValuesXml in AnalogOutputValuesXmls)
                {
                    foreach (XNode AnalogOutputValuesXmlNode in AnalogOutputValuesXml.Nodes())
                    {
                        foreach (XNode AnalogOutputValuesNode in ((XElement)AnalogOutputValuesXmlNode).Nodes())
                        {
                            //存入本地集合
                            _AnalogOutputValuesList.Add((AnalogOutputValuesNode as XElement).Value.Trim());
                        }
                        
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析开关量输入
        /// <summary>
        /// Same three-level flattening, for DigitalInputInfo elements.
        /// </summary>
        private void DecodeDigitalInputDatas(XElement element)
        {
            try
            {
                //解析开关量输入
                IEnumerable<XElement> DigitalInputValuesXmls = from target in element.Descendants("DigitalInputInfo") select target;
                _DigitalInputValuesList.Clear();
                foreach (XElement DigitalInputValuesXml in DigitalInputValuesXmls)
                {
                    foreach (XNode DigitalInputValuesXmlNode in DigitalInputValuesXml.Nodes())
                    {
                        foreach (XNode DigitalInputValuesNode in ((XElement)DigitalInputValuesXmlNode).Nodes())
                        {
                            //存入本地集合
                            _DigitalInputValuesList.Add((DigitalInputValuesNode as XElement).Value.Trim());
                        }
                        
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析开关量输出
        /// <summary>
        /// Same three-level flattening, for DigitalOutputInfo elements.
        /// </summary>
        private void DecodeDigitalOutputDatas(XElement element)
        {
            try
            {
                //解析开关量输出
                IEnumerable<XElement> DigitalOutputValuesXmls = from target in element.Descendants("DigitalOutputInfo") select target;
                _DigitalOutputValuesList.Clear();
                foreach (XElement DigitalOutputValuesXml in DigitalOutputValuesXmls)
                {
                    foreach (XNode DigitalOutputValuesXmlNode in DigitalOutputValuesXml.Nodes())
                    {
                        foreach (XNode DigitalOutputValuesNode in ((XElement)DigitalOutputValuesXmlNode).Nodes())
                        {
                            //存入本地集合
                            _DigitalOutputValuesList.Add((DigitalOutputValuesNode as XElement).Value.Trim());
                        }
                        
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析单精度浮点型
        /// <summary>
        /// Same three-level flattening, for FloatInfo elements.
        /// </summary>
        private void DecodeFloatDatas(XElement element)
        {
            try
            {
                //解析单精度浮点型
                IEnumerable<XElement> FloatValuesXmls = from target in element.Descendants("FloatInfo") select target;
                _FloatValuesList.Clear();
                foreach (XElement FloatValuesXml in FloatValuesXmls)
                {
                    foreach (XNode FloatValuesXmlNode in FloatValuesXml.Nodes())
                    {
                        foreach (XNode FloatValuesNode in ((XElement)FloatValuesXmlNode).Nodes())
                        {
                            //存入本地集合
                            _FloatValuesList.Add((FloatValuesNode as XElement).Value.Trim());
                        }
                        
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析无符号整数32位
        /// <summary>
        /// Searches for elements named USING32Info. A string passed to Descendants becomes a name
        /// with no namespace and is compared case-sensitively, so the file's element names must
        /// match these strings exactly.
        /// </summary>
        private void DecodeUSIGN32Datas(XElement element)
        {
            try
            {
                //解析无符号整数32位
                IEnumerable<XElement> USIGN32ValuesXmls = from target in element.Descendants("USING32Info") select target;
                _USIGN32ValuesList.Clear();
                foreach (XElement USIGN32ValuesXml in USIGN32ValuesXmls)
                {
                    foreach (XNode USIGN32ValuesXmlNode in USIGN32ValuesXml.Nodes())
                    {
                        foreach (XNode USIGN32ValuesNode in ((XElement)USIGN32ValuesXmlNode).Nodes())
                        {
                            //存入本地集合
                            _USIGN32ValuesList.Add((USIGN32ValuesNode as XElement).Value.Trim());
                        }
                        
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析无符号整数16位
        /// <summary>
        /// Same three-level flattening, for USING16Info elements.
        /// </summary>
        private void DecodeUSIGN16Datas(XElement element)
        {
            try
            {
                //解析无符号整数16位
                IEnumerable<XElement> USIGN16ValuesXmls = from target in element.Descendants("USING16Info") select target;
                _USIGN16ValuesList.Clear();
                foreach (XElement USIGN16ValuesXml in USIGN16ValuesXmls)
                {
                    foreach (XNode USIGN16ValuesXmlNode in USIGN16ValuesXml.Nodes())
                    {
                        foreach (XNode USIGN16ValuesNode in ((XElement)USIGN16ValuesXmlNode).Nodes())
                        {
                            //存入本地集合
                            _USIGN16ValuesList.Add((USIGN16ValuesNode as XElement).Value.Trim());
                        }
                        
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析无符号整数8位
        /// <summary>
        /// Same three-level flattening, for USING8Info elements.
        /// </summary>
        private void DecodeUSIGN8Datas(XElement element)
        {
            try
            {
                //解析无符号整数8位
                IEnumerable<XElement> DecodeUSIGN8ValuesXmls = from target in element.Descendants("USING8Info") select target;
                _USIGN8ValuesList.Clear();
                foreach (XElement DecodeUSIGN8ValuesXml in DecodeUSIGN8ValuesXmls)
                {
                    foreach (XNode DecodeUSIGN8ValuesXmlNode in DecodeUSIGN8ValuesXml.Nodes())
                    {
                        foreach (XNode DecodeUSIGN8ValuesNode in ((XElement)DecodeUSIGN8ValuesXmlNode).Nodes())
                        {
                            //存入本地集合
                            _USIGN8ValuesList.Add((DecodeUSIGN8ValuesNode as XElement).Value.Trim());
                        }
                        
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析Octet型
        /// <summary>
        /// Same three-level flattening, for OctetInfo elements.
        /// </summary>
        private void DecodeOctetDatas(XElement element)
        {
            try
            {
                //解析Octet型
                IEnumerable<XElement> OctetValuesXmls = from target in element.Descendants("OctetInfo") select target;
                _OctetValuesList.Clear();
                foreach (XElement OctetValuesXml in OctetValuesXmls)
                {
                    foreach (XNode OctetValuesXmlNode in OctetValuesXml.Nodes())
                    {
                        foreach (XNode OctetValuesNode in ((XElement)OctetValuesXmlNode).Nodes())
                        {
                            //存入本地集合
                            _OctetValuesList.Add((OctetValuesNode as XElement).Value.Trim());
                        }
                        
                    }
                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 解析PA专用信息
        /// <summary>
        /// PA only, two levels: one string per direct child of each ExclusiveInfo element.
        /// </summary>
        private void DecodePAExclusiveInfoDatas(XElement element)
        {
            try
            {
                //解析PA专用信息
                IEnumerable<XElement> PAExclusiveInfoXmls = from target in element.Descendants("ExclusiveInfo") select target;
                // Cleared first, so a reload replaces the PA entries.
                _PAExclusiveInfoList.Clear();
                foreach (XElement PAExclusiveInfoXml in PAExclusiveInfoXmls)
                {
                    foreach (XNode PAExclusiveInfoNode in PAExclusiveInfoXml.Nodes())
                    {
                        //存入本地集合
                        _PAExclusiveInfoList.Add((PAExclusiveInfoNode as XElement).Value.Trim());
                    }

                }
            }
            catch (System.SystemException e)
            {
                //记录异常日志
                WriteExceptionLog(e);
            }
        }
        #endregion

        #region 日志记录
        /// <summary>
        /// 记录异常的日志
        /// </summary>
        /// <param name="ex"></param>
        private void WriteExceptionLog(Exception ex)
        {
            // Builds one message from the exception's Message, Data, StackTrace and Source and
            // passes it to the logger. Any failure while logging is swallowed by the empty catch,
            // so this method, which runs inside the decoders' catch blocks, does not throw from
            // there.
            try
            {
                string strErrorMsg = "UnhandledException:\n";
                strErrorMsg += "Message: \n" + ex.Message + "\n\n";
                strErrorMsg += "Data: \n" + ex.Data + "\n\n";
                strErrorMsg += "Call Stack: \n" + ex.StackTrace + "\n\n";
                strErrorMsg += "Source: \n" + ex.Source;
                m_LogToFile.Writelog(string.Format("{0}", strErrorMsg));
            }
            catch (Exception)
            {

            }
        }
        #endregion
    }
}
