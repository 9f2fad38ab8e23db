/*
 * Builds and keeps the default rows of a gateway configuration screen. There is one 21-row list of
 * general settings, and nine lists of register rows, one per data type. Each GetDgInfo1List or
 * Get...InitDatas call builds its list from scratch with default selections and stores it in a
 * field. The matching Set...OfflineDatas method copies chosen values, by position, from a caller's
 * list into those stored rows. The Get...OfflineDatas methods return the stored list unchanged. So
 * an init call has to come before its setter, and calling the init again replaces the rows and
 * drops whatever was copied in. The private Combobox methods at the end create new option lists on
 * every call, and those lists fill the rows' drop-down sources.
 */
using System;
using System.Collections.Generic;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.Data
{
    /// <summary>
    /// 数据存储器
    /// </summary>
    public class MyDataService
    {
        /// <summary>
        /// Holds the 21 general-setting rows created by GetDgInfo1List. SetPublicInfoOfflineDatas
        /// writes into these same row objects by position, and GetPublicInfoOfflineDatas hands back
        /// this reference. It stays null until GetDgInfo1List has completed at least once.
        /// </summary>
        private List<DgInfo1> _PublicInfoData;

        /// <summary>
        /// Each of the nine lists from here on is built by its Get...InitDatas method with a fixed
        /// row count: 8 for the analog and digital tables, 10 for float and the three unsigned
        /// tables, and 2 for octet strings. After that it is updated in place by the matching
        /// Set...OfflineDatas method, which loops over the same count.
        /// </summary>
        private List<DgInfo2> AnalogInputInitDatas;
        private List<DgInfo2> AnalogOutputInitDatas;
        private List<DgInfo2> _DigitalInputInitDatas;
        private List<DgInfo2> _DigitalOutputInitDatas;
        private List<DgInfo2> _FloatInitDatas;
        private List<DgInfo2> _UNSIGN32InitDatas;
        private List<DgInfo2> _UNSIGN16InitDatas;
        private List<DgInfo2> _UNSIGN8InitDatas;
        private List<DgInfo2> _OctetStrInitDatas;
        /// <summary>
        /// 获取数据标1列表数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo1> GetDgInfo1List()
        {
            // Any SystemException raised while building the rows is caught below and dropped, for
            // instance a FormatException or IndexOutOfRangeException coming out of GetNumRange.
            // The field is assigned only after the whole collection initializer has finished. So a
            // failure leaves the field at its previous value, which is null on a first call, and
            // that value is what gets returned.
            try
            {
                // Row order is a contract. SetPublicInfoOfflineDatas addresses these rows by
                // position 0 to 20, so inserting, removing or reordering a row here has to be
                // mirrored there. The "Tb" rows get no option list. Each count row's range tops
                // out at the row count of its table: 8 for AI/AO/DI/DO, 10 for FLOAT and the
                // unsigned types, and 2 for Octet. The first row presets SelectIndex to -1, while
                // the others preset SelectedID to -1.
                _PublicInfoData = new List<DgInfo1>()
                    {
                       new DgInfo1(){Name="DG1_DataCFGFlag",DataType="Cb",CbData=GetDataFlagCbDatas(),SelectIndex=-1},
                       new DgInfo1(){Name="DG1_SN",DataType="Tb"},
                       new DgInfo1(){Name="DG1_AI_Num",DataType="Cb",CbData=GetNumRange("0~8"),SelectedID=-1},
                       new DgInfo1(){Name="DG1_AO_Num",DataType="Cb",CbData=GetNumRange("0~8"),SelectedID=-1},
                       new DgInfo1(){Name="DG1_DI_Num",DataType="Cb",CbData=GetNumRange("0~8"),SelectedID=-1},
                       new DgInfo1(){Name="DG1_DO_Num",DataType="Cb",CbData=GetNumRange("0~8"),SelectedID=-1},
                       new DgInfo1(){Name="DG1_FLOAT_Num",DataType="Cb",CbData=GetNumRange("0~10"),SelectedID=-1},
                       new DgInfo1(){Name="DG1_USIGN32_Num",DataType="Cb",CbData=GetNumRange("0~10"),SelectedID=-1},
                       new DgInfo1(){Name="DG1_USIGN16_Num",DataType="Cb",CbData=GetNumRange("0~10"),SelectedID=-1},
                       new DgInfo1(){Name="DG1_USIGN8_Num",DataType="Cb",CbData=GetNumRange("0~10"),SelectedID=-1},
                       new DgInfo1(){Name="DG1_Octet_Num",DataType="Cb",CbData=GetNumRange("0~2"),SelectedID=-1},
                       new DgInfo1(){Name="DG1_BaudRate",DataType="Cb",CbData=GetBautRateCbDatas(),SelectedID=-1},
                       new DgInfo1(){Name="DG1_DataBits",DataType="CbR",CbData=GetDataBitsCbDatas(),SelectedID=-1},
                       new DgInfo1(){Name="DG1_Parity",DataType="Cb",CbData=GetParityCbDatas(),SelectedID=-1},
                       new DgInfo1(){Name="DG1_PhysicalStandard",DataType="Cb",CbData=GetPhysicalStandardCbDatas(),SelectedID=-1},
                       new DgInfo1(){Name="DG1_StopBits",DataType="CbR",CbData=GetStopBitsCbDatas(),SelectedID=-1},
                       new DgInfo1(){Name="DG1_Address",DataType="Tb"},
                       new DgInfo1(){Name="CRC",DataType="Cb",CbData=GetCRCCbDatas(),SelectedID=-1},
                       new DgInfo1(){Name="DG1_TimeOut",DataType="Tb"},
                       new DgInfo1(){Name="DG1_Retry",DataType="Cb",CbData=GetNumRange("1~10"),SelectedID=-1},
                       new DgInfo1(){Name="DG1_CheckError",DataType="Cb",CbData=GetErrorParams(),SelectedID=-1},
                    };
               
            }
            catch (SystemException ex)
            {
                var str= ex.Message;
            }
            // Returns the same list object that is stored in the field, so the caller and this
            // service share the row objects. A later call builds a new list and replaces the
            // field, which drops values copied in by SetPublicInfoOfflineDatas.
            return _PublicInfoData;
        }
        /// <summary>
        /// 设置下位机数据表1配置数据到集合类中
        /// </summary>
        /// <param name="datas"></param>
        public void SetPublicInfoOfflineDatas(List<DgInfo1> datas)
        {
            // Requires GetDgInfo1List to have run first. If it has not, the field is null, the
            // NullReferenceException is caught, and nothing is copied. If datas holds fewer than
            // 21 rows, the copying stops at the first missing index with a caught
            // ArgumentOutOfRangeException. The rows before that index stay updated.
            try
            {
                 // Option rows copy only SelectIndex. Their CbData option lists and SelectedID
                 // keep what GetDgInfo1List put there.
                 _PublicInfoData[0].SelectIndex = datas[0].SelectIndex;
                // Row 1 is the "DG1_SN" text row, so its Values are copied instead of a selection.
                // Rows 16 ("DG1_Address") and 18 ("DG1_TimeOut") are handled the same way further
                // down.
                _PublicInfoData[1].Values = datas[1].Values;
                _PublicInfoData[2].SelectIndex = datas[2].SelectIndex;
                _PublicInfoData[3].SelectIndex = datas[3].SelectIndex;
                _PublicInfoData[4].SelectIndex = datas[4].SelectIndex;
                _PublicInfoData[5].SelectIndex = datas[5].SelectIndex;
                _PublicInfoData[6].SelectIndex = datas[6].SelectIndex;
                _PublicInfoData[7].SelectIndex = datas[7].SelectIndex;
                _PublicInfoData[8].SelectIndex = datas[8].SelectIndex;
                _PublicInfoData[9].SelectIndex = datas[9].SelectIndex;
                _PublicInfoData[10].SelectIndex = datas[10].SelectIndex;
                _PublicInfoData[11].SelectIndex = datas[11].SelectIndex;
                _PublicInfoData[12].SelectIndex = datas[12].SelectIndex;
                _PublicInfoData[13].SelectIndex = datas[13].SelectIndex;
                _PublicInfoData[14].SelectIndex = datas[14].SelectIndex;
                _PublicInfoData[15].SelectIndex = datas[15].SelectIndex;
                // Row 16 is "DG1_Address", a "Tb" row, so Values is copied here.
                _PublicInfoData[16].Values = datas[16].Values;
                _PublicInfoData[17].SelectIndex = datas[17].SelectIndex;
                // Row 18 is "DG1_TimeOut", also a "Tb" row.
                _PublicInfoData[18].Values = datas[18].Values;
                _PublicInfoData[19].SelectIndex = datas[19].SelectIndex;
                _PublicInfoData[20].SelectIndex = datas[20].SelectIndex;
              
               

               

            }
            catch (SystemException ex)
            {
            }
        }
        /// <summary>
        /// 获取数据标1列表数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo1> GetPublicInfoOfflineDatas()
        {
            // Returns the stored rows as they stand after any Set call, or null if GetDgInfo1List
            // has never completed.
            return _PublicInfoData;
        }
        /// <summary>
        /// 获取模拟输入数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetAnalogInputInitDatas()
        {
            // A new list replaces the field on every call. Rows updated earlier through
            // SetAnalogInputOfflineDatas are therefore discarded, and lists returned by earlier
            // calls are no longer the ones this service updates.
            AnalogInputInitDatas = new List<DgInfo2>();
            try
            {
                // Eight rows, the top of the "0~8" range offered for DG1_AI_Num. Index holds the
                // row number as text, "0" through "7".
                for (var i = 0; i < 8; i++)
	            {
                    // SelectModeIndex 1 is the ID and list position of "RO" in GetReadModeCbDatas,
                    // and SelectDataFormatID 2 is "Float_1032" in GetDataFormatCbDatas. Each row
                    // gets its own newly built mode and format lists, so toggling IsEnabled on one
                    // row's options leaves the other rows alone. The function-code lists and the
                    // IDs 4 and 0 refer to CBDataResource.
                    DgInfo2 tmodel =new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        ReadFuncCodeList = CBDataResource.GetAIReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetAIWriteFunCode(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = "",
                        TableType = 0,
                        SelectModeIndex = 1,
                        SelectReadFunCodeID=4,
                        SelectWriteFunCodeID=0,
                        SelectDataFormatID=2
                    };
                    AnalogInputInitDatas.Add(tmodel);
	            }
            }
            catch (SystemException ex)
            {
            }
            // Returns the list that was just stored, so later Set calls change rows this caller
            // already holds.
            return AnalogInputInitDatas;
        }
        /// <summary>
        /// Builds and returns a new dictionary of four fixed string pairs each time it is called.
        /// </summary>
        Dictionary<string, object> GetItems()
        {
            return new Dictionary<string, object>
                                   {
                                       {"Chennai", "MAS"},
                                       {"Trichy", "TPJ"},
                                       {"Bangalore", "SBC"},
                                       {"Coimbatore", "CBE"}
                                   };
        }
        /// <summary>
        /// 设置模拟输入数据
        /// </summary>
        /// <param name="datas"></param>
        public void SetAnalogInputOfflineDatas(List<DgInfo2> datas)
        {
            // Copies by position into the rows stored by GetAnalogInputInitDatas, so it has to run
            // after that call. A null field, or a datas list shorter than eight rows, raises an
            // exception that is caught; rows copied before the failure keep their new values.
            try
            {
                for (var i = 0; i < 8; i++)
                {
                    // Only the mode index, data format and address are taken from datas. The
                    // function-code selections and SelectDataFormatID keep their defaults from
                    // creation. The stored row objects are changed in place, so any reference
                    // obtained earlier from GetAnalogInputInitDatas shows the new values.
                    AnalogInputInitDatas[i].SelectModeIndex = datas[i].SelectModeIndex;
                    AnalogInputInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;
                    AnalogInputInitDatas[i].Address = datas[i].Address;
                    AnalogInputInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;
                    
                }
            }
            catch (SystemException ex)
            {
            }
        }
        /// <summary>
        /// 获取模拟输入数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetAnalogInputOfflineDatas()
        {
            // Returns the stored list reference, or null until GetAnalogInputInitDatas has run.
            return AnalogInputInitDatas;
        }
        /// <summary>
        /// 获取模拟输出数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetAnalogOutputInitDatas()
        {
            // Rebuilt on each call, in the same way as the analog input table, so values set
            // earlier are lost.
            AnalogOutputInitDatas = new List<DgInfo2>();
            try
            {
                for (var i = 0; i < 8; i++)
                {
                    // Output rows default to SelectModeIndex 2, which is "WO" in
                    // GetReadModeCbDatas, and to format ID 2, "Float_1032". TableType is 1 here,
                    // while the analog input rows use 0.
                    DgInfo2 tmodel = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = "",
                        ReadFuncCodeList = CBDataResource.GetAOReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetAOWriteFunCode(),
                        TableType = 1,
                        SelectModeIndex = 2,
                        SelectReadFunCodeID = 0,
                        SelectWriteFunCodeID = 8,
                        SelectDataFormatID=2
                    };
                    AnalogOutputInitDatas.Add(tmodel);
                }
            }
            catch (SystemException ex)
            {
            }
            return AnalogOutputInitDatas;
        }
        /// <summary>
        /// 设置模拟输出数据
        /// </summary>
        /// <param name="datas"></param>
        public void SetAnalogOutputOfflineDatas(List<DgInfo2> datas)
        {
            // Same positional copy as the analog input setter. It needs GetAnalogOutputInitDatas
            // first and reads the first eight rows of datas. A failure is caught, and rows copied
            // before it stay copied.
            try
            {
                for (var i = 0; i < 8; i++)
                {
                    AnalogOutputInitDatas[i].SelectModeIndex = datas[i].SelectModeIndex;
                    AnalogOutputInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;
                    AnalogOutputInitDatas[i].Address = datas[i].Address;
                    AnalogOutputInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;

                }
            }
            catch (SystemException ex)
            {
            }
        }
        /// <summary>
        /// 获取模拟输出数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetAnalogOutputOfflineDatas()
        {
            // Returns the stored analog output rows, or null before GetAnalogOutputInitDatas has
            // run.
            return AnalogOutputInitDatas;
        }
        /// <summary>
        /// 获取数字输入数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetDigitalInputInitDatas()
        {
            // A new eight-row list replaces the field, so a previous SetDigitalInputOfflineDatas
            // result does not carry over.
            _DigitalInputInitDatas = new List<DgInfo2>();
            try
            {
                for (var i = 0; i < 8; i++)
                {
                    // Digital input rows default to "RO" (index 1) and format ID 5, "Unsigned8_0",
                    // with TableType 2.
                    DgInfo2 tmodel = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = "",
                        ReadFuncCodeList = CBDataResource.GetDIReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetDIWriteFunCode(),
                        TableType = 2,
                        SelectModeIndex = 1,
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 0,
                        SelectDataFormatID = 5
                    };
                    _DigitalInputInitDatas.Add(tmodel);
                }
            }
            catch (SystemException ex)
            {
            }
            return _DigitalInputInitDatas;
        }
        /// <summary>
        /// 设置数字输入数据
        /// </summary>
        /// <param name="datas"></param>
        public void SetDigitalInputOfflineDatas(List<DgInfo2> datas)
        {
            try
            {
                // Eight rows are copied by position into the list built by
                // GetDigitalInputInitDatas. A shorter datas list or a null field ends the loop
                // with a caught exception.
                for (var i = 0; i < 8; i++)
                {
                    _DigitalInputInitDatas[i].SelectModeIndex = datas[i].SelectModeIndex;
                    _DigitalInputInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;
                    _DigitalInputInitDatas[i].Address = datas[i].Address;
                    _DigitalInputInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;

                }
            }
            catch (SystemException ex)
            {
            }
        }
        /// <summary>
        /// 获取数字输入数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetDigitalInputOfflineDatas()
        {
            // Returns the stored digital input rows, or null before GetDigitalInputInitDatas has
            // run.
            return _DigitalInputInitDatas;
        }
        /// <summary>
        /// 获取数字输出数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetDigitalOutputInitDatas()
        {
            // A new eight-row list replaces the field on each call.
            _DigitalOutputInitDatas = new List<DgInfo2>();
            try
            {
                for (var i = 0; i < 8; i++)
                {
                    // Digital output rows default to "WO" (index 2) and format ID 5,
                    // "Unsigned8_0", with TableType 3.
                    DgInfo2 tmodel = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = "",
                        ReadFuncCodeList = CBDataResource.GetDOReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetDOWriteFunCode(),
                        TableType = 3,
                        SelectModeIndex = 2,
                        SelectReadFunCodeID = 0,
                        SelectWriteFunCodeID = 8,
                        SelectDataFormatID = 5

                    };
                    _DigitalOutputInitDatas.Add(tmodel);
                }
            }
            catch (SystemException ex)
            {
            }
            return _DigitalOutputInitDatas;
        }
        /// <summary>
        /// 设置数字输出数据
        /// </summary>
        /// <param name="datas"></param>
        public void SetDigitalOutputOfflineDatas(List<DgInfo2> datas)
        {
            try
            {
                // Same positional eight-row copy as the other setters. It requires
                // GetDigitalOutputInitDatas to have run.
                for (var i = 0; i < 8; i++)
                {
                    _DigitalOutputInitDatas[i].SelectModeIndex = datas[i].SelectModeIndex;
                    _DigitalOutputInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;
                    _DigitalOutputInitDatas[i].Address = datas[i].Address;
                    _DigitalOutputInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;

                }
            }
            catch (SystemException ex)
            {
            }
        }
        /// <summary>
        /// 获取数字输出数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetDigitalOutputOfflineDatas()
        {
            // Returns the stored digital output rows, or null before GetDigitalOutputInitDatas has
            // run.
            return _DigitalOutputInitDatas;
        }
        /// <summary>
        /// 获取浮点型数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetFloatInitDatas()
        {
            _FloatInitDatas = new List<DgInfo2>();
            try
            {
                // Ten rows, the top of the "0~10" range for DG1_FLOAT_Num.
                for (var i = 0; i < 10; i++)
                {
                    // Float rows default to SelectModeIndex 0, which is "RW", and to format ID 2,
                    // "Float_1032". Their TableType is 4.
                    DgInfo2 tmodel = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = "",
                        ReadFuncCodeList = CBDataResource.GetFLOATReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetFLOATWriteFunCode(),
                        TableType = 4,
                        SelectModeIndex = 0,
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 8,
                        SelectDataFormatID = 2
                    };
                    _FloatInitDatas.Add(tmodel);
                }
            }
            catch (SystemException ex)
            {
            }
            return _FloatInitDatas;
        }
        /// <summary>
        /// 设置浮点型数据
        /// </summary>
        /// <param name="datas"></param>
        public void SetFloatOfflineDatas(List<DgInfo2> datas)
        {
            try
            {
                // Copies ten rows, so datas must hold at least ten entries for every row to be
                // updated. A shorter list stops at the first missing index.
                for (var i = 0; i < 10; i++)
                {
                    _FloatInitDatas[i].SelectModeIndex = datas[i].SelectModeIndex;
                    _FloatInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;
                    _FloatInitDatas[i].Address = datas[i].Address;
                    _FloatInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;

                }
            }
            catch (SystemException ex)
            {
            }
        }
        /// <summary>
        /// 获取浮点数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetFloatOfflineDatas()
        {
            // Returns the stored float rows, or null before GetFloatInitDatas has run.
            return _FloatInitDatas;
        }
        /// <summary>
        /// 获取无符号32位数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetUNSIGN32InitDatas()
        {
            _UNSIGN32InitDatas = new List<DgInfo2>();
            try
            {
                // Ten rows, matching the "0~10" range for DG1_USIGN32_Num.
                for (var i = 0; i < 10; i++)
                {
                    // Unsigned 32-bit rows default to "RW" and format ID 10, "Unsigned32_1032".
                    // Their TableType is 5.
                    DgInfo2 tmodel = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = "",
                        ReadFuncCodeList = CBDataResource.GetUNSIGN32ReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetUNSIGN32WriteFunCode(),
                        TableType = 5,
                        SelectModeIndex = 0,
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 8,
                        SelectDataFormatID = 10
                    };
                    _UNSIGN32InitDatas.Add(tmodel);
                }
            }
            catch (SystemException ex)
            {
            }
            return _UNSIGN32InitDatas;
        }
        /// <summary>
        /// 设置无符号32位数据
        /// </summary>
        /// <param name="datas"></param>
        public void SetUNSIGN32OfflineDatas(List<DgInfo2> datas)
        {
            try
            {
                // Ten-row positional copy into the list from GetUNSIGN32InitDatas.
                for (var i = 0; i < 10; i++)
                {
                    _UNSIGN32InitDatas[i].SelectModeIndex = datas[i].SelectModeIndex;
                    _UNSIGN32InitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;
                    _UNSIGN32InitDatas[i].Address = datas[i].Address;
                    _UNSIGN32InitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;

                }
            }
            catch (SystemException ex)
            {
            }
        }
        /// <summary>
        /// 获取无符号32位数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetUNSIGN32OfflineDatas()
        {
            // Returns the stored unsigned 32-bit rows, or null before GetUNSIGN32InitDatas has
            // run.
            return _UNSIGN32InitDatas;
        }
        /// <summary>
        /// 获取无符号16位数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetUNSIGN16InitDatas()
        {
            _UNSIGN16InitDatas = new List<DgInfo2>();
            try
            {
                // Ten rows, matching the "0~10" range for DG1_USIGN16_Num.
                for (var i = 0; i < 10; i++)
                {
                    // Unsigned 16-bit rows default to "RW" and format ID 8, "Unsigned16_10". Their
                    // TableType is 6.
                    DgInfo2 tmodel = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = "",
                        ReadFuncCodeList = CBDataResource.GetUNSIGN16ReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetUNSIGN16WriteFunCode(),
                        TableType = 6,
                        SelectModeIndex = 0,
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 2,
                        SelectDataFormatID = 8
                    };
                    _UNSIGN16InitDatas.Add(tmodel);
                }
            }
            catch (SystemException ex)
            {
            }
            return _UNSIGN16InitDatas;
        }
        /// <summary>
        /// 设置无符号16位数据
        /// </summary>
        /// <param name="datas"></param>
        public void SetUNSIGN16OfflineDatas(List<DgInfo2> datas)
        {
            try
            {
                // Ten-row positional copy into the list from GetUNSIGN16InitDatas.
                for (var i = 0; i < 10; i++)
                {
                    _UNSIGN16InitDatas[i].SelectModeIndex = datas[i].SelectModeIndex;
                    _UNSIGN16InitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;
                    _UNSIGN16InitDatas[i].Address = datas[i].Address;
                    _UNSIGN16InitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;

                }
            }
            catch (SystemException ex)
            {
            }
        }
        /// <summary>
        /// 获取无符号16位数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetUNSIGN16OfflineDatas()
        {
            // Returns the stored unsigned 16-bit rows, or null before GetUNSIGN16InitDatas has
            // run.
            return _UNSIGN16InitDatas;
        }
        /// <summary>
        /// 获取无符号8位数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetUNSIGN8InitDatas()
        {
            _UNSIGN8InitDatas = new List<DgInfo2>();
            try
            {
                // Ten rows, matching the "0~10" range for DG1_USIGN8_Num.
                for (var i = 0; i < 10; i++)
                {
                    // Unsigned 8-bit rows default to "RW" and format ID 8, with TableType 7.
                    DgInfo2 tmodel = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = "",
                        ReadFuncCodeList = CBDataResource.GetUNSIGN8ReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetUNSIGN8WriteFunCode(),
                        TableType = 7,
                        SelectModeIndex = 0,
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 2,
                        SelectDataFormatID = 8
                    };
                    _UNSIGN8InitDatas.Add(tmodel);
                }
            }
            catch (SystemException ex)
            {
            }
            return _UNSIGN8InitDatas;
        }
        /// <summary>
        /// 设置无符号8位数据
        /// </summary>
        /// <param name="datas"></param>
        public void SetUNSIGN8OfflineDatas(List<DgInfo2> datas)
        {
            try
            {
                // Ten-row positional copy into the list from GetUNSIGN8InitDatas.
                for (var i = 0; i < 10; i++)
                {
                    _UNSIGN8InitDatas[i].SelectModeIndex = datas[i].SelectModeIndex;
                    _UNSIGN8InitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;
                    _UNSIGN8InitDatas[i].Address = datas[i].Address;
                    _UNSIGN8InitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;

                }
            }
            catch (SystemException ex)
            {
            }
        }
      
        /// <summary>
        /// 获取无符号8位数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetUNSIGN8OfflineDatas()
        {
            // Returns the stored unsigned 8-bit rows, or null before GetUNSIGN8InitDatas has run.
            return _UNSIGN8InitDatas;
        }
        /// <summary>
        /// 获取字节数据数据
        /// </summary>
        /// <returns></returns>
        public List<DgInfo2> GetOctetStrInitDatas()
        {
            _OctetStrInitDatas = new List<DgInfo2>();
            try
            {
                // Two rows, the top of the "0~2" range for DG1_Octet_Num.
                for (var i = 0; i < 2; i++)
                {
                    // Octet rows default to "RW" and format ID 8, with TableType 8, the last of
                    // the values 0 to 8 used across the nine tables.
                    DgInfo2 tmodel = new DgInfo2()
                    {
                        Index = i.ToString(),
                        DataModeList = GetReadModeCbDatas(),
                        DataFormatList = GetDataFormatCbDatas(),
                        Address = "",
                        ReadFuncCodeList = CBDataResource.GetOCTETReadFunCode(),
                        WriteFuncCodeList = CBDataResource.GetOCTETWriteFunCode(),
                        TableType = 8,
                        SelectModeIndex = 0,
                        SelectReadFunCodeID = 4,
                        SelectWriteFunCodeID = 8,
                        SelectDataFormatID = 8
                    };
                    _OctetStrInitDatas.Add(tmodel);
                }
            }
            catch (SystemException ex)
            {
            }
            return _OctetStrInitDatas;
        }
        /// <summary>
        /// 设置字节数据
        /// </summary>
        /// <param name="datas"></param>
        public void SetOctetOfflineDatas(List<DgInfo2> datas)
        {
            try
            {
                // Copies two rows into the list stored by GetOctetStrInitDatas. It must be called
                // after that method, and datas needs at least two entries.
                for (var i = 0; i < 2; i++)
                {
                    _OctetStrInitDatas[i].SelectModeIndex = datas[i].SelectModeIndex;
                    _OctetStrInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;
                    _OctetStrInitDatas[i].Address = datas[i].Address;
                    _OctetStrInitDatas[i].SelectDataFormat = datas[i].SelectDataFormat;

                }
            }
            catch (SystemException ex)
            {
            }
        }

        #region Combobox Method
        /// <summary>
        /// 获取数据标志Cb数据源
        /// </summary>
        /// <returns></returns>
        List<CBNameID> GetDataFlagCbDatas()
        {
            // Options for the DG1_DataCFGFlag row, with IDs 0 and 1 in list order.
            return new List<CBNameID>
                                   {
                                       new CBNameID(){Name="DG1_DataUnDownloaded",ID=0},
                                       new CBNameID(){Name="DG1_DataDownloaded",ID=1}
                                   };
        }
        /// <summary>
        /// 获取数字范围
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        List<CBNameID> GetNumRange(string Value)
        {
            // Expects "start~end" with both ends inclusive. For example, "0~8" splits into "0" and
            // "8" and yields nine options named "0" to "8", each with an ID equal to its number.
            // "1~10" yields ten options, 1 to 10.
            var tarray=Value.Split('~');
            var tList=new List<CBNameID>();
            var startIndex = int.Parse(tarray[0]);
            // The +1 turns the inclusive end into the loop's exclusive bound. If start is greater
            // than end, the loop never runs and an empty list comes back. A string without '~'
            // fails at tarray[1] with IndexOutOfRangeException, and a non-numeric part makes
            // int.Parse throw FormatException. Neither is caught here; both reach the catch in
            // GetDgInfo1List.
            var endIndex=int.Parse(tarray[1])+1;
            for (var i = startIndex; i < endIndex; i++)
            {
                var tmodel = new CBNameID(){Name = i.ToString(),ID=i};
                tList.Add(tmodel);
            }
            return tList;
        }
        /// <summary>
        /// Five baud-rate options with IDs 0 to 4 in list order. An ID is therefore a position, for
        /// example ID 2 is "9600", and the rate itself exists only in the Name text.
        /// </summary>
        List<CBNameID> GetBautRateCbDatas()
        {
            return new List<CBNameID>
                               {
                                   new CBNameID {Name = "2400", ID = 0},
                                   new CBNameID {Name = "4800", ID = 1},
                                   new CBNameID {Name = "9600", ID = 2},
                                   new CBNameID {Name = "14400", ID = 3},
                                   new CBNameID {Name = "19200", ID = 4}
                               };
        }
        /// <summary>
        /// A single data-bits option, "8", with ID 0.
        /// </summary>
        List<CBNameID> GetDataBitsCbDatas()
        {
            return new List<CBNameID>
                               {
                                   new CBNameID {Name = "8", ID = 0}
                               };
        }
        /// <summary>
        /// Parity options None, Even and Odd with IDs 0, 1 and 2.
        /// </summary>
        List<CBNameID> GetParityCbDatas()
        {
            return new List<CBNameID>
                                   {
                                       new CBNameID {Name = "DG1_Parity_None", ID = 0},
                                       new CBNameID {Name = "DG1_Parity_Even", ID = 1},
                                       new CBNameID {Name = "DG1_Parity_Odd", ID = 2}
                                   };
        }
        /// <summary>
        /// Physical-interface options TTL, RS232 and RS485 with IDs 0, 1 and 2.
        /// </summary>
        List<CBNameID> GetPhysicalStandardCbDatas()
        {
            return new List<CBNameID>
                                   {
                                       new CBNameID {Name = "TTL", ID = 0},
                                       new CBNameID {Name = "RS232", ID = 1},
                                       new CBNameID {Name = "RS485", ID = 2}
                                   };
        }
        /// <summary>
        /// Stop-bit options One and Two with IDs 0 and 1.
        /// </summary>
        List<CBNameID> GetStopBitsCbDatas()
        {
            return new List<CBNameID>
                                   {
                                       new CBNameID {Name = "DG1_StopBits_One", ID = 0},
                                       new CBNameID {Name = "DG1_StopBits_Two", ID = 1}
                                   };
        }
        /// <summary>
        /// Options for the "CRC" row: "DG1_Normal" with ID 0 and "DG1_Swapped" with ID 1.
        /// </summary>
        List<CBNameID> GetCRCCbDatas()
        {
            return new List<CBNameID>
                                   {
                                       new CBNameID {Name = "DG1_Normal", ID = 0},
                                       new CBNameID {Name = "DG1_Swapped" , ID = 1}
                                   };
        }
        /// <summary>
        /// Options for DG1_CheckError, one for each register row across the nine tables. There are
        /// 8 each for AI, AO, DI and DO, 10 each for Float, UNSING32, UNSING16 and UNSING8, and 2
        /// for OCTET, 74 in all. Position and ID agree only for the first 62 entries, AI_1 at 0
        /// through UNSING16_10 at 61. Code that turns a selection back into an entry has to be
        /// checked against the IDs listed here.
        /// </summary>
        List<CBNameID> GetErrorParams()
        {
            return new List<CBNameID>
                                   {
                                       new CBNameID {Name = "AI_1", ID = 0},
                                       new CBNameID {Name = "AI_2", ID = 1},
                                       new CBNameID {Name = "AI_3", ID = 2},
                                       new CBNameID {Name = "AI_4", ID = 3},
                                       new CBNameID {Name = "AI_5", ID = 4},
                                       new CBNameID {Name = "AI_6", ID = 5},
                                       new CBNameID {Name = "AI_7", ID = 6},
                                       new CBNameID {Name = "AI_8", ID = 7},
                                       new CBNameID {Name = "AO_1", ID = 8},
                                       new CBNameID {Name = "AO_2", ID = 9},
                                       new CBNameID {Name = "AO_3", ID = 10},
                                       new CBNameID {Name = "AO_4", ID = 11},
                                       new CBNameID {Name = "AO_5", ID = 12},
                                       new CBNameID {Name = "AO_6", ID = 13},
                                       new CBNameID {Name = "AO_7", ID = 14},
                                       new CBNameID {Name = "AO_8", ID = 15},
                                       new CBNameID {Name = "DI_1", ID = 16},
                                       new CBNameID {Name = "DI_2", ID = 17},
                                       new CBNameID {Name = "DI_3", ID = 18},
                                       new CBNameID {Name = "DI_4", ID = 19},
                                       new CBNameID {Name = "DI_5", ID = 20},
                                       new CBNameID {Name = "DI_6", ID = 21},
                                       new CBNameID {Name = "DI_7", ID = 22},
                                       new CBNameID {Name = "DI_8", ID = 23},
                                       new CBNameID {Name = "DO_1", ID = 24},
                                       new CBNameID {Name = "DO_2", ID = 25},
                                       new CBNameID {Name = "DO_3", ID = 26},
                                       new CBNameID {Name = "DO_4", ID = 27},
                                       new CBNameID {Name = "DO_5", ID = 28},
                                       new CBNameID {Name = "DO_6", ID = 29},
                                       new CBNameID {Name = "DO_7", ID = 30},
                                       new CBNameID {Name = "DO_8", ID = 31},
                                       new CBNameID {Name = "Float_1", ID = 32},
                                       new CBNameID {Name = "Float_2", ID = 33},
                                       new CBNameID {Name = "Float_3", ID = 34},
                                       new CBNameID {Name = "Float_4", ID = 35},
                                       new CBNameID {Name = "Float_5", ID = 36},
                                       new CBNameID {Name = "Float_6", ID = 37},
                                       new CBNameID {Name = "Float_7", ID = 38},
                                       new CBNameID {Name = "Float_8", ID = 39},
                                       new CBNameID {Name = "Float_9", ID = 40},
                                       new CBNameID {Name = "Float_10", ID = 41},
                                       new CBNameID {Name = "UNSING32_1", ID = 42},
                                       new CBNameID {Name = "UNSING32_2", ID = 43},
                                       new CBNameID {Name = "UNSING32_3", ID = 44},
                                       new CBNameID {Name = "UNSING32_4", ID = 45},
                                       new CBNameID {Name = "UNSING32_5", ID = 46},
                                       new CBNameID {Name = "UNSING32_6", ID = 47},
                                       new CBNameID {Name = "UNSING32_7", ID = 48},
                                       new CBNameID {Name = "UNSING32_8", ID = 49},
                                       new CBNameID {Name = "UNSING32_9", ID = 50},
                                       new CBNameID {Name = "UNSING32_10", ID = 51},
                                       new CBNameID {Name = "UNSING16_1", ID = 52},
                                       new CBNameID {Name = "UNSING16_2", ID = 53},
                                       new CBNameID {Name = "UNSING16_3", ID = 54},
                                       new CBNameID {Name = "UNSING16_4", ID = 55},
                                       new CBNameID {Name = "UNSING16_5", ID = 56},
                                       new CBNameID {Name = "UNSING16_6", ID = 57},
                                       new CBNameID {Name = "UNSING16_7", ID = 58},
                                       new CBNameID {Name = "UNSING16_8", ID = 59},
                                       new CBNameID {Name = "UNSING16_9", ID = 60},
                                       new CBNameID {Name = "UNSING16_10", ID = 61},
                                       new CBNameID {Name = "UNSING8_1", ID = 72},
                                       new CBNameID {Name = "UNSING8_2", ID = 73},
                                       new CBNameID {Name = "UNSING8_3", ID = 74},
                                       new CBNameID {Name = "UNSING8_4", ID = 75},
                                       new CBNameID {Name = "UNSING8_5", ID = 76},
                                       new CBNameID {Name = "UNSING8_6", ID = 77},
                                       new CBNameID {Name = "UNSING8_7", ID = 78},
                                       new CBNameID {Name = "UNSING8_8", ID = 79},
                                       new CBNameID {Name = "UNSING8_9", ID = 70},
                                       new CBNameID {Name = "UNSING8_10", ID = 71},
                                       new CBNameID {Name = "OCTET_1", ID = 80},
                                       new CBNameID {Name = "OCTET_2", ID = 81}
                                   };
        }
        /// <summary>
        /// Eight timeout options whose Name texts run from "300" to "1000" in steps of 100.
        /// </summary>
        List<CBNameID> GetTimeOutCbDatas()
        {
            return new List<CBNameID>
                                   {
                                       new CBNameID {Name = "300", ID = 0},
                                       new CBNameID {Name = "400", ID = 1},
                                       new CBNameID {Name = "500", ID = 2},
                                       new CBNameID {Name = "600", ID = 0},
                                       new CBNameID {Name = "700", ID = 1},
                                       new CBNameID {Name = "800", ID = 2},
                                       new CBNameID {Name = "900", ID = 0},
                                       new CBNameID {Name = "1000", ID = 1}
                                   };
        }
        /// <summary>
        /// Access-mode options RW, RO and WO with IDs 0 to 2. Each is created with IsEnabled false,
        /// and every call returns new objects, so each grid row holds its own enabled state.
        /// </summary>
        List<CBNameID> GetReadModeCbDatas()
        {
            return new List<CBNameID>
                                   {
                                       new CBNameID {Name = "RW", ID = 0,IsEnabled = false},
                                       new CBNameID {Name = "RO", ID = 1,IsEnabled = false},
                                       new CBNameID {Name = "WO", ID = 2,IsEnabled = false}
                                   };
        }
        /// <summary>
        /// Twenty-one format options, "None" at ID 0 and then IDs 1 to 20 in list order, all
        /// created with IsEnabled false. The default format IDs used by the init methods (2, 5, 8
        /// and 10) all point into this list, so renumbering it changes those defaults.
        /// </summary>
        List<CBNameID> GetDataFormatCbDatas()
        {
            return new List<CBNameID>
                                   {
                                       new CBNameID {Name="None",ID=0,IsEnabled = false},
                                       new CBNameID {Name = "Float_0123", ID = 1,IsEnabled = false},
                                       new CBNameID {Name = "Float_1032", ID = 2,IsEnabled = false},
                                       new CBNameID {Name = "Float_3210", ID = 3,IsEnabled = false},
                                       new CBNameID {Name = "Float_2301", ID = 4,IsEnabled = false},
                                       new CBNameID {Name = "Unsigned8_0", ID = 5,IsEnabled = false},
                                       new CBNameID {Name = "Unsigned8_1", ID = 6,IsEnabled = false},
                                       new CBNameID {Name = "Unsigned16_01", ID = 7,IsEnabled = false},
                                       new CBNameID {Name = "Unsigned16_10", ID = 8,IsEnabled = false},
                                       new CBNameID {Name = "Unsigned32_0123", ID = 9,IsEnabled = false},
                                       new CBNameID {Name = "Unsigned32_1032", ID = 10,IsEnabled = false},
                                       new CBNameID {Name = "Unsigned32_3210", ID = 11,IsEnabled = false},
                                       new CBNameID {Name = "Unsigned32_2301", ID = 12,IsEnabled = false},
                                       new CBNameID {Name = "Signed8_0", ID = 13,IsEnabled = false},
                                       new CBNameID {Name = "Signed8_1", ID = 14,IsEnabled = false},
                                       new CBNameID {Name = "Signed16_01", ID = 15,IsEnabled = false},
                                       new CBNameID {Name = "Signed16_10", ID = 16,IsEnabled = false},
                                       new CBNameID {Name = "Signed32_0123", ID = 17,IsEnabled = false},
                                       new CBNameID {Name = "Signed32_1032", ID = 18,IsEnabled = false},
                                       new CBNameID {Name = "Signed32_3210", ID = 19,IsEnabled = false},
                                       new CBNameID {Name = "Signed32_2301", ID = 20,IsEnabled = false}
                                   };
        }
        #endregion
    }
}
