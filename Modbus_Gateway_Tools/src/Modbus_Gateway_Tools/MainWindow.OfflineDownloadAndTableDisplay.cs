/*
 * Sends the window's table parameters to a gateway port from the tree's context menu and brings
 * the gateway's replies back into the window's tables. The click handler finds the port's tree
 * item and checks that IsConnected reports the port as connected and that the protocol shown
 * matches the port's. It then points that port's protocol handle at the window's table sources,
 * sets the progress total and calls SetAllDeviceDatas. OnlineDatasHandleFunc receives reply status
 * codes. On a successful login it adds the protocol node and registers UpdateTableDatasDis as the
 * handle's display callback. UpdateTableDatasDis runs on the UI thread for each display code,
 * copies the handle's refreshed list into the window's source and rebuilds the grid when that
 * table is the selected view; all three paths reach a port through _SerialPortManageDic, keyed by
 * the tree item header.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.Views;

namespace Modbus_Gateway_Tools
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// 菜单单击事件
        /// </summary>
        private void DownloadOfflineParameters_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // Any SystemException from the lookup or the handle setup is logged and reported as a
            // download failure. The finally marks the routed event handled on every path,
            // including the early returns, so the click does not route on to the tree item or the
            // window.
            try
            {
                var menuItem = sender as MenuItem;
                // A MenuItem's logical parent is its ContextMenu, and the menu's placement target
                // is the element it was opened on. The next call climbs from that element through
                // TemplatedParent links to the TreeViewItem whose template holds it.
                var placementTarget = ContextMenuService.GetPlacementTarget(LogicalTreeHelper.GetParent(menuItem)) as FrameworkElement;
                TreeViewItem treeViewItem = GetTemplatedAncestor<TreeViewItem>(placementTarget);
                // When the menu was not opened over a tree item the lookup yields null, and the
                // click does nothing beyond marking the event handled.
                if (treeViewItem != null)
                {
                    // Counters and the loading display are reset before any check, so a rejected
                    // click also clears progress left over from an earlier run.
                    _TotalProgressCount = 0;
                    _CurrentProgressCount = 0;
                    _loading.SetValue(_CurrentProgressCount, _TotalProgressCount);
                    // The item header is the port name and also the key into _SerialPortManageDic.
                    string portName = treeViewItem.Header.ToString();
                    if (IsConnected(portName))
                    {
                        // protocolType is set by the DevInfo cases of UpdateTableDatasDis; while
                        // it is still empty the download is refused.
                        if (protocolType.Text.ToString() == "")
                        {
                            System.Windows.MessageBox.Show(LanguageSource.LangText["Msg_UnidentifyParam"]);
                            // Of the refusal paths, only this one signals _BulkDownloadAutoReset,
                            // which releases a caller waiting on that event.
                            _BulkDownloadAutoReset.Set();
                            HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Msg_UnidentifyParam]") { Source = LanguageSource});
                            _loading.Visibility = Visibility.Hidden;
                            return;
                        }
                        // Stays 0 for any text outside the four cases, and the comparison below
                        // then rejects the port unless the port's own code is also 0.
                        ushort protocolTypeCode = 0;
                        // The labels are compared as literal strings. FF and PA match the
                        // Models.Protocol names that the DevInfo cases write, and any other text
                        // falls to the default case.
                        switch (protocolType.Text.ToString())
                        {
                            case "FF":
                                // The value comes from ProtocolVersion.ProtocolType but is
                                // compared with _ProtocolTypeCode, which the rest of the file
                                // compares with Models.Protocol values. The match therefore
                                // depends on both enums giving each protocol the same number.
                                protocolTypeCode = (ushort)ProtocolVersion.ProtocolType.FF_H1;
                                break;
                            case "PA":
                                protocolTypeCode = (ushort)ProtocolVersion.ProtocolType.PA;
                                break;
                            case "HART To Modbus":
                                protocolTypeCode = (ushort)ProtocolVersion.ProtocolType.HART;
                                break;
                            case "DP":
                                protocolTypeCode = (ushort)ProtocolVersion.ProtocolType.DP;
                                break;
                            default:
                                break;
                        }
                        // A port missing from the dictionary falls through to the final return and
                        // shows no message.
                        if (_SerialPortManageDic.ContainsKey(portName))
                        {
                            // A mismatch returns before any progress total is set, so the loading
                            // panel keeps whatever visibility it had.
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode != protocolTypeCode)
                            {
                                System.Windows.MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Msg_ProtocolMismatch]") { Source = LanguageSource});
                                return;
                            }
                            // Downloading from the tables happens only in UI work mode; in the
                            // other mode the click just shows Msg_LoadFileParam.
                            if (_WorkMode == (int) WorkModeEnum.UI)
                            {
                                // Each case points the handle for the port's protocol at the
                                // window's current sources, so SetAllDeviceDatas works from the
                                // lists the tables show. It also sets the step total that the
                                // progress display counts against.
                                switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                                {
                                    case (ushort)Models.Protocol.FF:
                                        // The total is the number of steps the download
                                        // reports: 21 for FF and PA (see below), three (1 + 2)
                                        // for HART To Modbus, and for DP three, or four when
                                        // there are parametric commands.
                                        _TotalProgressCount = 21;
                                        _CurrentProgressCount = 0;
                                        // FF gets the same ten lists that the PA case sets; PA
                                        // adds an eleventh, PA_ExclusiveParamsSource.
                                        _SerialPortManageDic[portName]._FFH1DataHandle._PublicInfoList = PublicDataSource;
                                        _SerialPortManageDic[portName]._FFH1DataHandle._AnalogInputInfoList = AnalogInputDataSource;
                                        _SerialPortManageDic[portName]._FFH1DataHandle._AnalogOutputInfoList = AnalogOutputDataSource;
                                        _SerialPortManageDic[portName]._FFH1DataHandle._DigitalInputInfoList = DigitalInputDataSource;
                                        _SerialPortManageDic[portName]._FFH1DataHandle._DigitalOutputInfoList = DigitalOutputDataSource;
                                        _SerialPortManageDic[portName]._FFH1DataHandle._FloatDatasInfoList = FloatDataSource;
                                        _SerialPortManageDic[portName]._FFH1DataHandle._USIGN32DatasInfoList = UNSIGN32DataSource;
                                        _SerialPortManageDic[portName]._FFH1DataHandle._USIGN16DatasInfoList = UNSIGN16DataSource;
                                        _SerialPortManageDic[portName]._FFH1DataHandle._USIGN8DatasInfoList = UNSIGN8DataSource;
                                        _SerialPortManageDic[portName]._FFH1DataHandle._OctetInfoList = OctetStrDataSource;
                                        break;
                                    case (ushort)Models.Protocol.PA:
                                        // PA reports 21 steps: the public write, a flag and a
                                        // table reply for each of the nine tables, the exclusive
                                        // write and the end of the batch.
                                        _TotalProgressCount = 21;
                                        _CurrentProgressCount = 0;
                                        _SerialPortManageDic[portName]._PADataHandle._PublicInfoList = PublicDataSource;
                                        _SerialPortManageDic[portName]._PADataHandle._AnalogInputInfoList = AnalogInputDataSource;
                                        _SerialPortManageDic[portName]._PADataHandle._AnalogOutputInfoList = AnalogOutputDataSource;
                                        _SerialPortManageDic[portName]._PADataHandle._DigitalInputInfoList = DigitalInputDataSource;
                                        _SerialPortManageDic[portName]._PADataHandle._DigitalOutputInfoList = DigitalOutputDataSource;
                                        _SerialPortManageDic[portName]._PADataHandle._FloatDatasInfoList = FloatDataSource;
                                        _SerialPortManageDic[portName]._PADataHandle._USIGN32DatasInfoList = UNSIGN32DataSource;
                                        _SerialPortManageDic[portName]._PADataHandle._USIGN16DatasInfoList = UNSIGN16DataSource;
                                        _SerialPortManageDic[portName]._PADataHandle._USIGN8DatasInfoList = UNSIGN8DataSource;
                                        _SerialPortManageDic[portName]._PADataHandle._OctetInfoList = OctetStrDataSource;
                                        // Only the PA handle is given the exclusive parameter
                                        // list. The FaultSet display case reads IsEnableSet from
                                        // the handle's copy of this list.
                                        _SerialPortManageDic[portName]._PADataHandle._ExclusiveParamsInfoList = PA_ExclusiveParamsSource;
                                        break;
                                    case (ushort)Models.Protocol.G1003:
                                        _TotalProgressCount = 1 + 2;
                                        _CurrentProgressCount = 0;
                                        // HART to Modbus sends three lists: the Modbus
                                        // configuration, the HART configuration and the custom
                                        // command source.
                                        _SerialPortManageDic[portName]._HARTToModbusDataHandle._ModbusCfgList = HT_ModbusCfgDatasSource;
                                        _SerialPortManageDic[portName]._HARTToModbusDataHandle._HARTCfgList = HT_HARTCfgDatasSource;
                                        _SerialPortManageDic[portName]._HARTToModbusDataHandle._CustomCMDCfg = HMCustomCMDSource;
                                        break;
                                    case (ushort)Models.Protocol.DP:
                                        _TotalProgressCount = DP_ParametricModbusDataSource.CMDCount == 0 ? 3 : 4;
                                        _CurrentProgressCount = 0;
                                        // DP sends the public list, the loop Modbus view model and
                                        // the parametric Modbus source; the CMDCount of the
                                        // parametric source picked the total above.
                                        _SerialPortManageDic[portName]._DPDataHandle._PublicInfoList = DP_PublicDataSource;
                                        _SerialPortManageDic[portName]._DPDataHandle._LoopModbusVM = DP_LoopModbusVMDataSource;
                                        _SerialPortManageDic[portName]._DPDataHandle._ParametricModbusSource = DP_ParametricModbusDataSource;
                                        break;
                                    default:
                                        break;
                                }
                                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Msg_DLOfflineParam]") { Source = LanguageSource});
                                // The flag and the reset counters are in place before
                                // SetAllDeviceDatas is called. The loading panel is shown only
                                // after that call returns without throwing; if it throws, the
                                // catch runs and the panel stays as it was.
                                _ProgressStart = true;
                                _SerialPortManageDic[portName].SetAllDeviceDatas();
                                _loading.Visibility = Visibility.Visible;
                            }
                            else
                            {
                                System.Windows.MessageBox.Show(LanguageSource.LangText["Msg_LoadFileParam"]);
                                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Msg_LoadFileParam]") { Source = LanguageSource});
                                return;
                            }
                        }
                    }
                    else
                    {
                        // When IsConnected reports false, the download stops with the offline
                        // message and nothing is sent.
                        System.Windows.MessageBox.Show(LanguageSource.LangText["Msg_OfflineState"]);
                        HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Msg_OfflineState]") { Source = LanguageSource});
                    }
                }
                // Reached after each branch that does not return early, including the case of a
                // port missing from the dictionary.
                return;
            }
            catch (SystemException ex)
            {
                // The help text switches to the download-failure key and the exception goes to the
                // log; the loading panel is left as it was.
                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Msg_DLOfflineFail]") { Source = LanguageSource});
                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// 获取父节点
        /// </summary>
        private T GetTemplatedAncestor<T>(FrameworkElement element) where T : FrameworkElement
        {
            // Walks TemplatedParent links, not the visual or logical tree, so it finds a T only
            // through parts created by control templates. For example, a Border inside a
            // TreeViewItem's template has that item as its TemplatedParent, so the second call
            // returns the item.
            try
            {
                // The start element itself is returned when it is already a T.
                if (element is T)
                {
                    return element as T;
                }
                // A null element fails here with a NullReferenceException, which is a
                // SystemException, so it is logged and null is returned.
                var frameworkElemt = element.TemplatedParent as FrameworkElement;
                if (frameworkElemt != null)
                {
                    return GetTemplatedAncestor<T>(frameworkElemt);
                }
            }
            catch (SystemException syse) { WriteExceptionLog(syse); }
            // Reached when the chain ends without a T, or after a logged exception.
            return null;
        }
        /// <summary>
        /// 更新显示表格数据
        /// </summary>
        private void UpdateTableDatasDis(byte funcCode, string portName)
        {
            try
            {
                // The handles call this through the display callback registered at login.
                // Dispatcher.Invoke runs the whole switch on the window's thread and returns only
                // when it is done, so a caller on another thread waits until the window's sources
                // have been replaced.
                Dispatcher.Invoke(new Action(() =>
                {
                    // viewModel is read before the -1 reset below. On a call that finds no
                    // selection, the combo box moves to index 0, but the grid checks in this call
                    // still compare against -1.
                    int viewModel = CbSelectModel.SelectedIndex;
                    if (viewModel == -1)
                    {
                        CbSelectModel.SelectedIndex = 0;
                    }
                    // The case labels come from three enums plus the literal 62. C# requires
                    // constant case labels to be distinct, so none of these codes can share a
                    // value.
                    switch (funcCode)
                    {
                        //故障安全
                        case (byte)Models.PADataHandle.DispTypecode.FaultSet:
                            // The PA exclusive list's IsEnableSet flag is passed to
                            // _UpdatePASwitchCallback.
                            _UpdatePASwitchCallback(_SerialPortManageDic[portName]._PADataHandle._ExclusiveParamsInfoList.IsEnableSet);
                            break;
                        //网关状态
                        case (byte)Models.PADataHandle.DispTypecode.GateWayStatus:
                            // This case and the next two hand the HART to Modbus handle's data to
                            // callbacks held by the window; unlike the later cases, they do not
                            // touch the grid.
                            _UpdateGWSCallback(_SerialPortManageDic[portName]._HARTToModbusDataHandle.GetGatewayStatusInfo()); 
                            break;
                        //输入数据
                        case (byte)Models.PADataHandle.DispTypecode.ModbusSlaveInputData:
                            _UpdateMDInputDatasCallback(_SerialPortManageDic[portName]._HARTToModbusDataHandle._InputDataList);
                            break;
                        //输出数据
                        case (byte)Models.PADataHandle.DispTypecode.ModbusSlaveOutputData:
                            _UpdateMDOutputDatasCallback(_SerialPortManageDic[portName]._HARTToModbusDataHandle._OutputDataList);
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.SetAllOutputValue:
                            // _StatusCode is the last reply code stored by OnlineDatasHandleFunc.
                            // The null-conditional call skips this case when no callback is set,
                            // while the other callbacks are called without that check.
                            _UpdateSetOutputDatasStatusCallback?.Invoke(_StatusCode);
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.DevInfo:
                            // Fills the device info boxes from the handle that matches the port.
                            // protocolType gets the Models.Protocol name, FF or PA, which is the
                            // text the download click maps back to a code.
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                // A Dispatcher.Invoke made from inside the dispatched delegate
                                // runs its action at once, because the caller is already on the UI
                                // thread.
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    mftID.Text = _SerialPortManageDic[portName]._PADataHandle._DevInfo.MfgID;
                                    devType.Text = _SerialPortManageDic[portName]._PADataHandle._DevInfo.DeviceType;
                                    protocolType.Text = ((Models.Protocol)_SerialPortManageDic[portName]._ProtocolTypeCode).ToString();
                                }));
                            }
                            else if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.FF)
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    mftID.Text = _SerialPortManageDic[portName]._FFH1DataHandle._DevInfo.MfgID;
                                    devType.Text = _SerialPortManageDic[portName]._FFH1DataHandle._DevInfo.DeviceType;
                                    protocolType.Text = ((Models.Protocol)_SerialPortManageDic[portName]._ProtocolTypeCode).ToString();
                                }));
                            }
                            break;
                        // Code 62 refreshes only the PA manufacturer and device type boxes and
                        // leaves protocolType unchanged.
                        case 62:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    mftID.Text = _SerialPortManageDic[portName]._PADataHandle._DevInfo.MfgID;
                                    devType.Text = _SerialPortManageDic[portName]._PADataHandle._DevInfo.DeviceType;
                                }));
                            }
                            break;
                        // Each table case follows one pattern. It takes the new list from the PA
                        // or FF handle; under any other protocol the field keeps its old list. It
                        // then rebuilds the grid only if that table is the view selected in
                        // CbSelectModel, so an update to a hidden table only replaces the stored
                        // source.
                        case (byte)Models.PADataHandle.DispTypecode.PublicDatas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                PublicDataSource = _SerialPortManageDic[portName]._PADataHandle.GetPublicInfoList();
                            }
                            else if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.FF)
                            {
                                PublicDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetPublicInfoList();
                            }

                            // The public table is shown whole in Dg1. Its rows 2 to 10 hold, in
                            // SelectedID, how many rows each typed table shows, in this order: AI,
                            // AO, DI, DO, float, U32, U16, U8, octet.
                            if (viewModel == (int)Models.GrdViewModel.Original)
                            {
                                GrdContent.Children.Clear();
                                Dg1 dg1 = new Dg1()
                                {
                                    DataContext = this.PublicDataSource
                                };
                                this.GrdContent.Children.Add(dg1);
                            }
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.AnalogInputDatas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                AnalogInputDataSource = _SerialPortManageDic[portName]._PADataHandle.GetAnalogInputInfoList();
                            }
                            else if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.FF)
                            {
                                AnalogInputDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetAnalogInputInfoList();
                            }
                            if (viewModel == (int)Models.GrdViewModel.AI)
                            {
                                GrdContent.Children.Clear();
                                // Only the first PublicDataSource[2].SelectedID rows are shown.
                                // For example, SelectedID 4 on a 16-row list gives rows 0 to 3; a
                                // count above the list length gives every row, and 0 or less gives
                                // none. The flag for CreateD2 still comes from row 0 of the full
                                // list, so the list needs at least one row.
                                var exceptAIDatasSource = AnalogInputDataSource.Take(PublicDataSource[2].SelectedID).ToList();
                                Dg2 dg2 = CreateD2(exceptAIDatasSource, "", AnalogInputDataSource[0].IsChecked);
                                this.GrdContent.Children.Add(dg2);
                            }
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.AnalogOutputDatas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                AnalogOutputDataSource = _SerialPortManageDic[portName]._PADataHandle.GetAnalogOutputInfoList();
                            }
                            else if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.FF)
                            {
                                AnalogOutputDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetAnalogOutputInfoList();
                            }

                            if (viewModel == (int)Models.GrdViewModel.AO)
                            {
                                GrdContent.Children.Clear();
                                // Same as the AI case, with public row 3 as the row count.
                                var exceptAODatasSource = AnalogOutputDataSource.Take(PublicDataSource[3].SelectedID).ToList();
                                Dg2 dg2 = CreateD2(exceptAODatasSource, "", AnalogOutputDataSource[0].IsChecked);
                                this.GrdContent.Children.Add(dg2);
                            }
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.DigitalInputDatas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                DigitalInputDataSource = _SerialPortManageDic[portName]._PADataHandle.GetDigitalInputInfoList();
                            }
                            else if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.FF)
                            {
                                DigitalInputDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetDigitalInputInfoList();
                            }

                            if (viewModel == (int)Models.GrdViewModel.DI)
                            {
                                GrdContent.Children.Clear();
                                // Public row 4 sets how many digital input rows are shown.
                                var exceptDIDatasSource = DigitalInputDataSource.Take(PublicDataSource[4].SelectedID).ToList();
                                Dg2 dg2 = CreateD2(exceptDIDatasSource, "", DigitalInputDataSource[0].IsChecked);
                                this.GrdContent.Children.Add(dg2);
                            }
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.DigitalOutputDatas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                DigitalOutputDataSource = _SerialPortManageDic[portName]._PADataHandle.GetDigitalOutputInfoList();
                            }
                            else if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.FF)
                            {
                                DigitalOutputDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetDigitalOutputInfoList();
                            }

                            if (viewModel == (int)Models.GrdViewModel.DO)
                            {
                                GrdContent.Children.Clear();
                                // Public row 5 sets how many digital output rows are shown.
                                var exceptDODatasSource = DigitalOutputDataSource.Take(PublicDataSource[5].SelectedID).ToList();
                                Dg2 dg2 = CreateD2(exceptDODatasSource, "", DigitalOutputDataSource[0].IsChecked);
                                this.GrdContent.Children.Add(dg2);
                            }
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.FloatParamsDatas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                FloatDataSource = _SerialPortManageDic[portName]._PADataHandle.GetFloatDatasInfoList();
                            }
                            else if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.FF)
                            {
                                FloatDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetFloatDatasInfoList();
                            }

                            if (viewModel == (int)Models.GrdViewModel.Float)
                            {
                                GrdContent.Children.Clear();
                                // Public row 6 limits the float table; the count is read from
                                // PublicDataSource as it stands now, that is, from the latest
                                // public list received.
                                var exceptFloatDatasSource = FloatDataSource.Take(PublicDataSource[6].SelectedID).ToList();
                                Dg2 dg2 = CreateD2(exceptFloatDatasSource, "", FloatDataSource[0].IsChecked);
                                this.GrdContent.Children.Add(dg2);
                            }
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.Unsigned32Datas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                UNSIGN32DataSource = _SerialPortManageDic[portName]._PADataHandle.GetUNSIGN32DatasInfoList();
                            }
                            else if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.FF)
                            {
                                UNSIGN32DataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetUNSIGN32DatasInfoList();
                            }

                            if (viewModel == (int)Models.GrdViewModel.U32)
                            {
                                GrdContent.Children.Clear();
                                // Public row 7 limits the unsigned 32-bit table.
                                var exceptU32DatasSource = UNSIGN32DataSource.Take(PublicDataSource[7].SelectedID).ToList();
                                Dg2 dg2 = CreateD2(exceptU32DatasSource, "", UNSIGN32DataSource[0].IsChecked);
                                this.GrdContent.Children.Add(dg2);
                            }
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.Unsigned16Datas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                UNSIGN16DataSource = _SerialPortManageDic[portName]._PADataHandle.GetUNSIGN16DatasInfoList();
                            }
                            else if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.FF)
                            {
                                UNSIGN16DataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetUNSIGN16DatasInfoList();
                            }
                            if (viewModel == (int)Models.GrdViewModel.U16)
                            {
                                GrdContent.Children.Clear();
                                // Public row 8 limits the unsigned 16-bit table.
                                var exceptU16DatasSource = UNSIGN16DataSource.Take(PublicDataSource[8].SelectedID).ToList();
                                Dg2 dg2 = CreateD2(exceptU16DatasSource, "", UNSIGN16DataSource[0].IsChecked);
                                this.GrdContent.Children.Add(dg2);
                            }
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.Unsigned8Datas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                UNSIGN8DataSource = _SerialPortManageDic[portName]._PADataHandle.GetUNSIGN8DatasInfoList();
                            }
                            else if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.FF)
                            {
                                UNSIGN8DataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetUNSIGN8DatasInfoList();
                            }
                            if (viewModel == (int)Models.GrdViewModel.U8)
                            {
                                GrdContent.Children.Clear();
                                // Public row 9 limits the unsigned 8-bit table.
                                var exceptU8DatasSource = UNSIGN8DataSource.Take(PublicDataSource[9].SelectedID).ToList();
                                Dg2 dg2 = CreateD2(exceptU8DatasSource, "", UNSIGN8DataSource[0].IsChecked);
                                this.GrdContent.Children.Add(dg2);
                            }
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.OctetDatas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                OctetStrDataSource = _SerialPortManageDic[portName]._PADataHandle.GetOctetDatasInfoList();
                            }
                            else if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.FF)
                            {
                                OctetStrDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetOctetDatasInfoList();
                            }
                            if (viewModel == (int)Models.GrdViewModel.Octet)
                            {
                                GrdContent.Children.Clear();
                                // Public row 10, the last of the nine count rows, limits the octet
                                // table.
                                var exceptOctetDatasSource = OctetStrDataSource.Take(PublicDataSource[10].SelectedID).ToList();
                                Dg2 dg2 = CreateD2(exceptOctetDatasSource, "", OctetStrDataSource[0].IsChecked);
                                this.GrdContent.Children.Add(dg2);
                            }
                            break;
                        case (byte)Models.PADataHandle.DispTypecode.ExclusiveDatas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.PA)
                            {
                                // Applies to PA only and rebuilds no grid; the stored list is what
                                // the next PA download gives the handle as its exclusive
                                // parameters.
                                PA_ExclusiveParamsSource = _SerialPortManageDic[portName]._PADataHandle.GetExclusiverParamsDatasInfoList();
                            }
                            break;
                        case (byte)Models.HARTToModbusDataHandle.DispTypecode.DevInfo:
                            // For HART to Modbus, the device boxes get fixed localised texts from
                            // App.Source rather than values read from the device. The Modbus
                            // configuration list is fetched in the same step.
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.G1003)
                            {
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    mftID.Text = App.Source.LangText["HT_None"];
                                    devType.Text = App.Source.LangText["HT_None"];
                                    protocolType.Text = App.Source.LangText["HT_HTToMD"];
                                }));

                                HT_ModbusCfgDatasSource = _SerialPortManageDic[portName]._HARTToModbusDataHandle.GetModbusCfgInfoList();
                            }

                            // This grid check sits outside the protocol test, so under another
                            // protocol the Dg1 is rebuilt from the HART Modbus source as it was.
                            if (viewModel == (int)Models.GrdViewModel.HTMD_Modbus)
                            {
                                GrdContent.Children.Clear();
                                GrdContent.Children.Add(new Dg1() { DataContext = HT_ModbusCfgDatasSource });
                            }
                            break;
                        case (byte)Models.HARTToModbusDataHandle.DispTypecode.HARTCfg:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.G1003)
                            {
                                HT_HARTCfgDatasSource = _SerialPortManageDic[portName]._HARTToModbusDataHandle.GetHARTCfgInfoList();
                            }

                            if (viewModel == (int)Models.GrdViewModel.HTMD_HART)
                            {
                                GrdContent.Children.Clear();
                                // The HART configuration uses its own view, HMHARTParamView,
                                // rather than Dg1 or Dg2.
                                GrdContent.Children.Add(new Modbus_Gateway_Tools.Views.HMHARTParamView()
                                {
                                    DataContext = HT_HARTCfgDatasSource
                                });
                            }
                            break;
                        case (byte)Models.HARTToModbusDataHandle.DispTypecode.CustomCMD:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.G1003)
                            {
                                // Applies to HART to Modbus only; the custom command source
                                // fetched here is the one the next HART to Modbus download hands
                                // back to the handle.
                                HMCustomCMDSource = _SerialPortManageDic[portName]._HARTToModbusDataHandle.GetCustomCMDCfgInfoList();
                            }

                            // Page 2 of the HART menu is the custom command view.
                            if (viewModel == (int)Models.GrdViewModel.HTMD_CustomCMD)
                            {
                                GrdContent.Children.Clear();
                                GrdContent.Children.Add(new Modbus_Gateway_Tools.Views.HMCustomCmd()
                                {
                                    DataContext = HMCustomCMDSource
                                });
                            }
                            break;
                        case (byte)Models.DPDataHandle.DispTypecode.DevInfoList:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.DP)
                            {
                                // The device type text is row 0 of the comprehensive parameter
                                // list with 0x in front; a Values of 1A shows as 0x1A. The list
                                // must hold at least one row, or the index throws.
                                DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource = _SerialPortManageDic[portName]._DPDataHandle.GetExclusiveParametersInfoList();
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    mftID.Text = App.Source.LangText["DP_None"];
                                    devType.Text = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                    protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                }));
                            }
                            break;
                        case (byte)Models.DPDataHandle.DispTypecode.PublicDatas:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.DP)
                            {
                                // Writes the same three boxes as DevInfoList but reads
                                // ComprehensiveParamsDGSource as it stands, so it shows the value
                                // from the last DevInfoList reply stored on the current view-model
                                // object.
                                DP_PublicDataSource = _SerialPortManageDic[portName]._DPDataHandle.GetPublicInfoList();
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    mftID.Text = App.Source.LangText["DP_None"];
                                    devType.Text = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                    protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                }));
                            }
                            break;
                        case (byte)Models.DPDataHandle.DispTypecode.LoopModbusParams:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.DP)
                            {
                                // Replaces the whole view-model object.
                                // ComprehensiveParamsDGSource, written by DevInfoList and read by
                                // PublicDatas, lives on whichever object this field holds at that
                                // time.
                                DP_LoopModbusVMDataSource = _SerialPortManageDic[portName]._DPDataHandle.GetLoopModbusCMDVMSource();
                            }
                            break;
                        case (byte)Models.DPDataHandle.DispTypecode.ParametricModbusParams:
                            if (_SerialPortManageDic[portName]._ProtocolTypeCode == (ushort)Models.Protocol.DP)
                            {
                                // The CMDCount of this source decides whether the next DP download
                                // counts three or four steps.
                                DP_ParametricModbusDataSource = _SerialPortManageDic[portName]._DPDataHandle.GetParametricModbusInfoList();
                            }
                            break;
                    }
                }));
            }
            catch (SystemException sysex)
            {
                // Exceptions are only logged; no help text or message is shown for a failed
                // display update.
                WriteExceptionLog(sysex);
            }
        }
        /// <summary>
        /// 更新设备信息数据理显示
        /// </summary>
        private void UpdateDevInfoDisp(List<string> datas)
        {
        }
        /// <summary>
        /// 处理数据回调函数
        /// </summary>
        /// <param name="funcCode">功能码</param>
        /// <param name="code">状态码</param>
        /// <param name="portName">串口名</param>
        public void OnlineDatasHandleFunc(byte funcCode, byte code, string portName)
        {
            try
            {
                // This block runs for every reply, whatever the request. It records the code for
                // the SetAllOutputValue display and shows its text when _StatusCodeDic knows it.
                // On any code other than OK it hides the loading panel and shows the error help
                // text.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    //处理应答状态码
                    _StatusCode = code;
                    if (_StatusCodeDic.ContainsKey(code))
                    {
                        statusInfo.Text = _StatusCodeDic[code];
                    }
                    if (code != (byte)Models.ReplyStatusCode.OK)
                    {
                        // Only a timeout marks the port offline; other error codes leave IsOnline
                        // as it was.
                        if (code == (byte)Models.ReplyStatusCode.Timeout)
                        {
                            if (_SerialPortManageDic.ContainsKey(portName))
                            {
                                _SerialPortManageDic[portName].IsOnline = false;
                            }
                        }
                        _loading.Visibility = Visibility.Hidden;
                        string value = "LangText[Info_ERROR]";
                        HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(value) { Source = LanguageSource});
                    }
                }));
                // Login replies also update the tree. This runs only after the status block above
                // has finished, since both steps use the blocking Dispatcher.Invoke.
                if (funcCode == (byte)Models.DeviceHandleBase.RequestTypecode.Login)
                {
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        if (code == (byte)Models.ReplyStatusCode.OK)
                        {
                            _RtlFlag = false;
                            /*连接成功，treeView子项添加已连接功能*/
                            TreeViewItem treeItem = FindTreeViewItem(TvLeftMenu);
                            // The HasItems test keeps a repeated login from adding a second
                            // protocol node under the port.
                            if (treeItem != null && !treeItem.HasItems)
                            {
                                // The child node is labelled with the Models.Protocol name of the
                                // port's code, looked up by the parent header, which is the port
                                // name.
                                TreeViewItem childItem = new TreeViewItem
                                {
                                    Header = ((Models.Protocol)_SerialPortManageDic[treeItem.Header.ToString()]._ProtocolTypeCode).ToString()
                                };
                                treeItem.Items.Add(childItem);
                                treeItem.IsExpanded = true;
                                // Selecting the child node runs TreeMouseLeftButtonDown.
                                childItem.Selected += TreeMouseLeftButtonDown;
                                // The port's context menu is taken from the Border found under the
                                // name Bd. After login, items 0 and 5 are disabled and items 1 to
                                // 4 and 6 are enabled. The menu must hold at least seven items,
                                // and each must be a MenuItem, or the indexing or cast throws.
                                var treeMenu = GetChildObject<Border>(treeItem, "Bd");
                                (treeMenu.ContextMenu.Items[0] as MenuItem).IsEnabled = false;
                                (treeMenu.ContextMenu.Items[1] as MenuItem).IsEnabled = true;
                                (treeMenu.ContextMenu.Items[2] as MenuItem).IsEnabled = true;
                                (treeMenu.ContextMenu.Items[3] as MenuItem).IsEnabled = true;
                                (treeMenu.ContextMenu.Items[4] as MenuItem).IsEnabled = true;
                                (treeMenu.ContextMenu.Items[5] as MenuItem).IsEnabled = false;
                                (treeMenu.ContextMenu.Items[6] as MenuItem).IsEnabled = true;
                                /*注册更新界面数据回调函数*/
                                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Info_Online]") { Source = LanguageSource});
                                // This switch connects the port's handle to the window by
                                // registering three functions on it: the status reply handler,
                                // UpdateDevInfoDisp and UpdateTableDatasDis. A code outside the
                                // four cases registers nothing and leaves btnRestoreFactory as it
                                // was.
                                var protocolCode = _SerialPortManageDic[treeItem.Header.ToString()]._ProtocolTypeCode;
                                switch (protocolCode)
                                {
                                    case (ushort)Models.Protocol.FF:
                                        _SerialPortManageDic[treeItem.Header.ToString()]._FFH1DataHandle.StateInfoleCallbackFunc(ReplyStatusDatasHandleFunc);
                                        _SerialPortManageDic[treeItem.Header.ToString()]._FFH1DataHandle.GetDeviceInfoDatasCallbackFunc(UpdateDevInfoDisp);
                                        _SerialPortManageDic[treeItem.Header.ToString()]._FFH1DataHandle.UpdateDatasDispCallbackFunc(UpdateTableDatasDis);
                                        btnRestoreFactory.Visibility = Visibility.Hidden;
                                        break;
                                    case (ushort)Models.Protocol.PA:
                                        _SerialPortManageDic[treeItem.Header.ToString()]._PADataHandle.StateInfoleCallbackFunc(ReplyStatusDatasHandleFunc);
                                        _SerialPortManageDic[treeItem.Header.ToString()]._PADataHandle.GetDeviceInfoDatasCallbackFunc(UpdateDevInfoDisp);
                                        _SerialPortManageDic[treeItem.Header.ToString()]._PADataHandle.UpdateDatasDispCallbackFunc(UpdateTableDatasDis);
                                        btnRestoreFactory.Visibility = Visibility.Hidden;
                                        break;
                                    case (ushort)Models.Protocol.G1003:
                                        _SerialPortManageDic[treeItem.Header.ToString()]._HARTToModbusDataHandle.StateInfoleCallbackFunc(ReplyStatusDatasHandleFunc);
                                        _SerialPortManageDic[treeItem.Header.ToString()]._HARTToModbusDataHandle.GetDeviceInfoDatasCallbackFunc(UpdateDevInfoDisp);
                                        _SerialPortManageDic[treeItem.Header.ToString()]._HARTToModbusDataHandle.UpdateDatasDispCallbackFunc(UpdateTableDatasDis);
                                        btnRestoreFactory.Visibility = Visibility.Hidden;
                                        break;
                                    case (ushort)Models.Protocol.DP:
                                        _SerialPortManageDic[treeItem.Header.ToString()]._DPDataHandle.StateInfoleCallbackFunc(ReplyStatusDatasHandleFunc);
                                        _SerialPortManageDic[treeItem.Header.ToString()]._DPDataHandle.GetDeviceInfoDatasCallbackFunc(UpdateDevInfoDisp);
                                        _SerialPortManageDic[treeItem.Header.ToString()]._DPDataHandle.UpdateDatasDispCallbackFunc(UpdateTableDatasDis);
                                        // Only DP shows the restore-factory button; FF, PA and
                                        // HART to Modbus hide it.
                                        btnRestoreFactory.Visibility = Visibility.Visible;
                                        break;
                                }
                            }
                        }
                    }));
                    /*表明正在进行批量搜索*/
                    if (_SearchFlag)
                    {
                        // The countdown runs on the calling thread, so it is guarded by _LockObj,
                        // and every login reply counts, successful or not. For example, with
                        // _SearchCount at 3, the first two replies signal _SearchAutoReset, and
                        // the third clears _SearchFlag and reports completion.
                        lock (_LockObj)
                        {
                            _SearchCount -= 1;
                            if (_SearchCount != 0)
                            {
                                _SearchAutoReset.Set();
                            }
                            else
                            {
                                // _SearchFlag is cleared before the message is shown, so later
                                // login replies no longer count down.
                                _SearchFlag = false;
                                this.Dispatcher.Invoke(new Action(() =>
                                {
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Msg_CompleteSerachAll]") { Source = LanguageSource});
                                    System.Windows.MessageBox.Show(LanguageSource.LangText["Msg_CompleteSerachAll"]);
                                }));
                            }
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                // Exceptions from either Dispatcher.Invoke call or from the countdown are logged.
                // When handling a reply throws before the countdown, the search count is not
                // lowered for that reply.
                WriteExceptionLog(ex);
            }
        }
    }
}
