/*
 * Builds the default HART settings, Modbus serial settings and command rows used for
 * HART-to-Modbus configuration, along with the Name/ID option lists for their dropdown-type
 * entries. Each public getter creates a new list, stores it in its own static field and returns
 * it, so the getters need no particular call order. The private helpers build the option lists
 * that are attached as CbData. The only shared state is each field holding the list from the most
 * recent call.
 */
using Modbus_Gateway_Tools.Common;
using Modbus_Gateway_Tools.Models;
using System;
using System.Collections.Generic;
using System.Windows;

namespace Modbus_Gateway_Tools.Data
{
    /// <summary>
    /// HART转Modbus参数服务
    /// </summary>
    public static class HARTToModbusDatasService
    {
        /// <summary>
        /// HART配置参数列表
        /// </summary>
        private static List<HMHARTCfgParam> _HARTCfgInfoData;
        /// <summary>
        /// Modbus配置参数列表
        /// </summary>
        private static List<HMModbusCfgDatas> _ModbusCfgInfoData;
        /// <summary>
        /// CMD数据参数表格数据
        /// </summary>
        private static List<CMDDataGridDatas> _CMDDataGridDatas;

        /// <summary>
        /// 获取HART配置参数列表
        /// </summary>
        /// <returns></returns>
        public static List<HMHARTCfgParam> GetHARTCfgInfoList()
        {
            // GetNumRange is called inside this block, so a FormatException or
            // IndexOutOfRangeException from a bad range string is caught here, because both derive
            // from SystemException.
            try
            {
                
                // Each call replaces the field with new objects, so a list returned by an earlier
                // call is not updated by later calls. SelectedID starts at -1, a value that no
                // option ID uses. "Tb" and "TbR" rows carry their starting text in Values instead
                // of an option list.
                _HARTCfgInfoData = new List<HMHARTCfgParam>()
                {
                    new HMHARTCfgParam() { Name = "HT_NetMode",DataType="Cb",CbData=GetNetModeCbDatas(),SelectedID=-1 },
                    new HMHARTCfgParam() { Name = "HT_MasterType",DataType="Cb",CbData=GetMasterTypeCbDatas(),SelectedID=-1 },
                    new HMHARTCfgParam() { Name = "HT_ShortAddrList",DataType="MultiCb",SelectedID=-1 },
                    new HMHARTCfgParam() { Name = "HT_LeaderCharNum",DataType="Cb",CbData=GetNumRange("2~20"),SelectedID=-1 },
                    new HMHARTCfgParam() { Name = "HT_CustomCmdNum",DataType="TbR",Values="0" },
                    new HMHARTCfgParam() { Name = "HT_TryNum",DataType="Cb",CbData=GetNumRange("0~10"),SelectedID=-1 },
                    new HMHARTCfgParam() { Name = "HT_ModeEnable",DataType="Cb",CbData=GetModeEnableCbDatas(),SelectedID=-1 },
                    new HMHARTCfgParam() { Name = "HT_PollingTime",DataType="Tb",Values="256",SelectedID=-1 },
                    new HMHARTCfgParam() { Name = "HT_ResponseTime",DataType="Tb",Values="256",SelectedID=-1 }
                };
            }
            catch (SystemException ex)
            {
            }
            // If an exception was caught, this returns the field's previous contents, which are
            // null if no earlier call succeeded.
            return _HARTCfgInfoData;
        }

        /// <summary>
        /// 获取ModbusCfg配置参数列表
        /// </summary>
        /// <returns></returns>
        public static List<HMModbusCfgDatas> GetModbusCfgList()
        {
            // A SystemException thrown while building the rows is swallowed, and execution falls
            // through to the return.
            try
            {
                // The baud rate row sets SelectIndex, while the other dropdown rows set
                // SelectedID. The slave address row is a "Tb" entry with no option list and no
                // Values.
                _ModbusCfgInfoData = new List<HMModbusCfgDatas>()
                {
                    new HMModbusCfgDatas() { Name = "HT_BautRate",DataType="Cb",CbData=GetBautRateCbDatas(),SelectIndex=-1 },
                    new HMModbusCfgDatas() { Name = "HT_DataBits",DataType="Cb",CbData=GetDataBitsCbDatas(),SelectedID=-1 },
                    new HMModbusCfgDatas() { Name = "HT_Parity",DataType="Cb",CbData=GetParityCbDatas(),SelectedID=-1 },
                    new HMModbusCfgDatas() { Name = "HT_StopBits",DataType="Cb",CbData=GetStopBitsCbDatas(),SelectedID=-1 },
                    new HMModbusCfgDatas() { Name = "HT_CRC",DataType="Cb",CbData=GetCRCCbDatas(),SelectedID=-1 },
                    new HMModbusCfgDatas() { Name = "HT_SlaveAddr",DataType="Tb" ,SelectedID=-1},
                    new HMModbusCfgDatas() { Name = "HT_Mode",DataType="Cb",CbData=GetModeCbDatas(),SelectedID=-1 }
                };
            }
            catch(SystemException ex)
            {
            }
            // After a caught exception, this returns whatever the field held before, which can be
            // null.
            return _ModbusCfgInfoData;
        }

