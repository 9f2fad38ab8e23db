/*
 * Turns the DP and HART gateway settings on screen into printable and exportable reports, and
 * connects the HART popup windows to the serial port chosen in the left tree. MappingDPTableDatas
 * copies the DP view-model grids into _DP_PrintTableDatas as display strings. PrintModbusToDPDatas
 * then pours those lists into a Word template through the bookmark and table helpers and opens a
 * print preview. HT_ExcelOutput feeds _HT_PrintTableData into an Excel template. The remaining
 * handlers resolve a port name from the tree selection and pass requests from the status monitor
 * and memory display windows to that port's _HARTToModbusDataHandle, storing the windows' update
 * methods as callbacks in fields.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;

using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.Views;
using Modbus_Gateway_Tools.ViewModels;
using Microsoft.Win32;
using LogToFile;
using Aspose.Words;
using System.Printing;
using System.Windows.Xps;
using Aspose.Cells;
using Aspose.Words.Tables;
using Aspose.Words.Rendering;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 组装DP设备的维护工具表格数据，用于Excel和Pdf输出
        /// </summary>
        /// <returns></returns>
        private bool MappingDPTableDatas()
        {
            // Only SystemException is caught, for example an index past the end of a grid or a
            // null reference. Because the catch leaves mid-way, lists filled before the failure
            // keep their new rows while later lists keep their old ones, and the method returns
            // false.
            try
            {
                // Created once and reused on later calls, which is why every list below is cleared
                // before it is refilled.
                if(null == _DP_PrintTableDatas)
                {
                    _DP_PrintTableDatas = new DP_PrintTableDatas();
                }

                /*公共信息*/
                _DP_PrintTableDatas.MfgID               = mftID.Text.ToString();
                // Index 0 of ComprehensiveParamsDGSource is the identifier number. Here it gets a
                // "0x" prefix, for example "1A2B" becomes "0x1A2B", while the exclusive table
                // below shows the same value without the prefix.
                _DP_PrintTableDatas.DevTypeID           = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                _DP_PrintTableDatas.ProtocolType        = protocolType.Text.ToString();
                 
                // Without this Clear, each print would append a second copy of the rows from the
                // previous call.
                _DP_PrintTableDatas.DPPublicInfoTableList.Clear();
                DPPublicPrintInfo publicInfoTmpData;
                for (int num = 0; num < DP_PublicDataSource.Count; num++)
                {
                    publicInfoTmpData           = new DPPublicPrintInfo();
                    publicInfoTmpData.Name      = DP_PublicDataSource[num].Name;
                    //大类型是Cb和CbR的是下拉框类型，需要单独取值
                    if("Cb" == DP_PublicDataSource[num].DataType ||
                        "CbR" == DP_PublicDataSource[num].DataType)
                    {
                        if (-1 == DP_PublicDataSource[num].SelectedID)
                        {
                            //尚未选择有效值
                            publicInfoTmpData.Value = "";
                        }
                        else
                        {
                            // Looks up the caption of the selected combo entry by ID.
                            // FirstOrDefault yields null when no entry has that ID, and
                            // DP_InsertTableRows later prints a null value as an empty cell.
                            string TmpValue = (from x
                                                in DP_PublicDataSource[num].CbData
                                                where DP_PublicDataSource[num].SelectedID == x.ID
                                                select x.Name).FirstOrDefault();
                            publicInfoTmpData.Value = TmpValue;
                        }
                    }
                    else
                    {
                        // Every other data type is copied from Values as it stands.
                        publicInfoTmpData.Value = DP_PublicDataSource[num].Values;
                    }
                    _DP_PrintTableDatas.DPPublicInfoTableList.Add(publicInfoTmpData);
                }

                // The exclusive table always has these five rows, taken by position from
                // ComprehensiveParamsDGSource. The report order is 0, 4, 2, 3, 1, not the source
                // order, so the grid needs at least five entries or an index exception ends the
                // mapping here.
                _DP_PrintTableDatas.DPExclusiveInfoTableList.Clear();

                DPExclusiveInfo identifierNum = new DPExclusiveInfo();
                identifierNum.Name = App.Source.LangText["DP_IdentifierNum"];
                identifierNum.Value = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                _DP_PrintTableDatas.DPExclusiveInfoTableList.Add(identifierNum);

                DPExclusiveInfo loopCmdCount = new DPExclusiveInfo();
                loopCmdCount.Name = App.Source.LangText["DP_LoopModbusCMDCount"];
                loopCmdCount.Value = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[4].Values;
                _DP_PrintTableDatas.DPExclusiveInfoTableList.Add(loopCmdCount);

                DPExclusiveInfo inputDataCount = new DPExclusiveInfo();
                inputDataCount.Name = App.Source.LangText["DP_InputDataCount"];
                inputDataCount.Value = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[2].Values;
                _DP_PrintTableDatas.DPExclusiveInfoTableList.Add(inputDataCount);

                DPExclusiveInfo outputDataCount = new DPExclusiveInfo();
                outputDataCount.Name = App.Source.LangText["DP_OutputDataCount"];
                outputDataCount.Value = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[3].Values;
                _DP_PrintTableDatas.DPExclusiveInfoTableList.Add(outputDataCount);

                DPExclusiveInfo identifierLength = new DPExclusiveInfo();
                identifierLength.Name = App.Source.LangText["DP_IdentifierLength"];
                identifierLength.Value = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[1].Values;
                _DP_PrintTableDatas.DPExclusiveInfoTableList.Add(identifierLength);

                _DP_PrintTableDatas.DPSetSerialAddrTableList.Clear();
                // Serial address setting rows: IsSetEnabled equal to 1 prints the enable caption,
                // and any other value prints the disable caption.
                for (int num = 0; num < DP_LoopModbusVMDataSource.SerialSetAddrDGSource.Count; num++)
                {
                    DPSetSerialAddrInfo SSAInfoTmp = new DPSetSerialAddrInfo();
                    if(1 == DP_LoopModbusVMDataSource.SerialSetAddrDGSource[num].IsSetEnabled)
                    {
                        SSAInfoTmp.IsEnabled = App.Source.LangText["DP_Enable"];
                    }
                    else
                    {
                        SSAInfoTmp.IsEnabled = App.Source.LangText["DP_Disable"];
                    }
                    // Unlike the other grids there is no -1 check here. An unselected or unmatched
                    // ID gives null, which later prints as an empty cell.
                    string TmpValue = (from x
                                       in DP_LoopModbusVMDataSource.SerialSetAddrDGSource[num].SetAddrFuncCodeCbDatas
                                       where DP_LoopModbusVMDataSource.SerialSetAddrDGSource[num].SetAddrSelectedID == x.ID
                                       select x.Name).FirstOrDefault();
                    SSAInfoTmp.FuncCode = TmpValue;
                    SSAInfoTmp.Address = DP_LoopModbusVMDataSource.SerialSetAddrDGSource[num].SSAddr.ToString();
                    // EffectiveByte equal to 1 selects the high byte caption; every other value,
                    // including 0, selects the low byte caption.
                    if(1 == DP_LoopModbusVMDataSource.SerialSetAddrDGSource[num].EffectiveByte)
                    {
                        SSAInfoTmp.IsValid = App.Source.LangText["DP_HighByte"];
                    }
                    else
                    {
                        SSAInfoTmp.IsValid = App.Source.LangText["DP_LowByte"];
                    }
                    
                    _DP_PrintTableDatas.DPSetSerialAddrTableList.Add(SSAInfoTmp);
                }

                // The read coil and read register grids have no update mode, so Mode is left
                // unset. DP_PrintLoopCMDTable leaves that column out for them.
                _DP_PrintTableDatas.DPReadCoilsInfoTableList.Clear();
                for (int num = 0; num < DP_LoopModbusVMDataSource.ReadCoilsDGSource.Count; num++)
                {
                    DPLoopCMDInfo LoopCMDInfoTmp = new DPLoopCMDInfo();
                    // Index, address and count are numeric in the grid and are turned into strings
                    // here. BytesDisp is copied as it stands.
                    LoopCMDInfoTmp.Index = DP_LoopModbusVMDataSource.ReadCoilsDGSource[num].RCIndex.ToString();
                    if (-1 == DP_LoopModbusVMDataSource.ReadCoilsDGSource[num].RCFuncCodeSelectedID)
                    {
                        LoopCMDInfoTmp.FuncCode = "";
                    }
                    else
                    {
                        string TmpValue = (from x
                                       in DP_LoopModbusVMDataSource.ReadCoilsDGSource[num].RCFuncCodeCbDatas
                                       where DP_LoopModbusVMDataSource.ReadCoilsDGSource[num].RCFuncCodeSelectedID == x.ID
                                       select x.Name).FirstOrDefault();
                        LoopCMDInfoTmp.FuncCode = TmpValue;
                    }                    
                    LoopCMDInfoTmp.Address = DP_LoopModbusVMDataSource.ReadCoilsDGSource[num].RCRegAddr.ToString();
                    LoopCMDInfoTmp.ByteCount = DP_LoopModbusVMDataSource.ReadCoilsDGSource[num].RCRegCount.ToString();
                    LoopCMDInfoTmp.BytesDisp = DP_LoopModbusVMDataSource.ReadCoilsDGSource[num].RCByteDisp;

                    _DP_PrintTableDatas.DPReadCoilsInfoTableList.Add(LoopCMDInfoTmp);
                }

                // Same mapping as the read coil grid, but with the read register field names.
                _DP_PrintTableDatas.DPReadRegInfoTableList.Clear();
                for (int num = 0; num < DP_LoopModbusVMDataSource.ReadRegDGSource.Count; num++)
                {
                    DPLoopCMDInfo LoopCMDInfoTmp = new DPLoopCMDInfo();
                    LoopCMDInfoTmp.Index = DP_LoopModbusVMDataSource.ReadRegDGSource[num].ReadRegIndex.ToString();
                    if (-1 == DP_LoopModbusVMDataSource.ReadRegDGSource[num].ReadRegFuncCodeSelectedID)
                    {
                        LoopCMDInfoTmp.FuncCode = "";
                    }
                    else
                    {
                        string TmpValue = (from x
                                       in DP_LoopModbusVMDataSource.ReadRegDGSource[num].ReadRegFuncCodeCbDatas
                                           where DP_LoopModbusVMDataSource.ReadRegDGSource[num].ReadRegFuncCodeSelectedID == x.ID
                                       select x.Name).FirstOrDefault();
                        LoopCMDInfoTmp.FuncCode = TmpValue;
                    }                    
                    LoopCMDInfoTmp.Address = DP_LoopModbusVMDataSource.ReadRegDGSource[num].ReadRegRegAddr.ToString();
                    LoopCMDInfoTmp.ByteCount = DP_LoopModbusVMDataSource.ReadRegDGSource[num].ReadRegRegCount.ToString();
                    LoopCMDInfoTmp.BytesDisp = DP_LoopModbusVMDataSource.ReadRegDGSource[num].ReadRegByteDisp;

                    _DP_PrintTableDatas.DPReadRegInfoTableList.Add(LoopCMDInfoTmp);
                }

                // The write grids add an update mode. A value of 1 prints the DP_UpdateMode1 text,
                // and any other byte value prints DP_UpdateMode0.
                _DP_PrintTableDatas.DPWriteCoilsInfoTableList.Clear();
                for (int num = 0; num < DP_LoopModbusVMDataSource.WriteCoilsDGSource.Count; num++)
                {
                    DPLoopCMDInfo LoopCMDInfoTmp = new DPLoopCMDInfo();
                    LoopCMDInfoTmp.Index = DP_LoopModbusVMDataSource.WriteCoilsDGSource[num].WCIndex.ToString();
                    if (-1 == DP_LoopModbusVMDataSource.WriteCoilsDGSource[num].WCFuncCodeSelectedID)
                    {
                        LoopCMDInfoTmp.FuncCode = "";
                    }
                    else
                    {
                        string TmpValue = (from x
                                       in DP_LoopModbusVMDataSource.WriteCoilsDGSource[num].WCFuncCodeCbDatas
                                           where DP_LoopModbusVMDataSource.WriteCoilsDGSource[num].WCFuncCodeSelectedID == x.ID
                                       select x.Name).FirstOrDefault();
                        LoopCMDInfoTmp.FuncCode = TmpValue;
                    }                    
                    LoopCMDInfoTmp.Address = DP_LoopModbusVMDataSource.WriteCoilsDGSource[num].WCAddr.ToString();
                    LoopCMDInfoTmp.ByteCount = DP_LoopModbusVMDataSource.WriteCoilsDGSource[num].WCCount.ToString();
                    byte ModeTmpValue = DP_LoopModbusVMDataSource.WriteCoilsDGSource[num].WCUpdateMode;
                    if (1 == ModeTmpValue)
                    {
                        LoopCMDInfoTmp.Mode = App.Source.LangText["DP_UpdateMode1"];
                    }
                    else
                    {
                        LoopCMDInfoTmp.Mode = App.Source.LangText["DP_UpdateMode0"];
                    }
                    LoopCMDInfoTmp.BytesDisp = DP_LoopModbusVMDataSource.WriteCoilsDGSource[num].WCByteDisp;

                    _DP_PrintTableDatas.DPWriteCoilsInfoTableList.Add(LoopCMDInfoTmp);
                }

                // Same as the write coil grid, with the write register field names and the same
                // 1-versus-other mode rule.
                _DP_PrintTableDatas.DPWriteRegInfoTableList.Clear();
                for (int num = 0; num < DP_LoopModbusVMDataSource.WriteRegDGSource.Count; num++)
                {
                    DPLoopCMDInfo LoopCMDInfoTmp = new DPLoopCMDInfo();
                    LoopCMDInfoTmp.Index = DP_LoopModbusVMDataSource.WriteRegDGSource[num].WRegIndex.ToString();
                    if (-1 == DP_LoopModbusVMDataSource.WriteRegDGSource[num].WRegFuncCodeSelectedID)
                    {
                        LoopCMDInfoTmp.FuncCode = "";
                    }
                    else
                    {
                        string TmpValue = (from x
                                       in DP_LoopModbusVMDataSource.WriteRegDGSource[num].WRegFuncCodeCbDatas
                                           where DP_LoopModbusVMDataSource.WriteRegDGSource[num].WRegFuncCodeSelectedID == x.ID
                                       select x.Name).FirstOrDefault();
                        LoopCMDInfoTmp.FuncCode = TmpValue;
                    }                    
                    LoopCMDInfoTmp.Address = DP_LoopModbusVMDataSource.WriteRegDGSource[num].WRegRegAddr.ToString();
                    LoopCMDInfoTmp.ByteCount = DP_LoopModbusVMDataSource.WriteRegDGSource[num].WRegRegCount.ToString();
                    byte ModeTmpValue = DP_LoopModbusVMDataSource.WriteRegDGSource[num].WRegUpdateMode;
                    if(1 == ModeTmpValue)
                    {
                        LoopCMDInfoTmp.Mode = App.Source.LangText["DP_UpdateMode1"];
                    }
                    else
                    {
                        LoopCMDInfoTmp.Mode = App.Source.LangText["DP_UpdateMode0"];
                    }
                    LoopCMDInfoTmp.BytesDisp = DP_LoopModbusVMDataSource.WriteRegDGSource[num].WRegByteDisp;

                    _DP_PrintTableDatas.DPWriteRegInfoTableList.Add(LoopCMDInfoTmp);
                }

                _DP_PrintTableDatas.DPIOCfgInfoTableList.Clear();
                for (int num = 0; num < DP_LoopModbusVMDataSource.IOCfgDGSource.Count; num++)
                {
                    DPIOCfgInfo IOCfgInfoTmp = new DPIOCfgInfo();
                    IOCfgInfoTmp.Index = DP_LoopModbusVMDataSource.IOCfgDGSource[num].Index.ToString();
                    // IOData is written in hexadecimal, upper case, with no prefix or zero
                    // padding. For example 26 becomes "1A" and 255 becomes "FF".
                    IOCfgInfoTmp.Data = (Convert.ToString(DP_LoopModbusVMDataSource.IOCfgDGSource[num].IOData, 16)).ToUpper();
                    // Continuity equal to 1 prints the change-continuity caption; any other value
                    // prints the always caption.
                    if(1 == DP_LoopModbusVMDataSource.IOCfgDGSource[num].Continuity)
                    {
                        IOCfgInfoTmp.Mode = App.Source.LangText["DP_ChangeContinuity"];
                    }
                    else
                    {
                        IOCfgInfoTmp.Mode = App.Source.LangText["DP_AlwaysContinuity"];
                    }

                    _DP_PrintTableDatas.DPIOCfgInfoTableList.Add(IOCfgInfoTmp);
                }

                _DP_PrintTableDatas.DPParametricInfoTableList.Clear();
                // The loop is bounded by CMDCount, not by the grid's Count. CMDCount must not
                // exceed ParametricModbusDGSource.Count, or the index throws, the catch returns
                // false, and this list is left partly filled.
                for (int num = 0; num < DP_ParametricModbusDataSource.CMDCount; num++)
                {
                    DPParametricInfo ParametricInfoTmp = new DPParametricInfo();
                    ParametricInfoTmp.Index = DP_ParametricModbusDataSource.ParametricModbusDGSource[num].Index.ToString();
                    if (-1 == DP_ParametricModbusDataSource.ParametricModbusDGSource[num].SelectFunCodeID)
                    {
                        ParametricInfoTmp.FuncCode = "";
                    }
                    else
                    {
                        string TmpValue = (from x
                                       in DP_ParametricModbusDataSource.ParametricModbusDGSource[num].FunCodeList
                                           where DP_ParametricModbusDataSource.ParametricModbusDGSource[num].SelectFunCodeID == x.ID
                                       select x.Name).FirstOrDefault();
                        ParametricInfoTmp.FuncCode = TmpValue;
                    }                    
                    // Address and GSDValue are assigned without conversion, while Index and
                    // ByteCount go through ToString.
                    ParametricInfoTmp.Address = DP_ParametricModbusDataSource.ParametricModbusDGSource[num].Address;
                    ParametricInfoTmp.ByteCount = DP_ParametricModbusDataSource.ParametricModbusDGSource[num].ByteCount.ToString();
                    ParametricInfoTmp.GSDValue = DP_ParametricModbusDataSource.ParametricModbusDGSource[num].GSDValue;

                    _DP_PrintTableDatas.DPParametricInfoTableList.Add(ParametricInfoTmp);
                }
            }
            catch (SystemException ex)
            {
                // The failure is only logged. The caller gets false, and no message is shown to
                // the user here.
                WriteExceptionLog(ex);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fills Templates\DP.docx with the identification fields and the nine tables that
        /// MappingDPTableDatas prepares (public, exclusive, serial address setting, the four loop
        /// command grids, IO configuration, parametric commands). It then asks for print
        /// confirmation and opens a print preview. In the template, each section is a header table
        /// followed by a bookmark where the data rows go, and tables are counted from 0 in document
        /// order: every section inserts one table after its header, so the header of section n is
        /// table 2n.
        /// </summary>
        private void PrintModbusToDPDatas()
        {
            try
            {
                // Must run first. It fills _DP_PrintTableDatas, and every section below reads it.
                MappingDPTableDatas();
                // The template is reloaded on every call, so bookmark text and tables from a
                // previous print never carry over into the next document.
                Document doc = new Document(AppDomain.CurrentDomain.BaseDirectory + "Templates\\DP.docx");
                // A single builder serves every helper below. Each helper moves its cursor with
                // MoveToCell or MoveToBookmark, so nothing depends on where the previous call left
                // it.
                DocumentBuilder builder = new DocumentBuilder(doc);

                //标题
                DP_SetBookmarkText(doc, "Title", App.Source.LangText["P_Title"]);
                // Each pair fills a caption bookmark from the language table and a value bookmark
                // from the mapped data.
                DP_SetBookmarkText(doc, "MftIDTab", App.Source.LangText["Info_MftID"]);
                DP_SetBookmarkText(doc, "MftID", _DP_PrintTableDatas.MfgID);
                DP_SetBookmarkText(doc, "DevIDTab", App.Source.LangText["Info_DevType"]);
                DP_SetBookmarkText(doc, "DevID", _DP_PrintTableDatas.DevTypeID);
                DP_SetBookmarkText(doc, "ProtocolTab", App.Source.LangText["Info_ProType"]);
                DP_SetBookmarkText(doc, "Protocol", _DP_PrintTableDatas.ProtocolType);

                //公共参数表
                DP_SetBookmarkText(doc, "PublicTableTitle", App.Source.LangText["DP_PublicParamTable"]);
                DP_SetBookmarkText(doc, "PublicTableName", App.Source.LangText["DG1_Name"]);
                DP_SetBookmarkText(doc, "PublicTableValue", App.Source.LangText["DG1_Value"]);
                List<string[]> publicRows = new List<string[]>();
                foreach (DPPublicPrintInfo item in _DP_PrintTableDatas.DPPublicInfoTableList)
                {
                    publicRows.Add(new string[] { item.Name, item.Value });
                }
                // Header table 0 supplies the widths of the two columns. For example, three public
                // parameters produce a three-row, two-column table at PublicTable.
                DP_InsertTableRows(doc, builder, 0, "PublicTable", 2, publicRows);

                //专有参数表
                DP_SetBookmarkText(doc, "ExclusiveTableTitle", App.Source.LangText["DP_ExclusiveParamTable"]);
                DP_SetBookmarkText(doc, "ExclusiveName", App.Source.LangText["DG1_Name"]);
                DP_SetBookmarkText(doc, "ExclusiveValue", App.Source.LangText["DG1_Value"]);
                List<string[]> exclusiveRows = new List<string[]>();
                foreach (DPExclusiveInfo item in _DP_PrintTableDatas.DPExclusiveInfoTableList)
                {
                    exclusiveRows.Add(new string[] { item.Name, item.Value });
                }
                // The index is 2 because the public section's newly inserted table is now table 1
                // in document order.
                DP_InsertTableRows(doc, builder, 2, "ExclusiveTable", 2, exclusiveRows);

                //串口设置地址表
                DP_SetBookmarkText(doc, "SerialAddrTableTitle", App.Source.LangText["DP_P_SerialAddrTitle"]);
                DP_SetBookmarkText(doc, "SerialAddrEnable", App.Source.LangText["DP_P_SetAddrEnable"]);
                DP_SetBookmarkText(doc, "SerialAddrFuncCode", App.Source.LangText["DP_P_FuncCode"]);
                DP_SetBookmarkText(doc, "SerialAddrAddr", App.Source.LangText["DG2_RegAddress"]);
                DP_SetBookmarkText(doc, "SerialAddrByte", App.Source.LangText["DP_P_EffectiveByte"]);
                List<string[]> serialAddrRows = new List<string[]>();
                foreach (DPSetSerialAddrInfo item in _DP_PrintTableDatas.DPSetSerialAddrTableList)
                {
                    serialAddrRows.Add(new string[] { item.IsEnabled, item.FuncCode, item.Address, item.IsValid });
                }
                // Four columns (enable, function code, address, effective byte), matched against
                // header table 4.
                DP_InsertTableRows(doc, builder, 4, "SerialAddrTable", 4, serialAddrRows);

                // The four loop command grids share the column captions; the write grids add the
                // update mode before the byte display.
                DP_PrintLoopCMDTable(doc, builder, 6, "ReadCoils", App.Source.LangText["DP_P_ReadCoilsTitle"], _DP_PrintTableDatas.DPReadCoilsInfoTableList, false);
                DP_PrintLoopCMDTable(doc, builder, 8, "ReadReg", App.Source.LangText["DP_P_ReadRegTitle"], _DP_PrintTableDatas.DPReadRegInfoTableList, false);
                DP_PrintLoopCMDTable(doc, builder, 10, "WriteCoils", App.Source.LangText["DP_P_WriteCoilsTitle"], _DP_PrintTableDatas.DPWriteCoilsInfoTableList, true);
                DP_PrintLoopCMDTable(doc, builder, 12, "WriteReg", App.Source.LangText["DP_P_WriteRegTitle"], _DP_PrintTableDatas.DPWriteRegInfoTableList, true);

                //IO配置表
                DP_SetBookmarkText(doc, "IOCfgTableTitle", App.Source.LangText["DP_P_IOCfgTitle"]);
                DP_SetBookmarkText(doc, "IOCfgIndex", App.Source.LangText["HT_Index"]);
                DP_SetBookmarkText(doc, "IOCfgData", App.Source.LangText["DP_P_IOCfgData"]);
                DP_SetBookmarkText(doc, "IOCfgMode", App.Source.LangText["DP_P_Continuity"]);
                List<string[]> ioCfgRows = new List<string[]>();
                foreach (DPIOCfgInfo item in _DP_PrintTableDatas.DPIOCfgInfoTableList)
                {
                    ioCfgRows.Add(new string[] { item.Index, item.Data, item.Mode });
                }
                // Three columns (index, hex data, continuity) against header table 14.
                DP_InsertTableRows(doc, builder, 14, "IOCfgTable", 3, ioCfgRows);

                //参数化命令表
                DP_SetBookmarkText(doc, "ParametricTableTitle", App.Source.LangText["DP_ParametricModbusParamTable"]);
                DP_SetBookmarkText(doc, "ParametricIndex", App.Source.LangText["HT_Index"]);
                DP_SetBookmarkText(doc, "ParametricFuncCode", App.Source.LangText["DP_P_FuncCode"]);
                DP_SetBookmarkText(doc, "ParametricAddr", App.Source.LangText["DG2_RegAddress"]);
                DP_SetBookmarkText(doc, "ParametricCount", App.Source.LangText["DP_P_Count"]);
                DP_SetBookmarkText(doc, "ParametricGSDValue", App.Source.LangText["DP_P_GSDValue"]);
                List<string[]> parametricRows = new List<string[]>();
                foreach (DPParametricInfo item in _DP_PrintTableDatas.DPParametricInfoTableList)
                {
                    parametricRows.Add(new string[] { item.Index, item.FuncCode, item.Address, item.ByteCount, item.GSDValue });
                }
                // The last section has five columns against header table 16. Any new section
                // inserted earlier in the template would shift this and every later index by two.
                DP_InsertTableRows(doc, builder, 16, "ParametricTable", 5, parametricRows);

                // Shown only after the whole document is built; cancel drops it without a preview.
                System.Windows.Controls.PrintDialog printDlg = new System.Windows.Controls.PrintDialog();
                // ShowDialog returns a nullable bool, and only an explicit false stops here.
                if (printDlg.ShowDialog() == false)
                {
                    return;
                }

                // The printer chosen in the dialog is handed to the print document by its name.
                System.Drawing.Printing.PrinterSettings printSettings = new System.Drawing.Printing.PrinterSettings();
                // The WPF dialog's queue is mapped onto System.Drawing printer settings through
                // its full name, because the preview prints through System.Drawing.Printing.
                printSettings.PrinterName = printDlg.PrintQueue.FullName;
                // Renders the Aspose document page by page for the System.Drawing printing
                // pipeline, using the chosen printer settings.
                AsposeWordsPrintDocument printDocument = new AsposeWordsPrintDocument(doc);
                printDocument.PrinterSettings = printSettings;

                // The preview window appears in the taskbar, can be minimised, and opens at a zoom
                // of 1, which is 100 percent.
                ActivePrintPreviewDialog printPreviewDialog = new ActivePrintPreviewDialog();
                printPreviewDialog.Hide();
                printPreviewDialog.PrintPreviewControl.InvalidatePreview();
                printPreviewDialog.Document = printDocument;
                printPreviewDialog.ShowInTaskbar = true;
                printPreviewDialog.MinimizeBox = true;
                printPreviewDialog.PrintPreviewControl.Zoom = 1;
                // DocumentName is the name the print job carries while it is printed.
                printPreviewDialog.Document.DocumentName = "Modbus Parameters.docx";
                // Blocks until the preview is closed. Both the dialog and the print document are
                // disposed afterwards, so neither is reused.
                printPreviewDialog.ShowDialog();
                printPreviewDialog.Dispose();
                printDocument.Dispose();
            }
            catch (SystemException ex)
            {
                // A missing template, bookmark or header table ends here: logged, no preview.
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// One loop command section of the DP report: its title, its column captions and its rows.
        /// The bookmarks are named from the prefix (ReadCoilsTableTitle, ReadCoilsIndex, ...,
        /// ReadCoilsTable).
        /// </summary>
        private void DP_PrintLoopCMDTable(Document doc, DocumentBuilder builder, int headerTableIndex, string prefix, string title, List<DPLoopCMDInfo> list, bool isWrite)
        {
            // The title and all six captions are set for every grid. A read-grid template with no
            // Mode bookmark is simply skipped by DP_SetBookmarkText.
            DP_SetBookmarkText(doc, prefix + "TableTitle", title);
            DP_SetBookmarkText(doc, prefix + "Index", App.Source.LangText["HT_Index"]);
            DP_SetBookmarkText(doc, prefix + "FuncCode", App.Source.LangText["DP_P_FuncCode"]);
            DP_SetBookmarkText(doc, prefix + "Addr", App.Source.LangText["DG2_RegAddress"]);
            DP_SetBookmarkText(doc, prefix + "Count", App.Source.LangText["DP_P_Count"]);
            DP_SetBookmarkText(doc, prefix + "Mode", App.Source.LangText["DP_P_UpdateMode"]);
            DP_SetBookmarkText(doc, prefix + "Bytes", App.Source.LangText["DP_P_BytesDisp"]);
            List<string[]> rows = new List<string[]>();
            foreach (DPLoopCMDInfo item in list)
            {
                // Write rows put Mode between ByteCount and BytesDisp, so the arrays line up with
                // the six header columns. Read rows skip Mode and have five.
                if (isWrite)
                {
                    rows.Add(new string[] { item.Index, item.FuncCode, item.Address, item.ByteCount, item.Mode, item.BytesDisp });
                }
                else
                {
                    rows.Add(new string[] { item.Index, item.FuncCode, item.Address, item.ByteCount, item.BytesDisp });
                }
            }
            // The column count must not exceed the number of cells in the first row of the header
            // table, or MoveToCell in DP_InsertTableRows throws.
            DP_InsertTableRows(doc, builder, headerTableIndex, prefix + "Table", isWrite ? 6 : 5, rows);
        }

        /// <summary>
        /// Label bookmarks are optional: one the template lacks is skipped.
        /// </summary>
        private void DP_SetBookmarkText(Document doc, string name, string text)
        {
            // A name that is not in the document yields null from the bookmark collection; that
            // null is what the check below relies on.
            Bookmark bookmark = doc.Range.Bookmarks[name];
            if (bookmark != null)
            {
                // Setting Text replaces whatever the bookmark currently encloses with this string.
                bookmark.Text = text;
            }
        }

        /// <summary>
        /// Writes the rows as a new table at the named bookmark, each column as wide as its cell in
        /// the first row of the header table, with single black borders and centred text, then
        /// clears the bookmark's placeholder. The table is inserted even without rows, so the header
        /// indices of the later sections hold. The bookmark must exist: a missing one throws.
        /// </summary>
        private void DP_InsertTableRows(Document doc, DocumentBuilder builder, int headerTableIndex, string bookmarkName, int columnsCount, List<string[]> rows)
        {
            // Read before MoveToBookmark, because MoveToCell moves the builder.
            List<double> cellWidths = new List<double>();
            // Reads the width of each cell in row 0 of the header table. For example, with
            // headerTableIndex 4 and columnsCount 4 it reads cells 0 to 3 of table 4.
            for (int i = 0; i < columnsCount; i++)
            {
                builder.MoveToCell(headerTableIndex, 0, i, 0);
                cellWidths.Add(builder.CellFormat.Width);
            }

            builder.MoveToBookmark(bookmarkName);
            // The new table starts at the bookmark position, directly after the header table in
            // the template.
            builder.StartTable();
            foreach (string[] row in rows)
            {
                for (int j = 0; j < columnsCount; j++)
                {
                    // The formatting is set after InsertCell for every cell, so each cell gets
                    // single black borders, the header width of its column, no vertical merge, and
                    // centred content.
                    builder.InsertCell();
                    builder.CellFormat.Borders.LineStyle = LineStyle.Single;
                    builder.CellFormat.Borders.Color = System.Drawing.Color.Black;
                    builder.CellFormat.Width = cellWidths[j];
                    builder.CellFormat.VerticalMerge = CellMerge.None;
                    builder.CellFormat.VerticalAlignment = CellVerticalAlignment.Center;
                    builder.ParagraphFormat.Alignment = ParagraphAlignment.Center;
                    // A value not found (null) prints as an empty cell.
                    builder.Write(row[j] ?? "");
                }
                // Each row array must have at least columnsCount entries, or row[j] throws. Every
                // caller builds arrays of exactly that length.
                builder.EndRow();
            }
            builder.EndTable();
            doc.Range.Bookmarks[bookmarkName].Text = "";
        }

        /// <summary>
        /// Exports the HART gateway configuration. It calls MappingHTTableDatas to fill
        /// _HT_PrintTableData, loads Templates\HT.xlsx, binds captions and data lists to named
        /// smart-marker data sources, processes the markers, and saves the result to a path the
        /// user chooses.
        /// </summary>
        private void HT_ExcelOutput()
        {
            try
            {
                MappingHTTableDatas();
                string FilePath = System.AppDomain.CurrentDomain.BaseDirectory + "Templates\\HT.xlsx";
                // The template is loaded fresh on every export, so markers processed in an earlier
                // export are never reused.
                Workbook workbook = new Workbook(FilePath);

                WorkbookDesigner designer;
                designer                = new WorkbookDesigner();
                designer.Workbook       = workbook;
                // Each key must match a smart-marker name in the template. A key the template does
                // not use is simply not placed anywhere.
                designer.SetDataSource("HT_Title", App.Source.LangText["HT_Title"]);
                designer.SetDataSource("MfgTile", App.Source.LangText["Info_MftID"]);
                designer.SetDataSource("ProtocolTile", App.Source.LangText["Info_ProType"]);
                designer.SetDataSource("MfgID", _HT_PrintTableData.MfgID);
                designer.SetDataSource("DevTypeTile", App.Source.LangText["Info_DevType"]);

                designer.SetDataSource("Index", App.Source.LangText["HT_Index"]);
                designer.SetDataSource("ShortAddrID", App.Source.LangText["HT_ShortAddr"]);
                designer.SetDataSource("CMDNumber", App.Source.LangText["HT_CMDNumber"]);
                designer.SetDataSource("CMDModeName", App.Source.LangText["HT_CMDModeName"]);
                designer.SetDataSource("SBAStart", App.Source.LangText["HT_SendBufferStartAddr"]);
                designer.SetDataSource("SBALength", App.Source.LangText["HT_SendBufferAddrLength"]);
                designer.SetDataSource("RBAStart", App.Source.LangText["HT_RcvBufferStartAddr"]);
                designer.SetDataSource("RBALength", App.Source.LangText["HT_RcvBufferAddrLength"]);
                designer.SetDataSource("SMdRAStart", App.Source.LangText["HT_SendModbusRegStartAddr"]);
                designer.SetDataSource("SMdbRALength", App.Source.LangText["HT_SendModbusRegAddrLength"]);
                designer.SetDataSource("RMdRaStart", App.Source.LangText["HT_RcvModbusRegStartAddr"]);
                designer.SetDataSource("RMdRALength", App.Source.LangText["HT_RcvModbusRegAddrLength"]);

                designer.SetDataSource("DevTypeID", _HT_PrintTableData.DevTypeID);
                designer.SetDataSource("ProtocolType", _HT_PrintTableData.ProtocolType);
                designer.SetDataSource("HT_MdCfgTableTile", App.Source.LangText["HT_MdCfgTableTile"]);
                // The three list sources expand to one worksheet row per item when Process runs;
                // the three title sources are single values.
                designer.SetDataSource("HTModbusCfgInfo", _HT_PrintTableData.ModbusCfgDatasTableList);
                designer.SetDataSource("HT_HTCfgTableTile", App.Source.LangText["HT_HTCfgTableTile"]);
                designer.SetDataSource("HTHARTCfgInfo", _HT_PrintTableData.HARTCfgParamTableList);
                designer.SetDataSource("HT_CMDCfgTableTile", App.Source.LangText["HT_CMDCfgTableTile"]);
                designer.SetDataSource("CMDCfgInfo", _HT_PrintTableData.CMDDataTableList);
                designer.SetDataSource("DATATIMETitle", App.Source.LangText["T_DataTime"]);
                // The date uses the short date format of the current culture, so its layout
                // depends on the machine's settings.
                designer.SetDataSource("DATATIME", DateTime.Now.ToShortDateString());

                // Process must come after every SetDataSource call and before Save, since it is
                // the step that writes the bound values into the cells.
                designer.Process();

                SaveFileDialog saveFileDialog  = new SaveFileDialog();
                saveFileDialog.FileName        = "HARTToModbusCfgDatas.xlsx";
                saveFileDialog.Filter          = "Excel File（*.xlsx）|*.xlsx";
                saveFileDialog.FilterIndex     = 1;
                saveFileDialog.RestoreDirectory = true;
                // If the dialog is cancelled or closed, the processed workbook is dropped and
                // nothing is written.
                if (true == saveFileDialog.ShowDialog())
                {
                    string FileName = saveFileDialog.FileName.ToString();
                    workbook.Save(FileName);
                }
            }
            catch (SystemException ex)
            {
                // A missing template or a save failure is only logged; the user gets no message
                // from here.
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Opens the gateway status monitor as a modal window. The window is given ReqGWSDatas to
        /// call when it needs data, and its UpdateStatusDatas method is registered through
        /// UpdatGWSCallbackFunc.
        /// </summary>
        private void HT_GWSMonitor_Clicked(object sender, RoutedEventArgs e)
        {
            HMGatewayStatusMonitor _HMGatewayStatusMonitor = new HMGatewayStatusMonitor();
            _HMGatewayStatusMonitor.GetGWSDatasCallBackFunc(ReqGWSDatas);
            UpdatGWSCallbackFunc(_HMGatewayStatusMonitor.UpdateStatusDatas);

            // The dialog result is not used; the call matters only because it blocks until the
            // window closes.
            if (true == _HMGatewayStatusMonitor.ShowDialog())
            {
            }
        }

        /// <summary>
        /// Asks the gateway on the selected port for its status data, resolving the port name from
        /// the current tree selection each time it is called.
        /// </summary>
        private void ReqGWSDatas()
        {
            try
            {
                string _CurrentPortName = string.Empty;
                _RtlFlag = false;
                // The null case means nothing is selected in the left menu tree.
                TreeViewItem treeItem = FindTreeViewItem(TvLeftMenu);
                //没有选中任何项的时候
                if (treeItem == null)
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }
                // A top-level item has no TreeViewItem parent and is rejected with the same
                // no-device message.
                if ((treeItem.Parent as TreeViewItem) == null)
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }
                // A leaf item stands for a device, so its parent's header is used as the port
                // name. For example, a device selected under "COM3" resolves to "COM3".
                if (!treeItem.HasItems)
                {
                    treeItem = treeItem.Parent as TreeViewItem;
                }
                // This is a local variable, so the _CurrentPortName field used by the memory
                // display handlers is left unchanged.
                _CurrentPortName = treeItem.Header.ToString();
                statusInfo.Text = string.Empty;
                // The request is sent only when the port is registered and has a HART handler;
                // otherwise nothing happens and no message is shown.
                if ((_SerialPortManageDic.ContainsKey(_CurrentPortName)) &&
                    (_SerialPortManageDic[_CurrentPortName]._HARTToModbusDataHandle != null))
                {
                    _SerialPortManageDic[_CurrentPortName]._HARTToModbusDataHandle.ReadGatewayStatusDatas();
                }
            }
            catch (Exception ex)
            {
                // The failure text is bound to the LangText indexer of LanguageSource rather than
                // assigned as a string.
                Binding text = new Binding("LangText[Msg_DLDGFail]");
                text.Source = LanguageSource;
                HelpInfo.SetBinding(TextBlock.TextProperty, text);
                WriteExceptionLog(ex);
                return;
            }
        }

        /// <summary>
        /// 登记协议栈切换仿真界面数据变化回调函数
        /// </summary>
        /// <param name="_UpdatePASwitchCallback">协议栈切换仿真界面的委托函数</param>
        public void SetUpdatePASwitchCallbackFunc(UpdatePASwitchCallback _UpdatePASwitchCallback)
        {
            try
            {
                // Only one callback is kept; a later registration replaces the earlier one.
                this._UpdatePASwitchCallback = _UpdatePASwitchCallback;
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Opens the memory display window for the port resolved from the tree, using the same
        /// selection rules as ReqGWSDatas.
        /// </summary>
        private void HT_MemDisp_Clicked(object sender, RoutedEventArgs e)
        {
            //N.2.2	【内存显示设置】某一HART网关POUP窗口设计
            _RtlFlag = false;
            TreeViewItem treeItem = FindTreeViewItem(TvLeftMenu);
            //没有选中任何项的时候
            if (treeItem == null)
            {
                MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                return;
            }
            if ((treeItem.Parent as TreeViewItem) == null)
            {
                MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                return;
            }
            if (!treeItem.HasItems)
            {
                treeItem = treeItem.Parent as TreeViewItem;
            }
            // Unlike ReqGWSDatas, this stores the port name in the field. The four memory display
            // handlers read that field, so they act on the port chosen here even if the tree
            // selection changes later.
            _CurrentPortName = treeItem.Header.ToString();
            // The window receives four request delegates, and its three update methods are
            // registered as this window's callbacks. Each registration replaces the one stored for
            // any window opened earlier.
            MemerryDisplayWindow _MemerryDisplayWindow = new MemerryDisplayWindow();
            _MemerryDisplayWindow.SetGetInputDatasFunc(ReqMDInputDatas);
            _MemerryDisplayWindow.SetGetOutputDatasFunc(ReqMDOutputDatas);
            _MemerryDisplayWindow.SetSetOutputDatasFunc(SetMDOutputDatas);
            _MemerryDisplayWindow.SetStopReadInputDataFunc(SetMDStopReadInputData);
            SetUpdateMDInputDataCallbackFunc(_MemerryDisplayWindow.UpdateInputDatasCallBackFunc);
            SetUpdateMDOutputDataCallbackFunc(_MemerryDisplayWindow.UpdateOutputDatasCallBackFunc);
            GetUpdateSetOutputDataCallbackFunc(_MemerryDisplayWindow.SetOutputDatasStatusCallbackFunc);

            // Modal. The result is unused, and the registered callbacks stay stored after the
            // window closes.
            if (true == _MemerryDisplayWindow.ShowDialog())
            {
            }
        }

        /// <summary>
        /// Passes the start address and length to the handler's ReadCurrentInputDatas unchanged; no
        /// range check is made here.
        /// </summary>
        private void ReqMDInputDatas(ushort startAddr, ushort length)
        {
            try
            {
                // If the port has since left the dictionary or has no handler, the request is
                // silently dropped.
                if ((_SerialPortManageDic.ContainsKey(_CurrentPortName)) &&
                    (_SerialPortManageDic[_CurrentPortName]._HARTToModbusDataHandle != null))
                {
                    _SerialPortManageDic[_CurrentPortName]._HARTToModbusDataHandle.ReadCurrentInputDatas(startAddr, length);
                }
            }
            catch (Exception ex)
            {
                // Errors show the same bound failure text in HelpInfo as ReqGWSDatas and are
                // logged.
                Binding text = new Binding("LangText[Msg_DLDGFail]");
                text.Source = LanguageSource;
                HelpInfo.SetBinding(TextBlock.TextProperty, text);
                WriteExceptionLog(ex);
                return;
            }
        }

        /// <summary>
        /// Same pattern as ReqMDInputDatas, but calls ReadCurrentOutputDatas.
        /// </summary>
        private void ReqMDOutputDatas(ushort startAddr, ushort length)
        {
            try
            {
                if ((_SerialPortManageDic.ContainsKey(_CurrentPortName)) &&
                    (_SerialPortManageDic[_CurrentPortName]._HARTToModbusDataHandle != null))
                {
                    _SerialPortManageDic[_CurrentPortName]._HARTToModbusDataHandle.ReadCurrentOutputDatas(startAddr, length);
                }
            }
            catch (Exception ex)
            {
                Binding text = new Binding("LangText[Msg_DLDGFail]");
                text.Source = LanguageSource;
                HelpInfo.SetBinding(TextBlock.TextProperty, text);
                WriteExceptionLog(ex);
                return;
            }
        }
        /// <summary>
        /// Passes the whole list of output values to the handler's SetAllOutputDatas in one call,
        /// without checking its contents.
        /// </summary>
        private void SetMDOutputDatas(List<OutputDataModel> datas)
        {
            try
            {
                if ((_SerialPortManageDic.ContainsKey(_CurrentPortName)) &&
                    (_SerialPortManageDic[_CurrentPortName]._HARTToModbusDataHandle != null))
                {
                    _SerialPortManageDic[_CurrentPortName]._HARTToModbusDataHandle.SetAllOutputDatas(datas);
                }
            }
            catch (Exception ex)
            {
                Binding text = new Binding("LangText[Msg_DLDGFail]");
                text.Source = LanguageSource;
                HelpInfo.SetBinding(TextBlock.TextProperty, text);
                WriteExceptionLog(ex);
                return;
            }
        }

        /// <summary>
        /// Passes the flag straight to SetStopReadInputData on the handler of the port stored in
        /// _CurrentPortName.
        /// </summary>
        private void SetMDStopReadInputData(bool flag)
        {
            try
            {
                if ((_SerialPortManageDic.ContainsKey(_CurrentPortName)) &&
                    (_SerialPortManageDic[_CurrentPortName]._HARTToModbusDataHandle != null))
                {
                    _SerialPortManageDic[_CurrentPortName]._HARTToModbusDataHandle.SetStopReadInputData(flag);
                }
            }
            catch (Exception ex)
            {
                Binding text = new Binding("LangText[Msg_DLDGFail]");
                text.Source = LanguageSource;
                HelpInfo.SetBinding(TextBlock.TextProperty, text);
                WriteExceptionLog(ex);
                return;
            }
        }

        /// <summary>
        /// 登记内存显示界面输入数据变化回调函数
        /// </summary>
        /// <param name="func">内存显示界面的委托函数</param>
        public void SetUpdateMDInputDataCallbackFunc(UpdateMDInputDataCallback func)
        {
            try
            {
                // Stores the memory display input callback, replacing any earlier one.
                this._UpdateMDInputDatasCallback = func;
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// 登记内存显示界面输出数据变化回调函数
        /// </summary>
        /// <param name="func">内存显示界面的委托函数</param>
        public void SetUpdateMDOutputDataCallbackFunc(UpdateMDOutputDataCallback func)
        {
            try
            {
                // Stores the memory display output callback, replacing any earlier one.
                this._UpdateMDOutputDatasCallback = func;
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// 登记内存显示界面设置输出数据变化回调函数
        /// </summary>
        /// <param name="func">内存显示界面的委托函数</param>
        public void GetUpdateSetOutputDataCallbackFunc(UpdateSetOutputDatasStatusCallback func)
        {
            try
            {
                // Despite the Get prefix, this stores the delegate in
                // _UpdateSetOutputDatasStatusCallback, replacing any earlier one.
                this._UpdateSetOutputDatasStatusCallback = func;
            }
            catch (Exception ex)
            {
                WriteExceptionLog(ex);
            }
        }
    }
}
