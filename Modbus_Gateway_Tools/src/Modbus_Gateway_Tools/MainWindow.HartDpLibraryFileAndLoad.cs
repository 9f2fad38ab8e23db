/*
 * Turns the gateway's on-screen settings into XML configuration documents for HART-to-Modbus and
 * DP-to-Modbus, and loads a saved library file back into the screens. The two builders read the
 * view-model rows by fixed position and return a whole XDocument, or null when any step throws.
 * The load handler takes the protocol from the name of the file's parent folder. While a device is
 * connected, that name must match the protocol shown for it. The handler then has the matching
 * Update… method copy the lists parsed by FilesLibrariesModel back into the grids. The DP loaders
 * read values in the same order the DP builder writes them, so the two sides must change together.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.ViewModels;
using Microsoft.Win32;
using System.Windows.Data;
using Modbus_Gateway_Tools.Data;
using Modbus_Gateway_Tools.Views;
using System.Windows.Threading;
using System.Xml.Linq;
using MultiLang;

namespace Modbus_Gateway_Tools
{
    public partial class MainWindow
    {
        #region FF

        #region HART
        /// <summary>
        /// Builds the HART-to-Modbus document from the Modbus and HART settings tables and the
        /// custom command grid; returns null if anything fails.
        /// </summary>
        private XDocument CreateHARTToModbusXMLFile()
        {
            // x is assigned only once the whole document is built, so every failure path returns
            // null.
            XDocument x = null;
            try
            {
                // The count is read once and used both to emit the CMD elements and as the
                // CustomCmdNum value, so the two always agree within one document.
                int customCmdSumCount = HMCustomCMDSource.CMDDataGridDatas.Count;
                XElement xe6 = new XElement("CustomCMDCfgInfo");
                if (customCmdSumCount > 0)
                {
                    for (int i = 0; i < customCmdSumCount; i++)
                    {
                        // Element names come from the row position, not from the Index property:
                        // three rows give CMD0, CMD1 and CMD2. With zero rows, CustomCMDCfgInfo is
                        // written as an empty element.
                        XElement xe3 = new XElement("CMD" + i.ToString(), new XElement("Index", HMCustomCMDSource.CMDDataGridDatas[i].Index),
                                                                          new XElement("ShortAddrSelectedID", HMCustomCMDSource.CMDDataGridDatas[i].ShortAddrSelectedID),
                                                                          new XElement("CMDNumber", HMCustomCMDSource.CMDDataGridDatas[i].CMDNumber),
                                                                          new XElement("CMDModeName", HMCustomCMDSource.CMDDataGridDatas[i].CMDModeName),
                                                                          new XElement("SendBufferStartAddr", HMCustomCMDSource.CMDDataGridDatas[i].SendBufferStartAddr),
                                                                          new XElement("SendBufferAddrLength", HMCustomCMDSource.CMDDataGridDatas[i].SendBufferAddrLength),
                                                                          new XElement("RcvBufferStartAddr", HMCustomCMDSource.CMDDataGridDatas[i].RcvBufferStartAddr),
                                                                          new XElement("RcvBufferAddrLength", HMCustomCMDSource.CMDDataGridDatas[i].RcvBufferAddrLength),
                                                                          new XElement("SendModbusRegStartAddr", HMCustomCMDSource.CMDDataGridDatas[i].SendModbusRegStartAddr),
                                                                          new XElement("SendModbusRegAddrLength", HMCustomCMDSource.CMDDataGridDatas[i].SendModbusRegAddrLength),
                                                                          new XElement("RcvModbusRegStartAddr", HMCustomCMDSource.CMDDataGridDatas[i].RcvModbusRegStartAddr),
                                                                          new XElement("RcvModbusRegAddrLength", HMCustomCMDSource.CMDDataGridDatas[i].RcvModbusRegAddrLength));
                        xe6.Add(xe3);
                    }
                }
                // Rows of the settings tables are taken by fixed position, so the tables must keep
                // their row order. SlaveAddr, PollingTime and ResponseTime use the typed Values
                // text and ShortAddr uses SelectedText, while the other rows store SelectedID. The
                // fifth HART row (index 4) is not read; CustomCmdNum takes the grid's row count
                // instead.
                x = new XDocument(
                                  new XElement("Root",
                                               new XAttribute("ProtocolCode", "0x1003"),
                                               new XElement("DevInfo",
                                                            new XElement("MftID", mftID.Text.ToString()),
                                                            new XElement("DevType", devType.Text.ToString()),
                                                            new XElement("ProtocolType", protocolType.Text.ToString())
                                                            ),
                                               new XElement("ModbusCfgInfo",
                                                            new XElement("BautRate", HT_ModbusCfgDatasSource[0].SelectedID),
                                                            new XElement("DataBits", HT_ModbusCfgDatasSource[1].SelectedID),
                                                            new XElement("Parity", HT_ModbusCfgDatasSource[2].SelectedID),
                                                            new XElement("StopBits", HT_ModbusCfgDatasSource[3].SelectedID),
                                                            new XElement("CRC", HT_ModbusCfgDatasSource[4].SelectedID),
                                                            new XElement("SlaveAddr", HT_ModbusCfgDatasSource[5].Values),
                                                            new XElement("Mode", HT_ModbusCfgDatasSource[6].SelectedID)
                                                           ),
                                               new XElement("HARTCfgInfo",
                                                            new XElement("NetMode", HT_HARTCfgDatasSource[0].SelectedID),
                                                            new XElement("MasterType", HT_HARTCfgDatasSource[1].SelectedID),
                                                            new XElement("ShortAddr", HT_HARTCfgDatasSource[2].SelectedText),
                                                            new XElement("LeaderCharNum", HT_HARTCfgDatasSource[3].SelectedID),
                                                            new XElement("CustomCmdNum", customCmdSumCount),
                                                            new XElement("TryNum", HT_HARTCfgDatasSource[5].SelectedID),
                                                            new XElement("ModeEnable", HT_HARTCfgDatasSource[6].SelectedID),
                                                            new XElement("PollingTime", HT_HARTCfgDatasSource[7].Values),
                                                            new XElement("ResponseTime", HT_HARTCfgDatasSource[8].Values)
                                                           ),
                                               xe6
                                               )
                                  );
                return x;
            }
            catch (System.Exception ex)
            {
                // On failure the help text is bound to the localized create-failed message and the
                // exception is logged; the caller receives null.
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_CreateFileFail]") { Source = LanguageSource });
                //写日志//
                WriteExceptionLog(ex);//ModbusGWcfg
                return x;
            }
        }
        #endregion

        #region DP
        /// <summary>
        /// Builds the DP-to-Modbus document from the public settings, the exclusive parameters, the
        /// IO buffer grid, the four loop command grids and the parametric Modbus grid; returns null
        /// if anything fails.
        /// </summary>
        private XDocument CreateDPXMLFile()
        {
            XDocument x = null;
            try
            {

                // Children are written in the same order as rows 0 to 9 of DP_PublicDataSource,
                // and UpdatePublicInfoTableDis reads them back by that index. Address and TimeOut
                // are stored as typed text, and the other rows as selected IDs.
                XElement xePublicInfo = new XElement("PublicInfo",
                                                     new XElement("DataCfgFlag", DP_PublicDataSource[0].SelectedID),
                                                     new XElement("BautRate", DP_PublicDataSource[1].SelectedID),
                                                     new XElement("DataBits", DP_PublicDataSource[2].SelectedID),
                                                     new XElement("Parity", DP_PublicDataSource[3].SelectedID),
                                                     new XElement("PhysicalStandard", DP_PublicDataSource[4].SelectedID),
                                                     new XElement("StopBits", DP_PublicDataSource[5].SelectedID),
                                                     new XElement("Address", DP_PublicDataSource[6].Values),
                                                     new XElement("CRC", DP_PublicDataSource[7].SelectedID),
                                                     new XElement("TimeOut", DP_PublicDataSource[8].Values),
                                                     new XElement("RetryNum", DP_PublicDataSource[9].SelectedID)
                                                     );
                // The six children match indices 0 to 5 of _DPExclusiveParametersDataList as read
                // back in UpdateExclusiveParametersTableDis. Only the first serial-set-address row
                // is written, so that grid must hold at least one row.
                XElement xeExclusiveParameter = new XElement("ExclusiveParameters",
                                                             new XElement("ID", DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values),
                                                             new XElement("IdentifierLength", DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[1].Values),
                                                             new XElement("SerialPortAddrEnable", DP_LoopModbusVMDataSource.SerialSetAddrDGSource[0].IsSetEnabled),
                                                             new XElement("FunCode", DP_LoopModbusVMDataSource.SerialSetAddrDGSource[0].SetAddrSelectedID),
                                                             new XElement("CMDRegAddr", DP_LoopModbusVMDataSource.SerialSetAddrDGSource[0].SSAddr),
                                                             new XElement("AddrValidByte", DP_LoopModbusVMDataSource.SerialSetAddrDGSource[0].EffectiveByte)
                                                             );
                XElement xeIOCfgDatas = new XElement("IOCfg");
                // The IO row count is parsed from the IdentifierLength text. Text that is not a
                // number throws, and the catch returns null. The IO grid must hold at least this
                // many rows: with "3", rows 0 to 2 are written.
                int dataTotalLen = int.Parse(DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[1].Values);
                for (int i = 0; i < dataTotalLen; i++)
                {
                    XElement xe = new XElement("IO",
                                                new XElement("Identifier", DP_LoopModbusVMDataSource.IOCfgDGSource[i].IOData),
                                                new XElement("Mode", DP_LoopModbusVMDataSource.IOCfgDGSource[i].Continuity)
                                              );
                    xeIOCfgDatas.Add(xe);
                }
                // DP-读线圈
                XElement xeReadCoilsDatas = new XElement("RCLoopModbusCMD");
                for (int n = 0; n < DP_LoopModbusVMDataSource.ReadCoilsDGSource.Count; n++)
                {
                    // Each CMD gets five children in a fixed order. This order matches the
                    // five-value groups that UpdateDpReadCoilsDataFromFile reads back.
                    XElement xe = new XElement("CMD",
                                                new XElement("Index", DP_LoopModbusVMDataSource.ReadCoilsDGSource[n].RCIndex),
                                                new XElement("ReadFunCode", DP_LoopModbusVMDataSource.ReadCoilsDGSource[n].RCFuncCodeSelectedID),
                                                new XElement("RegAddr", DP_LoopModbusVMDataSource.ReadCoilsDGSource[n].RCRegAddr),
                                                new XElement("PreCfgBytes", DP_LoopModbusVMDataSource.ReadCoilsDGSource[n].RCPreCfgTotalCount),
                                                new XElement("RegCount", DP_LoopModbusVMDataSource.ReadCoilsDGSource[n].RCRegCount)
                                              );
                    xeReadCoilsDatas.Add(xe);
                }
                // DP-读寄存器
                XElement xeReadRegDatas = new XElement("RRLoopModbusCMD");
                for (int n = 0; n < DP_LoopModbusVMDataSource.ReadRegDGSource.Count; n++)
                {
                    // This uses the same five-child layout as the read-coil commands, read back by
                    // UpdateDpReadRegDataFromFile.
                    XElement xe = new XElement("CMD",
                                                new XElement("Index", DP_LoopModbusVMDataSource.ReadRegDGSource[n].ReadRegIndex),
                                                new XElement("ReadFunCode", DP_LoopModbusVMDataSource.ReadRegDGSource[n].ReadRegFuncCodeSelectedID),
                                                new XElement("RegAddr", DP_LoopModbusVMDataSource.ReadRegDGSource[n].ReadRegRegAddr),
                                                new XElement("PreCfgBytes", DP_LoopModbusVMDataSource.ReadRegDGSource[n].ReadRegPreCfgTotalCount),
                                                new XElement("RegCount", DP_LoopModbusVMDataSource.ReadRegDGSource[n].ReadRegRegCount)
                                              );
                    xeReadRegDatas.Add(xe);
                }
                // DP-写线圈
                XElement xeWriteCoilsDatas = new XElement("WCLoopModbusCMD");
                for (int n = 0; n < DP_LoopModbusVMDataSource.WriteCoilsDGSource.Count; n++)
                {
                    // Write commands add a sixth child, Mode, after the same five. The
                    // function-code child keeps the tag ReadFunCode here as well.
                    XElement xe = new XElement("CMD",
                                                new XElement("Index", DP_LoopModbusVMDataSource.WriteCoilsDGSource[n].WCIndex),
                                                new XElement("ReadFunCode", DP_LoopModbusVMDataSource.WriteCoilsDGSource[n].WCFuncCodeSelectedID),
                                                new XElement("RegAddr", DP_LoopModbusVMDataSource.WriteCoilsDGSource[n].WCAddr),
                                                new XElement("PreCfgBytes", DP_LoopModbusVMDataSource.WriteCoilsDGSource[n].WCPreCfgTotalCount),
                                                new XElement("RegCount", DP_LoopModbusVMDataSource.WriteCoilsDGSource[n].WCCount),
                                                new XElement("Mode", DP_LoopModbusVMDataSource.WriteCoilsDGSource[n].WCUpdateMode)
                                              );
                    xeWriteCoilsDatas.Add(xe);
                }
                // DP-写寄存器
                XElement xeWriteRegDatas = new XElement("WRLoopModbusCMD");
                for (int n = 0; n < DP_LoopModbusVMDataSource.WriteRegDGSource.Count; n++)
                {
                    // Uses the same six-child layout as the write-coil commands, taken from the
                    // write-register grid.
                    XElement xe = new XElement("CMD",
                                                new XElement("Index", DP_LoopModbusVMDataSource.WriteRegDGSource[n].WRegIndex),
                                                new XElement("ReadFunCode", DP_LoopModbusVMDataSource.WriteRegDGSource[n].WRegFuncCodeSelectedID),
                                                new XElement("RegAddr", DP_LoopModbusVMDataSource.WriteRegDGSource[n].WRegRegAddr),
                                                new XElement("PreCfgBytes", DP_LoopModbusVMDataSource.WriteRegDGSource[n].WRegPreCfgTotalCount),
                                                new XElement("RegCount", DP_LoopModbusVMDataSource.WriteRegDGSource[n].WRegRegCount),
                                                new XElement("Mode", DP_LoopModbusVMDataSource.WriteRegDGSource[n].WRegUpdateMode)
                                              );
                    xeWriteRegDatas.Add(xe);
                }
                // DP-Loop Modbus
                XElement xeLoopModbusData = new XElement("LoopModbusCMD",
                                                   new XElement("CMDCountSelectedID", DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[4].Values),
                                                   new XElement("InputDataLen", DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[2].Values),
                                                   new XElement("OutputDataLen", DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[3].Values)
                                                 );

                // DP-参数化 Modbus
                XElement xeparametricModbus = new XElement("ParametricModbus",
                                                           new XElement("CMDCountSelectedID", DP_ParametricModbusDataSource.CMDCount),
                                                           new XElement("DataTotalLen", DP_ParametricModbusDataSource.DataTotalLen)
                                                          );
                // CMD elements are added to the same ParametricModbus element, after its two count
                // children. The loop runs to CMDCount rather than the grid's Count, so the grid
                // must have at least CMDCount rows or the catch returns null.
                for (int i = 0; i < DP_ParametricModbusDataSource.CMDCount; i++)
                {
                    XElement xe = new XElement("CMD",
                                                new XElement("Index", DP_ParametricModbusDataSource.ParametricModbusDGSource[i].Index),
                                                new XElement("ReadFunCode", DP_ParametricModbusDataSource.ParametricModbusDGSource[i].SelectFunCodeID),
                                                new XElement("RegAddr", DP_ParametricModbusDataSource.ParametricModbusDGSource[i].Address),
                                                new XElement("RegCount", DP_ParametricModbusDataSource.ParametricModbusDGSource[i].ByteCount),
                                                new XElement("GSDValueDisp", DP_ParametricModbusDataSource.ParametricModbusDGSource[i].GSDValue)
                                              );
                    xeparametricModbus.Add(xe);
                }
                // The root's child order is fixed here: DevInfo, public info, exclusive
                // parameters, IO configuration, the four loop command groups, the loop summary,
                // then parametric Modbus.
                x = new XDocument(new XElement("Root",
                                               new XAttribute("ProtocolCode", "0x0306"),
                                               new XElement("DevInfo",
                                                            new XElement("MftID", mftID.Text.ToString()),
                                                            new XElement("DevType", devType.Text.ToString()),
                                                            new XElement("ProtocolType", protocolType.Text.ToString())
                                                           ),
                                               xePublicInfo,
                                               xeExclusiveParameter,
                                               xeIOCfgDatas,
                                               xeReadCoilsDatas,
                                               xeReadRegDatas,
                                               xeWriteCoilsDatas,
                                               xeWriteRegDatas,
                                               xeLoopModbusData,
                                               xeparametricModbus
                                               ));
                return x;
            }
            catch (System.Exception ex)
            {
                // Failure handling matches the HART builder: show the localized message, log the
                // exception, return null.
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_CreateFileFail]") { Source = LanguageSource });
                //写日志//
                WriteExceptionLog(ex);//ModbusGWcfg
                return x;
            }
        }
        #endregion

        #region Common
        /// <summary>
        /// Loads the selected library file, checks it against a connected device, refreshes the
        /// screens for its protocol and then reselects the first configuration mode.
        /// </summary>
        private void LoadLibFileDisp_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Switches the work mode before loading, as the inline note says.
                _WorkMode = (ushort)WorkModeEnum.UI;//加载文件
                // The protocol name is the last folder in the path. For "C:\Lib\HART\dev.xml", pos
                // marks the backslash before "dev.xml", pathDisp becomes "C:\Lib\HART" and
                // loadLibName becomes "HART". With no backslash, loadLibName keeps its previous
                // value.
                int pos = _SelectedFileFullName.LastIndexOf("\\");
                if (-1 != pos)
                {
                    // The substring ends with the backslash at pos, so pos1 equals pos.
                    int pos1 = _SelectedFileFullName.Substring(0, pos + 1).LastIndexOf("\\");
                    string pathDisp = _SelectedFileFullName.Substring(0, pos1);
                    int pos2 = pathDisp.LastIndexOf("\\");
                    // If pathDisp has no backslash, pos2 is -1 and the whole of pathDisp becomes
                    // the name.
                    loadLibName = pathDisp.Substring(pos2 + 1);
                }
                // The file is parsed before the connection check, so _FileLib holds the new
                // contents even when that check rejects the file.
                _FileLib = new FilesLibrariesModel(_SelectedFileFullName, loadLibName);
                _FileLib.LoadXMLFile();
                string power = string.Empty;
                _RtlFlag = false;
                // The power text is the header of the selected tree node. A leaf under a parent is
                // replaced by its parent first, and a top-level node leaves power empty.
                TreeViewItem tvItem = this.FindTreeViewItem(TvLeftMenu);
                if (null != tvItem)
                {
                    if (tvItem.Parent is TreeViewItem)
                    {
                        if (!tvItem.HasItems)
                        {
                            tvItem = (tvItem.Parent) as TreeViewItem;
                        }
                        power = tvItem.Header.ToString();
                    }

                }
                //如果不是第一次加载文件且正在运行，选择的文件和下位机不匹配
                if (IsConnected(power))
                {
                    // While connected, the folder name must equal the protocol shown for the
                    // device; HART's folder is "HART" for the shown "HART To Modbus". A mismatch
                    // returns before any screen is touched, but _FileLib has already been
                    // replaced with the new file's contents.
                    if (protocolType.Text != loadLibName && !(loadLibName == "HART" && protocolType.Text == "HART To Modbus"))
                    {
                        e.Handled = true;
                        MessageBox.Show(App.Source.LangText["Msg_LoadFileFail"]);
                        return;
                    }
                }
                // A folder name outside these four cases refreshes no tables. The selection
                // handler still runs and the finished message is still shown.
                switch (loadLibName)
                {
                    case "FF":
                        UpdateFileLibDatasDisp();
                        //刷新组态方式的数据
                        CbSelectModel.ItemsSource = null;
                        // ItemsSource was set to null on the line above, so WPF takes this list as
                        // a new source even when it is the same instance as before. Every case
                        // refreshes the mode list this way.
                        CbSelectModel.ItemsSource = _FFH1ToModbusCbList;
                        CbSelectModel.SelectedIndex = 0;
                        break;
                    case "PA":
                        UpdatePAFileLibDatasDisp();
                        //刷新组态方式的数据
                        CbSelectModel.ItemsSource = null;
                        CbSelectModel.ItemsSource = _PAToModbusCbList;
                        CbSelectModel.SelectedIndex = 0;
                        break;
                    case "HART":
                        UpdateHARTToModbusDisp();
                        //刷新组态方式的数据
                        CbSelectModel.ItemsSource = null;
                        CbSelectModel.ItemsSource = _HARTToModbusCbList;
                        CbSelectModel.SelectedIndex = 0;
                        break;
                    case "DP":
                        UpdateDPToModbusDisp();
                        //刷新组态方式的数据
                        CbSelectModel.ItemsSource = null;
                        CbSelectModel.ItemsSource = _DPToModbusCbList;
                        CbSelectModel.SelectedIndex = 0;
                        break;
                }
                // The selection handler is called directly with null event args so the page for
                // mode index 0 is rebuilt from the new data. That handler must therefore accept
                // null args.
                CbSelectModel_OnSelectionChanged(sender, null);
                // The finished message is reached only when no step above has thrown.
                MessageBox.Show(LanguageSource.LangText["Msg_FinishLoadFile"]);
            }
            catch (Exception ex)
            {
                // Any failure, including a rethrow from the DP loaders, ends here. It shows the
                // localized load-failed text and logs the exception, with no message box.
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_LoadFileFail]") { Source = LanguageSource });
                //写日志//
                WriteExceptionLog(ex);//ModbusGWcfg
            }
            finally
            {
                // The finally block runs on the early mismatch return too, so the routed event is
                // always marked handled.
                e.Handled = true;
            }

        }

        #endregion

        #region HART
        /// <summary>
        /// Refreshes the HART screens from _FileLib in this order: device summary, Modbus settings,
        /// HART settings, then custom commands.
        /// </summary>
        private void UpdateHARTToModbusDisp()
        {
            //概要
            UpdateFileDatasDevInfoDisp();
            //Modbus配置
            UpdateModbusCfgTableDis();
            //HART配置
            UpdateHARTCfgTableDis();
            //命令配置
            UpdateCustomCmdCfgTableDis();
        }

        #endregion

        #region DP
        /// <summary>
        /// Refreshes every DP screen from _FileLib. The loaders below dereference
        /// DP_LoopModbusVMDataSource, so it is created first when missing.
        /// </summary>
        private void UpdateDPToModbusDisp()
        {
            if (DP_LoopModbusVMDataSource == null)
            {
                DP_LoopModbusVMDataSource = new DP_LoopModbusVM();
            }
            //概要
            UpdateFileDatasDevInfoDisp();
            // 公共信息
            UpdatePublicInfoTableDis();
            //专用参数
            UpdateExclusiveParametersTableDis();
            // 参数化Modbus
            UpdateParametricModbusTableDis();
            // 读线圈
            UpdateDpReadCoilsDataFromFile();
            // 读寄存器
            UpdateDpReadRegDataFromFile();
            // 写线圈
            UpdateDpWriteCoilsDataFromFile();
            // 写寄存器
            UpdateDpWriteRegDataFromFile();
        }

        /// <summary>
        /// 更新DP-公共信息显示
        /// </summary>
        private void UpdatePublicInfoTableDis()
        {
            // This method also resets the mode combo box to the DP list at index 0. The load
            // handler repeats that reset afterwards.
            try
            {
                //刷新组态方式的数据
                CbSelectModel.ItemsSource = null;
                CbSelectModel.ItemsSource = _DPToModbusCbList;
                CbSelectModel.SelectedIndex = 0;

                #region 概要部分

                // A fresh list replaces the current one, and the file values must come in the
                // order used here. If the file list is short or a value is not a number, the copy
                // stops, the later rows keep their defaults and the error goes on to the load
                // handler, which reports the load as failed.
                DP_PublicDataSource = DPInitDatasService.GetPublicInfo1List();
                DP_PublicDataSource[0].SelectedID = int.Parse(_FileLib._DPPublicInfoDataList[0]);
                DP_PublicDataSource[1].SelectedID = int.Parse(_FileLib._DPPublicInfoDataList[1]);
                DP_PublicDataSource[2].SelectedID = int.Parse(_FileLib._DPPublicInfoDataList[2]);
                DP_PublicDataSource[3].SelectedID = int.Parse(_FileLib._DPPublicInfoDataList[3]);
                DP_PublicDataSource[4].SelectedID = int.Parse(_FileLib._DPPublicInfoDataList[4]);
                DP_PublicDataSource[5].SelectedID = int.Parse(_FileLib._DPPublicInfoDataList[5]);
                DP_PublicDataSource[6].Values = _FileLib._DPPublicInfoDataList[6];
                DP_PublicDataSource[7].SelectedID = int.Parse(_FileLib._DPPublicInfoDataList[7]);
                DP_PublicDataSource[8].Values = _FileLib._DPPublicInfoDataList[8];
                DP_PublicDataSource[9].SelectedID = int.Parse(_FileLib._DPPublicInfoDataList[9]);

                #endregion
            }
            catch (SystemException ex)
            {
                //写日志//
                WriteExceptionLog(ex);//ModbusGWcfg
                // Rethrows after logging so the load handler reports the failure. Only
                // SystemException-derived errors are logged here, and parse, range and null errors
                // all are.
                throw;
            }
        }
        /// <summary>
        /// 更新DP-专用参数显示
        /// </summary>
        private void UpdateExclusiveParametersTableDis()
        {
            // Copies the loop summary and the exclusive parameters from _FileLib into the DP view
            // model, then rebuilds the single serial-address row and the IO buffer rows.
            try
            {
                #region 概要

                if (_FileLib._DPLoopModbusCMDDatasList != null && DP_LoopModbusVMDataSource != null)
                {
                    // Loaded entries 0, 1 and 2 go to rows 4, 2 and 3, the reverse of the mapping
                    // CreateDPXMLFile uses to write the LoopModbusCMD children.
                    DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[4].Values = _FileLib._DPLoopModbusCMDDatasList[0];
                    DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[2].Values = _FileLib._DPLoopModbusCMDDatasList[1];
                    DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[3].Values = _FileLib._DPLoopModbusCMDDatasList[2];
                }
                #endregion

                #region 专用参数

                if (DP_LoopModbusVMDataSource.IOCfgDGSource != null && _FileLib._DPExclusiveParametersDataList != null && DP_LoopModbusVMDataSource != null)
                {
                    // Both grids are emptied before refilling, so a second load replaces rows
                    // instead of appending to them.
                    DP_LoopModbusVMDataSource.IOCfgDGSource.Clear();
                    DP_LoopModbusVMDataSource.SerialSetAddrDGSource.Clear();
                    DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values = _FileLib._DPExclusiveParametersDataList[0];
                    // IOCfgTotalLen is taken from IdentifierLength (entry 1) and sets how many IO
                    // pairs the loop below reads.
                    DP_LoopModbusVMDataSource.IOCfgTotalLen = int.Parse(_FileLib._DPExclusiveParametersDataList[1]);
                    SerialSetAddrModel serialSetAddr = new SerialSetAddrModel();
                    // byte.Parse accepts only 0 to 255. A larger value throws OverflowException,
                    // which is logged and rethrown.
                    serialSetAddr.IsSetEnabled = byte.Parse(_FileLib._DPExclusiveParametersDataList[2]);
                    serialSetAddr.SetAddrSelectedID = byte.Parse(_FileLib._DPExclusiveParametersDataList[3]);
                    serialSetAddr.SSAddr = _FileLib._DPExclusiveParametersDataList[4];
                    serialSetAddr.EffectiveByte = byte.Parse(_FileLib._DPExclusiveParametersDataList[5]);
                    DP_LoopModbusVMDataSource.SerialSetAddrDGSource.Add(serialSetAddr);
                    //显示IO缓冲区配置
                    var dataList = _FileLib._DPIOCfgDataList;
                    if (dataList != null)
                    {
                        int index = 0;
                        // The IO list holds identifier/mode pairs. With IOCfgTotalLen 2, entries 0
                        // to 3 are read and the rows get Index 1 and 2. A list shorter than twice
                        // the length throws.
                        for (int i = 0; i < DP_LoopModbusVMDataSource.IOCfgTotalLen; i++)
                        {
                            index += 1;
                            var dpIOCfgModel = new DP_IOCfgModel();
                            dpIOCfgModel.IOData = byte.Parse(_FileLib._DPIOCfgDataList[2 * i]);
                            dpIOCfgModel.Index = index;
                            dpIOCfgModel.Continuity = byte.Parse(_FileLib._DPIOCfgDataList[2 * i + 1]);
                            DP_LoopModbusVMDataSource.IOCfgDGSource.Add(dpIOCfgModel);
                        }
                    }
                }

                #endregion
            }
            catch (SystemException ex)
            {
                //写日志//
                WriteExceptionLog(ex);//ModbusGWcfg
                // Rethrown so the load handler reports the failed load.
                throw;
            }
        }
        /// <summary>
        /// 数据文件更新DP-读线圈命令显示
        /// </summary>
        private void UpdateDpReadCoilsDataFromFile()
        {
            // Rebuilds the read-coil grid from the flat _DPReadCoilsCMDList, five values per
            // command.
            try
            {
                // Clearing happens before the null check, so old rows are removed even when the
                // file has no read-coil list.
                DP_LoopModbusVMDataSource.ReadCoilsDGSource.Clear();
                if (DP_LoopModbusVMDataSource != null && _FileLib._DPReadCoilsCMDList != null)
                {
                    int dataList = _FileLib._DPReadCoilsCMDList.Count;
                    // Integer division drops an incomplete trailing group: 12 entries give 2
                    // commands, and the last 2 values are ignored.
                    for (int i = 0; i < dataList / 5; i++)
                    {
                        var loopReadCoilsVM = new DP_LoopReadCoilsVM();
                        loopReadCoilsVM.IsUpdateRegCount = true;
                        // Offsets 0 to 4 within a group are Index, function code, register
                        // address, preconfigured byte count and register count. This is the child
                        // order CreateDPXMLFile writes.
                        loopReadCoilsVM.RCIndex = int.Parse(_FileLib._DPReadCoilsCMDList[i * 5]);
                        loopReadCoilsVM.RCFuncCodeSelectedID = int.Parse(_FileLib._DPReadCoilsCMDList[i * 5 + 1]);
                        loopReadCoilsVM.RCRegAddr = _FileLib._DPReadCoilsCMDList[i * 5 + 2];
                        // ushort.Parse accepts only 0 to 65535. A value outside that range, or one
                        // that is not a number, throws and fails the whole load.
                        loopReadCoilsVM.RCPreCfgTotalCount = ushort.Parse(_FileLib._DPReadCoilsCMDList[i * 5 + 3]);
                        loopReadCoilsVM.RCRegCount = _FileLib._DPReadCoilsCMDList[i * 5 + 4];
                        DP_LoopModbusVMDataSource.ReadCoilsDGSource.Add(loopReadCoilsVM);
                    }
                }
            }
            catch (SystemException ex)
            {
                //写日志//
                WriteExceptionLog(ex);//ModbusGWcfg
                // Rethrown so the load handler reports the failed load.
                throw;
            }
        }
        /// <summary>
        /// 数据文件更新DP-读寄存器显示
        /// </summary>
        private void UpdateDpReadRegDataFromFile()
        {
            // Rebuilds the read-register grid from _DPReadRegCMDList with the same five-value
            // grouping and clearing rules as the read-coil loader.
            try
            {
                DP_LoopModbusVMDataSource.ReadRegDGSource.Clear();
                if (DP_LoopModbusVMDataSource != null && _FileLib._DPReadRegCMDList != null)
                {
                    int dataList = _FileLib._DPReadRegCMDList.Count;
                    // For example, 10 entries give two commands, built from entries 0 to 4 and 5
                    // to 9.
                    for (int i = 0; i < dataList / 5; i++)
                    {
                        var loopReadRegVM = new DP_LoopReadRegVM();
                        loopReadRegVM.IsUpdateRegCount = true;
                        loopReadRegVM.ReadRegIndex = int.Parse(_FileLib._DPReadRegCMDList[i * 5]);
                        loopReadRegVM.ReadRegFuncCodeSelectedID = int.Parse(_FileLib._DPReadRegCMDList[i * 5 + 1]);
                        loopReadRegVM.ReadRegRegAddr = _FileLib._DPReadRegCMDList[i * 5 + 2];
                        loopReadRegVM.ReadRegPreCfgTotalCount = ushort.Parse(_FileLib._DPReadRegCMDList[i * 5 + 3]);
                        loopReadRegVM.ReadRegRegCount = _FileLib._DPReadRegCMDList[i * 5 + 4];
                        DP_LoopModbusVMDataSource.ReadRegDGSource.Add(loopReadRegVM);
                    }
                }
            }
            catch (SystemException ex)
            {
                //写日志//
                WriteExceptionLog(ex);//ModbusGWcfg
                // Rethrown so the load handler reports the failed load.
                throw;
            }
        }
        #endregion
        #endregion

    }
}
