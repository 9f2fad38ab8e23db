/*
 * Builds the default rows for the gateway's configuration grids. It makes one list of DgInfo1 rows
 * for the public parameter table, and one DgInfo2 list for each data table kind: analog in and
 * out, digital in and out, float, unsigned 32/16/8-bit and octet string. Each public getter builds
 * a new list on every call, stores it in its matching static field and returns it, so that field
 * holds the list handed out last. Dropdown option lists come from private helpers that create new
 * lists per call, while function-code lists come from CBDataResource. The getters do not depend on
 * each other, so they can be called in any order.
 */
using System;
using System.Collections.Generic;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.Data
{
    /// <summary>
    /// Static class with no instance state. Each static field below is written only by its matching
    /// getter, and is read only in that getter's return statement.
    /// </summary>
    public static class PAInitDatasService
    {
        //公共数据表列表
        private static List<DgInfo1> _PublicInfoData;
        //模拟输入表格数据
        private static List<DgInfo2> AnalogInputInitDatas;
        //模拟输出表格数据
        private static List<DgInfo2> AnalogOutputInitDatas;
        //数字输入表格数据
        private static List<DgInfo2> _DigitalInputInitDatas;
        //数字输出表格数据
        private static List<DgInfo2> _DigitalOutputInitDatas;
        //浮点数表格数据
        private static List<DgInfo2> _FloatInitDatas;
        //32位整数表格数据
        private static List<DgInfo2> _UNSIGN32InitDatas;
        //16位整数表格数据
        private static List<DgInfo2> _UNSIGN16InitDatas;
        //8位整数表格数据
        private static List<DgInfo2> _UNSIGN8InitDatas;
        //字符串表格数据
        private static List<DgInfo2> _OctetStrInitDatas;


        /// <summary>
        /// Builds the public parameter table with one DgInfo1 per setting, in a fixed display
        /// order. Calling it again replaces _PublicInfoData with a new list, but callers that kept
        /// the earlier list still hold it.
        /// </summary>
        public static List<DgInfo1> GetDgInfo1List()
        {
            // If building the list throws a SystemException, the assignment never happens. The
            // method then returns the field's earlier value, which is null on the first call.
            try
            {
                // Every "Cb" and "CbR" row starts with SelectedID = -1, which is not an ID in any
                // of the option lists here. Rows typed "Tb" get neither CbData nor SelectedID.
                // Count rows use GetNumRange, and their upper bounds match the row counts the
                // table getters build: 4 for AI/AO/DI/DO, 10 for float and the unsigned types, and
                // 2 for octet.
                _PublicInfoData = new List<DgInfo1>
                {
                    new DgInfo1 { Name = "DG1_DataCFGFlag", DataType = "Cb", CbData=GetDataFlagCbDatas(), SelectedID = -1 },
                    new DgInfo1 { Name = "DG1_SN", DataType = "Tb" },
                    new DgInfo1 { Name = "DG1_AI_Num", DataType = "Cb", CbData = GetNumRange("0~4") , SelectedID = -1},
                    new DgInfo1 { Name = "DG1_AO_Num", DataType = "Cb", CbData = GetNumRange("0~4") , SelectedID = -1},
                    new DgInfo1 { Name = "DG1_DI_Num", DataType = "Cb", CbData = GetNumRange("0~4") , SelectedID = -1},
                    new DgInfo1 { Name = "DG1_DO_Num", DataType = "Cb", CbData = GetNumRange("0~4"),  SelectedID = -1},
                    new DgInfo1 { Name = "DG1_FLOAT_Num", DataType = "Cb", CbData = GetNumRange("0~10"), SelectedID = -1 },
                    new DgInfo1 { Name = "DG1_USIGN32_Num", DataType = "Cb", CbData = GetNumRange("0~10") , SelectedID = -1},
                    new DgInfo1 { Name = "DG1_USIGN16_Num", DataType = "Cb", CbData = GetNumRange("0~10") , SelectedID = -1},
                    new DgInfo1 { Name = "DG1_USIGN8_Num", DataType = "Cb", CbData = GetNumRange("0~10") , SelectedID = -1},
                    new DgInfo1 { Name = "DG1_Octet_Num", DataType = "Cb", CbData = GetNumRange("0~2"), SelectedID = -1 },
                    new DgInfo1 { Name = "DG1_BaudRate", DataType = "Cb", CbData = GetBautRateCbDatas() , SelectedID = -1},
                    new DgInfo1 { Name = "DG1_DataBits", DataType = "CbR", CbData = GetDataBitsCbDatas() , SelectedID = -1},
                    new DgInfo1 { Name = "DG1_Parity", DataType = "Cb", CbData = GetParityCbDatas() , SelectedID = -1},
                    new DgInfo1 { Name = "DG1_PhysicalStandard", DataType = "Cb", CbData = GetPhysicalStandardCbDatas(), SelectedID = -1 },
                    new DgInfo1 { Name = "DG1_StopBits", DataType = "CbR", CbData = GetStopBitsCbDatas(), SelectedID = -1 },
                    new DgInfo1 { Name = "DG1_Address", DataType = "Tb" },
                    new DgInfo1 { Name = "CRC", DataType = "Cb", CbData=GetCRCCbDatas(), SelectedID = -1 },
                    new DgInfo1 { Name = "DG1_TimeOut", DataType = "Tb" },
                    new DgInfo1 { Name = "DG1_Retry", DataType = "Cb", CbData = GetNumRange("1~10"),  SelectedID = -1 }
                };
            }
            catch (SystemException ex)
            {
            }
            // Returns the list just built, or the earlier field value if construction threw.
            return _PublicInfoData;
        }

        /// <summary>
        /// Builds the four default analog-input rows. The count of 4 matches the top of the "0~4"
        /// range offered for DG1_AI_Num.
        /// </summary>
        public static List<DgInfo2> GetAnalogInputInitDatas()
        {
            // The list is created before the try, so if a row throws, the caller gets the rows
            // added so far rather than null.
            AnalogInputInitDatas = new List<DgInfo2>();
            try
            {
                // Each pass creates one row, and i becomes both its Index text and its address
                // offset.
                for (int i = 0; i < 4; i++)
                {
                    // Address steps by 2 from 40000, so i = 3 gives 40000 + 6 = "40006".
                    // SelectDataFormatID 2 matches the ID of "Float_1032" in GetDataFormatCbDatas,
                    // and SelectModeIndex 1 matches "ReadOnly" in GetReadModeCbDatas. Each row
                    // gets new DataModeList and DataFormatList instances, so a change to one row's
                    // options does not touch another row.
                    var dg2Info = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = (40000 + 2 * i).ToString(),
                        ReadFuncCodeList = CBDataResource.GetAIReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetAIWriteFunCode(),
                        TableType = 0, //模拟输入类型的数据表
                        SelectModeIndex = 1, //只读
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 0,
                        SelectDataFormatID = 2 // FLoat_1032
                    };

                    // Rows are appended in index order, so list position equals the number in
                    // Index.
                    AnalogInputInitDatas.Add(dg2Info);
                }
            }
            catch (SystemException ex)
            {
            }

            // Returns the new list, which is also now held in AnalogInputInitDatas.
            return AnalogInputInitDatas;
        }

        /// <summary>
        /// Builds the four analog-output rows. It follows the same pattern as the analog-input
        /// getter, but uses the 41000 address block, TableType 1 and the AO function-code lists.
        /// </summary>
        public static List<DgInfo2> GetAnalogOutputInitDatas()
        {
            // Created before the try, so a failure part way still returns the rows added so far.
            AnalogOutputInitDatas = new List<DgInfo2>();
            try
            {
                // The count of 4 matches the top of the "0~4" range for DG1_AO_Num.
                for (int i = 0; i < 4; i++)
                {
                    // i = 2 gives address 41000 + 4 = "41004". The read and write function-code
                    // selections are IDs into the CBDataResource AO lists, and the data format
                    // again defaults to ID 2.
                    var dg2Info = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = (41000 + 2 * i).ToString(),
                        ReadFuncCodeList = CBDataResource.GetAOReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetAOWriteFunCode(),
                        TableType = 1, //模拟输出类型的数据表
                        SelectModeIndex = 2,
                        SelectReadFunCodeID = 0,
                        SelectWriteFunCodeID = 8,
                        SelectDataFormatID = 2 // FLoat_1032
                    };

                    // Rows are appended in index order.
                    AnalogOutputInitDatas.Add(dg2Info);
                }
            }
            catch (SystemException ex)
            {
            }

            // Returns the new list, which now replaces the previous AnalogOutputInitDatas.
            return AnalogOutputInitDatas;
        }

        /// <summary>
        /// Builds the four digital-input rows, with addresses from 42000 and TableType 2.
        /// </summary>
        public static List<DgInfo2> GetDigitalInputInitDatas()
        {
            // The list exists before the loop, so an exception leaves a partly filled list to
            // return.
            _DigitalInputInitDatas = new List<DgInfo2>();
            try
            {
                // Four rows, to match the "0~4" range of DG1_DI_Num.
                for (int i = 0; i < 4; i++)
                {
                    // SelectDataFormatID 5 picks "Unsigned8_0" in GetDataFormatCbDatas rather than
                    // the float format the analog tables use. i = 1 gives address "42002".
                    var dg2Info = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = (42000 + 2 * i).ToString(),
                        ReadFuncCodeList = CBDataResource.GetDIReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetDIWriteFunCode(),
                        TableType = 2, //数字输入类型的数据表
                        SelectModeIndex = 1, //只读
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 0,
                        SelectDataFormatID = 5 // Unsigned8_0
                    };

                    // Appended in index order.
                    _DigitalInputInitDatas.Add(dg2Info);
                }
            }
            catch (SystemException ex)
            {
            }

            // Returns the new list, which is also stored in _DigitalInputInitDatas.
            return _DigitalInputInitDatas;
        }

        /// <summary>
        /// Builds the four digital-output rows, with addresses from 43000, TableType 3 and the DO
        /// function-code lists.
        /// </summary>
        public static List<DgInfo2> GetDigitalOutputInitDatas()
        {
            // Created before the try, so on failure the rows built so far are returned.
            _DigitalOutputInitDatas = new List<DgInfo2>();
            try
            {
                // Four rows, to match the "0~4" range of DG1_DO_Num.
                for (int i = 0; i < 4; i++)
                {
                    // i = 3 gives address 43000 + 6 = "43006". The default format is ID 5, as in
                    // the digital-input table.
                    var dg2Info = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = (43000 + 2 * i).ToString(),
                        ReadFuncCodeList = CBDataResource.GetDOReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetDOWriteFunCode(),
                        TableType = 3, //数字输出类型的数据表
                        SelectModeIndex = 2,
                        SelectReadFunCodeID = 0,
                        SelectWriteFunCodeID = 8,
                        SelectDataFormatID = 5 // Unsigned8_0
                    };

                    // Appended in index order.
                    _DigitalOutputInitDatas.Add(dg2Info);
                }
            }
            catch (SystemException ex)
            {
            }

            // Returns the new list, which also replaces _DigitalOutputInitDatas.
            return _DigitalOutputInitDatas;
        }

        /// <summary>
        /// Builds ten float rows, with addresses from 44000 and TableType 4.
        /// </summary>
        public static List<DgInfo2> GetFloatInitDatas()
        {
            // Created before the try, so a failure returns the rows added so far.
            _FloatInitDatas = new List<DgInfo2>();
            try
            {
                // Ten rows, to match the top of the "0~10" range for DG1_FLOAT_Num.
                for (int i = 0; i < 10; i++)
                {
                    // The last row, i = 9, gets address 44000 + 18 = "44018". Mode ID 0 is "RW" in
                    // GetReadModeCbDatas, and both read and write function-code selections are
                    // set.
                    var dg2Info = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = (44000 + 2 * i).ToString(),
                        ReadFuncCodeList = CBDataResource.GetFLOATReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetFLOATWriteFunCode(),
                        TableType = 4, //浮点数类型的数据表
                        SelectModeIndex = 0, //读写
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 8,
                        SelectDataFormatID = 2 // FLoat_1032
                    };

                    // Appended in index order.
                    _FloatInitDatas.Add(dg2Info);
                }
            }
            catch (SystemException ex)
            {
            }

            // Returns the new list, which is also stored in _FloatInitDatas.
            return _FloatInitDatas;
        }

        /// <summary>
        /// Builds ten unsigned 32-bit rows, with addresses from 45000 and TableType 5.
        /// </summary>
        public static List<DgInfo2> GetUNSIGN32InitDatas()
        {
            // Created before the try, so partial results are returned if a row throws.
            _UNSIGN32InitDatas = new List<DgInfo2>();
            try
            {
                // Ten rows, to match the "0~10" range of DG1_USIGN32_Num.
                for (int i = 0; i < 10; i++)
                {
                    // SelectDataFormatID 10 is "Unsigned32_1032" in GetDataFormatCbDatas. i = 4
                    // gives address "45008".
                    var dg2Info = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = (45000 + 2 * i).ToString(),
                        ReadFuncCodeList = CBDataResource.GetUNSIGN32ReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetUNSIGN32WriteFunCode(),
                        TableType = 5, //32位整数类型的数据表
                        SelectModeIndex = 0, //读写
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 8,
                        SelectDataFormatID = 10 // Unsigned32_1032
                    };

                    // Appended in index order.
                    _UNSIGN32InitDatas.Add(dg2Info);
                }
            }
            catch (SystemException ex)
            {
            }

            // Returns the new list, which also replaces _UNSIGN32InitDatas.
            return _UNSIGN32InitDatas;
        }

        /// <summary>
        /// Builds ten unsigned 16-bit rows, with addresses from 46000 and TableType 6.
        /// </summary>
        public static List<DgInfo2> GetUNSIGN16InitDatas()
        {
            // Created before the try, so partial results survive an exception.
            _UNSIGN16InitDatas = new List<DgInfo2>();
            try
            {
                // Ten rows, to match the "0~10" range of DG1_USIGN16_Num.
                for (int i = 0; i < 10; i++)
                {
                    // Format ID 8 is "Unsigned16_10". The write function-code selection here is 2,
                    // not the 8 used by the float table.
                    var dg2Info = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = (46000 + 2 * i).ToString(),
                        ReadFuncCodeList = CBDataResource.GetUNSIGN16ReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetUNSIGN16WriteFunCode(),
                        TableType = 6, //16位整数类型的数据表
                        SelectModeIndex = 0, //读写
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 2,
                        SelectDataFormatID = 8 // Unsigned16_10
                    };

                    // Appended in index order.
                    _UNSIGN16InitDatas.Add(dg2Info);
                }
            }
            catch (SystemException ex)
            {
            }

            // Returns the new list, which is also stored in _UNSIGN16InitDatas.
            return _UNSIGN16InitDatas;
        }

        /// <summary>
        /// Builds ten unsigned 8-bit rows, with addresses from 47000 and TableType 7.
        /// </summary>
        public static List<DgInfo2> GetUNSIGN8InitDatas()
        {
            // Created before the try, so partial results survive an exception.
            _UNSIGN8InitDatas = new List<DgInfo2>();
            try
            {
                // Ten rows, to match the "0~10" range of DG1_USIGN8_Num.
                for (int i = 0; i < 10; i++)
                {
                    // Uses the same defaults as the 16-bit table, with format ID 8 and write
                    // selection 2. Only the address block, TableType and function-code lists
                    // differ. i = 9 gives address "47018".
                    var dg2Info = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = (47000 + 2 * i).ToString(),
                        ReadFuncCodeList = CBDataResource.GetUNSIGN8ReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetUNSIGN8WriteFunCode(),
                        TableType = 7, //8位整数类型的数据表
                        SelectModeIndex = 0, //读写
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 2,
                        SelectDataFormatID = 8 // Unsigned16_10
                    };

                    // Appended in index order.
                    _UNSIGN8InitDatas.Add(dg2Info);
                }
            }
            catch (SystemException ex)
            {
            }

            // Returns the new list, which also replaces _UNSIGN8InitDatas.
            return _UNSIGN8InitDatas;
        }

        /// <summary>
        /// Builds two octet-string rows, with addresses from 48000 and TableType 8.
        /// </summary>
        public static List<DgInfo2> GetOctetStrInitDatas()
        {
            // Created before the try, so partial results survive an exception.
            _OctetStrInitDatas = new List<DgInfo2>();
            try
            {
                // Two rows, to match the "0~2" range of DG1_Octet_Num.
                for (int i = 0; i < 2; i++)
                {
                    // i = 1 gives address 48000 + 2 = "48002". The format defaults to ID 8, and
                    // the write selection is 8.
                    var dg2Info = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = (48000 + 2 * i).ToString(),
                        ReadFuncCodeList = CBDataResource.GetOCTETReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetOCTETWriteFunCode(),
                        TableType = 8, //字符串类型的数据表
                        SelectModeIndex = 0, //读写
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 8,
                        SelectDataFormatID = 8 // Unsigned16_10
                    };

                    // Appended in index order.
                    _OctetStrInitDatas.Add(dg2Info);
                }
            }
            catch (SystemException ex)
            {
            }

            // Returns the new list, which is also stored in _OctetStrInitDatas.
            return _OctetStrInitDatas;
        }

        #region 数据表1的默认初始化数据

        /// <summary>
        /// DataFlag下拉显示数据
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetDataFlagCbDatas()
        {
            // Two states, with IDs 0 and 1.
            return new List<CBNameID>
            {
                new CBNameID{Name ="DG1_DataUnDownloaded",ID = 0 },//未下载
                new CBNameID{Name ="DG1_DataDownloaded",ID = 1 }//已下载
            };
        }

        /// <summary>
        /// 获取范围值
        /// </summary>
        /// <param name="Value">指定的范围（“起始值~结束值”）</param>
        /// <returns></returns>
        private static List<CBNameID> GetNumRange(string Value)
        {
            // Expects exactly "start~end" with integer parts. With no '~', nums[1] throws
            // IndexOutOfRangeException, and a part that is not a number makes int.Parse throw
            // FormatException.
            var nums = Value.Split('~');
            var data = new List<CBNameID>();

            var start = int.Parse(nums[0]);
            var end = int.Parse(nums[1]);
            // The end is inclusive, so "0~4" gives five items, 0 through 4. If start is greater
            // than end, the loop never runs and the list comes back empty.
            for (int i = start; i < end + 1; i++)
            {
                // Name is the number's text and ID is the number itself, so "1~10" yields IDs
                // 1–10, with no ID 0.
                data.Add(new CBNameID { Name = i.ToString(), ID = i });
            }

            return data;
        }

        /// <summary>
        /// 获取波特率显示值
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetBautRateCbDatas()
        {
            // The IDs are list positions, not the rates themselves. For example, ID 2 stands for
            // "9600".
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
        /// 获取数据位显示值
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetDataBitsCbDatas()
        {
            // A single option, so ID 0 is the only valid choice for DG1_DataBits.
            return new List<CBNameID>
            {
                new CBNameID{Name ="8",ID = 0 }
            };
        }

        /// <summary>
        /// 获取数据位奇偶校验显示值
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetParityCbDatas()
        {
            // IDs 0–2 in the order None, Even, Odd.
            return new List<CBNameID>
            {
                new CBNameID{Name ="DG1_Parity_None",ID = 0 },
                new CBNameID{Name ="DG1_Parity_Even",ID = 1 },
                new CBNameID{Name ="DG1_Parity_Odd",ID = 2 }
            };
        }

        /// <summary>
        /// 获取物理层标准显示值
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetPhysicalStandardCbDatas()
        {
            // IDs 0–2 in the order TTL, RS232, RS485.
            return new List<CBNameID>
            {
                new CBNameID{Name ="TTL",ID = 0 },
                new CBNameID{Name ="RS232",ID = 1 },
                new CBNameID{Name ="RS485",ID = 2 }
            };
        }

        /// <summary>
        /// 获取停止位显示值
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetStopBitsCbDatas()
        {
            // Both options are created with IsEnabled = false.
            return new List<CBNameID>
            {
                new CBNameID{Name ="DG1_StopBits_One",ID = 0 ,IsEnabled=false },
                new CBNameID{Name ="DG1_StopBits_Two",ID = 1 ,IsEnabled=false}
            };
        }

        /// <summary>
        /// 获取CRC校验参数显示值
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetCRCCbDatas()
        {
            // Two options, with IDs 0 and 1.
            return new List<CBNameID>
            {
                new CBNameID{Name ="DG1_Normal",ID = 0 },
                new CBNameID{Name ="DG1_Swapped",ID = 1 }
            };
        }

        /// <summary>
        /// 获取所有类型参数值
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetErrorParams()
        {
            return new List<CBNameID>
            {
                new CBNameID{Name ="AI_1",ID = 0 },
                new CBNameID{Name ="AI_2",ID = 1 },
                new CBNameID{Name ="AI_3",ID = 2 },
                new CBNameID{Name ="AI_4",ID = 3 },
                new CBNameID{Name ="AI_5",ID = 4 },
                new CBNameID{Name ="AI_6",ID = 5 },
                new CBNameID{Name ="AI_7",ID = 6 },
                new CBNameID{Name ="AI_8",ID = 7 },
                new CBNameID{Name ="AO_1",ID = 8 },
                new CBNameID{Name ="AO_2",ID = 9 },
                new CBNameID{Name ="AO_3",ID = 10 },
                new CBNameID{Name ="AO_4",ID = 11 },
                new CBNameID{Name ="AO_5",ID = 12 },
                new CBNameID{Name ="AO_6",ID = 13 },
                new CBNameID{Name ="AO_7",ID = 14 },
                new CBNameID{Name ="AO_8",ID = 15 },
                new CBNameID{Name ="DI_1",ID = 0 },
                new CBNameID{Name ="DI_2",ID = 1 },
                new CBNameID{Name ="DI_3",ID = 2 },
                new CBNameID{Name ="DI_4",ID = 3 },
                new CBNameID{Name ="DI_5",ID = 4 },
                new CBNameID{Name ="DI_6",ID = 5 },
                new CBNameID{Name ="DI_7",ID = 6 },
                new CBNameID{Name ="DI_8",ID = 7 },
                new CBNameID{Name ="DO_1",ID = 8 },
                new CBNameID{Name ="DO_2",ID = 9 },
                new CBNameID{Name ="DO_3",ID = 10 },
                new CBNameID{Name ="DO_4",ID = 11 },
                new CBNameID{Name ="DO_5",ID = 12 },
                new CBNameID{Name ="DO_6",ID = 13 },
                new CBNameID{Name ="DO_7",ID = 14 },
                new CBNameID{Name ="DO_8",ID = 15}
            };
        }
        #endregion

        #region 数据表DG的公用数据容器

        /// <summary>
        /// 获取读写模式显示值
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetReadModeCbDatas()
        {
            // Both modes are created with IsEnabled = false. The table getters pick them by ID
            // through SelectModeIndex.
            return new List<CBNameID>
            {
                new CBNameID{Name ="RW",ID = 0 ,IsEnabled=false },
                new CBNameID{Name ="ReadOnly",ID = 1 ,IsEnabled=false}
            };
        }

        /// <summary>
        /// 获取数据格式显示值
        /// </summary>
        /// <returns></returns>
        private static List<CBNameID> GetDataFormatCbDatas()
        {
            // IDs start at 1 rather than 0 and run to 20 in list order. So an ID is one more than
            // its list position, and the SelectDataFormatID values 2, 5, 8 and 10 match the
            // formats named beside them in the table getters.
            return new List<CBNameID>
            {
                new CBNameID{Name ="Float_0123",ID = 1 ,IsEnabled=false },
                new CBNameID{Name ="Float_1032",ID = 2 ,IsEnabled=false},
                new CBNameID{Name ="Float_3210",ID = 3 ,IsEnabled=false},
                new CBNameID{Name ="Float_2301",ID = 4,IsEnabled=false},
                new CBNameID{Name ="Unsigned8_0",ID = 5,IsEnabled=false},
                new CBNameID{Name ="Unsigned8_1",ID = 6,IsEnabled=false},
                new CBNameID{Name ="Unsigned16_01",ID = 7,IsEnabled=false},
                new CBNameID{Name ="Unsigned16_10",ID = 8,IsEnabled=false},
                new CBNameID{Name ="Unsigned32_0123",ID = 9,IsEnabled=false},
                new CBNameID{Name ="Unsigned32_1032",ID = 10,IsEnabled=false},
                new CBNameID{Name ="Unsigned32_3210",ID = 11,IsEnabled=false},
                new CBNameID{Name ="Unsigned32_2301",ID = 12,IsEnabled=false},
                new CBNameID{Name ="Signed8_0",ID = 13,IsEnabled=false},
                new CBNameID{Name ="Signed8_1",ID = 14,IsEnabled=false},
                new CBNameID{Name ="Signed16_01",ID = 15,IsEnabled=false},
                new CBNameID{Name ="Signed16_10",ID = 16,IsEnabled=false},
                new CBNameID{Name ="Signed32_0123",ID = 17,IsEnabled=false},
                new CBNameID{Name ="Signed32_1032",ID = 18,IsEnabled=false},
                new CBNameID{Name ="Signed32_3210",ID = 19,IsEnabled=false},
                new CBNameID{Name ="Signed32_2301",ID = 20,IsEnabled=false}
            };
        }


        #endregion
    }
}
