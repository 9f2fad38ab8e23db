/*
 * Builds the default rows for the DP to Modbus settings pages and the choices of their combo
 * boxes. The two list getters build their rows into static fields and return those fields, so each
 * field holds the list built most recently. The two view model getters just construct fresh
 * models. Each combo row pairs a CbData list with a SelectedID that is matched against the item
 * IDs, with -1 standing for no choice yet. The private helpers at the bottom supply those item
 * lists, and GetNumRange turns a "start~end" text into a numeric range.
 */
using System;
using System.Collections.Generic;
using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.ViewModels;

namespace Modbus_Gateway_Tools.Data
{
    /// <summary>
    /// Static source of the default DP to Modbus data: the public settings table, the slave
    /// parameter table, the cyclic command model and the parametric command model. Every getter
    /// builds new objects on each call.
    /// </summary>
    public static class DPInitDatasService
    {
        //公共数据表列表
        private static List<DPPublicInfo> _PublicInfoData;
        //独特参数表列表
        private static List<DPExclusiveParameters> _ExclusiveParametersData;

        /// <summary>
        /// The ten public rows in the order of the registers from address 1 that DP reads and
        /// writes (the first register pair holds the configuration flag). Address and TimeOut are
        /// typed values, the others are selections.
        /// </summary>
        public static List<DPPublicInfo> GetPublicInfo1List()
        {
            // The helpers can throw, for example GetNumRange on a malformed range, and such a
            // SystemException is swallowed here.
            try
            {
                // The field is replaced only when the whole initializer completes, so a throw
                // leaves the previous list in place.
                _PublicInfoData = new List<DPPublicInfo>
                {
                    new DPPublicInfo { Name = "DG1_DataCFGFlag", DataType = "Cb", CbData = GetDataFlagCbDatas(), SelectedID = -1 },
                    new DPPublicInfo { Name = "DG1_BaudRate", DataType = "Cb", CbData = GetBautRateCbDatas(), SelectedID = -1 },
                    new DPPublicInfo { Name = "DG1_DataBits", DataType = "CbR", CbData = GetDataBitsCbDatas(), SelectedID = -1 },
                    new DPPublicInfo { Name = "DG1_Parity", DataType = "Cb", CbData = GetParityCbDatas(), SelectedID = -1 },
                    new DPPublicInfo { Name = "DG1_PhysicalStandard", DataType = "Cb", CbData = GetPhysicalStandardCbDatas(), SelectedID = -1 },
                    new DPPublicInfo { Name = "DG1_StopBits", DataType = "CbR", CbData = GetStopBitsCbDatas(), SelectedID = -1 },
                    new DPPublicInfo { Name = "DG1_Address", DataType = "Tb" },
                    new DPPublicInfo { Name = "CRC", DataType = "Cb", CbData = GetCRCCbDatas(), SelectedID = -1 },
                    new DPPublicInfo { Name = "DG1_TimeOut", DataType = "Tb" },
                    new DPPublicInfo { Name = "DG1_Retry", DataType = "Cb", CbData = GetNumRange("1~10"), SelectedID = -1 }
                };
            }
            catch (SystemException ex)
            {
            }
            // If the build threw, this returns whatever the field held before, which is null on
            // the first call.
            return _PublicInfoData;
        }

        /// <summary>
        /// Slave parameter rows as DP_ExclusiveParameters lays them out: the ID, how many of the
        /// eight identifier rows (2 to 9) are used, the identifiers, then the serial address
        /// setting (10) with its function code, register address and valid byte (11 to 13).
        /// </summary>
        public static List<DPExclusiveParameters> GetExclusiveParametersList()
        {
            try
            {
                // The SelectedID values are item IDs: 0 picks "0" from the 0~8 range, and 3 picks
                // the 0x03 function code entry.
                _ExclusiveParametersData = new List<DPExclusiveParameters>
                {
                    new DPExclusiveParameters { Name = "DP_ID", DataType = "Tb", Values = "0" },
                    new DPExclusiveParameters { Name = "DP_IdentifierLength", DataType = "Cb", CbData = GetNumRange("0~8"), SelectedID = 0 },
                    new DPExclusiveParameters { Name = "DP_Identifier1", DataType = "Tb", Values = "0" },
                    new DPExclusiveParameters { Name = "DP_Identifier2", DataType = "Tb", Values = "0" },
                    new DPExclusiveParameters { Name = "DP_Identifier3", DataType = "Tb", Values = "0" },
                    new DPExclusiveParameters { Name = "DP_Identifier4", DataType = "Tb", Values = "0" },
                    new DPExclusiveParameters { Name = "DP_Identifier5", DataType = "Tb", Values = "0" },
                    new DPExclusiveParameters { Name = "DP_Identifier6", DataType = "Tb", Values = "0" },
                    new DPExclusiveParameters { Name = "DP_Identifier7", DataType = "Tb", Values = "0" },
                    new DPExclusiveParameters { Name = "DP_Identifier8", DataType = "Tb", Values = "0" },
                    new DPExclusiveParameters { Name = "DP_SerialSetAddr", DataType = "Cb", CbData = GetEnableCbDatas(), SelectedID = 0 },
                    new DPExclusiveParameters { Name = "PA_FunCode", DataType = "Cb", CbData = GetSetAddrFuncCodeCbDatas(), SelectedID = 3 },
                    new DPExclusiveParameters { Name = "DP_CMDRegAddr", DataType = "Tb", Values = "0" },
                    new DPExclusiveParameters { Name = "DP_EffectiveByte", DataType = "Cb", CbData = GetEffectiveByteCbDatas(), SelectedID = 0 }
                };
            }
            catch (SystemException ex)
            {
            }
            // Like GetPublicInfo1List, a failed build returns the previous contents of the field.
            return _ExclusiveParametersData;
        }

