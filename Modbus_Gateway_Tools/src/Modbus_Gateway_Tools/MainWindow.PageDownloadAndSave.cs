/*
 * Handles three toolbar actions of the main window: sending the data of the selected parameter
 * page to a gateway through its serial port manager, asking a running all-device search to stop,
 * and saving the current device parameters as an XML library file. The download path works in a
 * fixed order. It resolves a serial port key from the left tree and looks up the manager in
 * _SerialPortManageDic. It then assigns the page's bound collection to the manager's
 * protocol-specific data handle, primes the shared progress fields and overlay, and calls
 * SetCurrentPageDatas with the page index. Cancelling only raises a flag under a lock. Saving
 * builds a document for the protocol shown in protocolType and hands it to the FileLib dialog, and
 * every handler marks its routed event handled in a finally block.
 */
using Microsoft.Win32;
using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.ViewModels;
using Modbus_Gateway_Tools.Views;
using MultiLang;
using System;
using System.IO.Ports;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Modbus_Gateway_Tools.Data;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow : Window
    {
        #region Download the current page data to the device,  "Start DownLoad" event
        /// <summary>
        /// Download the current page data to the device,  "Start DownLoad" event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void Download_DGParameters_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The combo index is read once and serves twice: as the page selector for the
                // switch below and as the argument to SetCurrentPageDatas. For example, index 3
                // selects the DigIn case here and is the value passed to the manager.
                int SelectedIndex = CbSelectModel.SelectedIndex;
                // Cleared on every click before any check runs, so it is false even when the
                // handler later returns early because no device is selected or the protocol does
                // not match.
                _RtlFlag = false;

                // The selected node is resolved in four ways. Null means nothing is selected. A
                // top-level node, whose parent is the TreeView rather than a TreeViewItem, is
                // refused with the same message. A nested node that has children is used as it is,
                // and a nested leaf is replaced by its parent.
                TreeViewItem ActiveItem = this.FindTreeViewItem(this.TvLeftMenu);

                if (ActiveItem == null)
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }
                else if (ActiveItem.Parent is TreeViewItem)
                {
                    // Only one level is climbed. A leaf directly under a port-level node resolves
                    // to that node, whose header then becomes the key. A nested node with children
                    // keeps its own header.
                    if (!ActiveItem.HasItems)
                    {
                        ActiveItem = ActiveItem.Parent as TreeViewItem;
                    }
                }
                else
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }

                string SerialPortKey = string.Empty;

                // The header's ToString result is the dictionary key. A null header throws here,
                // and that exception ends in the catch block below.
                SerialPortKey = ActiveItem.Header.ToString();

                // The status line is cleared before the key lookup. When the key is missing, the
                // handler ends with the status cleared, no message and no download.
                this.statusInfo.Text = string.Empty;
                if (_SerialPortManageDic.ContainsKey(SerialPortKey))
                {
                    // Every page case follows the same order. The manager's _ProtocolTypeCode
                    // chooses the data handle, protocolType text must name the same protocol, and
                    // the page's collection is assigned to the handle. Only then are the progress
                    // fields primed and SetCurrentPageDatas called. A mismatch returns before any
                    // progress field is touched.
                    switch (SelectedIndex)
                    {
                        case 0://Public Data
                            // The code stored in the manager picks the branch, while
                            // protocolType.Text names the protocol the page is showing. For FF, PA
                            // and DP both must agree, so a page filled for one protocol is never
                            // assigned to another protocol's handle.
                            if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF)//FF
                            {
                                if (this.protocolType.Text == "FF")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._FFH1DataHandle._PublicInfoList = PublicDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA)//PA
                            {
                                if (this.protocolType.Text == "PA")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._PADataHandle._PublicInfoList = PublicDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus)
                            {
                                // The HART-to-Modbus branch has no protocolType check. On page 0
                                // it receives the Modbus configuration list rather than a public
                                // info list.
                                this._SerialPortManageDic[SerialPortKey]._HARTToModbusDataHandle._ModbusCfgList = HT_ModbusCfgDatasSource;
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus)
                            {
                                // DP is checked against the text "DP" and takes
                                // DP_PublicDataSource, a collection separate from the
                                // PublicDataSource used by FF and PA.
                                if (this.protocolType.Text == "DP")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._DPDataHandle._PublicInfoList = DP_PublicDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }

                            // Downloading one page counts as one unit of work: the total is 1, the
                            // current count is 0, and the overlay is reset with the same 0 and 1
                            // before it is shown.
                            _TotalProgressCount = 1;
                            _CurrentProgressCount = 0;
                            _loading.SetValue(0, 1);
                            // _ProgressStart and _SetCurrentPageFlag are set before
                            // SetCurrentPageDatas is called, so any code that reads them during or
                            // after that call already sees a started single-page download.
                            _ProgressStart = true;
                            this._loading.Visibility = Visibility.Visible;

                            _SetCurrentPageFlag = true;
                            // If the manager's code matches none of the branches above, no
                            // collection is assigned, yet progress is still primed and
                            // SetCurrentPageDatas is still called with the index.
                            _SerialPortManageDic[SerialPortKey].SetCurrentPageDatas(SelectedIndex);
                            break;
                        // Page 1 serves several protocols. FF and PA take the analog input list,
                        // HART-to-Modbus takes its HART configuration list, and DP takes
                        // _LoopModbusVM from DP_LoopModbusVMDataSource.
                        case 1://AI
                            if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF)//FF
                            {
                                if (this.protocolType.Text == "FF")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._FFH1DataHandle._AnalogInputInfoList = AnalogInputDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA)//PA
                            {
                                if (this.protocolType.Text == "PA")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._PADataHandle._AnalogInputInfoList = AnalogInputDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus)
                            {
                                // The HART configuration is assigned without any protocolType
                                // comparison, as on page 0.
                                this._SerialPortManageDic[SerialPortKey]._HARTToModbusDataHandle._HARTCfgList = HT_HARTCfgDatasSource;
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus)
                            {
                                if (this.protocolType.Text == "DP")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._DPDataHandle._LoopModbusVM = DP_LoopModbusVMDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }

                            _TotalProgressCount = 1;
                            _CurrentProgressCount = 0;
                            _loading.SetValue(0, 1);
                            _ProgressStart = true;
                            this._loading.Visibility = Visibility.Visible;

                            _SetCurrentPageFlag = true;
                            _SerialPortManageDic[SerialPortKey].SetCurrentPageDatas(SelectedIndex);
                            break;
                        // On the AO page, PA and FF take the analog output list and DP takes the
                        // parametric Modbus source. HART-to-Modbus takes the custom command
                        // configuration. PA is tested first here, but only one code can match, so
                        // the order of the tests does not change the outcome.
                        case 2://AO
                            // Only the AO page tracks support. For a code other than 775, 774, 787
                            // or 4099, the overlay is neither reset nor made visible, yet
                            // _ProgressStart is still set and SetCurrentPageDatas is still called.
                            bool IsSupportedDevType = true;
                            if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA)//PA
                            {
                                if (this.protocolType.Text == "PA")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._PADataHandle._AnalogOutputInfoList = AnalogOutputDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus)
                            {
                                if (this.protocolType.Text == "DP")
                                {
                                    // This is the same _ParametricModbusSource member that the
                                    // DigIn page assigns for DP, fed from the same
                                    // DP_ParametricModbusDataSource.
                                    this._SerialPortManageDic[SerialPortKey]._DPDataHandle._ParametricModbusSource = DP_ParametricModbusDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF)//FF
                            {
                                if (this.protocolType.Text == "FF")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._FFH1DataHandle._AnalogOutputInfoList = AnalogOutputDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus)
                            {
                                // Like the other HART-to-Modbus branches, this assignment is not
                                // gated by the protocolType text.
                                this._SerialPortManageDic[SerialPortKey]._HARTToModbusDataHandle._CustomCMDCfg = HMCustomCMDSource;
                            }
                            else
                            {
                                // This line is reached only when the code is none of the four
                                // handled above. It is the only place that turns
                                // IsSupportedDevType false.
                                IsSupportedDevType = false;
                            }

                            _TotalProgressCount = 1;
                            _CurrentProgressCount = 0;
                            if (IsSupportedDevType)
                            {
                                _loading.SetValue(0, 1);
                            }
                            _ProgressStart = true;
                            if (IsSupportedDevType)
                            {
                                this._loading.Visibility = Visibility.Visible;
                            }
                            _SetCurrentPageFlag = true;
                            _SerialPortManageDic[SerialPortKey].SetCurrentPageDatas(SelectedIndex);
                            break;
                        // Page 3 has no HART-to-Modbus branch. For DP it assigns
                        // _ParametricModbusSource, the same member the AO page sets.
                        case 3://DigIn
                            if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF)//FF
                            {
                                if (this.protocolType.Text == "FF")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._FFH1DataHandle._DigitalInputInfoList = DigitalInputDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA)//PA
                            {
                                if (this.protocolType.Text == "PA")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._PADataHandle._DigitalInputInfoList = DigitalInputDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus)
                            {
                                if (this.protocolType.Text == "DP")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._DPDataHandle._ParametricModbusSource = DP_ParametricModbusDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }

                            _TotalProgressCount = 1;
                            _CurrentProgressCount = 0;
                            _loading.SetValue(0, 1);
                            _ProgressStart = true;
                            this._loading.Visibility = Visibility.Visible;

                            _SetCurrentPageFlag = true;
                            _SerialPortManageDic[SerialPortKey].SetCurrentPageDatas(SelectedIndex);
                            break;
                        // Pages 4 through 9 handle only PA and FF. For a HART-to-Modbus or DP
                        // manager, nothing is assigned and no mismatch message appears, but the
                        // download still starts.
                        case 4://DigOut
                            if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA)//PA
                            {
                                if (this.protocolType.Text == "PA")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._PADataHandle._DigitalOutputInfoList = DigitalOutputDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF)//FF
                            {
                                if (this.protocolType.Text == "FF")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._FFH1DataHandle._DigitalOutputInfoList = DigitalOutputDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }

                            _TotalProgressCount = 1;
                            _CurrentProgressCount = 0;
                            _loading.SetValue(0, 1);
                            _ProgressStart = true;
                            this._loading.Visibility = Visibility.Visible;

                            _SetCurrentPageFlag = true;
                            _SerialPortManageDic[SerialPortKey].SetCurrentPageDatas(SelectedIndex);
                            break;
                        // PA and FF both take the same FloatDataSource collection. Only the handle
                        // matching the manager's code receives it.
                        case 5://Float
                            if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA)//PA
                            {
                                if (this.protocolType.Text == "PA")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._PADataHandle._FloatDatasInfoList = FloatDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF)//FF
                            {
                                if (this.protocolType.Text == "FF")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._FFH1DataHandle._FloatDatasInfoList = FloatDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }

                            _TotalProgressCount = 1;
                            _CurrentProgressCount = 0;
                            _loading.SetValue(0, 1);
                            _ProgressStart = true;
                            this._loading.Visibility = Visibility.Visible;

                            _SetCurrentPageFlag = true;
                            _SerialPortManageDic[SerialPortKey].SetCurrentPageDatas(SelectedIndex);
                            break;
                        // The window collection UNSIGN32DataSource is assigned to the handle
                        // member _USIGN32DatasInfoList. The names differ, but the assignment is
                        // direct.
                        case 6://UNSIGN32
                            if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA)//PA
                            {
                                if (this.protocolType.Text == "PA")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._PADataHandle._USIGN32DatasInfoList = UNSIGN32DataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF)//FF
                            {
                                if (this.protocolType.Text == "FF")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._FFH1DataHandle._USIGN32DatasInfoList = UNSIGN32DataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }

                            _TotalProgressCount = 1;
                            _CurrentProgressCount = 0;
                            _loading.SetValue(0, 1);
                            _ProgressStart = true;
                            this._loading.Visibility = Visibility.Visible;

                            _SetCurrentPageFlag = true;
                            _SerialPortManageDic[SerialPortKey].SetCurrentPageDatas(SelectedIndex);
                            break;
                        // This case has the same shape as page 6, using UNSIGN16DataSource and
                        // _USIGN16DatasInfoList for PA and FF only.
                        case 7://UNSIGN16
                            if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA)//PA
                            {
                                if (this.protocolType.Text == "PA")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._PADataHandle._USIGN16DatasInfoList = UNSIGN16DataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF)//FF
                            {
                                if (this.protocolType.Text == "FF")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._FFH1DataHandle._USIGN16DatasInfoList = UNSIGN16DataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            _TotalProgressCount = 1;
                            _CurrentProgressCount = 0;
                            _loading.SetValue(0, 1);
                            _ProgressStart = true;
                            this._loading.Visibility = Visibility.Visible;

                            _SetCurrentPageFlag = true;
                            _SerialPortManageDic[SerialPortKey].SetCurrentPageDatas(SelectedIndex);
                            break;
                        // This case has the same shape, using UNSIGN8DataSource and
                        // _USIGN8DatasInfoList for PA and FF only.
                        case 8://UNSIGN8
                            if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA)//PA
                            {
                                if (this.protocolType.Text == "PA")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._PADataHandle._USIGN8DatasInfoList = UNSIGN8DataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF)//FF
                            {
                                if (this.protocolType.Text == "FF")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._FFH1DataHandle._USIGN8DatasInfoList = UNSIGN8DataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            _TotalProgressCount = 1;
                            _CurrentProgressCount = 0;
                            _loading.SetValue(0, 1);
                            _ProgressStart = true;
                            this._loading.Visibility = Visibility.Visible;

                            _SetCurrentPageFlag = true;
                            _SerialPortManageDic[SerialPortKey].SetCurrentPageDatas(SelectedIndex);
                            break;
                        // PA and FF take OctetStrDataSource as their octet list. Other codes fall
                        // through to the download with nothing assigned.
                        case 9://OCTET
                            if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA)//PA
                            {
                                if (this.protocolType.Text == "PA")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._PADataHandle._OctetInfoList = OctetStrDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }
                            else if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF)//FF
                            {
                                if (this.protocolType.Text == "FF")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._FFH1DataHandle._OctetInfoList = OctetStrDataSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }

                            _TotalProgressCount = 1;
                            _CurrentProgressCount = 0;
                            _loading.SetValue(0, 1);
                            _ProgressStart = true;
                            this._loading.Visibility = Visibility.Visible;

                            _SetCurrentPageFlag = true;
                            _SerialPortManageDic[SerialPortKey].SetCurrentPageDatas(SelectedIndex);
                            break;
                        // Exclusive parameters are handled only for PA. Any other code, FF
                        // included, skips the assignment with no message and goes on to progress
                        // and download.
                        case 10://Exclusive
                            if (_SerialPortManageDic[SerialPortKey]._ProtocolTypeCode == (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA)//PA
                            {
                                if (this.protocolType.Text == "PA")
                                {
                                    this._SerialPortManageDic[SerialPortKey]._PADataHandle._ExclusiveParamsInfoList = PA_ExclusiveParamsSource;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    return;
                                }
                            }

                            _TotalProgressCount = 1;
                            _CurrentProgressCount = 0;
                            _loading.SetValue(0, 1);
                            _ProgressStart = true;
                            this._loading.Visibility = Visibility.Visible;

                            _SetCurrentPageFlag = true;
                            _SerialPortManageDic[SerialPortKey].SetCurrentPageDatas(SelectedIndex);
                            break;
                        // An index outside 0 through 10 lands here and does nothing. This includes
                        // -1, which WPF reports when the combo has no selection. The status line
                        // has already been cleared by this point.
                        default:
                            break;
                    }
                }

            }
            catch (Exception ex)
            {
                // The failure text is attached as a binding whose path indexes LangText with the
                // message key, using LanguageSource as the source, rather than as a fixed string.
                // Any exception from the checks, the assignments or SetCurrentPageDatas ends here.
                // Progress fields already set before the throw stay as they were.
                string bindinDescript = "LangText[Msg_DLDGFail]";
                this.HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(bindinDescript) { Source = LanguageSource });
                WriteExceptionLog(ex);
            }
            finally
            {
                // Runs on every exit, including early returns and caught exceptions. It marks the
                // Click event handled, so later handlers on the route that do not ask for handled
                // events are not invoked.
                e.Handled = true;
            }
        }
        #endregion

        /// <summary>
        /// Requests that the background all-device search stop. It does not touch the worker
        /// directly.
        /// </summary>
        private void CancelSearch_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // With no worker, or with a worker that is not busy, the click leaves
                // _CancelSearch unchanged, so the flag is raised only while a search is running.
                if (_SearchAllDevWorker != null)
                {
                    if (_SearchAllDevWorker.IsBusy)
                    {
                        // The write happens under _CancelSearchProtectOb, so it is serialized with
                        // any other code that locks the same object. The handler never calls
                        // anything on the worker, so cancellation takes effect only where this
                        // flag is read.
                        lock (_CancelSearchProtectOb)
                        {
                            _CancelSearch = true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Failures are logged only; no message is shown, and the event is still marked
                // handled below.
                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Saves the current device's parameters as a library file. The text in protocolType
        /// chooses both the XML builder and the folder suffix added to FileLibsSavePath.
        /// </summary>
        private void SaveLibFile_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                string str = string.Empty;
                XDocument DeviceFileXDoc = null;
                // An empty mftID field blocks the save and shows the invalid-data message, which
                // is read from App.Source rather than LanguageSource.
                if (this.mftID.Text.ToString() == "")
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DataInvalid"]);
                    return;
                }
                else
                {
                    string protocolTypeStr = this.protocolType.Text;
                    string savePath = FileLibsSavePath;
                    // Only the four exact strings below are accepted. The match is case-sensitive,
                    // and "HART To Modbus" needs its spaces. Any other text returns with no
                    // message and no dialog.
                    switch (protocolTypeStr)
                    {
                        case "FF":
                            DeviceFileXDoc = CreateFFXMLFile();
                            // The suffix goes on a local copy, so the library root in
                            // FileLibsSavePath stays as it is when the save is cancelled.
                            savePath += "FF";
                            break;
                        case "PA":
                            DeviceFileXDoc = CreatePAXMLFile();
                            // The suffix is appended with no separator. A root of C:\Libs\ becomes
                            // C:\Libs\PA, while a root without a trailing backslash, such as
                            // C:\Libs, would become C:\LibsPA.
                            savePath += "PA";
                            break;
                        case "HART To Modbus":
                            DeviceFileXDoc = CreateHARTToModbusXMLFile();
                            // "HART To Modbus" uses the shorter folder suffix HART, so the folder
                            // name differs from the protocol text.
                            savePath += "HART";
                            break;
                        case "DP":
                            DeviceFileXDoc = CreateDPXMLFile();
                            savePath += "DP";
                            break;
                        default:
                            return;
                    }

                    // The document is built before the dialog opens, so an exception from a
                    // builder stops the save before anything is shown. The dialog receives both
                    // the suffixed folder and the prepared document.
                    FileLib f = new FileLib(savePath, DeviceFileXDoc);

                    // ShowDialog returns a nullable bool. Comparing it with true treats both false
                    // and null as not confirmed, and in that case nothing is refreshed.
                    if (f.ShowDialog() == true)
                    {
                        // After a confirmed save, the window's Loaded handler runs again with this
                        // click's sender and args.
                        MainWindow_Loaded(sender, e);
                        // The count check guards the Items[0] access on an empty library tree. The
                        // first node is then expanded. If that item is not a TreeViewItem, the
                        // cast gives null and the property set throws into the catch below.
                        if (this.fileLibTreeView.Items.Count >= 1)
                        {
                            (this.fileLibTreeView.Items[0] as TreeViewItem).IsExpanded = true;
                        }
                    }

                }
            }
            catch (SystemException ex)
            {
                // Only SystemException and its subclasses are caught here, such as
                // NullReferenceException, IOException and InvalidOperationException. They are
                // shown through the save-failure binding and logged. Other exception types leave
                // the handler after the finally block runs.
                string bindinDescript = "LangText[Msg_SaveFileFail]";
                this.HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(bindinDescript) { Source = LanguageSource });
                WriteExceptionLog(ex);
            }
            finally
            {
                // Marks the Click event handled on every exit, including the early returns for
                // empty or unknown input.
                e.Handled = true;
            }
        }
    }
}
