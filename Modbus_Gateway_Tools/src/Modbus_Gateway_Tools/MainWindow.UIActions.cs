/*
 * Copies saved file values into the window's view models and handles the menu actions for the file
 * library, PA device parameters, HART command buffers and the configuration table export. The two
 * display methods read fixed positions from string lists in _FileLib, parse them and assign them
 * to bound sources. Three device actions share the same lookup: clear _RtlFlag, find the selected
 * left-menu item, step up to its parent when it is a leaf, and use its header text as the key into
 * _SerialPortManageDic. MappingHTTableDatas rebuilds _HT_PrintTableData from the screen, and
 * failures are written through WriteExceptionLog.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Microsoft.Win32;
using System.IO;
using Modbus_Gateway_Tools.Views;
using Modbus_Gateway_Tools.ViewModels;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Access
        /// <summary>
        /// 八位字符串列表数据刷新到界面
        /// </summary>
        void UpdateFileDatasOctetInfoDisp()
        {
            // _OctetValuesList is read by position. Index 0 is row 0's checkbox flag, and each row
            // i takes five entries at i*5+1 to i*5+5: mode, read function code, write function
            // code, data format and address. Row 0 therefore uses 1 to 5, and row 1 uses 6 to 10,
            // so the list needs at least 11 entries.
            try
            {
                OctetStrDataSource[0].IsChecked = bool.Parse(_FileLib._OctetValuesList[0]);
                OctetStrDataSource[0].SelectModeIndex = int.Parse(_FileLib._OctetValuesList[1]);
                OctetStrDataSource[0].SelectReadFunCodeID = int.Parse(_FileLib._OctetValuesList[2]);
                OctetStrDataSource[0].SelectWriteFunCodeID = int.Parse(_FileLib._OctetValuesList[3]);
                OctetStrDataSource[0].SelectDataFormatID = int.Parse(_FileLib._OctetValuesList[4]);
                OctetStrDataSource[0].Address = _FileLib._OctetValuesList[5];

                // The bound i < 2 makes the loop run once, for row 1 only. Row 1 gets no IsChecked
                // value.
                for (int i = 1; i < 2; i++)
                {
                    // Example for i = 1: the indices are 6, 7, 8, 9 and 10. A bad number or an
                    // index past either list's end throws a SystemException, which is logged. Rows
                    // assigned before the failure keep their new values.
                    OctetStrDataSource[i].SelectModeIndex = int.Parse(_FileLib._OctetValuesList[i * 5 + 1]);
                    OctetStrDataSource[i].SelectReadFunCodeID = int.Parse(_FileLib._OctetValuesList[i * 5 + 2]);
                    OctetStrDataSource[i].SelectWriteFunCodeID = int.Parse(_FileLib._OctetValuesList[i * 5 + 3]);
                    OctetStrDataSource[i].SelectDataFormatID = int.Parse(_FileLib._OctetValuesList[i * 5 + 4]);
                    OctetStrDataSource[i].Address = _FileLib._OctetValuesList[i * 5 + 5];
                }

                
            }
            catch (SystemException ex)
            {

                WriteExceptionLog(ex);
            }
        }

        //PA专属数据 显示
        void UpdatePAExclusiveInfoDatasDis()
        {
            try
            {
                // The view model is created only when none exists yet. Otherwise the existing
                // instance is overwritten field by field.
                if (null == PA_ExclusiveParamsSource)
                {
                    PA_ExclusiveParamsSource = new PA_ExclusiveParamsViewModel();
                }
                // _PAExclusiveInfoList holds twelve positional entries. Entries 0 to 6 are copied
                // as text, 7 and 8 are parsed as bools, 9 and 10 are converted to UInt16, and 11
                // is the address.
                PA_ExclusiveParamsSource.ManufacturerID = _FileLib._PAExclusiveInfoList[0];

                PA_ExclusiveParamsSource.DevID = _FileLib._PAExclusiveInfoList[1];

                PA_ExclusiveParamsSource.Profile = _FileLib._PAExclusiveInfoList[2];

                PA_ExclusiveParamsSource.DevType = _FileLib._PAExclusiveInfoList[3];

                PA_ExclusiveParamsSource.DevSN = _FileLib._PAExclusiveInfoList[4];

                PA_ExclusiveParamsSource.DeviceAuthentication = _FileLib._PAExclusiveInfoList[5];

                PA_ExclusiveParamsSource.InstallationTime = _FileLib._PAExclusiveInfoList[6];

                PA_ExclusiveParamsSource.IsEnabled = bool.Parse(_FileLib._PAExclusiveInfoList[7]);

                PA_ExclusiveParamsSource.IsEnableSet = bool.Parse(_FileLib._PAExclusiveInfoList[8]);

                // Convert.ToUInt16 throws for text that is not a number or is outside 0 to 65535.
                // The catch below logs it and leaves the later fields unchanged.
                PA_ExclusiveParamsSource.SelectedFunCodeID = Convert.ToUInt16(_FileLib._PAExclusiveInfoList[9]);

                PA_ExclusiveParamsSource.SelectedDataTypeID = Convert.ToUInt16(_FileLib._PAExclusiveInfoList[10]);

                PA_ExclusiveParamsSource.Addr = _FileLib._PAExclusiveInfoList[11];

            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        #endregion
        #region UI Actions
        /// <summary>
        /// 删除文件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DeleteFile_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cancel, or closing the box, stops here before anything is removed.
                if (System.Windows.MessageBox.Show(LanguageSource.LangText["Msg_IsDeleteFile"], LanguageSource.LangText["Msg_Caption"], MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                {
                    return;
                }
                _RtlFlag = false;
                // The node comes from the file library tree, not the device menu.
                TreeViewItem SelDev = FindTreeViewItem(fileLibTreeView);
                if (null != SelDev)
                {
                    TreeViewItem parentItem = SelDev.Parent as TreeViewItem;

                    // The parent is reached with an as cast. The removal assumes the selected node
                    // sits under another TreeViewItem.
                    parentItem.Items.Remove(SelDev);
                    // Toggling IsExpanded off and then on leaves the parent expanded after the
                    // removal, whatever its earlier state.
                    parentItem.IsExpanded = false;
                    parentItem.IsExpanded = true;
                    // The path comes from _SelectedFileFullName, not from the node, so it must
                    // already match the selection. The node is removed first, so if the delete
                    // throws, the tree no longer shows a file that still exists on disk.
                    File.Delete(_SelectedFileFullName);
                }
            }
            catch (SystemException ex)
            {

                WriteExceptionLog(ex);
            }
        }
		
		/// <summary>
        /// 文件导入
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Import_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                OpenFileDialog FileDlg = new OpenFileDialog();

                string FilePath = "";

                // Several files can be picked, but FileName gives only the first selection, and
                // only that path is used.
                FileDlg.Multiselect = true;
                FileDlg.Title = "请选择文件";
                FileDlg.Filter = "文件(*.xml)|*.xml";


                if (FileDlg.ShowDialog() == true)
                {
                    FilePath = FileDlg.FileName;
                }
                else
                {
                    return;
                }

                // ImportToFileLib receives the library folder and the chosen file. The tree is
                // rebuilt only when that dialog returns true.
                ImportToFileLib ImpToLib = new ImportToFileLib(FileLibsSavePath, FilePath);

                if (ImpToLib.ShowDialog() == true)
                {
                    MainWindow_Loaded(sender, e);//初始化文件树
                }

            }
            catch (SystemException ex)
            {

                // The help text is bound to a localized failure message, so it follows the current
                // language source.
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_ImportFileFail]") { Source = LanguageSource });

                WriteExceptionLog(ex);
            }
            finally
            {
                // This runs on every exit path, including the early return when the file dialog is
                // cancelled.
                e.Handled = true;
            }
        }

        private void About_Clicked(object sender, RoutedEventArgs e)
        {
            // The About dialog is modal, and its result is not used.
            About about = new About();

            if (about.ShowDialog() == true)
            {

            }
            // Marking the routed event handled stops it from bubbling to parent elements.
            e.Handled = true;//禁止父窗口消息弹出

        }

        /// <summary>
        /// PA Exclusive Personalization Parameters 设置参数
        /// </summary>
        void SetPAParamsDatas(PA_ExclusiveParamsViewModel datas)
        {
            try
            {
                // The device is resolved here and the values in datas are passed to that device's
                // PA handler.
                string SelDevName = string.Empty;
                _RtlFlag = false;
                TreeViewItem SelDev = FindTreeViewItem(TvLeftMenu);
                if (null == SelDev)
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }
                // A top-level item has the TreeView as its parent and is rejected as no device. A
                // leaf is replaced by its parent, so a child node resolves to its device. An item
                // with children is used itself.
                if (SelDev.Parent is TreeViewItem)
                {
                    if (!SelDev.HasItems)
                    {
                        SelDev = (SelDev.Parent as TreeViewItem);
                    }
                }
                else
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }
                // The header text must match a key in _SerialPortManageDic exactly.
                SelDevName = SelDev.Header.ToString();

                statusInfo.Text = string.Empty;
                // An unknown device, or one without a PA handler, is skipped silently with no
                // message.
                if (_SerialPortManageDic.ContainsKey(SelDevName) && (_SerialPortManageDic[SelDevName]._PADataHandle != null))
                {
                    _SerialPortManageDic[SelDevName]._PADataHandle.WriteDevInfo(datas);
                }

            }
            catch (Exception ex)
            {
                // Unlike the SystemException catches elsewhere, this catch takes every exception
                // and also shows the localized failure text.
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_DLDGFail]") { Source = LanguageSource });
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// PA Select Parameters 获取参数
        /// </summary>
        void GetPASwitchDatas()
        {
            // The device is resolved the same way as in SetPAParamsDatas, and then only a switch
            // read is started on its PA handler.
            try
            {
                string SelDevName = string.Empty;
                _RtlFlag = false;
                TreeViewItem SelDev = FindTreeViewItem(TvLeftMenu);
                if (null == SelDev)
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }
                if (SelDev.Parent is TreeViewItem)
                {
                    if (!SelDev.HasItems)
                    {
                        SelDev = (SelDev.Parent as TreeViewItem);
                    }
                }
                else
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }
                SelDevName = SelDev.Header.ToString();

                statusInfo.Text = string.Empty;
                if (_SerialPortManageDic.ContainsKey(SelDevName) && (_SerialPortManageDic[SelDevName]._PADataHandle != null))
                {
                    // This only starts the read, and no result is returned here.
                    _SerialPortManageDic[SelDevName]._PADataHandle.ReadSwitchInfo();
                }

            }
            catch (Exception ex)
            {
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_DLDGFail]") { Source = LanguageSource });
                WriteExceptionLog(ex);
            }
        }
		
         /// <summary>
        /// 冲突检测
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ConflictDetection_Clicked(object sender, RoutedEventArgs e)
        {
            // The device is resolved as in the PA methods, but the name is not checked against
            // _SerialPortManageDic.
            try
            {
                string SelDevName = string.Empty;
                _RtlFlag = false;
                TreeViewItem SelDev = FindTreeViewItem(TvLeftMenu);
                if (null == SelDev)
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }
                if (SelDev.Parent is TreeViewItem)
                {
                    if (!SelDev.HasItems)
                    {
                        SelDev = (SelDev.Parent as TreeViewItem);
                    }
                }
                else
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }
                SelDevName = SelDev.Header.ToString();
                // The dialog receives the live custom command rows together with the device name,
                // and its result is ignored.
                ConflictDetection ConflictDebug = new ConflictDetection(HMCustomCMDSource.CMDDataGridDatas, SelDevName);
                if (ConflictDebug.ShowDialog() == true)
                {

                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
		/// <summary>
        /// 自动分配
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void AutoAllocateAddr_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {

                // Both the send and receive buffers of the first row start at address 2000.
                HMCustomCMDSource.CMDDataGridDatas[0].SendBufferStartAddr = "2000";
                HMCustomCMDSource.CMDDataGridDatas[0].SendBufferAddrLength = HMCustomCMDSource.CMDDataGridDatas[0].SendBufferAddrLength;//长度
                HMCustomCMDSource.CMDDataGridDatas[0].RcvBufferStartAddr = "2000";
                HMCustomCMDSource.CMDDataGridDatas[0].RcvBufferAddrLength = HMCustomCMDSource.CMDDataGridDatas[0].RcvBufferAddrLength;//长度
                for (int i = 1; i < HMCustomCMDSource.CMDDataGridDatas.Count; i++)
                {
                    // Each row starts where the previous row ends, which is the previous start
                    // plus the previous length. Example: row 0 at 2000 with length 10 gives row 1
                    // a start of 2010. A row 1 length of 4 then gives row 2 a start of 2014.
                    string tempSendStartAddr = (ushort.Parse(HMCustomCMDSource.CMDDataGridDatas[i - 1].SendBufferStartAddr) + HMCustomCMDSource.CMDDataGridDatas[i - 1].SendBufferAddrLength).ToString();
                    // Addresses above 6999 stop the allocation, and rows already moved keep their
                    // new starts. A sum above 65535 makes ushort.Parse throw, and that is logged
                    // instead.
                    if (ushort.Parse(tempSendStartAddr) > 6999)
                    {
                        MessageBox.Show(LanguageSource.LangText["Msg_SAddrOutOfRange"]);
                        return;
                    }
                    // The receive start is computed and checked before any assignment. A row is
                    // therefore updated fully or not at all.
                    string strtemp = (ushort.Parse(HMCustomCMDSource.CMDDataGridDatas[i - 1].RcvBufferStartAddr) + HMCustomCMDSource.CMDDataGridDatas[i - 1].RcvBufferAddrLength).ToString();
                    if (ushort.Parse(strtemp) > 6999)
                    {
                        MessageBox.Show(LanguageSource.LangText["Msg_RAddrOutOfRange"]);
                        return;
                    }
                    HMCustomCMDSource.CMDDataGridDatas[i].SendBufferStartAddr = tempSendStartAddr;//地址
                    HMCustomCMDSource.CMDDataGridDatas[i].SendBufferAddrLength = HMCustomCMDSource.CMDDataGridDatas[i].SendBufferAddrLength;//长度
                    HMCustomCMDSource.CMDDataGridDatas[i].RcvBufferStartAddr = strtemp;//地址
                    HMCustomCMDSource.CMDDataGridDatas[i].RcvBufferAddrLength = HMCustomCMDSource.CMDDataGridDatas[i].RcvBufferAddrLength;//长度
                }
            }
            catch (SystemException ex)
            {
                // An empty grid makes the index 0 access throw, so nothing is allocated and the
                // error is only logged.
                WriteExceptionLog(ex);

                return;
            }
            finally
            {
                e.Handled = true;
            }
        }
		
        /// <summary>
        /// 导出配置表到Excel
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void HT_ExcelFileOut_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Any SystemException thrown by the export is logged, and the click is still
                // marked handled.
                HT_ExcelOutput();
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);

                return;
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// 配置表的相关数据列表 映射到打印表格结构数据中
        /// </summary>
        bool MappingHTTableDatas()
        {
            try
            {
                // The print table is created on first use and reused afterwards.
                if (null == _HT_PrintTableData)
                {
                    _HT_PrintTableData = new Models.HT_PrintTableData();
                }
                _HT_PrintTableData.MfgID = mftID.Text.ToString();
                _HT_PrintTableData.DevTypeID = devType.Text.ToString();
                _HT_PrintTableData.ProtocolType = protocolType.Text.ToString();

                #region Modbus通信参数
                // Each list is cleared before it is refilled, so repeated exports do not
                // accumulate duplicate rows.
                _HT_PrintTableData.ModbusCfgDatasTableList.Clear();
                for (int i = 0; i < HT_ModbusCfgDatasSource.Count; ++i)
                {
                    Models.HTModbusCfgInfo tempInfo = new Models.HTModbusCfgInfo();
                    tempInfo.Name = HT_ModbusCfgDatasSource[i].Name;
                    // For combo box rows, SelectedID -1 means no selection and gives an empty
                    // value. Otherwise the name of the item with the matching ID is used, or null
                    // when no item matches.
                    if (HT_ModbusCfgDatasSource[i].DataType == "Cb")
                    {
                        if (HT_ModbusCfgDatasSource[i].SelectedID == -1)
                        {
                            tempInfo.Value = "";
                        }
                        else
                        {
                            string gettext = HT_ModbusCfgDatasSource[i].CbData.Where(x => HT_ModbusCfgDatasSource[i].SelectedID == x.ID).Select(x => x.Name).FirstOrDefault();
                            tempInfo.Value = gettext;
                        }
                    }
                    else
                    {
                        tempInfo.Value = HT_ModbusCfgDatasSource[i].Values;
                    }

                    _HT_PrintTableData.ModbusCfgDatasTableList.Add(tempInfo);
                }
                #endregion

                #region HART定制标签
                _HT_PrintTableData.HARTCfgParamTableList.Clear();
                for (int i = 0; i < HT_HARTCfgDatasSource.Count(); ++i)
                {
                    Models.HTHARTCfgInfo tempInfo = new Models.HTHARTCfgInfo();
                    tempInfo.Name = HT_HARTCfgDatasSource[i].Name;
                    if (HT_HARTCfgDatasSource[i].DataType == "Cb")
                    {
                        if (HT_HARTCfgDatasSource[i].SelectedID == -1)
                        {
                            tempInfo.Value = "";
                        }
                        else
                        {
                            string gettext = HT_HARTCfgDatasSource[i].CbData.Where(x => HT_HARTCfgDatasSource[i].SelectedID == x.ID).Select(x => x.Name).FirstOrDefault();
                            tempInfo.Value = gettext;
                        }
                    }
                    else if (HT_HARTCfgDatasSource[i].DataType == "MultiCb")
                    {
                        tempInfo.Value = HT_HARTCfgDatasSource[i].SelectedText;
                    }
                    else
                    {
                        tempInfo.Value = HT_HARTCfgDatasSource[i].Values;
                    }

                    _HT_PrintTableData.HARTCfgParamTableList.Add(tempInfo);
                }
                #endregion

                #region 自定义指令
                _HT_PrintTableData.CMDDataTableList.Clear();
                // Numeric command fields are turned into strings, so the print table holds only
                // text.
                for (int i = 0; i < HMCustomCMDSource.CMDDataGridDatas.Count(); ++i)
                {
                    Models.CMDCfgInfo tempInfo = new Models.CMDCfgInfo();

                    tempInfo.Index = HMCustomCMDSource.CMDDataGridDatas[i].Index.ToString();
                    tempInfo.ShortAddrID = HMCustomCMDSource.CMDDataGridDatas[i].ShortAddrSelectedID.ToString();
                    tempInfo.CMDNumber = HMCustomCMDSource.CMDDataGridDatas[i].CMDNumber.ToString();
                    tempInfo.CMDModeName = HMCustomCMDSource.CMDDataGridDatas[i].CMDModeName;
                    tempInfo.SBAStart = HMCustomCMDSource.CMDDataGridDatas[i].SendBufferStartAddr;
                    tempInfo.SBALength = HMCustomCMDSource.CMDDataGridDatas[i].SendBufferAddrLength.ToString();
                    tempInfo.RBAStart = HMCustomCMDSource.CMDDataGridDatas[i].RcvBufferStartAddr;
                    tempInfo.RBALength = HMCustomCMDSource.CMDDataGridDatas[i].RcvBufferAddrLength.ToString();
                    tempInfo.SMdRAStart = HMCustomCMDSource.CMDDataGridDatas[i].SendModbusRegStartAddr;
                    tempInfo.SMdbRALength = HMCustomCMDSource.CMDDataGridDatas[i].SendModbusRegAddrLength.ToString();
                    tempInfo.RMdRaStart = HMCustomCMDSource.CMDDataGridDatas[i].RcvModbusRegStartAddr;
                    tempInfo.RMdRALength = HMCustomCMDSource.CMDDataGridDatas[i].RcvModbusRegAddrLength.ToString();

                    _HT_PrintTableData.CMDDataTableList.Add(tempInfo);
                }
                #endregion
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                // On failure the lists may be partly filled, and callers get false.
                return false;
            }
            return true;
        }
        #endregion
    }
}