        /// <summary>
        /// 获取CMD参数列表
        /// </summary>
        /// <returns></returns>
        public static List<CMDDataGridDatas> GetCMDDataGridDatasList()
        {
            // The handler leaves the field unchanged, so the return below yields the previous list
            // or null.
            try
            {
                // Each of the five rows carries the same index, command number, mode name and
                // start address.
                _CMDDataGridDatas = new List<CMDDataGridDatas>()
                {
                    new CMDDataGridDatas(){ Index=1,CMDNumber=1,CMDModeName="输入" ,SendBufferStartAddr="1222"},
                    new CMDDataGridDatas(){ Index=1,CMDNumber=1,CMDModeName="输入" ,SendBufferStartAddr="1222"},
                    new CMDDataGridDatas(){ Index=1,CMDNumber=1,CMDModeName="输入" ,SendBufferStartAddr="1222"},
                    new CMDDataGridDatas(){ Index=1,CMDNumber=1,CMDModeName="输入" ,SendBufferStartAddr="1222"},
                    new CMDDataGridDatas(){ Index=1,CMDNumber=1,CMDModeName="输入" ,SendBufferStartAddr="1222"}
                };
            }
            catch (SystemException ex)
            {
            }
            // Returns the field itself, so callers that edit this list change the stored instance.
            return _CMDDataGridDatas;
        }

        /// <summary>
        /// 获取波特率下拉数据
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetBautRateCbDatas()
        {
            // The ID equals the numeric rate shown in Name, so a selected ID can be used directly
            // as the baud rate.
            return new List<CBNameID>()
            {
                new CBNameID(){ Name="300",ID=300},
                new CBNameID(){ Name="600",ID=600},
                new CBNameID(){ Name="1200",ID=1200},
                new CBNameID(){ Name="2400",ID=2400},
                new CBNameID(){ Name="4800",ID=4800},
                new CBNameID(){ Name="9600",ID=9600},
                new CBNameID(){ Name="19200",ID=19200},
                new CBNameID(){ Name="38400",ID=38400},
                new CBNameID(){ Name="57600",ID=57600},
                new CBNameID(){ Name="115200",ID=115200}
            };
        }

        /// <summary>
        /// 获取数据位下拉数据
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetDataBitsCbDatas()
        {
            // Only 8 and 7 data bits are offered, with the ID matching the displayed number.
            return new List<CBNameID>()
            {
                new CBNameID(){ Name="8",ID=8},
                new CBNameID(){ Name="7",ID=7}
            };
        }

        /// <summary>
        /// 获取校验位下拉数据
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetParityCbDatas()
        {
            // The IDs run from 0 to 2 for None, Even and Odd, in that order.
            return new List<CBNameID>()
            {
                new CBNameID(){ Name="DG1_Parity_None",ID=0},
                new CBNameID(){ Name="DG1_Parity_Even",ID=1},
                new CBNameID(){ Name="DG1_Parity_Odd",ID=2}
            };
        }

        /// <summary>
        /// 获取网络模式下拉数据
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetNetModeCbDatas()
        {
            // There are two entries, with single mapped to 0 and multi mapped to 1.
            return new List<CBNameID>()
            {
                new CBNameID(){ Name="HT_Single",ID=0},
                new CBNameID(){ Name="HT_Multi",ID=1}
            };
        }

        /// <summary>
        /// 获取主机类型下拉数据
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetMasterTypeCbDatas()
        {
            // The first master maps to ID 128 and the second to 0, so the ID is not a position
            // index.
            return new List<CBNameID>()
            {
                new CBNameID(){ Name="HT_First",ID=128},
                new CBNameID(){ Name="HT_Second",ID=0}
            };
        }

        /// <summary>
        /// 获取模式开关下拉数据
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetModeEnableCbDatas()
        {
            // The enable entry is listed first with ID 1, so list position and ID are reversed
            // here.
            return new List<CBNameID>()
            {
                new CBNameID(){ Name="HT_Enable",ID=1},
                new CBNameID(){ Name="HT_DisEnable",ID=0}
            };
        }

        /// <summary>
        /// 获取停止位下拉数据
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetStopBitsCbDatas()
        {
            // The ID matches the stop-bit count, either 1 or 2.
            return new List<CBNameID>()
            {
                new CBNameID(){ Name="DG1_StopBits_One",ID=1},
                new CBNameID(){ Name="DG1_StopBits_Two",ID=2}
            };
        }

        /// <summary>
        /// 获取CRC下拉数据
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetCRCCbDatas()
        {
            // Little-endian maps to 0 and big-endian maps to 1.
            return new List<CBNameID>()
            {
                new CBNameID(){ Name="HT_LittleEdian",ID=0},
                new CBNameID(){ Name="HT_BigEndian ",ID=1}
            };
        }

        /// <summary>
        /// 获取数字范围下拉数据
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetNumRange(string Value)
        {
            // Expects the form "start~end". Text with no '~' leaves range with one element, so
            // range[1] throws.
            string[] range = Value.Split('~');
            // int.Parse throws a FormatException on non-numeric text.
            int start = int.Parse(range[0]);
            int end = int.Parse(range[1]);
            List<CBNameID> cbNameIDs = new List<CBNameID>();
            // The upper bound is inclusive. For example, "2~20" yields 19 entries (2 through 20),
            // and "0~10" yields 11 entries. If start is greater than end, the loop never runs and
            // the list is empty.
            for (int i = start; i < end + 1; i++)
            {
                // Name is the decimal text of the same number stored in ID.
                cbNameIDs.Add(new CBNameID() { Name = i.ToString(), ID = i });
            }
            // The caller receives a new list on each call.
            return cbNameIDs;
        }

        /// <summary>
        /// 获取模式下拉数据
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetModeCbDatas()
        {
            // ASCII maps to 1 and RTU to 0, so the first entry does not have ID 0.
            return new List<CBNameID>()
            {
                new CBNameID(){ Name="HT_ASCII",ID=1},
                new CBNameID(){ Name="HT_RTU",ID=0}
            };
        }
    }
}
