/*
 * Rebuilds every language-dependent part of the main window after the language changes, then shows
 * the data table again for the menu position the user had. It runs the load handler again,
 * rewrites the status-code texts and the status bar, and refills the table menus for the FF, PA,
 * HART and DP gateways. It picks a menu either from the protocol code of the port selected in the
 * left tree or, with no known port, from the protocolType header text, and puts the saved position
 * back on it. A second switch on that position clears GrdContent and adds one view. Unless
 * _WorkMode equals WorkModeEnum.UI, that view's source is first reloaded from the port's data
 * handle; for the DP description positions the view is a GSD text model assembled from the loop
 * and parametric sources. Any SystemException stops the refresh at that point and is only logged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Reflection;
using Modbus_Gateway_Tools.Models;
using System.Printing;
using Modbus_Gateway_Tools.ViewModels;
using System.Windows.Data;
using System.Data.SqlTypes;
using Microsoft.Win32;
using System.Data.OleDb;
using System.Reflection.Emit;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// This class allows you to handle the  window events.
    /// </summary>
    public partial class MainWindow
    {

        /// <summary>
        /// 更新下面数据格中筛选框及其它相关语言显示
        /// </summary>
        private void UpdateDGDatasLanguageDisp()
        {
            // Order matters here: the status texts first, then the menu lists, then the menu
            // binding, then the table for the saved position. The tables read sources loaded by
            // the port's data handles.
            try
            {
                // The load handler is run again with null event arguments, so it must never
                // dereference them. It runs before the status texts and menu lists below are
                // refreshed.
                MainWindow_Loaded(this, null);
                // Each entry's key is a StatusCode value cast to byte, and its value is the
                // language text stored under the same name as the enum member. This step rewrites
                // all nine entries on every refresh, so the status bar can be filled from the new
                // language right after.
                _StatusCodeDic[(byte)SerialPortOper.StatusCode.E_SUCCESS] = LanguageSource.LangText["E_SUCCESS"];
                // Entries are assigned through the indexer, not added, so the map keeps the same
                // nine keys however often the language is switched.
                _StatusCodeDic[(byte)SerialPortOper.StatusCode.E_FUNCTION] = LanguageSource.LangText["E_FUNCTION"];
                _StatusCodeDic[(byte)SerialPortOper.StatusCode.E_ADDRESS] = LanguageSource.LangText["E_ADDRESS"];
                _StatusCodeDic[(byte)SerialPortOper.StatusCode.E_VALUE] = LanguageSource.LangText["E_VALUE"];
                // The slave-error text is refreshed like the others; no status code gets special
                // handling here.
                _StatusCodeDic[(byte)SerialPortOper.StatusCode.E_SLAVE] = LanguageSource.LangText["E_SLAVE"];
                _StatusCodeDic[(byte)SerialPortOper.StatusCode.E_CRC] = LanguageSource.LangText["E_CRC"];
                _StatusCodeDic[(byte)SerialPortOper.StatusCode.E_TIME] = LanguageSource.LangText["E_TIME"];
                _StatusCodeDic[(byte)SerialPortOper.StatusCode.E_COMMUNICATION] = LanguageSource.LangText["E_COMMUNICATION"];
                // E_UNKNOWN is the ninth and last entry. The _StatusCode lookup just below can
                // only succeed for one of these nine codes.
                _StatusCodeDic[(byte)SerialPortOper.StatusCode.E_UNKNOWN] = LanguageSource.LangText["E_UNKNOWN"];
                // _StatusCode must be one of the keys filled above. Otherwise the indexer throws
                // KeyNotFoundException and none of the menus below are refreshed.
                statusInfo.Text = _StatusCodeDic[_StatusCode];
                // These entries must stay in the order of the AnxDataType values, from public
                // parameters to octet strings. The table switch below matches the saved position
                // against those values.
                _FFH1ToModbusCbList.Clear();
                // Position 0 of the FF menu is the public parameter table. Rows 2 to 10 of that
                // table's source give the row counts that the FF and PA tables at positions 1 to 9
                // use further down.
                _FFH1ToModbusCbList.Add(LanguageSource.LangText["DGcb_PublicParameter"]);
                // Positions 1 to 4 are the analog input, analog output, digital input and digital
                // output tables. For FF and PA they take their counts from public rows 2, 3, 4 and
                // 5.
                _FFH1ToModbusCbList.Add(LanguageSource.LangText["DGcb_AnalogInput"]);
                _FFH1ToModbusCbList.Add(LanguageSource.LangText["DGcb_AnalogOutput"]);
                _FFH1ToModbusCbList.Add(LanguageSource.LangText["DGcb_DigitalInput"]);
                _FFH1ToModbusCbList.Add(LanguageSource.LangText["DGcb_DigitalOutput"]);
                // Positions 5 to 9 (float, unsigned 32, 16 and 8 bit, octet string) are handled
                // only for FF and PA. The HART and DP menus end before position 5.
                _FFH1ToModbusCbList.Add(LanguageSource.LangText["DGcb_FloatDatas"]);
                _FFH1ToModbusCbList.Add(LanguageSource.LangText["DGcb_USIGN32Datas"]);
                _FFH1ToModbusCbList.Add(LanguageSource.LangText["DGcb_USIGN16Datas"]);
                _FFH1ToModbusCbList.Add(LanguageSource.LangText["DGcb_USIGN8Datas"]);
                // OctetDatas is the last FF entry, so the FF menu holds ten texts at positions 0
                // to 9.
                _FFH1ToModbusCbList.Add(LanguageSource.LangText["DGcb_OctetDatas"]);
                // The FF, HART and DP lists are cleared and refilled in place, but the PA list is
                // replaced by a new instance. Anything still holding the old PA list keeps the old
                // texts; only the ItemsSource assignments below show the new ones.
                _PAToModbusCbList = new List<string>
                {
                    LanguageSource.LangText["DGcb_PublicParameter"],
                    LanguageSource.LangText["DGcb_AnalogInput"],
                    LanguageSource.LangText["DGcb_AnalogOutput"],
                    LanguageSource.LangText["DGcb_DigitalInput"],
                    LanguageSource.LangText["DGcb_DigitalOutput"],
                    LanguageSource.LangText["DGcb_FloatDatas"],
                    LanguageSource.LangText["DGcb_USIGN32Datas"],
                    LanguageSource.LangText["DGcb_USIGN16Datas"],
                    LanguageSource.LangText["DGcb_USIGN8Datas"],
                    LanguageSource.LangText["DGcb_OctetDatas"],
                    LanguageSource.LangText["PA_ExclusiveParamTable"],
                    LanguageSource.LangText["PA_OutputGSDFile"],
                };
                // HART offers three positions on a connected port: 0 shows the Modbus
                // configuration, 1 the HART parameter view, 2 the custom command view.
                _HARTToModbusCbList.Clear();
                // Position 0 lands on the PublicParamater case below. For HART that case shows
                // HT_ModbusCfgDatasSource in a Dg1 and writes HART texts into the header fields.
                _HARTToModbusCbList.Add(LanguageSource.LangText["HT_ModbusCfg"]);
                // Position 1 lands on the AnalogInput case, which for HART shows HMHARTParamView
                // over HT_HARTCfgDatasSource instead of any analog table.
                _HARTToModbusCbList.Add(LanguageSource.LangText["HT_HARTCfg"]);
                // Position 2 lands on the AnalogOutput case, which for HART shows HMCustomCmd over
                // HMCustomCMDSource.
                _HARTToModbusCbList.Add(LanguageSource.LangText["HT_CustomCMDCfg"]);

                // DP offers four positions: public view, loop Modbus command view, parametric
                // Modbus view and description file text. The label at position 1 is
                // DP_ExclusiveParamTable, while the view shown there is DP_LoopModbusCMD.
                _DPToModbusCbList.Clear();
                // Position 0 lands on the PublicParamater case, which for DP shows the DP_Public
                // view and puts "0x" plus the identifier from the loop source into devType.
                _DPToModbusCbList.Add(LanguageSource.LangText["DP_PublicParamTable"]);
                _DPToModbusCbList.Add(LanguageSource.LangText["DP_ExclusiveParamTable"]);
                // Position 2 lands on the AnalogOutput case, which for DP shows
                // DP_ParametricModbus over DP_ParametricModbusDataSource.
                _DPToModbusCbList.Add(LanguageSource.LangText["DP_ParametricModbusParamTable"]);
                // Position 3 lands on the DigitalInput case. For DP that case builds a
                // DP_GSDFileModel from the loop and parametric sources and shows it in
                // DP_GSDFileView.
                _DPToModbusCbList.Add(LanguageSource.LangText["DP_OutputGSDFile"]);

                // SelectedIndex is read here, before ItemsSource is set to null below. Clearing
                // ItemsSource drops the selection to -1. The saved value is put back afterwards
                // and also drives the table switch, so the shown table follows the position the
                // user had, not the new menu's default.
                int _CbSelectAnxType = CbSelectModel.SelectedIndex;
                // portName stays empty unless a nested tree node is selected. An empty name sends
                // both the menu step and every table case below to the protocolType.Text fallback.
                string portName = string.Empty;
                _RtlFlag = false;
                // The selected tree node gives the port name. A top-level node is not used, and a
                // leaf is replaced by its parent. The header text must equal a key of
                // _SerialPortManageDic for the connected branches to run.
                TreeViewItem tvi = FindTreeViewItem(TvLeftMenu);
                // The type test is false for a node held directly by the TreeView, so only nodes
                // at least one level deep reach the header read.
                if (tvi != null && tvi.Parent is TreeViewItem)
                {
                    // HasItems separates the two depths. A node with children keeps its own
                    // header, while a childless node steps up to its parent, so a port node with
                    // no children is also replaced by its parent.
                    if (!tvi.HasItems)
                    {
                        // The as-cast cannot give null here, because the enclosing test has
                        // already shown that Parent is a TreeViewItem.
                        tvi = tvi.Parent as TreeViewItem;
                    }
                    // Header.ToString() gives the lookup key for _SerialPortManageDic. A null
                    // Header throws a NullReferenceException here, which the catch below logs
                    // before any menu is rebound.
                    portName = tvi.Header.ToString();
                }
                // With a known port, the menu is chosen by the gateway's protocol code; otherwise
                // protocolType.Text decides. A code other than the four listed leaves ItemsSource
                // as it was.
                if (!string.IsNullOrEmpty(portName) && _SerialPortManageDic.ContainsKey(portName))
                {
                    // The stored protocol code is an int, so each case casts its MgrCode member to
                    // int. Any other code rebinds nothing, and the table step then still runs on
                    // the same code.
                    switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                    {
                        // ItemsSource is set to null first so the ComboBox drops its old items and
                        // reads the list again. Assigning the same list instance that was just
                        // refilled in place would otherwise not refresh the shown texts.
                        case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF: CbSelectModel.ItemsSource = null; CbSelectModel.ItemsSource = _FFH1ToModbusCbList; break;

                        // PA is bound to the new list instance built above. Because that instance
                        // is new, the ComboBox gets the fresh texts even without clearing
                        // ItemsSource first.
                        case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA: CbSelectModel.ItemsSource = null; CbSelectModel.ItemsSource = _PAToModbusCbList; break;
                        // HART gets its three-entry list. A saved position above 2 has no item in
                        // this menu, but the table switch still acts on the saved number.
                        case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus: CbSelectModel.ItemsSource = null; CbSelectModel.ItemsSource = _HARTToModbusCbList; break;
                        // DP gets its four-entry list. A saved position above 3 has no item in
                        // this menu.
                        case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus: CbSelectModel.ItemsSource = null; CbSelectModel.ItemsSource = _DPToModbusCbList; break;
                    }
                }
                else
                {
                    // Only these exact texts match; any other leaves the menu and GrdContent
                    // unchanged. The Dg1 added here is removed again by the Clear in each table
                    // case. It stays only when no case runs.
                    switch (protocolType.Text)
                    {
                        // Matching is by exact, case-sensitive text. A header showing a localized
                        // protocol name, such as the ones the HART and DP table cases write,
                        // matches only if it equals one of these literals.
                        case "FF":
                            // Offline, a public table bound to whatever PublicDataSource holds
                            // right now is added at once; no data handle is read in this branch.
                            GrdContent.Children.Add(new Dg1() { DataContext = PublicDataSource });
                            CbSelectModel.ItemsSource = null;
                            CbSelectModel.ItemsSource = _FFH1ToModbusCbList;
                            break;
                        // PA shares the PublicDataSource property with FF, so offline it shows
                        // whichever gateway's public list was loaded last.
                        case "PA":
                            GrdContent.Children.Add(new Dg1() { DataContext = PublicDataSource });
                            CbSelectModel.ItemsSource = null;
                            CbSelectModel.ItemsSource = _PAToModbusCbList;
                            break;
                        // "HART To Modbus" must match exactly. It shows HT_ModbusCfgDatasSource,
                        // the same property the connected HART public case reloads.
                        case "HART To Modbus":
                            GrdContent.Children.Add(new Dg1() { DataContext = HT_ModbusCfgDatasSource });
                            CbSelectModel.ItemsSource = null;
                            CbSelectModel.ItemsSource = _HARTToModbusCbList;
                            break;
                        // Offline DP first shows DP_PublicDataSource in a Dg1. If the saved
                        // position is 0, the table step replaces it with a DP_Public view over the
                        // same source.
                        case "DP":
                            GrdContent.Children.Add(new Dg1() { DataContext = DP_PublicDataSource });
                            CbSelectModel.ItemsSource = null;
                            CbSelectModel.ItemsSource = _DPToModbusCbList;
                            break;
                    }
                }
                // The saved index is put back on whatever list is now bound. If it lies past the
                // end of a shorter list, the switch below still uses the saved value, not the
                // ComboBox.
                CbSelectModel.SelectedIndex = _CbSelectAnxType;
                // The saved menu position is compared with AnxDataType values, so the order of
                // entries in each menu list must line up with those values. The HART and DP menus
                // are shorter and reuse the same values as plain positions. Under DP, the
                // AnalogInput value shows the loop Modbus command view and AnalogOutput the
                // parametric Modbus view. DigitalInput and DigitalOutput both build the device
                // description file text. A position of -1 matches no case and leaves whatever the
                // blocks above put in GrdContent.
                switch (_CbSelectAnxType)
                {
                    // PublicParamater is position 0 in every menu. Its byte constant widens to
                    // int, so a saved index of 0 lands here.
                    case (byte)SendCommand.AnxDataType.PublicParamater:
                        // Clearing first keeps exactly one table view in GrdContent and drops the
                        // Dg1 the menu fallback may have added.
                        GrdContent.Children.Clear();
                        // Each table case repeats the connected-port test from the menu step, so
                        // the menu and the table take their branch from the same portName and
                        // dictionary lookup.
                        if (!string.IsNullOrEmpty(portName) && _SerialPortManageDic.ContainsKey(portName))
                        {
                            switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    // When _WorkMode is 1, the table already held in the property
                                    // is shown as is. In any other mode it is first reloaded from
                                    // the port's data handle. The same rule applies in every case
                                    // below.
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        // Reloading the public list also refreshes rows 2 to 10,
                                        // which the FF tables at later positions read for their
                                        // row counts.
                                        PublicDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetPublicInfoList();
                                    }
                                    GrdContent.Children.Add(new Dg1() { DataContext = PublicDataSource });
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    // PA loads its public list from _PADataHandle into the same
                                    // PublicDataSource property as FF, so loading one gateway's
                                    // list overwrites the other's.
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        PublicDataSource = _SerialPortManageDic[portName]._PADataHandle.GetPublicInfoList();
                                    }
                                    // SetBinding replaces any earlier binding on HelpInfo.Text, so
                                    // the hint follows the language source. Cases that set no
                                    // binding leave the previous table's hint in place.
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_PublicTipInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(new Dg1() { DataContext = PublicDataSource });
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        // HART keeps its Modbus configuration in its own property,
                                        // HT_ModbusCfgDatasSource, which the HART offline fallback
                                        // also shows.
                                        HT_ModbusCfgDatasSource = _SerialPortManageDic[portName]._HARTToModbusDataHandle.GetModbusCfgInfoList();
                                    }
                                    GrdContent.Children.Add(new Dg1() { DataContext = HT_ModbusCfgDatasSource });
                                    // Dispatcher.Invoke runs the delegate synchronously, so the
                                    // header texts are set before the case ends. protocolType.Text
                                    // is also what the offline branches switch on, so the text
                                    // written here decides which offline table is picked on a
                                    // later call.
                                    this.Dispatcher.Invoke(new Action(delegate {
                                        // For HART both identity fields show the HT_None text.
                                        // Only the DP branches put a value read from device data
                                        // into devType.
                                        mftID.Text = App.Source.LangText["HT_None"];
                                        devType.Text = App.Source.LangText["HT_None"];
                                        protocolType.Text = App.Source.LangText["HT_HTToMD"];
                                    }));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        // Only the public DP source is reloaded at this position.
                                        // The devType text below still reads
                                        // DP_LoopModbusVMDataSource as it was last loaded by the
                                        // loop or description cases.
                                        DP_PublicDataSource = _SerialPortManageDic[portName]._DPDataHandle.GetPublicInfoList();
                                    }
                                    // DP shows its public data in the DP_Public view rather than
                                    // in a Dg1 as the other gateways do.
                                    GrdContent.Children.Add(new Views.DP_Public() { DataContext = DP_PublicDataSource });
                                    this.Dispatcher.Invoke(new Action(delegate {
                                        mftID.Text = App.Source.LangText["DP_None"];
                                        // devType is "0x" plus the Values text of row 0, which
                                        // must already be hex digits. An empty
                                        // ComprehensiveParamsDGSource throws here and ends the
                                        // method in the catch.
                                        devType.Text = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                        // protocolType then holds the localized DP_MDToDP text. On
                                        // a later offline call the fallback switches compare that
                                        // text against the literal "DP".
                                        protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                    }));
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[DP_H_PublicTable]") { Source = LanguageSource });
                                    break;
                            }
                        }
                        else
                        {
                            // Offline, no data handle is called. Each case shows its source
                            // exactly as the last connected load, or the initial load, left it.
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    GrdContent.Children.Add(new Dg1() { DataContext = PublicDataSource });
                                    break;
                                case "PA":
                                    // Offline PA binds the same help key as connected PA,
                                    // Msg_PA_PublicTipInfo.
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_PublicTipInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(new Dg1() { DataContext = PublicDataSource });
                                    break;
                                case "HART To Modbus":
                                    // Offline HART shows HT_ModbusCfgDatasSource without reloading
                                    // it.
                                    GrdContent.Children.Add(new Dg1() { DataContext = HT_ModbusCfgDatasSource });
                                    break;
                                case "DP":
                                    GrdContent.Children.Add(new Views.DP_Public() { DataContext = DP_PublicDataSource });
                                    this.Dispatcher.Invoke(new Action(delegate {
                                        mftID.Text = App.Source.LangText["DP_None"];
                                        // Offline DP still reads row 0 of the loop source for
                                        // devType, so that source must already hold at least one
                                        // row.
                                        devType.Text = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                        protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                    }));
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[DP_H_PublicTable]") { Source = LanguageSource });
                                    break;
                            }
                        }
                        break;
                    // Position 1. FF and PA show analog inputs trimmed by public row 2; HART shows
                    // the HART parameter view and DP the loop command view.
                    case (byte)SendCommand.AnxDataType.AnalogInput:
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(portName) && _SerialPortManageDic.ContainsKey(portName))
                        {
                            switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        // Only the analog input list is reloaded here. The row
                                        // count still comes from PublicDataSource as last loaded,
                                        // which only the public case reloads.
                                        AnalogInputDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetAnalogInputInfoList();
                                    }
                                    // Only the first N rows are shown, where N is SelectedID of
                                    // row 2 of the public table. Rows 3 to 10 give the counts for
                                    // the other tables in the same way. Take returns every row
                                    // when N is at least the row count and none when N is zero or
                                    // less. Example: N = 4 with 8 rows shows rows 0 to 3. The
                                    // third argument is IsChecked of row 0, so the list must hold
                                    // at least one row, or an ArgumentOutOfRangeException ends the
                                    // method.
                                    GrdContent.Children.Add(CreateD2(AnalogInputDataSource.Take(PublicDataSource[2].SelectedID).ToList(), "", AnalogInputDataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        AnalogInputDataSource = _SerialPortManageDic[portName]._PADataHandle.GetAnalogInputInfoList();
                                    }
                                    // For PA analog inputs the help binding and the key passed to
                                    // CreateD2 are both Msg_PA_AITipInfo.
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_AITipInfo]") { Source = LanguageSource });
                                    // PublicDataSource[2] is read for the count, so the public
                                    // list must hold at least three rows, or an
                                    // ArgumentOutOfRangeException reaches the catch.
                                    GrdContent.Children.Add(CreateD2(AnalogInputDataSource.Take(PublicDataSource[2].SelectedID).ToList(), "Msg_PA_AITipInfo", AnalogInputDataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        // The HART parameter list is stored in
                                        // HT_HARTCfgDatasSource and feeds the HMHARTParamView
                                        // added next.
                                        HT_HARTCfgDatasSource = _SerialPortManageDic[portName]._HARTToModbusDataHandle.GetHARTCfgInfoList();
                                    }
                                    GrdContent.Children.Add(new Views.HMHARTParamView() { DataContext = HT_HARTCfgDatasSource });
                                    this.Dispatcher.Invoke(new Action(delegate {
                                        mftID.Text = App.Source.LangText["HT_None"];
                                        devType.Text = App.Source.LangText["HT_None"];
                                        protocolType.Text = App.Source.LangText["HT_HTToMD"];
                                    }));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        // GetLoopModbusCMDVMSource returns the object whose
                                        // ComprehensiveParamsDGSource and IOCfgDGSource lists are
                                        // read here for devType and in the description cases for
                                        // the module list.
                                        DP_LoopModbusVMDataSource = _SerialPortManageDic[portName]._DPDataHandle.GetLoopModbusCMDVMSource();
                                    }
                                    // Here the header is written before the view is added, the
                                    // reverse of the DP public case. Since both steps run on this
                                    // call, the order makes no difference to the result.
                                    this.Dispatcher.Invoke(new Action(delegate {
                                        mftID.Text = App.Source.LangText["DP_None"];
                                        devType.Text = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                        protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                    }));
                                    GrdContent.Children.Add(new Views.DP_LoopModbusCMD() { DataContext = DP_LoopModbusVMDataSource });
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[DP_H_LoopTable]") { Source = LanguageSource });
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    GrdContent.Children.Add(CreateD2(AnalogInputDataSource.Take(PublicDataSource[2].SelectedID).ToList(), "", AnalogInputDataSource[0].IsChecked));
                                    break;
                                case "PA":
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_AITipInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(AnalogInputDataSource.Take(PublicDataSource[2].SelectedID).ToList(), "Msg_PA_AITipInfo", AnalogInputDataSource[0].IsChecked));
                                    break;
                                case "HART To Modbus":
                                    // Offline HART shows HT_HARTCfgDatasSource as last loaded.
                                    GrdContent.Children.Add(new Views.HMHARTParamView() { DataContext = HT_HARTCfgDatasSource });
                                    break;
                                case "DP":
                                    // Offline DP binds the loop help text before the view is added
                                    // and the header is written.
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[DP_H_LoopTable]") { Source = LanguageSource });
                                    GrdContent.Children.Add(new Views.DP_LoopModbusCMD() { DataContext = DP_LoopModbusVMDataSource });
                                    this.Dispatcher.Invoke(new Action(delegate {
                                        mftID.Text = App.Source.LangText["DP_None"];
                                        devType.Text = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                        protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                    }));
                                    break;
                            }
                        }
                        break;
                    // Position 2. FF and PA show analog outputs trimmed by public row 3; HART
                    // shows custom commands and DP the parametric Modbus table.
                    case (byte)SendCommand.AnxDataType.AnalogOutput:
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(portName) && _SerialPortManageDic.ContainsKey(portName))
                        {
                            switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        AnalogOutputDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetAnalogOutputInfoList();
                                    }
                                    // Public row 3 gives the analog output count. Example: a
                                    // SelectedID of 2 shows only the first two output rows.
                                    GrdContent.Children.Add(CreateD2(AnalogOutputDataSource.Take(PublicDataSource[3].SelectedID).ToList(), "", AnalogOutputDataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        AnalogOutputDataSource = _SerialPortManageDic[portName]._PADataHandle.GetAnalogOutputInfoList();
                                    }
                                    // For PA analog outputs the help text is bound to
                                    // Msg_PA_AOTableInfo while CreateD2 receives Msg_PA_AOTipInfo.
                                    // The later PA tables use the same TableInfo and TipInfo
                                    // pairing.
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_AOTableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(AnalogOutputDataSource.Take(PublicDataSource[3].SelectedID).ToList(), "Msg_PA_AOTipInfo", AnalogOutputDataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        // Custom HART commands are read into HMCustomCMDSource,
                                        // which the HMCustomCmd view shows.
                                        HMCustomCMDSource = _SerialPortManageDic[portName]._HARTToModbusDataHandle.GetCustomCMDCfgInfoList();
                                    }
                                    GrdContent.Children.Add(new Views.HMCustomCmd() { DataContext = HMCustomCMDSource });
                                    this.Dispatcher.Invoke(new Action(delegate {
                                        mftID.Text = App.Source.LangText["HT_None"];
                                        devType.Text = App.Source.LangText["HT_None"];
                                        protocolType.Text = App.Source.LangText["HT_HTToMD"];
                                    }));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        // Reloading the parametric source here also changes what
                                        // the DP description cases read later for DataTotalLen,
                                        // CMDCount and each command's GSDValue.
                                        DP_ParametricModbusDataSource = _SerialPortManageDic[portName]._DPDataHandle.GetParametricModbusInfoList();
                                    }
                                    // The view is kept in a local before it is added. It is bound
                                    // to the parametric source as it stands after the optional
                                    // reload.
                                    Views.DP_ParametricModbus dp_ParammodbuscfgView = new Views.DP_ParametricModbus() { DataContext = DP_ParametricModbusDataSource };
                                    GrdContent.Children.Add(dp_ParammodbuscfgView);
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[DP_H_ParametricTable]") { Source = LanguageSource });
                                    this.Dispatcher.Invoke(new Action(delegate {
                                        mftID.Text = App.Source.LangText["DP_None"];
                                        // devType still comes from the loop source, which this
                                        // case does not reload.
                                        devType.Text = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                        protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                    }));
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    GrdContent.Children.Add(CreateD2(AnalogOutputDataSource.Take(PublicDataSource[3].SelectedID).ToList(), "", AnalogOutputDataSource[0].IsChecked));
                                    break;
                                case "PA":
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_AOTableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(AnalogOutputDataSource.Take(PublicDataSource[3].SelectedID).ToList(), "Msg_PA_AOTipInfo", AnalogOutputDataSource[0].IsChecked));
                                    break;
                                case "HART To Modbus":
                                    // Offline HART shows HMCustomCMDSource as last loaded.
                                    GrdContent.Children.Add(new Views.HMCustomCmd() { DataContext = HMCustomCMDSource });
                                    break;
                                case "DP":
                                    // Offline DP binds the parametric help key before adding the
                                    // view, which shows DP_ParametricModbusDataSource without a
                                    // reload.
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[DP_H_ParametricTable]") { Source = LanguageSource });
                                    GrdContent.Children.Add(new Views.DP_ParametricModbus() { DataContext = DP_ParametricModbusDataSource });
                                    this.Dispatcher.Invoke(new Action(delegate {
                                        mftID.Text = App.Source.LangText["DP_None"];
                                        devType.Text = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                        protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                    }));
                                    break;
                            }
                        }
                        break;
                    // The download button is enabled for this position whatever the protocol. Only
                    // the DP description views turn it off again, so its state follows the last
                    // table shown.
                    case (byte)SendCommand.AnxDataType.DigitalInput:
                        btnDownLoadDGParam.IsEnabled = true;
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(portName) && _SerialPortManageDic.ContainsKey(portName))
                        {
                            switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        DigitalInputDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetDigitalInputInfoList();
                                    }
                                    // Public row 4 gives the digital input count for FF.
                                    GrdContent.Children.Add(CreateD2(DigitalInputDataSource.Take(PublicDataSource[4].SelectedID).ToList(), "", DigitalInputDataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        DigitalInputDataSource = _SerialPortManageDic[portName]._PADataHandle.GetDigitalInputInfoList();
                                    }
                                    // For PA digital inputs the help binding uses
                                    // Msg_PA_DITableInfo while CreateD2 gets Msg_PA_DITipInfo.
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_DITableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(DigitalInputDataSource.Take(PublicDataSource[4].SelectedID).ToList(), "Msg_PA_DITipInfo", DigitalInputDataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        // The loop source is reloaded first, because the
                                        // identifier, both lengths and the module list of the
                                        // description model all come from it.
                                        DP_LoopModbusVMDataSource = _SerialPortManageDic[portName]._DPDataHandle.GetLoopModbusCMDVMSource();
                                    }
                                    // The identifier and the input and output lengths are copied
                                    // as text from rows 0, 2 and 3 of ComprehensiveParamsDGSource.
                                    // Row 1 holds the module count used for the comma rule below.
                                    DP_GSDFileModel dp_gsdFileModel0 = new DP_GSDFileModel()
                                    {
                                        IdentNumber = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values,
                                        InputLen = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[2].Values,
                                        OutputLen = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[3].Values
                                    };
                                    // If Module starts as null, string concatenation treats it as
                                    // empty, so the first pass writes just the first "0x" item.
                                    for (int i = 0; i < DP_LoopModbusVMDataSource.IOCfgDGSource.Count; i++)
                                    {
                                        dp_gsdFileModel0.Module = dp_gsdFileModel0.Module
                                            + "0x" + Convert.ToString(DP_LoopModbusVMDataSource.IOCfgDGSource[i].IOData, 16);
                                        // Module items are lowercase hex with no padding, so
                                        // IOData 19 gives "0x13". The separating comma depends on
                                        // the IO count parsed from row 1 of
                                        // ComprehensiveParamsDGSource, not on the row count of
                                        // IOCfgDGSource. With a count of 2 and IOData 19 and 35,
                                        // the result is "0x13,0x23". A non-numeric count makes
                                        // Int32.Parse throw a FormatException, which ends the
                                        // method in the catch.
                                        if (i < Int32.Parse(DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[1].Values) - 1)
                                        {
                                            // Row 1 is parsed again on every pass, which gives the
                                            // same count each time. The other description cases
                                            // parse it once into IOCount with the same result.
                                            dp_gsdFileModel0.Module = dp_gsdFileModel0.Module + ",";
                                        }
                                    }
                                    // Under DigitalInput only the loop source is reloaded from the
                                    // port. The data length here and the parameter values below
                                    // come from whatever DP_ParametricModbusDataSource last held.
                                    // DataTotalLen is written as decimal text.
                                    dp_gsdFileModel0.Ext_Module_Prm_Data_Len = DP_ParametricModbusDataSource.DataTotalLen.ToString();
                                    // sb1 gathers the user parameter constant for all commands,
                                    // and _index counts the values written so far for the
                                    // line-break rule.
                                    StringBuilder sb1 = new StringBuilder();
                                    int _index = 0;
                                    // A CMDCount of zero skips this loop, and
                                    // Ext_User_Prm_Data_Const becomes an empty string.
                                    for (int i = 0; i < DP_ParametricModbusDataSource.CMDCount; i++)
                                    {
                                        // CMDCount bounds the loop over ParametricModbusDGSource,
                                        // so it must not exceed that list's row count.
                                        string[] gsdTmpValues = DP_ParametricModbusDataSource.ParametricModbusDGSource[i].GSDValue.Split(new char[] { ',' });
                                        // j is declared before the for so that the loop header can
                                        // declare valCount; it is reset to 0 for each command.
                                        int j = 0;
                                        // Split with no options keeps empty entries. An empty
                                        // GSDValue gives one empty item and writes a bare "0x",
                                        // and a trailing comma in GSDValue adds such an item too.
                                        for (int valCount = gsdTmpValues.Count(); j < valCount; j++)
                                        {
                                            string gsdTmpVal = "0x" + gsdTmpValues[j];
                                            // Each value gets a trailing comma unless it is the
                                            // last value of the last command. The whole constant
                                            // is thus one comma-separated list running across
                                            // commands. Each GSDValue must hold bare hex bytes
                                            // separated by commas, because "0x" is prefixed here.
                                            // Example: "01,A0" in one command and "FF" in the next
                                            // give "0x01,0xA0,0xFF".
                                            if (i == DP_ParametricModbusDataSource.CMDCount - 1)
                                            {
                                                // gsdTmpValues.Count() equals valCount here, so this
                                                // tests for the last value of the last command.
                                                if (j != gsdTmpValues.Count() - 1)
                                                {
                                                    gsdTmpVal = gsdTmpVal + ",";
                                                }
                                            }
                                            else
                                            {
                                                gsdTmpVal = gsdTmpVal + ",";
                                            }
                                            sb1.Append(gsdTmpVal);
                                            _index++;
                                            // _index counts values across all commands, not per
                                            // command. A backslash and CRLF follow every 20th
                                            // value, except after the very last value of the last
                                            // command. Example: with 45 values in total, breaks
                                            // follow values 20 and 40; with exactly 40, a break
                                            // follows value 20 only. A command's values can
                                            // therefore span two lines.
                                            if (_index % 20 == 0)
                                            {
                                                if (i == DP_ParametricModbusDataSource.CMDCount - 1)
                                                {
                                                    if (j != valCount - 1)
                                                    {
                                                        // The break follows the value's own comma, so a
                                                        // wrapped line ends with a comma and a backslash,
                                                        // such as "0x14,\" followed by CRLF.
                                                        sb1.Append("\\" + "\r\n");
                                                    }
                                                }
                                                else
                                                {
                                                    sb1.Append("\\" + "\r\n");
                                                }
                                            }
                                        }
                                    }
                                    // The finished text goes into the model that DP_GSDFileView
                                    // shows; nothing is written to disk here.
                                    dp_gsdFileModel0.Ext_User_Prm_Data_Const = sb1.ToString();
                                    new StringBuilder().Clear();
                                    sb1 = null;
                                    // A new model is built on each refresh, so the view always
                                    // shows text taken from the sources at this moment.
                                    GrdContent.Children.Add(new Views.DP_GSDFileView() { DataContext = dp_gsdFileModel0 });
                                    // Turning the button off here undoes the enable at the top of
                                    // this case while the description text is shown.
                                    btnDownLoadDGParam.IsEnabled = false;
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[DP_H_GSDFileTable]") { Source = LanguageSource });
                                    this.Dispatcher.Invoke(new Action(delegate {
                                        mftID.Text = App.Source.LangText["DP_None"];
                                        devType.Text = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                        protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                    }));
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    // Public row 4 gives the count for offline FF as well.
                                    GrdContent.Children.Add(CreateD2(DigitalInputDataSource.Take(PublicDataSource[4].SelectedID).ToList(), "", DigitalInputDataSource[0].IsChecked));
                                    break;
                                case "PA":
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_DITableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(DigitalInputDataSource.Take(PublicDataSource[4].SelectedID).ToList(), "Msg_PA_DITipInfo", DigitalInputDataSource[0].IsChecked));
                                    break;
                                case "HART To Modbus":
                                    // Offline HART at this position shows the custom command view,
                                    // as the connected AnalogOutput case does.
                                    GrdContent.Children.Add(new Views.HMCustomCmd() { DataContext = HMCustomCMDSource });
                                    break;
                                case "DP":
                                    // Offline, the same description text is built from the sources
                                    // last held, without reloading any of them.
                                    DP_GSDFileModel dp_gsdFileModel1 = new DP_GSDFileModel()
                                    {
                                        IdentNumber = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values,
                                        InputLen = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[2].Values,
                                        OutputLen = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[3].Values
                                    };
                                    // IOCount is parsed once before the loop. A non-numeric row 1
                                    // throws a FormatException here, before any module item is
                                    // written.
                                    int IOCount = Int32.Parse(DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[1].Values);
                                    for (int i = 0; i < DP_LoopModbusVMDataSource.IOCfgDGSource.Count; i++)
                                    {
                                        dp_gsdFileModel1.Module = dp_gsdFileModel1.Module
                                            + "0x" + Convert.ToString(DP_LoopModbusVMDataSource.IOCfgDGSource[i].IOData, 16);
                                        // Items at or past IOCount get no separating comma, just
                                        // as in the connected case.
                                        if (i < IOCount - 1)
                                        {
                                            dp_gsdFileModel1.Module = dp_gsdFileModel1.Module + ",";
                                        }
                                    }
                                    dp_gsdFileModel1.Ext_Module_Prm_Data_Len = DP_ParametricModbusDataSource.DataTotalLen.ToString();
                                    StringBuilder sb2 = new StringBuilder();
                                    // sb2 and index2 are new for this case, so the 20-value wrap
                                    // count starts again from zero on every refresh.
                                    int index2 = 0;
                                    for (int i = 0; i < DP_ParametricModbusDataSource.CMDCount; i++)
                                    {
                                        string[] gsdTmpValues = DP_ParametricModbusDataSource.ParametricModbusDGSource[i].GSDValue.Split(new char[] { ',' });
                                        // Here j and valCount share one declaration in the for
                                        // header. The body follows the same comma and wrap rules
                                        // as the connected case.
                                        for (int j = 0, valCount = gsdTmpValues.Count(); j < valCount; j++)
                                        {
                                            string gsdTmpVal = "0x" + gsdTmpValues[j];
                                            if (i == DP_ParametricModbusDataSource.CMDCount - 1)
                                            {
                                                if (j != gsdTmpValues.Count() - 1)
                                                {
                                                    gsdTmpVal = gsdTmpVal + ",";
                                                }
                                            }
                                            else
                                            {
                                                gsdTmpVal = gsdTmpVal + ",";
                                            }
                                            sb2.Append(gsdTmpVal);
                                            index2++;
                                            // The test runs after the increment, so the first
                                            // break comes after the 20th value, not after the
                                            // first.
                                            if (index2 % 20 == 0)
                                            {
                                                if (i == DP_ParametricModbusDataSource.CMDCount - 1)
                                                {
                                                    if (j != valCount - 1)
                                                    {
                                                        sb2.Append("\\" + "\r\n");
                                                    }
                                                }
                                                else
                                                {
                                                    sb2.Append("\\" + "\r\n");
                                                }
                                            }
                                        }
                                    }
                                    dp_gsdFileModel1.Ext_User_Prm_Data_Const = sb2.ToString();
                                    // Clear runs after ToString has copied the text into the
                                    // model, so the model keeps the full constant.
                                    sb2.Clear();
                                    sb2 = null;
                                    GrdContent.Children.Add(new Views.DP_GSDFileView() { DataContext = dp_gsdFileModel1 });
                                    btnDownLoadDGParam.IsEnabled = false;
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[DP_H_GSDFileTable]") { Source = LanguageSource });
                                    this.Dispatcher.Invoke(new Action(delegate {
                                        mftID.Text = App.Source.LangText["DP_None"];
                                        devType.Text = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                        protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                    }));
                                    break;
                            }
                        }
                        break;
                    // Position 4. FF and PA show digital outputs trimmed by public row 5; a
                    // connected DP port builds the description text from a reloaded parametric
                    // source.
                    case (byte)SendCommand.AnxDataType.DigitalOutput:
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(portName) && _SerialPortManageDic.ContainsKey(portName))
                        {
                            switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        DigitalOutputDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetDigitalOutputInfoList();
                                    }
                                    // Public row 5 gives the digital output count.
                                    GrdContent.Children.Add(CreateD2(DigitalOutputDataSource.Take(PublicDataSource[5].SelectedID).ToList(), "", DigitalOutputDataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        DigitalOutputDataSource = _SerialPortManageDic[portName]._PADataHandle.GetDigitalOutputInfoList();
                                    }
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_DOTableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(DigitalOutputDataSource.Take(PublicDataSource[5].SelectedID).ToList(), "Msg_PA_DOTipInfo", DigitalOutputDataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus:
                                    // Under DigitalOutput only the parametric source is reloaded.
                                    // Ident number, lengths and modules come from the
                                    // DP_LoopModbusVMDataSource last loaded.
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    { DP_ParametricModbusDataSource = _SerialPortManageDic[portName]._DPDataHandle.GetParametricModbusInfoList(); }

                                    DP_GSDFileModel dp_gsdFileModel0 = new DP_GSDFileModel()
                                    {
                                        IdentNumber = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values,
                                        InputLen = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[2].Values,
                                        OutputLen = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[3].Values
                                    };

                                    // Rows 0 to 3 are all read here, so
                                    // ComprehensiveParamsDGSource needs at least four rows.
                                    int IOCount = Int32.Parse(DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[1].Values);
                                    for (int i = 0; i < DP_LoopModbusVMDataSource.IOCfgDGSource.Count; i++)
                                    {
                                        dp_gsdFileModel0.Module = dp_gsdFileModel0.Module
                                            + "0x" + Convert.ToString(DP_LoopModbusVMDataSource.IOCfgDGSource[i].IOData, 16);
                                        if (i < IOCount - 1)
                                        {
                                            dp_gsdFileModel0.Module = dp_gsdFileModel0.Module + ",";
                                        }
                                    }
                                    // DataTotalLen comes from the parametric source just reloaded
                                    // in this case. The DigitalInput case instead reads the one
                                    // last held.
                                    dp_gsdFileModel0.Ext_Module_Prm_Data_Len = DP_ParametricModbusDataSource.DataTotalLen.ToString();
                                    StringBuilder sb = new StringBuilder();
                                    int index = 0;
                                    for (int i = 0; i < DP_ParametricModbusDataSource.CMDCount; i++)
                                    {
                                        // CMDCount bounds this loop, so ParametricModbusDGSource
                                        // must hold at least CMDCount rows.
                                        string[] gsdTmpValues = DP_ParametricModbusDataSource.ParametricModbusDGSource[i].GSDValue.Split(new char[] { ',' });
                                        int j = 0;
                                        for (int valCount = gsdTmpValues.Count(); j < valCount; j++)
                                        {
                                            string gsdTmpVal = "0x" + gsdTmpValues[j];
                                            if (i == DP_ParametricModbusDataSource.CMDCount - 1)
                                            {
                                                if (j != gsdTmpValues.Count() - 1)
                                                {
                                                    gsdTmpVal = gsdTmpVal + ",";
                                                }
                                            }
                                            else
                                            {
                                                gsdTmpVal = gsdTmpVal + ",";
                                            }
                                            sb.Append(gsdTmpVal);
                                            index++;
                                            // With 25 values across two commands, one break
                                            // follows value 20 and the remaining five values end
                                            // the constant.
                                            if (index % 20 == 0)
                                            {
                                                if (i == DP_ParametricModbusDataSource.CMDCount - 1)
                                                {
                                                    if (j != valCount - 1)
                                                    {
                                                        sb.Append("\\" + "\r\n");
                                                    }
                                                }
                                                else
                                                {
                                                    sb.Append("\\" + "\r\n");
                                                }
                                            }
                                        }
                                    }
                                    dp_gsdFileModel0.Ext_User_Prm_Data_Const = sb.ToString();
                                    sb.Clear();
                                    sb = null;
                                    GrdContent.Children.Add(new Views.DP_GSDFileView() { DataContext = dp_gsdFileModel0 });
                                    btnDownLoadDGParam.IsEnabled = false;
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[]") { Source = LanguageSource });
                                    break;
                            }
                        }
                        else
                        {
                            // Offline, this position handles only FF, PA and DP. Any other header
                            // text leaves GrdContent empty after the Clear.
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    // Public row 5 gives the count for offline FF.
                                    GrdContent.Children.Add(CreateD2(DigitalOutputDataSource.Take(PublicDataSource[5].SelectedID).ToList(), "", DigitalOutputDataSource[0].IsChecked));
                                    break;
                                case "PA":
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_DOTableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(DigitalOutputDataSource.Take(PublicDataSource[5].SelectedID).ToList(), "Msg_PA_DOTipInfo", DigitalOutputDataSource[0].IsChecked));
                                    break;
                                case "DP":
                                    // The offline DP model reads the same rows 0, 2 and 3 of the
                                    // loop source as every other description case.
                                    DP_GSDFileModel dp_gsdFileModel1 = new DP_GSDFileModel()
                                    {
                                        IdentNumber = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values,
                                        InputLen = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[2].Values,
                                        OutputLen = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[3].Values
                                    };

                                    // The count is parsed before the module loop; row 1 must hold
                                    // decimal digits.
                                    int IOCount = Int32.Parse(DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[1].Values);
                                    for (int i = 0; i < DP_LoopModbusVMDataSource.IOCfgDGSource.Count; i++)
                                    {
                                        dp_gsdFileModel1.Module = dp_gsdFileModel1.Module
                                            + "0x" + Convert.ToString(DP_LoopModbusVMDataSource.IOCfgDGSource[i].IOData, 16);
                                        if (i < IOCount - 1)
                                        {
                                            dp_gsdFileModel1.Module = dp_gsdFileModel1.Module + ",";
                                        }
                                    }
                                    dp_gsdFileModel1.Ext_Module_Prm_Data_Len = DP_ParametricModbusDataSource.DataTotalLen.ToString();
                                    StringBuilder sb1 = new StringBuilder();
                                    int index = 0;
                                    for (int i = 0; i < DP_ParametricModbusDataSource.CMDCount; i++)
                                    {
                                        // Each command's GSDValue is split on commas only. Spaces
                                        // around a value stay inside the "0x" item.
                                        string[] gsdTmpValues = DP_ParametricModbusDataSource.ParametricModbusDGSource[i].GSDValue.Split(new char[] { ',' });
                                        int j = 0;
                                        for (int valCount = gsdTmpValues.Count(); j < valCount; j++)
                                        {
                                            string gsdTmpVal = "0x" + gsdTmpValues[j];
                                            if (i == DP_ParametricModbusDataSource.CMDCount - 1)
                                            {
                                                if (j != gsdTmpValues.Count() - 1)
                                                {
                                                    gsdTmpVal = gsdTmpVal + ",";
                                                }
                                            }
                                            else
                                            {
                                                gsdTmpVal = gsdTmpVal + ",";
                                            }
                                            sb1.Append(gsdTmpVal);
                                            index++;
                                            if (index % 20 == 0)
                                            {
                                                if (i == DP_ParametricModbusDataSource.CMDCount - 1)
                                                {
                                                    if (j != valCount - 1)
                                                    {
                                                        sb1.Append("\\" + "\r\n");
                                                    }
                                                }
                                                else
                                                {
                                                    sb1.Append("\\" + "\r\n");
                                                }
                                            }
                                        }
                                    }
                                    dp_gsdFileModel1.Ext_User_Prm_Data_Const = sb1.ToString();
                                    sb1.Clear();
                                    sb1 = null;
                                    GrdContent.Children.Add(new Views.DP_GSDFileView() { DataContext = dp_gsdFileModel1 });
                                    // Offline DP at this position sets no help binding and no
                                    // header texts, so those keep whatever values they had before.
                                    btnDownLoadDGParam.IsEnabled = false;
                                    break;
                            }
                        }
                        break;
                    // FloatDatas to OctetStrDatas exist only for FF and PA. Another protocol code
                    // leaves GrdContent empty after the Clear.
                    case (byte)SendCommand.AnxDataType.FloatDatas:
                        // Position 5. Only FF and PA handle float data; public row 6 gives the
                        // count.
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(portName) && _SerialPortManageDic.ContainsKey(portName))
                        {
                            switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        FloatDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetFloatDatasInfoList();
                                    }
                                    // Example: a SelectedID of 3 in public row 6 with ten float
                                    // rows shows rows 0 to 2.
                                    GrdContent.Children.Add(CreateD2(FloatDataSource.Take(PublicDataSource[6].SelectedID).ToList(), "", FloatDataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        FloatDataSource = _SerialPortManageDic[portName]._PADataHandle.GetFloatDatasInfoList();
                                    }
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_FloatTableInfo]") { Source = LanguageSource });
                                    // For PA float data the help binding uses
                                    // Msg_PA_FloatTableInfo and CreateD2 gets Msg_PA_FloatTipInfo.
                                    GrdContent.Children.Add(CreateD2(FloatDataSource.Take(PublicDataSource[6].SelectedID).ToList(), "Msg_PA_FloatTipInfo", FloatDataSource[0].IsChecked));
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    GrdContent.Children.Add(CreateD2(FloatDataSource.Take(PublicDataSource[6].SelectedID).ToList(), "", FloatDataSource[0].IsChecked));
                                    break;
                                case "PA":
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_FloatTableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(FloatDataSource.Take(PublicDataSource[6].SelectedID).ToList(), "Msg_PA_FloatTipInfo", FloatDataSource[0].IsChecked));
                                    break;
                            }
                        }
                        break;
                    // Position 6, unsigned 32-bit data; public row 7 gives the count.
                    case (byte)SendCommand.AnxDataType.UNSIGN32Datas:
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(portName) && _SerialPortManageDic.ContainsKey(portName))
                        {
                            switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        UNSIGN32DataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetUNSIGN32DatasInfoList();
                                    }
                                    // UNSIGN32DataSource[0] is read for IsChecked even when the
                                    // count is zero, so the list must hold at least one row.
                                    GrdContent.Children.Add(CreateD2(UNSIGN32DataSource.Take(PublicDataSource[7].SelectedID).ToList(), "", UNSIGN32DataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        UNSIGN32DataSource = _SerialPortManageDic[portName]._PADataHandle.GetUNSIGN32DatasInfoList();
                                    }
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_UNSIGN32TableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(UNSIGN32DataSource.Take(PublicDataSource[7].SelectedID).ToList(), "Msg_PA_UNSIGN32TipInfo", UNSIGN32DataSource[0].IsChecked));
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    GrdContent.Children.Add(CreateD2(UNSIGN32DataSource.Take(PublicDataSource[7].SelectedID).ToList(), "", UNSIGN32DataSource[0].IsChecked));
                                    break;
                                case "PA":
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_UNSIGN32TableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(UNSIGN32DataSource.Take(PublicDataSource[7].SelectedID).ToList(), "Msg_PA_UNSIGN32TipInfo", UNSIGN32DataSource[0].IsChecked));
                                    break;
                            }
                        }
                        break;
                    // Position 7, unsigned 16-bit data; public row 8 gives the count.
                    case (byte)SendCommand.AnxDataType.UNSIGN16Datas:
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(portName) && _SerialPortManageDic.ContainsKey(portName))
                        {
                            switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        UNSIGN16DataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetUNSIGN16DatasInfoList();
                                    }
                                    // Example: a SelectedID of 0 in public row 8 shows an empty
                                    // table, but row 0 of the list is still read for IsChecked.
                                    GrdContent.Children.Add(CreateD2(UNSIGN16DataSource.Take(PublicDataSource[8].SelectedID).ToList(), "", UNSIGN16DataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        UNSIGN16DataSource = _SerialPortManageDic[portName]._PADataHandle.GetUNSIGN16DatasInfoList();
                                    }
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_UNSIGN16TableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(UNSIGN16DataSource.Take(PublicDataSource[8].SelectedID).ToList(), "Msg_PA_UNSIGN16TipInfo", UNSIGN16DataSource[0].IsChecked));
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    GrdContent.Children.Add(CreateD2(UNSIGN16DataSource.Take(PublicDataSource[8].SelectedID).ToList(), "", UNSIGN16DataSource[0].IsChecked));
                                    break;
                                case "PA":
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_UNSIGN16TableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(UNSIGN16DataSource.Take(PublicDataSource[8].SelectedID).ToList(), "Msg_PA_UNSIGN16TipInfo", UNSIGN16DataSource[0].IsChecked));
                                    break;
                            }
                        }
                        break;
                    // Position 8, unsigned 8-bit data; public row 9 gives the count.
                    case (byte)SendCommand.AnxDataType.UNSIGN8Datas:
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(portName) && _SerialPortManageDic.ContainsKey(portName))
                        {
                            switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        UNSIGN8DataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetUNSIGN8DatasInfoList();
                                    }
                                    // Public row 9 is read here, so the public list must hold at
                                    // least ten rows.
                                    GrdContent.Children.Add(CreateD2(UNSIGN8DataSource.Take(PublicDataSource[9].SelectedID).ToList(), "", UNSIGN8DataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        UNSIGN8DataSource = _SerialPortManageDic[portName]._PADataHandle.GetUNSIGN8DatasInfoList();
                                    }
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_UNSIGN8TableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(UNSIGN8DataSource.Take(PublicDataSource[9].SelectedID).ToList(), "Msg_PA_UNSIGN8TipInfo", UNSIGN8DataSource[0].IsChecked));
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    GrdContent.Children.Add(CreateD2(UNSIGN8DataSource.Take(PublicDataSource[9].SelectedID).ToList(), "", UNSIGN8DataSource[0].IsChecked));
                                    break;
                                case "PA":
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_UNSIGN8TableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(UNSIGN8DataSource.Take(PublicDataSource[9].SelectedID).ToList(), "Msg_PA_UNSIGN8TipInfo", UNSIGN8DataSource[0].IsChecked));
                                    break;
                            }
                        }
                        break;
                    // Position 9, the last FF and PA table; public row 10 gives the count, so
                    // PublicDataSource needs at least eleven rows.
                    case (byte)SendCommand.AnxDataType.OctetStrDatas:  //Octet String数据组
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(portName) && _SerialPortManageDic.ContainsKey(portName))
                        {
                            switch (_SerialPortManageDic[portName]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        OctetStrDataSource = _SerialPortManageDic[portName]._FFH1DataHandle.GetOctetDatasInfoList();
                                    }
                                    // OctetStrDataSource[0] must exist even when the count is
                                    // zero, because IsChecked is read from it either way.
                                    GrdContent.Children.Add(CreateD2(OctetStrDataSource.Take(PublicDataSource[10].SelectedID).ToList(), "", OctetStrDataSource[0].IsChecked));
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    if (_WorkMode != (int) WorkModeEnum.UI)
                                    {
                                        OctetStrDataSource = _SerialPortManageDic[portName]._PADataHandle.GetOctetDatasInfoList();
                                    }
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_OctetTableInfo]") { Source = LanguageSource });
                                    // For PA octet strings the help binding uses
                                    // Msg_PA_OctetTableInfo and CreateD2 gets Msg_PA_OctetTipInfo.
                                    GrdContent.Children.Add(CreateD2(OctetStrDataSource.Take(PublicDataSource[10].SelectedID).ToList(), "Msg_PA_OctetTipInfo", OctetStrDataSource[0].IsChecked));
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    // Offline FF shows OctetStrDataSource as last loaded, trimmed
                                    // by public row 10.
                                    GrdContent.Children.Add(CreateD2(OctetStrDataSource.Take(PublicDataSource[10].SelectedID).ToList(), "", OctetStrDataSource[0].IsChecked));
                                    break;
                                case "PA":
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PA_OctetTableInfo]") { Source = LanguageSource });
                                    GrdContent.Children.Add(CreateD2(OctetStrDataSource.Take(PublicDataSource[10].SelectedID).ToList(), "Msg_PA_OctetTipInfo", OctetStrDataSource[0].IsChecked));
                                    break;
                            }
                        }
                        break;


                }
            }
            catch (SystemException ex)
            {
                // Only SystemException is caught. This covers the parse, index, key and null
                // errors possible above. Whatever ran before the failure, such as refreshed menus
                // or a cleared GrdContent, stays in place, and the error is only logged.
                WriteExceptionLog(ex);
            }
        }
    }
}