        /// <summary>
        /// The cyclic command model with its default rows.
        /// </summary>
        public static DP_LoopModbusVM GetLoopModbusVMInitDatas()
        {
            // A new model on every call, so callers never share an instance.
            return new DP_LoopModbusVM();
        }

        /// <summary>
        /// The parametric command model, with no commands.
        /// </summary>
        public static DP_ParametricModbusVM GetParametricModbusInitDatas()
        {
            // A new model on every call, so callers never share an instance.
            return new DP_ParametricModbusVM();
        }

        #region 下拉框数据

        /// <summary>
        /// ID 0 means the data has not been downloaded and 1 means it has.
        /// </summary>
        private static List<CBNameID> GetDataFlagCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID{Name ="DG1_DataUnDownloaded",ID = 0 },//未下载
                new CBNameID{Name ="DG1_DataDownloaded",ID = 1 }//已下载
            };
        }

        /// <summary>
        /// "start~end" gives the numbers start to end, each with its own value as ID.
        /// </summary>
        private static List<CBNameID> GetNumRange(string Value)
        {
            // The text must contain '~'. Without it, nums[1] throws IndexOutOfRangeException,
            // which the calling getter's catch absorbs.
            var nums = Value.Split('~');
            var data = new List<CBNameID>();

            // int.Parse throws FormatException for a non-numeric bound, for example "a~5".
            var start = int.Parse(nums[0]);
            var end = int.Parse(nums[1]);
            // The end bound is inclusive: "1~10" yields ten items, 1 to 10. If start is greater
            // than end, the list is empty.
            for (int i = start; i < end + 1; i++)
            {
                // The name is the number's text and the ID is the number itself, so SelectedID
                // equals the displayed value.
                data.Add(new CBNameID { Name = i.ToString(), ID = i });
            }

            return data;
        }

        /// <summary>
        /// The IDs are list positions, not rates. For example, 9600 baud is ID 2, so a stored 2
        /// means 9600.
        /// </summary>
        private static List<CBNameID> GetBautRateCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID{Name ="2400",ID = 0 },
                new CBNameID{Name ="4800",ID = 1 },
                new CBNameID{Name ="9600",ID = 2 },
                new CBNameID{Name ="14400",ID = 3},
                new CBNameID{Name ="19200",ID = 4}
            };
        }

        /// <summary>
        /// There is only one choice, so the CbR data bits row can only ever show "8", with ID 0.
        /// </summary>
        private static List<CBNameID> GetDataBitsCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID{Name ="8",ID = 0 }
            };
        }

        /// <summary>
        /// The IDs 0 to 2 are None, Even and Odd in that order. The names are localization keys.
        /// </summary>
        private static List<CBNameID> GetParityCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID{Name ="DG1_Parity_None",ID = 0 },
                new CBNameID{Name ="DG1_Parity_Even",ID = 1 },
                new CBNameID{Name ="DG1_Parity_Odd",ID = 2 }
            };
        }

        /// <summary>
        /// The IDs 0 to 2 are TTL, RS232 and RS485 in that order.
        /// </summary>
        private static List<CBNameID> GetPhysicalStandardCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID{Name ="TTL",ID = 0 },
                new CBNameID{Name ="RS232",ID = 1 },
                new CBNameID{Name ="RS485",ID = 2 }
            };
        }

        /// <summary>
        /// ID 0 is one stop bit and ID 1 is two.
        /// </summary>
        private static List<CBNameID> GetStopBitsCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID{Name ="DG1_StopBits_One",ID = 0 },
                new CBNameID{Name ="DG1_StopBits_Two",ID = 1 }
            };
        }

        /// <summary>
        /// ID 0 keeps the CRC byte order normal and ID 1 marks it swapped.
        /// </summary>
        private static List<CBNameID> GetCRCCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID{Name ="DG1_Normal",ID = 0 },
                new CBNameID{Name ="DG1_Swapped",ID = 1 }
            };
        }

        /// <summary>
        /// ID 0 is disabled and ID 1 is enabled. DP_SerialSetAddr starts at 0, so it is disabled by
        /// default.
        /// </summary>
        private static List<CBNameID> GetEnableCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID{Name ="DP_Disable",ID = 0 },
                new CBNameID{Name ="DP_Enable",ID = 1 }
            };
        }

        /// <summary>
        /// Unlike the other lists, the IDs are the function code values themselves, 3 and 4, not
        /// positions.
        /// </summary>
        private static List<CBNameID> GetSetAddrFuncCodeCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID{Name ="03 Read Holding Registers",ID = 0x03 },
                new CBNameID{Name ="04 Read Input Registers",ID = 0x04 }
            };
        }

        /// <summary>
        /// ID 0 selects the low byte and ID 1 the high byte, with the low byte as the default.
        /// </summary>
        private static List<CBNameID> GetEffectiveByteCbDatas()
        {
            return new List<CBNameID>
            {
                new CBNameID{Name ="DP_LowByte",ID = 0 },
                new CBNameID{Name ="DP_HighByte",ID = 1 }
            };
        }
        #endregion
    }
}
