/*
 * Loads the string lists held in _FileLib into the window's view-model collections and text boxes,
 * one method per table or tab. Each list is flat, and a fixed stride gives each row its place: six
 * entries per DP write row, five per parametric command after two header entries, twelve per
 * custom command, and five per channel after one leading checked flag. UpdateFileDatasDevInfoDisp
 * must run before the public, analog and digital methods, because it fills protocolType.Text and
 * they branch on "FF" or "PA". The DP write and parametric methods log and rethrow parse or index
 * errors. The other methods log them and return, keeping whatever they had already assigned.
 */
using LogToFile;
using Microsoft.Win32;
using Modbus_Gateway_Tools.Data;
using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.ViewModels;
using Modbus_Gateway_Tools.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using Control = System.Windows.Controls.Control;
using MessageBox = System.Windows.MessageBox;
using TextBox = System.Windows.Controls.TextBox;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Rebuilds the DP write-coils grid from _FileLib._DPWriteCoilsCMDList, which holds six
        /// strings per row: index, function code ID, address, pre-configured total count, coil
        /// count and update mode. Integer division drops a trailing partial row, so 13 entries give
        /// two rows and entry 12 is never read.
        /// </summary>
        private void UpdateDpWriteCoilsDataFromFile()
        {
            try
            {
                // The grid is emptied first, so when the command list is null it stays empty
                // instead of keeping the rows of a previously loaded file.
                DP_LoopModbusVMDataSource.WriteCoilsDGSource.Clear();
                if (DP_LoopModbusVMDataSource != null && _FileLib._DPWriteCoilsCMDList != null)
                {
                    for (var i = 0; i < _FileLib._DPWriteCoilsCMDList.Count / 6; i++)
                    {
                        var dgWriteCoils = new DP_LoopWriteCoilsVM();
                        dgWriteCoils.IsUpdateRegCount = true;
                        // Offsets within a row run 0 to 5, so row i = 1 reads entries 6 to 11:
                        // entry 6 is the index, entry 7 the function code ID, entry 8 the address
                        // and entry 11 the update mode.
                        dgWriteCoils.WCIndex = int.Parse(_FileLib._DPWriteCoilsCMDList[6 * i]);
                        dgWriteCoils.WCAddr = _FileLib._DPWriteCoilsCMDList[6 * i + 2];
                        // Only this count and the update mode are parsed into narrow types.
                        // Address and coil count stay strings, so the grid shows them exactly as
                        // stored.
                        dgWriteCoils.WCPreCfgTotalCount = ushort.Parse(_FileLib._DPWriteCoilsCMDList[6 * i + 3]);
                        dgWriteCoils.WCCount = _FileLib._DPWriteCoilsCMDList[6 * i + 4];
                        dgWriteCoils.WCFuncCodeSelectedID = int.Parse(_FileLib._DPWriteCoilsCMDList[6 * i + 1]);
                        // byte.Parse accepts only 0 to 255, and ushort.Parse on the line above
                        // accepts only 0 to 65535. Values outside those ranges throw before the
                        // row is added.
                        dgWriteCoils.WCUpdateMode = byte.Parse(_FileLib._DPWriteCoilsCMDList[6 * i + 5]);
                        DP_LoopModbusVMDataSource.WriteCoilsDGSource.Add(dgWriteCoils);
                    }
                }
            }
            catch (System.SystemException ex)
            {
                // FormatException, OverflowException, ArgumentNullException and
                // ArgumentOutOfRangeException all derive from SystemException, so a bad or short
                // list is logged here and passed on to the load handler.
                WriteExceptionLog(ex);
                // The bare throw keeps the original stack trace, and the caller receives the same
                // exception after it has been logged.
                throw;
            }
        }

        /// <summary>
        /// Rebuilds the DP write-register grid the same way, with six entries per row in the same
        /// order: index, function code ID, register address, pre-configured total count, register
        /// count and update mode. For example, 18 entries give three rows, and the third row starts
        /// at entry 12.
        /// </summary>
        private void UpdateDpWriteRegDataFromFile()
        {
            try
            {
                // Cleared before the null check, like the coils grid, so a null register list
                // leaves the grid empty.
                DP_LoopModbusVMDataSource.WriteRegDGSource.Clear();
                if (DP_LoopModbusVMDataSource != null && _FileLib._DPWriteRegCMDList != null)
                {
                    for (var i = 0; i < _FileLib._DPWriteRegCMDList.Count / 6; i++)
                    {
                        var dgWriteReg = new DP_LoopWriteRegVM();
                        dgWriteReg.IsUpdateRegCount = true;
                        dgWriteReg.WRegIndex = int.Parse(_FileLib._DPWriteRegCMDList[6 * i]);
                        dgWriteReg.WRegRegAddr = _FileLib._DPWriteRegCMDList[6 * i + 2];
                        dgWriteReg.WRegPreCfgTotalCount = ushort.Parse(_FileLib._DPWriteRegCMDList[6 * i + 3]);
                        dgWriteReg.WRegRegCount = _FileLib._DPWriteRegCMDList[6 * i + 4];
                        dgWriteReg.WRegFuncCodeSelectedID = int.Parse(_FileLib._DPWriteRegCMDList[6 * i + 1]);
                        dgWriteReg.WRegUpdateMode = byte.Parse(_FileLib._DPWriteRegCMDList[6 * i + 5]);

                        DP_LoopModbusVMDataSource.WriteRegDGSource.Add(dgWriteReg);
                    }
                }
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                // Rethrown after logging, so the caller decides what a malformed register list
                // means for the rest of the load.
                throw;
            }
        }

        /////Update P4 DG////
        private void UpdateParametricModbusTableDis()
        {
            try
            {
                // _DPParametricModbusDatasList starts with two header entries, the command count
                // and the total data length. Five entries per command follow.
                var numP4DG = _FileLib._DPParametricModbusDatasList.Count();
                // An empty list installs a fresh empty collection and returns, so the two header
                // entries are never read and no parse can fail.
                if (numP4DG == 0)
                {
                    DP_ParametricModbusDataSource.ParametricModbusDGSource = new ObservableCollection<DP_ParametricModbusModel>();
                    return;
                }

                DP_ParametricModbusDataSource.ParametricModbusDGSource.Clear();
                // The data source object is replaced with defaults from DPInitDatasService.
                // CMDCount and DataTotalLen are then overwritten from header entries 0 and 1.
                DP_ParametricModbusDataSource = DPInitDatasService.GetParametricModbusInitDatas();
                DP_ParametricModbusDataSource.CMDCount = ushort.Parse(_FileLib._DPParametricModbusDatasList[0]);
                DP_ParametricModbusDataSource.DataTotalLen = int.Parse(_FileLib._DPParametricModbusDatasList[1]);
 
                int j = 0;
                // The loop count comes from the header value, not from the list length. Command i
                // reads entries 2 + 5i to 6 + 5i, so CMDCount 2 needs entries 2 to 11, and command
                // 1 takes its index from 7, function code ID from 8, address from 9, byte count
                // from 10 and GSD value from 11. A header count larger than the stored commands
                // raises ArgumentOutOfRangeException, which is logged and rethrown.
                for (var i = 0; i < DP_ParametricModbusDataSource.CMDCount; i++)
                {
                    var ParametricModbusData = new DP_ParametricModbusModel();
                    // Each row gets its own list from CBDataResource.GetWriteFunCode, assigned
                    // before SelectFunCodeID is set further down.
                    ParametricModbusData.FunCodeList = CBDataResource.GetWriteFunCode();
                    ParametricModbusData.Index = _FileLib._DPParametricModbusDatasList[2 + i * 5];
                    ParametricModbusData.IsUpdateData = true;
                    ParametricModbusData.ByteCount = _FileLib._DPParametricModbusDatasList[5 + i * 5];
                    ParametricModbusData.SelectFunCodeID = int.Parse(_FileLib._DPParametricModbusDatasList[3 + i * 5]);
                    ParametricModbusData.Address = _FileLib._DPParametricModbusDatasList[4 + i * 5];
                    ParametricModbusData.GSDValue = _FileLib._DPParametricModbusDatasList[6 + i * 5];
                    DP_ParametricModbusDataSource.ParametricModbusDGSource.Add(ParametricModbusData);
                    j++;
                }

            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
                // The exception is rethrown, as in the DP write methods, leaving any rows added so
                // far in the new collection.
                throw;
            }
        }
        //-----------Custom CMD Tab  HMCustomCMDSource-----------//
        private void UpdateCustomCmdCfgTableDis()
        {
            try
            {
                // The edit fields are reset to fixed defaults on every call, including when the
                // command list is empty and the method returns early.
                HMCustomCMDSource.EditShortAddrSelectedID = 0;
                HMCustomCMDSource.EditCMDNumber = "0";
                HMCustomCMDSource.EditCMDModeSelectedID = "1";
                HMCustomCMDSource.EditSendBufferStartAddr = "2000";
                HMCustomCMDSource.EditSendBufferAddrLength = "0";
                HMCustomCMDSource.EditRcvBufferStartAddr = "2000";
                HMCustomCMDSource.EditRcvBufferAddrLength = "0";
                var numCustomCMD = _FileLib._HMCustomCMDCfgValuesList.Count();

                if (numCustomCMD == 0)
                {
                    // The empty case assigns a new List instead of clearing the existing one, and
                    // returns before any entry is parsed.
                    HMCustomCMDSource.CMDDataGridDatas = new List<CMDDataGridDatas>();
                    return;
                }
                HMCustomCMDSource.CMDDataGridDatas.Clear();

                int j = 0;
                // Twelve entries per command, with any remainder ignored. For example, 30 entries
                // give two rows, row 1 starts at entry 12, and entries 24 to 29 are never read.
                // Within a row, offsets 3, 4, 6, 8 and 10 are kept as text, and the other offsets
                // are parsed with int.Parse.
                for (var i = 0; i < numCustomCMD / 12; i++)
                {
                    var dgitem = new CMDDataGridDatas();
                    dgitem.Index = int.Parse(_FileLib._HMCustomCMDCfgValuesList[i * 12]);
                    dgitem.ShortAddrSelectedID = int.Parse(_FileLib._HMCustomCMDCfgValuesList[1 + i * 12]);
                    dgitem.CMDNumber = int.Parse(_FileLib._HMCustomCMDCfgValuesList[2 + i * 12]);
                    dgitem.CMDModeName = _FileLib._HMCustomCMDCfgValuesList[3 + i * 12];
                    dgitem.SendBufferStartAddr = _FileLib._HMCustomCMDCfgValuesList[4 + i * 12];
                    dgitem.SendBufferAddrLength = int.Parse(_FileLib._HMCustomCMDCfgValuesList[5 + i * 12]);
                    dgitem.RcvBufferStartAddr = _FileLib._HMCustomCMDCfgValuesList[6 + i * 12];
                    dgitem.RcvBufferAddrLength = int.Parse(_FileLib._HMCustomCMDCfgValuesList[7 + i * 12]);
                    dgitem.SendModbusRegStartAddr = _FileLib._HMCustomCMDCfgValuesList[8 + i * 12];
                    dgitem.SendModbusRegAddrLength = int.Parse(_FileLib._HMCustomCMDCfgValuesList[9 + i * 12]);
                    dgitem.RcvModbusRegStartAddr = _FileLib._HMCustomCMDCfgValuesList[10 + i * 12];
                    dgitem.RcvModbusRegAddrLength =int.Parse(_FileLib._HMCustomCMDCfgValuesList[11 + i * 12]);
                    HMCustomCMDSource.CMDDataGridDatas.Add(dgitem);
                    j++;
                }
            }
            catch (System.SystemException ex)
            {
                // Unlike the DP methods, this one only logs. Rows parsed before the failing entry
                // stay in the grid, and the caller carries on.
                WriteExceptionLog(ex);
            }
        }

        ///-------Update Modbus Cfg Table --HT_ModbusCfgDatasSource-------///
        private void UpdateModbusCfgTableDis()
        {
            try
            {
                // Seven fixed positions map one-to-one onto rows 0 to 6 of
                // HT_ModbusCfgDatasSource. Entry 5 is copied as text into Values, and the others
                // are parsed into SelectedID. A failure at row n leaves rows before n updated and
                // rows from n on unchanged.
                HT_ModbusCfgDatasSource[0].SelectedID = int.Parse(_FileLib._HMModbusCfgValuesList[0]);
                HT_ModbusCfgDatasSource[1].SelectedID = int.Parse(_FileLib._HMModbusCfgValuesList[1]);
                HT_ModbusCfgDatasSource[2].SelectedID = int.Parse(_FileLib._HMModbusCfgValuesList[2]);
                HT_ModbusCfgDatasSource[3].SelectedID = int.Parse(_FileLib._HMModbusCfgValuesList[3]);
                HT_ModbusCfgDatasSource[4].SelectedID = int.Parse(_FileLib._HMModbusCfgValuesList[4]);
                HT_ModbusCfgDatasSource[5].Values = _FileLib._HMModbusCfgValuesList[5];
                HT_ModbusCfgDatasSource[6].SelectedID = int.Parse(_FileLib._HMModbusCfgValuesList[6]);
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        ///-------Update HART Configuration Table --HT_HARTCfgDatasSource-------///
        private void UpdateHARTCfgTableDis()
        {
            try
            {
                // Nine fixed positions map onto rows 0 to 8. Entry 2 goes into SelectedText and
                // entries 4, 7 and 8 into Values, all as strings, while the rest are parsed as
                // int. As with the Modbus table, a failure stops partway and is only logged.
                HT_HARTCfgDatasSource[0].SelectedID = int.Parse(_FileLib._HMHARTCfgValuesList[0]);
                HT_HARTCfgDatasSource[1].SelectedID = int.Parse(_FileLib._HMHARTCfgValuesList[1]);
                HT_HARTCfgDatasSource[2].SelectedText = _FileLib._HMHARTCfgValuesList[2];
                HT_HARTCfgDatasSource[3].SelectedID = int.Parse(_FileLib._HMHARTCfgValuesList[3]);
                HT_HARTCfgDatasSource[4].Values = _FileLib._HMHARTCfgValuesList[4];
                HT_HARTCfgDatasSource[5].SelectedID = int.Parse(_FileLib._HMHARTCfgValuesList[5]);
                HT_HARTCfgDatasSource[6].SelectedID = int.Parse(_FileLib._HMHARTCfgValuesList[6]);
                HT_HARTCfgDatasSource[7].Values = _FileLib._HMHARTCfgValuesList[7];
                HT_HARTCfgDatasSource[8].Values = _FileLib._HMHARTCfgValuesList[8];
            }
            catch (System.SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// The order matters because UpdateFileDatasDevInfoDisp sets protocolType.Text, which the
        /// public, analog and digital methods read. Each callee catches its own SystemException, so
        /// one malformed section does not stop the sections after it.
        /// </summary>
        private void UpdateFileLibDatasDisp()
        {
            UpdateFileDatasDevInfoDisp();
            UpdateFileDatasPublicInfoDisp();
            UpdateFileDatasAnalogInputInfoDisp();
            UpdateFileDatasAnalogOutputInfoDisp();
            UpdateFileDatasDigitalInputInfoDisp();
            UpdateFileDatasDigitalOutputInfoDisp();
            UpdateFileDatasFloatInfoDisp();
          
            UpdateFileDatasUNSIGN32InfoDisp();
            UpdateFileDatasUNSIGN16InfoDisp();
            UpdateFileDatasUNSIGN8InfoDisp();
            UpdateFileDatasOctetInfoDisp();

        }

        /// <summary>
        /// Runs the same sequence as UpdateFileLibDatasDisp, then calls
        /// UpdatePAExclusiveInfoDatasDis last, after every shared section has been applied.
        /// </summary>
        private void UpdatePAFileLibDatasDisp()
        {
            UpdateFileDatasDevInfoDisp();
            UpdateFileDatasPublicInfoDisp();
            UpdateFileDatasAnalogInputInfoDisp();
            UpdateFileDatasAnalogOutputInfoDisp();
            UpdateFileDatasDigitalInputInfoDisp();
            UpdateFileDatasDigitalOutputInfoDisp();
            UpdateFileDatasFloatInfoDisp();

            UpdateFileDatasUNSIGN32InfoDisp();
            UpdateFileDatasUNSIGN16InfoDisp();
            UpdateFileDatasUNSIGN8InfoDisp();
            UpdateFileDatasOctetInfoDisp();
            UpdatePAExclusiveInfoDatasDis();
        }

        /// <summary>
        /// Entries 0, 1 and 2 go into mftID, devType and protocolType. The text left in
        /// protocolType is what the following section methods compare against "FF" and "PA".
        /// </summary>
        private void UpdateFileDatasDevInfoDisp()
        {
            try
            {
                mftID.Text = _FileLib._DevInfoValuesList[0];
                devType.Text = _FileLib._DevInfoValuesList[1];
                protocolType.Text = _FileLib._DevInfoValuesList[2];
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }

        }

        private void UpdateFileDatasPublicInfoDisp()
        {
            try
            {
                // The comparison is exact and case-sensitive. Any other protocol text leaves the
                // combo box and PublicDataSource as they were.
                if (protocolType.Text== "FF")
                {
                    // Setting ItemsSource to null first makes the next assignment a change even if
                    // the same list was already bound. SelectedIndex 0 then picks that list's
                    // first entry.
                    CbSelectModel.ItemsSource = null;
                    CbSelectModel.ItemsSource = _FFH1ToModbusCbList;
                    CbSelectModel.SelectedIndex = 0;
                    // A fresh default collection from Data.GetDgInfo1List replaces the bound one
                    // before file values are applied. This branch reads 21 entries, 0 to 20.
                    // Entries 1, 16 and 18 are text, and the rest are parsed into SelectedID.
                    PublicDataSource = Data.GetDgInfo1List();
                    
                    PublicDataSource[0].SelectedID = int.Parse(_FileLib._PublicValuesList[0]);
                    PublicDataSource[1].Values = _FileLib._PublicValuesList[1];
                    PublicDataSource[2].SelectedID = int.Parse(_FileLib._PublicValuesList[2]);
                    PublicDataSource[3].SelectedID = int.Parse(_FileLib._PublicValuesList[3]);
                    PublicDataSource[4].SelectedID = int.Parse(_FileLib._PublicValuesList[4]);
                    PublicDataSource[5].SelectedID = int.Parse(_FileLib._PublicValuesList[5]);
                    PublicDataSource[6].SelectedID = int.Parse(_FileLib._PublicValuesList[6]);
                    PublicDataSource[7].SelectedID = int.Parse(_FileLib._PublicValuesList[7]);
                    PublicDataSource[8].SelectedID = int.Parse(_FileLib._PublicValuesList[8]);
                    PublicDataSource[9].SelectedID = int.Parse(_FileLib._PublicValuesList[9]);
                    PublicDataSource[10].SelectedID = int.Parse(_FileLib._PublicValuesList[10]);
                    PublicDataSource[11].SelectedID = int.Parse(_FileLib._PublicValuesList[11]);
                    PublicDataSource[12].SelectedID = int.Parse(_FileLib._PublicValuesList[12]);
                    PublicDataSource[13].SelectedID = int.Parse(_FileLib._PublicValuesList[13]);
                    PublicDataSource[14].SelectedID = int.Parse(_FileLib._PublicValuesList[14]);
                    PublicDataSource[15].SelectedID = int.Parse(_FileLib._PublicValuesList[15]);
                    PublicDataSource[16].Values = _FileLib._PublicValuesList[16];
                    PublicDataSource[17].SelectedID = int.Parse(_FileLib._PublicValuesList[17]);
                    PublicDataSource[18].Values = _FileLib._PublicValuesList[18];
                    PublicDataSource[19].SelectedID = int.Parse(_FileLib._PublicValuesList[19]);
                    PublicDataSource[20].SelectedID = int.Parse(_FileLib._PublicValuesList[20]);
                    
                    
                }
                else if(protocolType.Text == "PA")
                {
                    CbSelectModel.ItemsSource = null;
                    CbSelectModel.ItemsSource = _PAToModbusCbList;
                    CbSelectModel.SelectedIndex = 0;
                    // The PA branch starts from PAInitDatasService defaults and reads 20 entries,
                    // 0 to 19. It uses the same text positions 1, 16 and 18, and never reads entry
                    // 20.
                    PublicDataSource = PAInitDatasService.GetDgInfo1List();
                    PublicDataSource[0].SelectedID = int.Parse(_FileLib._PublicValuesList[0]);
                    PublicDataSource[1].Values = _FileLib._PublicValuesList[1];
                    PublicDataSource[2].SelectedID = int.Parse(_FileLib._PublicValuesList[2]);
                    PublicDataSource[3].SelectedID = int.Parse(_FileLib._PublicValuesList[3]);
                    PublicDataSource[4].SelectedID = int.Parse(_FileLib._PublicValuesList[4]);
                    PublicDataSource[5].SelectedID = int.Parse(_FileLib._PublicValuesList[5]);
                    PublicDataSource[6].SelectedID = int.Parse(_FileLib._PublicValuesList[6]);
                    PublicDataSource[7].SelectedID = int.Parse(_FileLib._PublicValuesList[7]);
                    PublicDataSource[8].SelectedID = int.Parse(_FileLib._PublicValuesList[8]);
                    PublicDataSource[9].SelectedID = int.Parse(_FileLib._PublicValuesList[9]);
                    PublicDataSource[10].SelectedID = int.Parse(_FileLib._PublicValuesList[10]);
                    PublicDataSource[11].SelectedID = int.Parse(_FileLib._PublicValuesList[11]);
                    PublicDataSource[12].SelectedID = int.Parse(_FileLib._PublicValuesList[12]);
                    PublicDataSource[13].SelectedID = int.Parse(_FileLib._PublicValuesList[13]);
                    PublicDataSource[14].SelectedID = int.Parse(_FileLib._PublicValuesList[14]);
                    PublicDataSource[15].SelectedID = int.Parse(_FileLib._PublicValuesList[15]);
                    PublicDataSource[16].Values = _FileLib._PublicValuesList[16];
                    PublicDataSource[17].SelectedID = int.Parse(_FileLib._PublicValuesList[17]);
                    PublicDataSource[18].Values = _FileLib._PublicValuesList[18];
                    PublicDataSource[19].SelectedID = int.Parse(_FileLib._PublicValuesList[19]);

                }
                

            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }

        }

        private void UpdateFileDatasAnalogInputInfoDisp()
        {
            try
            {
                // channelCount stays 0 when the protocol is neither FF nor PA. In that case only
                // channel 0 is written, into whatever collection AnalogInputDataSource already
                // holds.
                var channelCount = 0;
                if (protocolType.Text== "FF")
                {
                    AnalogInputDataSource = Data.GetAnalogInputInitDatas();
                    channelCount = 8;
                }
                else if(protocolType.Text=="PA")
                {
                    AnalogInputDataSource = PAInitDatasService.GetAnalogInputInitDatas();
                    channelCount = 4;
                }
                // Entry 0 is a single checked flag, read only for channel 0. bool.Parse accepts
                // "True" or "False" in any letter case. Entries 1 to 5 then hold channel 0's mode,
                // read function code, write function code, data format and address.
                AnalogInputDataSource[0].IsChecked = bool.Parse(_FileLib._AnalogInputValuesList[0]);
                AnalogInputDataSource[0].SelectModeIndex = int.Parse(_FileLib._AnalogInputValuesList[1]);
                AnalogInputDataSource[0].SelectReadFunCodeID = int.Parse(_FileLib._AnalogInputValuesList[2]);
                AnalogInputDataSource[0].SelectWriteFunCodeID = int.Parse(_FileLib._AnalogInputValuesList[3]);
                AnalogInputDataSource[0].SelectDataFormatID = int.Parse(_FileLib._AnalogInputValuesList[4]);
                AnalogInputDataSource[0].Address = _FileLib._AnalogInputValuesList[5];

                // Channel i reads entries 5i + 1 to 5i + 5, so channel 1 uses 6 to 10. FF's 8
                // channels need 41 entries (the last at index 40), and PA's 4 channels need 21. A
                // shorter list stops at the first missing channel, and the exception is logged.
                for (int i = 1; i < channelCount; i++)
                {
                    AnalogInputDataSource[i].SelectModeIndex = int.Parse(_FileLib._AnalogInputValuesList[i * 5 + 1]);
                    AnalogInputDataSource[i].SelectReadFunCodeID = int.Parse(_FileLib._AnalogInputValuesList[i * 5 + 2]);
                    AnalogInputDataSource[i].SelectWriteFunCodeID = int.Parse(_FileLib._AnalogInputValuesList[i * 5 + 3]);
                    AnalogInputDataSource[i].SelectDataFormatID = int.Parse(_FileLib._AnalogInputValuesList[i * 5 + 4]);
                    AnalogInputDataSource[i].Address = _FileLib._AnalogInputValuesList[i * 5 + 5];
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        private void UpdateFileDatasAnalogOutputInfoDisp()
        {
            try
            {
                // Same layout as the analog input list: entry 0 is channel 0's checked flag, then
                // five entries per channel.
                var channelCount = 0;
                if (protocolType.Text == "FF")
                {
                    // FF and PA each install fresh defaults from their own init service before the
                    // file values overwrite them.
                    AnalogOutputDataSource = Data.GetAnalogOutputInitDatas();
                    channelCount = 8;
                }
                else if (protocolType.Text == "PA")
                {
                    AnalogOutputDataSource = PAInitDatasService.GetAnalogOutputInitDatas();
                    channelCount = 4;
                }
                AnalogOutputDataSource[0].IsChecked = bool.Parse(_FileLib._AnalogOutputValuesList[0]);
                AnalogOutputDataSource[0].SelectModeIndex = int.Parse(_FileLib._AnalogOutputValuesList[1]);
                AnalogOutputDataSource[0].SelectReadFunCodeID = int.Parse(_FileLib._AnalogOutputValuesList[2]);
                AnalogOutputDataSource[0].SelectWriteFunCodeID = int.Parse(_FileLib._AnalogOutputValuesList[3]);
                AnalogOutputDataSource[0].SelectDataFormatID = int.Parse(_FileLib._AnalogOutputValuesList[4]);
                AnalogOutputDataSource[0].Address = _FileLib._AnalogOutputValuesList[5];

                // FF channel 7 ends at entry 40 and PA channel 3 at entry 20.
                for (int i = 1; i < channelCount; i++)
                {
                    AnalogOutputDataSource[i].SelectModeIndex = int.Parse(_FileLib._AnalogOutputValuesList[i * 5 + 1]);
                    AnalogOutputDataSource[i].SelectReadFunCodeID = int.Parse(_FileLib._AnalogOutputValuesList[i * 5 + 2]);
                    AnalogOutputDataSource[i].SelectWriteFunCodeID = int.Parse(_FileLib._AnalogOutputValuesList[i * 5 + 3]);
                    AnalogOutputDataSource[i].SelectDataFormatID = int.Parse(_FileLib._AnalogOutputValuesList[i * 5 + 4]);
                    AnalogOutputDataSource[i].Address = _FileLib._AnalogOutputValuesList[i * 5 + 5];
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        private void UpdateFileDatasDigitalInputInfoDisp()
        {
            try
            {
                // Same protocol switch and channel layout as the analog methods. An unknown
                // protocol writes only channel 0 into the existing collection.
                var channelCount = 0;
                if (protocolType.Text == "FF")
                {
                    DigitalInputDataSource = Data.GetDigitalInputInitDatas();
                    channelCount = 8;
                }
                else if (protocolType.Text == "PA")
                {
                    DigitalInputDataSource = PAInitDatasService.GetDigitalInputInitDatas();
                    channelCount = 4;
                }
                DigitalInputDataSource[0].IsChecked = bool.Parse(_FileLib._DigitalInputValuesList[0]);
                DigitalInputDataSource[0].SelectModeIndex = int.Parse(_FileLib._DigitalInputValuesList[1]);
                DigitalInputDataSource[0].SelectReadFunCodeID = int.Parse(_FileLib._DigitalInputValuesList[2]);
                DigitalInputDataSource[0].SelectWriteFunCodeID = int.Parse(_FileLib._DigitalInputValuesList[3]);
                DigitalInputDataSource[0].SelectDataFormatID = int.Parse(_FileLib._DigitalInputValuesList[4]);
                DigitalInputDataSource[0].Address = _FileLib._DigitalInputValuesList[5];

                // Channel 2, for example, reads entries 11 to 15.
                for (int i = 1; i < channelCount; i++)
                {
                    DigitalInputDataSource[i].SelectModeIndex = int.Parse(_FileLib._DigitalInputValuesList[i * 5 + 1]);
                    DigitalInputDataSource[i].SelectReadFunCodeID = int.Parse(_FileLib._DigitalInputValuesList[i * 5 + 2]);
                    DigitalInputDataSource[i].SelectWriteFunCodeID = int.Parse(_FileLib._DigitalInputValuesList[i * 5 + 3]);
                    DigitalInputDataSource[i].SelectDataFormatID = int.Parse(_FileLib._DigitalInputValuesList[i * 5 + 4]);
                    DigitalInputDataSource[i].Address = _FileLib._DigitalInputValuesList[i * 5 + 5];
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        private void UpdateFileDatasDigitalOutputInfoDisp()
        {
            try
            {
                // Follows the same flag-then-five-per-channel layout and FF/PA channel counts as
                // the other three I/O sections.
                var channelCount = 0;
                if (protocolType.Text == "FF")
                {
                    DigitalOutputDataSource = Data.GetDigitalOutputInitDatas();
                    channelCount = 8;
                }
                else if (protocolType.Text == "PA")
                {
                    DigitalOutputDataSource = PAInitDatasService.GetDigitalOutputInitDatas();
                    channelCount = 4;
                }
                DigitalOutputDataSource[0].IsChecked = bool.Parse(_FileLib._DigitalOutputValuesList[0]);
                DigitalOutputDataSource[0].SelectModeIndex = int.Parse(_FileLib._DigitalOutputValuesList[1]);
                DigitalOutputDataSource[0].SelectReadFunCodeID = int.Parse(_FileLib._DigitalOutputValuesList[2]);
                DigitalOutputDataSource[0].SelectWriteFunCodeID = int.Parse(_FileLib._DigitalOutputValuesList[3]);
                DigitalOutputDataSource[0].SelectDataFormatID = int.Parse(_FileLib._DigitalOutputValuesList[4]);
                DigitalOutputDataSource[0].Address = _FileLib._DigitalOutputValuesList[5];

                // Loops over channels 1 to 7 for FF and 1 to 3 for PA, reading entries 5i + 1 to
                // 5i + 5 for each.
                for (int i = 1; i < channelCount; i++)
                {
                    DigitalOutputDataSource[i].SelectModeIndex = int.Parse(_FileLib._DigitalOutputValuesList[i * 5 + 1]);
                    DigitalOutputDataSource[i].SelectReadFunCodeID = int.Parse(_FileLib._DigitalOutputValuesList[i * 5 + 2]);
                    DigitalOutputDataSource[i].SelectWriteFunCodeID = int.Parse(_FileLib._DigitalOutputValuesList[i * 5 + 3]);
                    DigitalOutputDataSource[i].SelectDataFormatID = int.Parse(_FileLib._DigitalOutputValuesList[i * 5 + 4]);
                    DigitalOutputDataSource[i].Address = _FileLib._DigitalOutputValuesList[i * 5 + 5];
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// Has no protocol switch and creates no fresh collection, so the existing FloatDataSource
        /// rows are overwritten in place. There are ten channels, so the list needs 51 entries (the
        /// last at index 50).
        /// </summary>
        private void UpdateFileDatasFloatInfoDisp()
        {
            try
            {
                FloatDataSource[0].IsChecked = bool.Parse(_FileLib._FloatValuesList[0]);
                FloatDataSource[0].SelectModeIndex = int.Parse(_FileLib._FloatValuesList[1]);
                FloatDataSource[0].SelectReadFunCodeID = int.Parse(_FileLib._FloatValuesList[2]);
                FloatDataSource[0].SelectWriteFunCodeID = int.Parse(_FileLib._FloatValuesList[3]);
                FloatDataSource[0].SelectDataFormatID = int.Parse(_FileLib._FloatValuesList[4]);
                FloatDataSource[0].Address = _FileLib._FloatValuesList[5];

                // Channel 9 reads entries 46 to 50. A failure partway leaves earlier channels
                // updated and later ones with their previous values.
                for (int i = 1; i < 10; i++)
                {
                    FloatDataSource[i].SelectModeIndex = int.Parse(_FileLib._FloatValuesList[i * 5 + 1]);
                    FloatDataSource[i].SelectReadFunCodeID = int.Parse(_FileLib._FloatValuesList[i * 5 + 2]);
                    FloatDataSource[i].SelectWriteFunCodeID = int.Parse(_FileLib._FloatValuesList[i * 5 + 3]);
                    FloatDataSource[i].SelectDataFormatID = int.Parse(_FileLib._FloatValuesList[i * 5 + 4]);
                    FloatDataSource[i].Address = _FileLib._FloatValuesList[i * 5 + 5];
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

    
        /// <summary>
        /// Same fixed ten-channel layout as the float section, applied in place to
        /// UNSIGN32DataSource from _USIGN32ValuesList.
        /// </summary>
        private void UpdateFileDatasUNSIGN32InfoDisp()
        {
            try
            {
                UNSIGN32DataSource[0].IsChecked = bool.Parse(_FileLib._USIGN32ValuesList[0]);
                UNSIGN32DataSource[0].SelectModeIndex = int.Parse(_FileLib._USIGN32ValuesList[1]);
                UNSIGN32DataSource[0].SelectReadFunCodeID = int.Parse(_FileLib._USIGN32ValuesList[2]);
                UNSIGN32DataSource[0].SelectWriteFunCodeID = int.Parse(_FileLib._USIGN32ValuesList[3]);
                UNSIGN32DataSource[0].SelectDataFormatID = int.Parse(_FileLib._USIGN32ValuesList[4]);
                UNSIGN32DataSource[0].Address = _FileLib._USIGN32ValuesList[5];

                // Channel i uses entries 5i + 1 to 5i + 5, so channel 4 reads 21 to 25.
                for (int i = 1; i < 10; i++)
                {
                    UNSIGN32DataSource[i].SelectModeIndex = int.Parse(_FileLib._USIGN32ValuesList[i * 5 + 1]);
                    UNSIGN32DataSource[i].SelectReadFunCodeID = int.Parse(_FileLib._USIGN32ValuesList[i * 5 + 2]);
                    UNSIGN32DataSource[i].SelectWriteFunCodeID = int.Parse(_FileLib._USIGN32ValuesList[i * 5 + 3]);
                    UNSIGN32DataSource[i].SelectDataFormatID = int.Parse(_FileLib._USIGN32ValuesList[i * 5 + 4]);
                    UNSIGN32DataSource[i].Address = _FileLib._USIGN32ValuesList[i * 5 + 5];
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// Same fixed ten-channel layout, applied in place to UNSIGN16DataSource from
        /// _USIGN16ValuesList. Only channel 0 takes the checked flag from entry 0.
        /// </summary>
        private void UpdateFileDatasUNSIGN16InfoDisp()
        {
            try
            {
                UNSIGN16DataSource[0].IsChecked = bool.Parse(_FileLib._USIGN16ValuesList[0]);
                UNSIGN16DataSource[0].SelectModeIndex = int.Parse(_FileLib._USIGN16ValuesList[1]);
                UNSIGN16DataSource[0].SelectReadFunCodeID = int.Parse(_FileLib._USIGN16ValuesList[2]);
                UNSIGN16DataSource[0].SelectWriteFunCodeID = int.Parse(_FileLib._USIGN16ValuesList[3]);
                UNSIGN16DataSource[0].SelectDataFormatID = int.Parse(_FileLib._USIGN16ValuesList[4]);
                UNSIGN16DataSource[0].Address = _FileLib._USIGN16ValuesList[5];

                // The loop needs at least 51 entries. With fewer, the first channel past the
                // list's end raises the exception that is logged below.
                for (int i = 1; i < 10; i++)
                {
                    UNSIGN16DataSource[i].SelectModeIndex = int.Parse(_FileLib._USIGN16ValuesList[i * 5 + 1]);
                    UNSIGN16DataSource[i].SelectReadFunCodeID = int.Parse(_FileLib._USIGN16ValuesList[i * 5 + 2]);
                    UNSIGN16DataSource[i].SelectWriteFunCodeID = int.Parse(_FileLib._USIGN16ValuesList[i * 5 + 3]);
                    UNSIGN16DataSource[i].SelectDataFormatID = int.Parse(_FileLib._USIGN16ValuesList[i * 5 + 4]);
                    UNSIGN16DataSource[i].Address = _FileLib._USIGN16ValuesList[i * 5 + 5];
                }
            }
            catch (SystemException e)
            {
                WriteExceptionLog(e);
            }
        }

        /// <summary>
        /// Same fixed ten-channel layout, applied in place to UNSIGN8DataSource from
        /// _USIGN8ValuesList, with the same 51-entry requirement.
        /// </summary>
        private void UpdateFileDatasUNSIGN8InfoDisp()
        {
            try
            {
                UNSIGN8DataSource[0].IsChecked = bool.Parse(_FileLib._USIGN8ValuesList[0]);
                UNSIGN8DataSource[0].SelectModeIndex = int.Parse(_FileLib._USIGN8ValuesList[1]);
                UNSIGN8DataSource[0].SelectReadFunCodeID = int.Parse(_FileLib._USIGN8ValuesList[2]);
                UNSIGN8DataSource[0].SelectWriteFunCodeID = int.Parse(_FileLib._USIGN8ValuesList[3]);
                UNSIGN8DataSource[0].SelectDataFormatID = int.Parse(_FileLib._USIGN8ValuesList[4]);
                UNSIGN8DataSource[0].Address = _FileLib._USIGN8ValuesList[5];

                for (int i = 1; i < 10; i++)
                {
                    UNSIGN8DataSource[i].SelectModeIndex = int.Parse(_FileLib._USIGN8ValuesList[i * 5 + 1]);
                    UNSIGN8DataSource[i].SelectReadFunCodeID = int.Parse(_FileLib._USIGN8ValuesList[i * 5 + 2]);
                    UNSIGN8DataSource[i].SelectWriteFunCodeID = int.Parse(_FileLib._USIGN8ValuesList[i * 5 + 3]);
                    UNSIGN8DataSource[i].SelectDataFormatID = int.Parse(_FileLib._USIGN8ValuesList[i * 5 + 4]);
                    UNSIGN8DataSource[i].Address = _FileLib._USIGN8ValuesList[i * 5 + 5];
                }
            }
            catch (SystemException e)
            {
                // Only logged. The remaining calls in UpdateFileLibDatasDisp still run, starting
                // with the octet section.
                WriteExceptionLog(e);
            }
        }

    }
}
