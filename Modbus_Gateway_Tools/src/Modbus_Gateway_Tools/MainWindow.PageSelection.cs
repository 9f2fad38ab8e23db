/*
 * Swaps the central content grid to the page picked in the page combo box, for the gateway channel
 * found in the left tree menu. The channel name from the tree is looked up in _SerialPortManageDic
 * to get the protocol code and data handler. Outside UI work mode, the matching window-level data
 * source is refreshed from that handler. A view is then built over the source, added to
 * GrdContent, and HelpInfo is rebound to a localized hint. When the channel has no manager entry,
 * the same views are built from sources the window already holds, chosen by the header's protocol
 * text. Sources are shared across pages: PublicDataSource row counts limit pages 1 to 9, and the
 * DP sources loaded on pages 1 and 2 feed the GSD text on page 3.
 */
using System;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Modbus_Gateway_Tools.Models;
using System.Windows.Data;
using Microsoft.Win32;
using System.IO.Ports;
using Modbus_Gateway_Tools.Views;
using System.Drawing.Printing;
using System.Windows.Xps.Packaging;
using System.Windows.Documents.Serialization;
using System.Windows.Xps;
using System.Windows.Controls.Primitives;
using System.Windows.Markup;
using System.Windows.Resources;
using Modbus_Gateway_Tools.ViewModels;
using System.Windows.Threading;
using Modbus_Gateway_Tools.Controllers;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
     
        /// <summary>
        /// Rebuilds the content grid for the page chosen in CbSelectModel on the channel selected
        /// in TvLeftMenu. Page 0 is the public table, and pages 1 to 9 show per-type tables limited
        /// by the public table's row counts. For HART and DP, pages 1 to 3 use their own views, and
        /// page 3 for DP is a generated GSD file. Page 10 is the PA exclusive parameters and page
        /// 11 the PA GSD file.
        /// </summary>
        private void CbSelectModel_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The try covers the tree search as well as every page's construction. A failing page
            // is logged, and the next selection change is still handled normally.
            try
            {
                // Each index is one page. Cases 0 to 9 enable the download button at their start,
                // case 3 turns it off again for the DP GSD view, case 10 enables it and case 11
                // disables it.
                int index = CbSelectModel.SelectedIndex;

                // channelHeader is a local that starts empty on every call. A channel name found
                // on an earlier selection cannot carry over into this one; only a header found by
                // the search below can select the online branch.
                string channelHeader = string.Empty;
                // _RtlFlag is reset to false on every page change, before the tree is searched and
                // before any page is built. It is therefore false even when building the chosen
                // page later throws.
                _RtlFlag = false;
                // tmpItem may be null. The test below reads Parent and HasItems only after
                // checking for null, so an empty or unmatched tree leads to the offline branch
                // rather than an exception.
                var tmpItem = FindTreeViewItem(TvLeftMenu);
                // When the found item's parent is not a TreeViewItem, or nothing is found,
                // channelHeader stays empty. Every page then takes the offline branch, which uses
                // the held data and protocolType.Text.
                if (tmpItem != null && tmpItem.Parent is TreeViewItem)
                {
                    // A leaf page node is replaced by its parent so that the header names the
                    // channel. A node with children is taken as the channel itself.
                    if (!tmpItem.HasItems)
                    {
                        // The cast uses as, but Parent was already tested to be a TreeViewItem, so
                        // tmpItem cannot become null at this step.
                        tmpItem = tmpItem.Parent as TreeViewItem;
                    }
                    // The header text is the key looked up in _SerialPortManageDic.
                    channelHeader = tmpItem.Header.ToString();
                }
                // SelectedIndex is -1 when the combo box has no selection. No case matches -1 or
                // any index above 11, so in those cases the grid, the download button and HelpInfo
                // are all left as the previous page set them.
                switch (index)
                {
                    // Page 0 is the channel's summary page. FF and PA show the public table, HART
                    // shows its Modbus configuration list, and DP shows the DP public view with
                    // the header fields filled in.
                    case 0:
                        // The button is switched on before the grid is cleared and before any data
                        // is read. If building this page throws, the button still ends up enabled.
                        btnDownLoadDGParam.IsEnabled = true;
                        // Clearing removes only the previous view from the grid. The data sources
                        // that view was bound to stay in the window's fields, where later pages
                        // and the offline branches reuse them.
                        GrdContent.Children.Clear();
                        // Device data is used only when the header is a key of
                        // _SerialPortManageDic. Otherwise the page is built from sources already
                        // held, chosen by the protocol name shown in protocolType.
                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            // A protocol code other than the MgrCode values listed here leaves the
                            // grid cleared.
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                // Each MgrCode member is cast to int because the switch runs on
                                // the integer _ProtocolTypeCode. A manager whose code matches none
                                // of these labels falls through, and the page stays empty.
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    {
                                        // Outside UI work mode the table is re-read from the
                                        // channel's data handler. In UI mode the held source is
                                        // shown unchanged, and the same rule applies on every page
                                        // below.
                                        if (_WorkMode != (int) WorkModeEnum.UI)
                                        {
                                            // Refreshing PublicDataSource here also refreshes the
                                            // SelectedID limits that pages 1 to 9 read from its
                                            // rows. A change in those counts on the device reaches
                                            // the other pages only after this page is shown again
                                            // outside UI mode.
                                            PublicDataSource = _SerialPortManageDic[channelHeader]._FFH1DataHandle
                                                .GetPublicInfoList();
                                        }

                                        // FF pages bind no help text, so HelpInfo keeps the
                                        // previous page's binding. HART pages behave the same way.
                                        Dg1 dg = new Dg1()
                                        {
                                            DataContext = PublicDataSource
                                        };
                                        // The Dg1 receives the list object held in
                                        // PublicDataSource at this moment as its DataContext. A
                                        // later assignment of a new list to the field does not
                                        // reach this view; it needs a new view, which the next
                                        // visit builds.
                                        GrdContent.Children.Add(dg);
                                    }
                                    // This break leaves only the inner protocol switch. Nothing
                                    // runs between it and the outer break of case 0, so control
                                    // goes straight to the finally block.
                                    break;
                                // PA pages write the same window fields as FF pages. The last PA
                                // or FF channel refreshed therefore decides what the offline
                                // branch shows for either protocol.
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {
                                        if (_WorkMode != (int) WorkModeEnum.UI)
                                        {
                                            // PA public data comes from _PADataHandle but lands in
                                            // the same PublicDataSource as FF. The row limits on
                                            // the later pages follow whichever channel was read
                                            // last.
                                            PublicDataSource = _SerialPortManageDic[channelHeader]._PADataHandle
                                                .GetPublicInfoList();
                                        }
                                        // The binding path indexes LangText on LanguageSource with
                                        // the key inside the brackets. HelpInfo thus gets its text
                                        // through a binding, unlike the mftID and devType texts on
                                        // the DP pages, which are assigned as plain strings.
                                        string str = "LangText[Msg_PA_PublicTipInfo]";
                                        // SetBinding replaces whatever binding the previous page
                                        // left on HelpInfo.TextProperty. That is why pages that
                                        // call no SetBinding keep the previous hint.
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});

                                        Dg1 dg = new Dg1()
                                        {
                                            DataContext = PublicDataSource
                                        };
                                        // Online and offline PA show the same Dg1 over
                                        // PublicDataSource. They differ only in whether the table
                                        // was just read from the device.
                                        GrdContent.Children.Add(dg);
                                    }
                                    break;
                                // For HART channels page 0 is not a public table. The Modbus
                                // configuration list from the HART handler fills the same Dg1
                                // type, and no page in this handler uses HT_ModbusCfgDatasSource
                                // as a row limit.
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus:
                                    {
                                        if (_WorkMode != (int) WorkModeEnum.UI)
                                        {
                                            // Only page 0 calls GetModbusCfgInfoList. The HART
                                            // Modbus configuration is therefore re-read from the
                                            // device only when this page is shown outside UI mode.
                                            HT_ModbusCfgDatasSource = _SerialPortManageDic[channelHeader]._HARTToModbusDataHandle
                                                .GetModbusCfgInfoList();
                                        }

                                        Dg1 dg = new Dg1()
                                        {
                                            DataContext = HT_ModbusCfgDatasSource
                                        };
                                        // Dg1 is reused for the HART Modbus configuration; only
                                        // its DataContext differs from the FF and PA public-table
                                        // view. Changing Dg1 affects both uses.
                                        GrdContent.Children.Add(dg);
                                    }
                                    break;
                                // DP page 0 draws on three inputs: the DP public list refreshed
                                // here, the loop-command source for the device type text, and the
                                // language texts for the header fields.
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus:
                                    {
                                        if (_WorkMode != (int) WorkModeEnum.UI)
                                        {
                                            // Refreshing the public source does not touch the
                                            // loop-command source read in the header update below.
                                            DP_PublicDataSource = _SerialPortManageDic[channelHeader]._DPDataHandle
                                                .GetPublicInfoList();
                                        }
                                        // Dispatcher.Invoke from the UI thread runs the delegate
                                        // at once, so the header fields are set before the view
                                        // below is added.
                                        this.Dispatcher.Invoke(new Action(delegate
                                        {
                                            // The header texts are looked up once by key in
                                            // App.Source.LangText and assigned as plain strings
                                            // rather than bound. They keep the text of the
                                            // language active at this moment until a DP page sets
                                            // them again.
                                            mftID.Text = App.Source.LangText["DP_None"];
                                            // devType is taken from row 0 of the loop-command
                                            // source, which this page does not refresh. It shows
                                            // what pages 1 or 3 last loaded, and it throws if that
                                            // source was never loaded.
                                            devType.Text = "0x" + DP_LoopModbusVMDataSource
                                                               .ComprehensiveParamsDGSource[0].Values;
                                            // The offline branch below dispatches on
                                            // protocolType.Text. After this assignment it matches
                                            // "DP" again only if the DP_MDToDP text is exactly
                                            // "DP".
                                            protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                        }));

                                        // DP_Public is bound to DP_PublicDataSource, which only
                                        // page 0 refreshes or reads; pages 1 to 3 work from the
                                        // loop-command and parametric sources instead.
                                        Modbus_Gateway_Tools.Views.DP_Public dg =
                                            new Modbus_Gateway_Tools.Views.DP_Public()
                                            {
                                                DataContext = DP_PublicDataSource
                                            };
                                        // The view is added only after the synchronous header
                                        // update has run. An exception from that update, such as
                                        // an empty loop source, leaves the grid cleared without
                                        // this view.
                                        GrdContent.Children.Add(dg);
                                        // The DP hint keys share the DP_H_ prefix, with one key
                                        // per DP page: public table here, then loop table,
                                        // parametric table and GSD file table on pages 1 to 3.
                                        string str = "LangText[DP_H_PublicTable]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Offline dispatch compares the displayed protocol text exactly, and
                            // any other text leaves the grid cleared.
                            switch (protocolType.Text)
                            {
                                // Offline FF shows the held public table without reading any
                                // device. Like the online FF case, it binds no help text.
                                case "FF":
                                    Dg1 dg1 = new Dg1()
                                    {
                                        DataContext = PublicDataSource
                                    };
                                    GrdContent.Children.Add(dg1);
                                    break;
                                // Offline PA adds the view first and binds the hint after it, the
                                // reverse of the online order. Both end with the same grid content
                                // and the same hint.
                                case "PA":

                                    Dg1 dg2 = new Dg1()
                                    {
                                        DataContext = PublicDataSource
                                    };
                                    GrdContent.Children.Add(dg2);
                                    string str = "LangText[Msg_PA_PublicTipInfo]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str) { Source = LanguageSource });
                                    break;
                                // The label must match protocolType.Text character for character,
                                // including spaces and capital letters, for the held HART Modbus
                                // configuration to be shown offline.
                                case "HART To Modbus":
                                    Dg1 hTModbusCfgView = new Dg1()
                                    {
                                        DataContext = HT_ModbusCfgDatasSource
                                    };
                                    // Offline HART page 0 shows the held Modbus configuration list
                                    // and binds no hint, so HelpInfo keeps the previous page's
                                    // text.
                                    GrdContent.Children.Add(hTModbusCfgView);
                                    break;
                                // Offline DP repeats the online header update before building
                                // DP_Public from the held DP_PublicDataSource. The online and
                                // offline copies of this block have to change together.
                                case "DP":
                                    this.Dispatcher.Invoke(new Action(delegate
                                    {
                                        mftID.Text = App.Source.LangText["DP_None"];
                                        devType.Text = "0x" + DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                        protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                    }));


                                    Modbus_Gateway_Tools.Views.DP_Public dgDP = new Modbus_Gateway_Tools.Views.DP_Public()
                                    {
                                        DataContext = DP_PublicDataSource
                                    };
                                    GrdContent.Children.Add(dgDP);
                                    string str1 = "LangText[DP_H_PublicTable]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str1) { Source = LanguageSource });
                                    break;
                            }
                        }
                        break;


                    // Page 1 is the first per-type page: analog inputs for FF and PA, the HART
                    // parameter view for HART, and the loop Modbus command view for DP.
                    case 1:
                        btnDownLoadDGParam.IsEnabled = true;
                        GrdContent.Children.Clear();
                        // Every page repeats the channel test from page 0. Each page therefore
                        // makes its own choice between reading the device and using held sources.
                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                // FF and PA both write AnalogInputDataSource, so the
                                                // field holds the rows of whichever channel last
                                                // refreshed it. The same applies to every per-type
                                                // list on pages 2 to 9.
                                                AnalogInputDataSource = _SerialPortManageDic[channelHeader]._FFH1DataHandle
                                                    .GetAnalogInputInfoList();
                                            }
                                        // Only the first SelectedID rows are shown. For pages 1 to
                                        // 9, page n reads row n+1 of the public table, so this
                                        // page reads row 2. A SelectedID of 4 shows 4 rows, zero
                                        // or less shows none, and a value past the end shows all.
                                        // The public table is not re-read here, so the limit comes
                                        // from the last load of page 0. Row 0 of the list supplies
                                        // the check flag, so an empty list throws and is logged.
                                        var dg2 = CreateD2(
                                            AnalogInputDataSource.Take(PublicDataSource[2].SelectedID).ToList(), "",
                                            AnalogInputDataSource[0].IsChecked);
                                        // The row limit and the check flag are both read before
                                        // this Add. An index beyond the length of either list
                                        // therefore throws before the grid receives a view, and
                                        // the page stays empty.
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {

                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                AnalogInputDataSource = _SerialPortManageDic[channelHeader]
                                                    ._PADataHandle.GetAnalogInputInfoList();
                                            }
                                        string str = "LangText[Msg_PA_AITipInfo]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                        // IsChecked comes from row 0 of the full list, not of the
                                        // trimmed one. With a SelectedID of 0 the view receives an
                                        // empty list but still gets row 0's flag. Take followed by
                                        // ToList builds a new list, so the view never holds the
                                        // field's own list object.
                                        var dg2 = CreateD2(
                                            AnalogInputDataSource.Take(PublicDataSource[2].SelectedID).ToList(),
                                            "Msg_PA_AITipInfo", AnalogInputDataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                // HART page 1 shows HMHARTParamView over the HART configuration
                                // list and binds no help text, so HelpInfo keeps the previous
                                // page's hint.
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                // Refreshing HT_HARTCfgDatasSource first means the
                                                // row 4 override below is applied to the list just
                                                // read. In UI mode the override is written into the
                                                // held list instead.
                                                HT_HARTCfgDatasSource = _SerialPortManageDic[channelHeader]
                                                    ._HARTToModbusDataHandle.GetHARTCfgInfoList();
                                            }
                                            // Row 4 of the HART configuration always shows the
                                            // custom command count, overriding any value just read
                                            // from the device. Three entries give "3" and a null
                                            // list gives "0". The list must hold at least five
                                            // rows, and HMCustomCMDSource itself must not be null.
                                            // It is refreshed only on page 2, so the count
                                            // reflects that page's last load.
                                            if (HMCustomCMDSource.CMDDataGridDatas != null)
                                                HT_HARTCfgDatasSource[4].Values =
                                                    HMCustomCMDSource.CMDDataGridDatas.Count().ToString();
                                            else
                                                HT_HARTCfgDatasSource[4].Values = "0";
                                        // The view is bound only after row 4 has been overwritten,
                                        // so it shows the command count from the start.
                                        HMHARTParamView hTHartParamView = new HMHARTParamView()
                                        {
                                            DataContext = HT_HARTCfgDatasSource
                                        };
                                        GrdContent.Children.Add(hTHartParamView);
                                    }
                                    break;
                                // DP page 1 both shows the loop commands and updates the header
                                // fields. The devType text depends on the loop source refreshed
                                // just above.
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                // This refresh also feeds the devType header text
                                                // and the GSD file built on page 3.
                                                DP_LoopModbusVMDataSource = _SerialPortManageDic[channelHeader]
                                                    ._DPDataHandle.GetLoopModbusCMDVMSource();
                                            }
                                        // The header update runs between creating this view and
                                        // adding it to the grid. An exception from the update
                                        // therefore leaves the view created but not added.
                                        var dp = new DP_LoopModbusCMD()
                                        {
                                            DataContext = DP_LoopModbusVMDataSource
                                        };
                                        // On every DP page mftID is set to the DP_None language
                                        // text rather than to a value read from the device.
                                        this.Dispatcher.Invoke(new Action(delegate
                                        {
                                            mftID.Text = App.Source.LangText["DP_None"];
                                            devType.Text = "0x" + DP_LoopModbusVMDataSource
                                                               .ComprehensiveParamsDGSource[0].Values;
                                        protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                        }));

                                        GrdContent.Children.Add(dp);
                                        string str = "LangText[DP_H_LoopTable]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str) { Source = LanguageSource });
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Offline page 1 uses the same held sources and row limits as the
                            // online cases, with no device access.
                            switch (protocolType.Text)
                            {
                                // Offline FF trims the held analog inputs by row 2 of the held
                                // public table, the same limit as online.
                                case "FF":
                                    var dg2 = CreateD2(
                                        AnalogInputDataSource.Take(PublicDataSource[2].SelectedID).ToList(), "",
                                        AnalogInputDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg2);
                                    break;
                                case "PA":
                                    string str = "LangText[Msg_PA_AITipInfo]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str) { Source = LanguageSource });
                                    var dg3 = CreateD2(
                                        AnalogInputDataSource.Take(PublicDataSource[2].SelectedID).ToList(),
                                        "Msg_PA_AITipInfo", AnalogInputDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg3);
                                    break;
                                // Offline HART shows the held HT_HARTCfgDatasSource unchanged.
                                // Only the online branch writes the row 4 command count, so
                                // offline row 4 keeps whatever value it last held.
                                case "HART To Modbus":
                                    HMHARTParamView hTHartParamView = new HMHARTParamView()
                                    {
                                        DataContext = HT_HARTCfgDatasSource
                                    };
                                    GrdContent.Children.Add(hTHartParamView);
                                    break;
                                // Offline DP repeats the header update and then shows the held
                                // DP_LoopModbusVMDataSource in the loop-command view.
                                case "DP":
                                    this.Dispatcher.Invoke(new Action(delegate
                                    {
                                        mftID.Text = App.Source.LangText["DP_None"];
                                        devType.Text = "0x" + DP_LoopModbusVMDataSource
                                                           .ComprehensiveParamsDGSource[0].Values;
                                        protocolType.Text = App.Source.LangText["DP_MDToDP"];
                                    }));
                                    var dp = new DP_LoopModbusCMD()
                                    {
                                        DataContext = DP_LoopModbusVMDataSource
                                    };
                                    GrdContent.Children.Add(dp);
                                    string str1 = "LangText[DP_H_LoopTable]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str1) { Source = LanguageSource });
                                    break;
                            }
                        }
                        break;
                    // Page 2 shows analog outputs for FF and PA, custom HART commands for HART,
                    // and the parametric Modbus settings for DP.
                    case 2:
                        btnDownLoadDGParam.IsEnabled = true;
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                // The analog-output list follows the same
                                                // shared-field pattern as the analog inputs; FF and
                                                // PA channels both write AnalogOutputDataSource.
                                                AnalogOutputDataSource = _SerialPortManageDic[channelHeader]
                                                    ._FFH1DataHandle.GetAnalogOutputInfoList();
                                            }
                                        // Row 3 of the public table limits these rows.
                                        var dg2 = CreateD2(
                                            AnalogOutputDataSource.Take(PublicDataSource[3].SelectedID).ToList(), "",
                                            AnalogOutputDataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                AnalogOutputDataSource = _SerialPortManageDic[channelHeader]
                                                    ._PADataHandle.GetAnalogOutputInfoList();
                                            }
                                        // Page 1 uses Msg_PA_AITipInfo both as the help text and
                                        // as the CreateD2 key. On the PA pages from here through
                                        // page 9, the help binding uses the ...TableInfo key and
                                        // CreateD2 receives the ...TipInfo key.
                                        string str = "LangText[Msg_PA_AOTableInfo]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                        var dg2 = CreateD2(
                                            AnalogOutputDataSource.Take(PublicDataSource[3].SelectedID).ToList(),
                                            "Msg_PA_AOTipInfo", AnalogOutputDataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                // HART page 2 shows the custom command view and binds no help
                                // text.
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                // The source loaded here also supplies the command
                                                // count that page 1 writes into row 4.
                                                HMCustomCMDSource = _SerialPortManageDic[channelHeader]
                                                    ._HARTToModbusDataHandle.GetCustomCMDCfgInfoList();
                                            }
                                        // HMCustomCmd gets the whole HMCustomCMDSource object
                                        // rather than a trimmed list, so no public-table row
                                        // limits the commands it shows.
                                        HMCustomCmd hMCustomCmd = new HMCustomCmd()
                                        {
                                            DataContext = HMCustomCMDSource
                                        };
                                        GrdContent.Children.Add(hMCustomCmd);
                                    }
                                    break;
                                // DP page 2 refreshes only the parametric source. The loop-command
                                // source and the header fields keep the values that page 0, 1 or 3
                                // last set.
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                // This source also supplies the parameter length and
                                                // bytes for the page 3 GSD file.
                                                DP_ParametricModbusDataSource = _SerialPortManageDic[channelHeader]
                                                    ._DPDataHandle.GetParametricModbusInfoList();
                                            }
                                        // Page 3 reads CMDCount, DataTotalLen and GSDValue from
                                        // this same object. The GSD text it builds therefore
                                        // reflects this source as it stands when page 3 is shown.
                                        var dp = new DP_ParametricModbus()
                                        {
                                            DataContext = DP_ParametricModbusDataSource
                                        };

                                        GrdContent.Children.Add(dp);
                                        string str = "LangText[DP_H_ParametricTable]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Offline page 2 shows the held analog outputs, custom commands or
                            // parametric settings, depending on the header text.
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    // Offline FF trims the held analog outputs by row 3 of the
                                    // held public table, matching the online limit.
                                    var dg2 = CreateD2(
                                        AnalogOutputDataSource.Take(PublicDataSource[3].SelectedID).ToList(), "",
                                        AnalogOutputDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg2);
                                    break;
                                case "PA":
                                    string str = "LangText[Msg_PA_AOTableInfo]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str) { Source = LanguageSource });
                                    var dg3 = CreateD2(
                                        AnalogOutputDataSource.Take(PublicDataSource[3].SelectedID).ToList(),
                                        "Msg_PA_AOTipInfo", AnalogOutputDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg3);
                                    break;
                                case "HART To Modbus":
                                    HMCustomCmd hMCustomCmd = new HMCustomCmd()
                                    {
                                        DataContext = HMCustomCMDSource
                                    };
                                    GrdContent.Children.Add(hMCustomCmd);
                                    break;
                                case "DP":
                                    // Offline DP binds the held DP_ParametricModbusDataSource and
                                    // sets the same parametric hint as online. It does not touch
                                    // the header fields.
                                    var dp = new DP_ParametricModbus()
                                    {
                                        DataContext = DP_ParametricModbusDataSource
                                    };
                                    GrdContent.Children.Add(dp);
                                    string str1 = "LangText[DP_H_ParametricTable]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str1) { Source = LanguageSource });
                                    break;
                            }
                        }

                        break;
                    // Page 3 shows digital inputs for FF and PA and the generated GSD text for DP.
                    // The online HART case leaves the grid empty.
                    case 3:
                        btnDownLoadDGParam.IsEnabled = true;
                        GrdContent.Children.Clear();


                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                // FF and PA both write DigitalInputDataSource, so it
                                                // holds whichever channel last refreshed it.
                                                DigitalInputDataSource = _SerialPortManageDic[channelHeader]
                                                    ._FFH1DataHandle.GetDigitalInputInfoList();
                                            }
                                        // Row 4 of the public table limits these rows.
                                        var dg2 = CreateD2(
                                            DigitalInputDataSource.Take(PublicDataSource[4].SelectedID).ToList(), "",
                                            DigitalInputDataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                DigitalInputDataSource =
                                                    _SerialPortManageDic[channelHeader]._PADataHandle
                                                        .GetDigitalInputInfoList();
                                            }
                                        string str = "LangText[Msg_PA_DITableInfo]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                        // The PA digital-input list is trimmed by row 4 and passes
                                        // Msg_PA_DITipInfo to CreateD2, while HelpInfo shows the
                                        // DITableInfo hint.
                                        var dg2 = CreateD2(
                                            DigitalInputDataSource.Take(PublicDataSource[4].SelectedID).ToList(),
                                            "Msg_PA_DITipInfo", DigitalInputDataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                // Only the loop-command source is refreshed for this
                                                // page. The parametric source used further down is
                                                // whatever was last loaded.
                                                DP_LoopModbusVMDataSource = _SerialPortManageDic[channelHeader]
                                                    ._DPDataHandle.GetLoopModbusCMDVMSource();
                                            }
                                        // Rows of ComprehensiveParamsDGSource are read by
                                        // position: 0 is the ident number, 1 the module count, 2
                                        // the input length and 3 the output length. Reordering
                                        // that list changes the generated file.
                                        Modbus_Gateway_Tools.Models.DP_GSDFileModel tmpModel =
                                            new Modbus_Gateway_Tools.Models.DP_GSDFileModel();
                                        tmpModel.IdentNumber =
                                            DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                        tmpModel.InputLen =
                                            DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[2].Values;
                                        tmpModel.OutputLen =
                                            DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[3].Values;
                                        // The module count is the text of row 1 parsed as an int.
                                        // Non-numeric text throws FormatException, which is a
                                        // SystemException, so it is logged and the grid stays
                                        // cleared.
                                        var tmpModuleCount =
                                            int.Parse(
                                                DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[1].Values);
                                        // Separators follow the declared module count rather than
                                        // the list length. With a count of 2 and IOData 0x23 and
                                        // 0x13 the result is "0x23,0x13". Convert.ToString with
                                        // base 16 gives lower-case hex without leading zeros, so
                                        // 0x0A becomes "0xa".
                                        for (int i = 0; i < DP_LoopModbusVMDataSource.IOCfgDGSource.Count; i++)
                                        {
                                            // Each IOCfgDGSource row adds one token: its IOData in
                                            // base 16 behind 0x. Tokens are appended onto whatever
                                            // Module holds once the model is constructed.
                                            tmpModel.Module = tmpModel.Module + "0x" +
                                                              Convert.ToString(
                                                                  DP_LoopModbusVMDataSource.IOCfgDGSource[i].IOData,
                                                                  16);
                                            if (i < tmpModuleCount - 1)
                                            {
                                                tmpModel.Module = tmpModel.Module + ",";
                                            }
                                        }

                                        // This page does not re-read DP_ParametricModbusDataSource
                                        // from the device. The data length and the parameter bytes
                                        // come from whatever page 2 last loaded, or from the data
                                        // already held.
                                        tmpModel.Ext_Module_Prm_Data_Len =
                                            DP_ParametricModbusDataSource.DataTotalLen.ToString();
                                        // The builder collects the text for
                                        // Ext_User_Prm_Data_Const: every GSDValue byte of every
                                        // command, in command order, as 0x tokens with line
                                        // continuations.
                                        System.Text.StringBuilder tmpSB = new StringBuilder();
                                        var tmpLineNum = 0;
                                        // CMDCount bounds the loop and indexes
                                        // ParametricModbusDGSource directly, so it must not exceed
                                        // that list's length. A larger count throws, the handler
                                        // logs it, and the grid stays cleared.
                                        for (int j = 0; j < DP_ParametricModbusDataSource.CMDCount; j++)
                                        {
                                            // GSDValue holds comma-separated hex bytes without a
                                            // prefix, and each becomes a "0x"-prefixed token. An
                                            // empty GSDValue splits into one empty string and so
                                            // yields a lone "0x" token.
                                            var tmpStrArr = DP_ParametricModbusDataSource.ParametricModbusDGSource[j]
                                                .GSDValue.Split(new char[] {','});
                                            // String.Split returns at least one element, so
                                            // tmpByteCount is at least 1 and each command adds at
                                            // least one token, even with an empty GSDValue.
                                            var tmpByteCount = tmpStrArr.Count();
                                            for (int k = 0; k < tmpByteCount; k++)
                                            {
                                                // The token text is taken exactly as the split left
                                                // it; only the 0x prefix is added. No hex parsing or
                                                // padding takes place.
                                                var tmpByte = "0x" + tmpStrArr[k];
                                                // A comma follows every token except the last token
                                                // of the last command, so the commands run together
                                                // as one list. For example, "01,02" followed by "03"
                                                // gives "0x01,0x02,0x03".
                                                if (j == DP_ParametricModbusDataSource.CMDCount - 1)
                                                {
                                                    // tmpStrArr.Count() equals tmpByteCount here. This
                                                    // test and the later line-break test both pick out
                                                    // the same final token of the last command.
                                                    if (k != tmpStrArr.Count() - 1)
                                                    {
                                                        tmpByte = tmpByte + ",";
                                                    }
                                                }
                                                else
                                                {
                                                    tmpByte = tmpByte + ",";
                                                }
                                                // Each separator is appended together with its
                                                // token. When a break follows, the comma ends the
                                                // line just before the backslash: a continued line
                                                // ends in a comma, a backslash and then CR LF.
                                                tmpSB.Append(tmpByte);

                                                // tmpLineNum counts tokens across all commands, not
                                                // per command, so a 20-token line can span a command
                                                // boundary.
                                                tmpLineNum++;
                                                // After every 20th token a backslash and CRLF
                                                // continue the value on the next line. None is
                                                // written after the very last token. So 20 tokens in
                                                // total give one line with no trailing backslash,
                                                // and 25 give 20 tokens, a break, then 5.
                                                if (tmpLineNum % 20 == 0)
                                                {
                                                    // This test follows the comma rule. Only the last
                                                    // token of the last command is exempt, so the
                                                    // finished text never ends in a backslash.
                                                    if (j == DP_ParametricModbusDataSource.CMDCount - 1)
                                                    {
                                                        if (k != tmpByteCount - 1)
                                                        {
                                                            // The backslash comes from a verbatim string and the
                                                            // break is CR LF, so each continued line ends in a
                                                            // backslash followed by a Windows line ending.
                                                            tmpSB.Append(@"\" + "\r\n");
                                                        }
                                                    }
                                                    else
                                                    {
                                                        tmpSB.Append(@"\" + "\r\n");
                                                    }
                                                }
                                            }
                                        }
                                        // The finished text becomes the model's
                                        // Ext_User_Prm_Data_Const. With a CMDCount of 0 neither
                                        // loop runs, and the text is empty.
                                        tmpModel.Ext_User_Prm_Data_Const = tmpSB.ToString();
                                        tmpSB.Clear();
                                        tmpSB = null;
                                        // The model is built fresh on each visit, so the GSD text
                                        // is recomputed from the held sources every time page 3 is
                                        // selected.
                                        Modbus_Gateway_Tools.Views.DP_GSDFileView dPGSDFileView =
                                            new Modbus_Gateway_Tools.Views.DP_GSDFileView()
                                            {
                                                DataContext = tmpModel
                                            };
                                        GrdContent.Children.Add(dPGSDFileView);
                                        // Case 3 enabled the download button at its start, so this
                                        // line must come after that one to leave the button off
                                        // while the generated file view is shown.
                                        btnDownLoadDGParam.IsEnabled = false;
                                        string str = "LangText[DP_H_GSDFileTable]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                    }
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus:
                                    // HART channels have no page 3 on this path, so the grid stays
                                    // cleared.
                                    break;
                            }
                        }
                        else
                        {
                            // Offline page 3 handles FF, PA, HART and DP. Unlike the online
                            // branch, here HART gets a view.
                            switch (protocolType.Text)
                            {
                                case "FF":
                                    // Offline FF shows the held digital inputs trimmed by row 4 of
                                    // the held public table.
                                    var dg2 = CreateD2(
                                        DigitalInputDataSource.Take(PublicDataSource[4].SelectedID).ToList(), "",
                                        DigitalInputDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg2);
                                    break;
                                case "PA":
                                    string str = "LangText[Msg_PA_DITableInfo]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str) { Source = LanguageSource });
                                    var dg3 = CreateD2(
                                        DigitalInputDataSource.Take(PublicDataSource[4].SelectedID).ToList(),
                                        "Msg_PA_DITipInfo", DigitalInputDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg3);
                                    break;
                                // Offline HART shows the custom-command view, the same one page 2
                                // shows, bound to the held HMCustomCMDSource.
                                case "HART To Modbus":
                                    HMCustomCmd hMCustomCmd = new HMCustomCmd()
                                    {
                                        DataContext = HMCustomCMDSource
                                    };
                                    GrdContent.Children.Add(hMCustomCmd);
                                    break;
                                case "DP":
                                    // This is the same construction as the online DP branch above,
                                    // built from the held sources without any refresh. Both copies
                                    // have to change together.
                                    Modbus_Gateway_Tools.Models.DP_GSDFileModel tmpModel =
                                        new Modbus_Gateway_Tools.Models.DP_GSDFileModel();
                                    // IdentNumber, InputLen and OutputLen take rows 0, 2 and 3 of
                                    // the held loop source, in the same order as online.
                                    tmpModel.IdentNumber =
                                        DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[0].Values;
                                    tmpModel.InputLen = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[2].Values;
                                    tmpModel.OutputLen = DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[3].Values;
                                    // Row 1 is parsed here to bound the comma separators in the
                                    // module list, as in the online branch.
                                    var tmpModuleCount =
                                        int.Parse(DP_LoopModbusVMDataSource.ComprehensiveParamsDGSource[1].Values);
                                    for (int i = 0; i < DP_LoopModbusVMDataSource.IOCfgDGSource.Count; i++)
                                    {
                                        // Module tokens are built from the held IOCfgDGSource
                                        // exactly as online, one base-16 token per row.
                                        tmpModel.Module = tmpModel.Module + "0x" +
                                                          Convert.ToString(
                                                              DP_LoopModbusVMDataSource.IOCfgDGSource[i].IOData, 16);
                                        if (i < tmpModuleCount - 1)
                                        {
                                            tmpModel.Module = tmpModel.Module + ",";
                                        }
                                    }

                                    // DataTotalLen comes from the held parametric source. Neither
                                    // branch of page 3 refreshes that source.
                                    tmpModel.Ext_Module_Prm_Data_Len =
                                        DP_ParametricModbusDataSource.DataTotalLen.ToString();
                                    System.Text.StringBuilder tmpSB = new StringBuilder();
                                    var tmpLineNum = 0;
                                    // As online, CMDCount must not exceed the length of
                                    // ParametricModbusDGSource.
                                    for (int j = 0; j < DP_ParametricModbusDataSource.CMDCount; j++)
                                    {
                                        var tmpStrArr = DP_ParametricModbusDataSource.ParametricModbusDGSource[j]
                                            .GSDValue.Split(new char[] {','});
                                        var tmpByteCount = tmpStrArr.Count();
                                        for (int k = 0; k < tmpByteCount; k++)
                                        {
                                            var tmpByte = "0x" + tmpStrArr[k];
                                            if (j == DP_ParametricModbusDataSource.CMDCount - 1)
                                            {
                                                if (k != tmpStrArr.Count() - 1)
                                                {
                                                    tmpByte = tmpByte + ",";
                                                }
                                            }
                                            else
                                            {
                                                tmpByte = tmpByte + ",";
                                            }
                                            tmpSB.Append(tmpByte);
                                            tmpLineNum++;
                                            // The same 20-token line rule applies here, counting
                                            // tokens across all commands.
                                            if (tmpLineNum % 20 == 0)
                                            {
                                                if (j == DP_ParametricModbusDataSource.CMDCount - 1)
                                                {
                                                    if (k != tmpByteCount - 1)
                                                    {
                                                        tmpSB.Append(@"\" + "\r\n");
                                                    }
                                                }
                                                else
                                                {
                                                    tmpSB.Append(@"\" + "\r\n");
                                                }
                                            }
                                        }
                                    }
                                    tmpModel.Ext_User_Prm_Data_Const = tmpSB.ToString();
                                    tmpSB.Clear();
                                    tmpSB = null;
                                    Modbus_Gateway_Tools.Views.DP_GSDFileView dPGSDFileView =
                                        new Modbus_Gateway_Tools.Views.DP_GSDFileView()
                                        {
                                            DataContext = tmpModel
                                        };
                                    GrdContent.Children.Add(dPGSDFileView);
                                    // The button is turned off only after the view is added. A
                                    // throw during construction leaves it on from the start of
                                    // case 3.
                                    btnDownLoadDGParam.IsEnabled = false;
                                    string str1 = "LangText[DP_H_GSDFileTable]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty,
                                        new Binding(str1) {Source = LanguageSource});
                                    break;
                            }
                        }
                        break;
                    // Pages 4 to 9 all follow one pattern. Each refreshes one per-type list, trims
                    // it by one row of PublicDataSource and passes it to CreateD2; PA channels
                    // also bind a TableInfo hint.
                    case 4:
                        btnDownLoadDGParam.IsEnabled = true;
                        GrdContent.Children.Clear();
                        // Pages 4 to 9 exist only for PA and FF. Other protocols get a cleared
                        // grid.
                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                // PA digital outputs come from _PADataHandle into
                                                // DigitalOutputDataSource, the same field the FF
                                                // case below writes.
                                                DigitalOutputDataSource = _SerialPortManageDic[channelHeader]
                                                    ._PADataHandle.GetDigitalOutputInfoList();
                                            }
                                        string str = "LangText[Msg_PA_DOTableInfo]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                        // Row 5 of the public table limits these rows.
                                        var dg2 = CreateD2(
                                            DigitalOutputDataSource.Take(PublicDataSource[5].SelectedID).ToList(),
                                            "Msg_PA_DOTipInfo", DigitalOutputDataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                DigitalOutputDataSource = _SerialPortManageDic[channelHeader]
                                                    ._FFH1DataHandle.GetDigitalOutputInfoList();
                                            }
                                        // FF digital outputs use the same row 5 limit as PA but
                                        // pass no tip key to CreateD2 and bind no hint.
                                        var dg2 = CreateD2(
                                            DigitalOutputDataSource.Take(PublicDataSource[5].SelectedID).ToList(), "",
                                            DigitalOutputDataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Offline page 4 shows the held digital outputs for PA or FF. Any
                            // other header text leaves the grid empty.
                            switch (protocolType.Text)
                            {
                                case "PA":
                                    string str = "LangText[Msg_PA_DOTableInfo]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str) { Source = LanguageSource });
                                    var dg3 = CreateD2(
                                        DigitalOutputDataSource.Take(PublicDataSource[5].SelectedID).ToList(),
                                        "Msg_PA_DOTipInfo", DigitalOutputDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg3);
                                    break;
                                case "FF":
                                    var dg2 = CreateD2(
                                        DigitalOutputDataSource.Take(PublicDataSource[5].SelectedID).ToList(), "",
                                        DigitalOutputDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg2);
                                    break;
                            }
                        }
                        break;
                    // Page 5 shows the float list for PA and FF channels, with FF and PA sharing
                    // FloatDataSource.
                    case 5:
                        btnDownLoadDGParam.IsEnabled = true;
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                FloatDataSource = _SerialPortManageDic[channelHeader]._PADataHandle
                                                    .GetFloatDatasInfoList();
                                            }
                                        string str = "LangText[Msg_PA_FloatTableInfo]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                        // Row 6 of the public table limits these rows.
                                        var dg2 = CreateD2(
                                            FloatDataSource.Take(PublicDataSource[6].SelectedID).ToList(),
                                            "Msg_PA_FloatTipInfo", FloatDataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                FloatDataSource = _SerialPortManageDic[channelHeader]._FFH1DataHandle
                                                    .GetFloatDatasInfoList();
                                            }
                                        // FF floats are trimmed by the same public-table row as
                                        // PA. No hint is bound.
                                        var dg2 = CreateD2(
                                            FloatDataSource.Take(PublicDataSource[6].SelectedID).ToList(), "",
                                            FloatDataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "PA":
                                    string str = "LangText[Msg_PA_FloatTableInfo]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str) { Source = LanguageSource });
                                    var dg3 = CreateD2(
                                        FloatDataSource.Take(PublicDataSource[6].SelectedID).ToList(),
                                        "Msg_PA_FloatTipInfo", FloatDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg3);
                                    break;
                                case "FF":
                                    var dg2 = CreateD2(
                                        FloatDataSource.Take(PublicDataSource[6].SelectedID).ToList(), "",
                                        FloatDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg2);
                                    break;
                            }
                        }
                        break;
                    // Page 6 shows the UNSIGN32 list for PA and FF, held in the shared
                    // UNSIGN32DataSource.
                    case 6:
                        btnDownLoadDGParam.IsEnabled = true;
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                UNSIGN32DataSource = _SerialPortManageDic[channelHeader]
                                                    ._PADataHandle.GetUNSIGN32DatasInfoList();
                                            }
                                        string str = "LangText[Msg_PA_UNSIGN32TableInfo]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                        // Row 7 of the public table limits these rows.
                                        var dg2 = CreateD2(
                                            UNSIGN32DataSource.Take(PublicDataSource[7].SelectedID).ToList(),
                                            "Msg_PA_UNSIGN32TipInfo", UNSIGN32DataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                UNSIGN32DataSource = _SerialPortManageDic[channelHeader]
                                                    ._FFH1DataHandle.GetUNSIGN32DatasInfoList();
                                            }
                                        var dg2 = CreateD2(
                                            UNSIGN32DataSource.Take(PublicDataSource[7].SelectedID).ToList(), "",
                                            UNSIGN32DataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "PA":
                                    string str = "LangText[Msg_PA_UNSIGN32TableInfo]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str) { Source = LanguageSource });
                                    var dg3 = CreateD2(
                                        UNSIGN32DataSource.Take(PublicDataSource[7].SelectedID).ToList(),
                                        "Msg_PA_UNSIGN32TipInfo", UNSIGN32DataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg3);
                                    break;
                                case "FF":
                                    var dg2 = CreateD2(
                                        UNSIGN32DataSource.Take(PublicDataSource[7].SelectedID).ToList(), "",
                                        UNSIGN32DataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg2);
                                    break;
                            }
                        }
                        break;
                    // Page 7 shows the UNSIGN16 list for PA and FF, held in the shared
                    // UNSIGN16DataSource.
                    case 7:
                        btnDownLoadDGParam.IsEnabled = true;
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                UNSIGN16DataSource = _SerialPortManageDic[channelHeader]
                                                    ._PADataHandle.GetUNSIGN16DatasInfoList();
                                            }
                                        string str = "LangText[Msg_PA_UNSIGN16TableInfo]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                        // Row 8 of the public table limits these rows.
                                        var dg2 = CreateD2(
                                            UNSIGN16DataSource.Take(PublicDataSource[8].SelectedID).ToList(),
                                            "Msg_PA_UNSIGN16TipInfo", UNSIGN16DataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                UNSIGN16DataSource = _SerialPortManageDic[channelHeader]
                                                    ._FFH1DataHandle.GetUNSIGN16DatasInfoList();
                                            }
                                        var dg2 = CreateD2(
                                            UNSIGN16DataSource.Take(PublicDataSource[8].SelectedID).ToList(), "",
                                            UNSIGN16DataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "PA":
                                    string str = "LangText[Msg_PA_UNSIGN16TableInfo]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str) { Source = LanguageSource });
                                    var dg3 = CreateD2(
                                        UNSIGN16DataSource.Take(PublicDataSource[8].SelectedID).ToList(),
                                        "Msg_PA_UNSIGN16TipInfo", UNSIGN16DataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg3);
                                    break;
                                case "FF":
                                    var dg2 = CreateD2(
                                        UNSIGN16DataSource.Take(PublicDataSource[8].SelectedID).ToList(), "",
                                        UNSIGN16DataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg2);
                                    break;
                            }
                        }
                        break;
                    // Page 8 shows the UNSIGN8 list for PA and FF, held in the shared
                    // UNSIGN8DataSource.
                    case 8:
                        btnDownLoadDGParam.IsEnabled = true;
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                UNSIGN8DataSource = _SerialPortManageDic[channelHeader]._PADataHandle
                                                    .GetUNSIGN8DatasInfoList();
                                            }
                                        string str = "LangText[Msg_PA_UNSIGN8TableInfo]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                        // Row 9 of the public table limits these rows.
                                        var dg2 = CreateD2(
                                            UNSIGN8DataSource.Take(PublicDataSource[9].SelectedID).ToList(),
                                            "Msg_PA_UNSIGN8TipInfo", UNSIGN8DataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                UNSIGN8DataSource = _SerialPortManageDic[channelHeader]
                                                    ._FFH1DataHandle.GetUNSIGN8DatasInfoList();
                                            }
                                        var dg2 = CreateD2(
                                            UNSIGN8DataSource.Take(PublicDataSource[9].SelectedID).ToList(), "",
                                            UNSIGN8DataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "PA":
                                    string str = "LangText[Msg_PA_UNSIGN8TableInfo]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str) { Source = LanguageSource });
                                    var dg3 = CreateD2(
                                        UNSIGN8DataSource.Take(PublicDataSource[9].SelectedID).ToList(),
                                        "Msg_PA_UNSIGN8TipInfo", UNSIGN8DataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg3);
                                    break;
                                case "FF":
                                    var dg2 = CreateD2(
                                        UNSIGN8DataSource.Take(PublicDataSource[9].SelectedID).ToList(), "",
                                        UNSIGN8DataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg2);
                                    break;
                            }
                        }
                        break;
                    // Page 9 shows the octet-string list for PA and FF. It reads row 10 of
                    // PublicDataSource, so the public table needs at least 11 rows when this page
                    // is built.
                    case 9:
                        btnDownLoadDGParam.IsEnabled = true;
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                OctetStrDataSource = _SerialPortManageDic[channelHeader]._PADataHandle
                                                    .GetOctetDatasInfoList();
                                            }
                                        string str = "LangText[Msg_PA_OctetTableInfo]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                        // Row 10 of the public table limits these rows.
                                        var dg2 = CreateD2(
                                            OctetStrDataSource.Take(PublicDataSource[10].SelectedID).ToList(),
                                            "Msg_PA_OctetTipInfo", OctetStrDataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                OctetStrDataSource = _SerialPortManageDic[channelHeader]
                                                    ._FFH1DataHandle.GetOctetDatasInfoList();
                                            }
                                        // FF octet strings are trimmed by row 10 as well. A
                                        // shorter public table throws here and is logged.
                                        var dg2 = CreateD2(
                                            OctetStrDataSource.Take(PublicDataSource[10].SelectedID).ToList(), "",
                                            OctetStrDataSource[0].IsChecked);
                                        GrdContent.Children.Add(dg2);
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "PA":
                                    string str = "LangText[Msg_PA_OctetTableInfo]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(str) { Source = LanguageSource });
                                    var dg3 = CreateD2(
                                        OctetStrDataSource.Take(PublicDataSource[10].SelectedID).ToList(),
                                        "Msg_PA_OctetTipInfo", OctetStrDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg3);
                                    break;
                                case "FF":
                                    var dg2 = CreateD2(
                                        OctetStrDataSource.Take(PublicDataSource[10].SelectedID).ToList(), "",
                                        OctetStrDataSource[0].IsChecked);
                                    GrdContent.Children.Add(dg2);
                                    break;
                            }
                        }
                        break;
                    // Pages 10 and 11 do not touch the download button before clearing. For a
                    // non-PA channel the grid is cleared, and the button keeps whatever state the
                    // previous page left.
                    case 10:
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {
                                            if (_WorkMode != (int) WorkModeEnum.UI)
                                            {
                                                // GetExclusiverParamsDatasInfoList is called only on
                                                // this page. The exclusive parameters are therefore
                                                // re-read from the device only when page 10 is shown
                                                // outside UI mode.
                                                PA_ExclusiveParamsSource = _SerialPortManageDic[channelHeader]
                                                    ._PADataHandle.GetExclusiverParamsDatasInfoList();
                                            }

                                        // The view is bound to the whole exclusive-parameter
                                        // source. No public-table row limits it.
                                        PA_ExclusiveParametersView pa_ExclusiveParametersView =
                                            new PA_ExclusiveParametersView()
                                            {
                                                DataContext = PA_ExclusiveParamsSource
                                            };
                                        GrdContent.Children.Add(pa_ExclusiveParametersView);
                                        // The callbacks are wired both ways. The view pulls switch
                                        // status through GetPASwitchDatas, and the window is given
                                        // the view's UpdateSwitchData to push changes. A new view
                                        // is created on each visit, so both registrations are made
                                        // again each time.
                                        pa_ExclusiveParametersView.GetPASwitchCallBackFunc(
                                            new PA_ExclusiveParametersView._GetPASwitchStatusDelegate(
                                                GetPASwitchDatas));
                                        SetUpdatePASwitchCallbackFunc(
                                            new UpdatePASwitchCallback(
                                                pa_ExclusiveParametersView.UpdateSwitchData));
                                        // The button is enabled only after the view and both
                                        // callbacks are in place. A failure before this point
                                        // leaves it as the previous page set it.
                                        btnDownLoadDGParam.IsEnabled = true;

                                        string str = "LangText[]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            switch (protocolType.Text)
                            {
                                case "PA":
                                    // Offline PA builds the exclusive-parameter view from the held
                                    // PA_ExclusiveParamsSource, without any device read.
                                    PA_ExclusiveParametersView pa_ExclusiveParametersView2 =
                                        new PA_ExclusiveParametersView()
                                        {
                                            DataContext = PA_ExclusiveParamsSource
                                        };
                                    GrdContent.Children.Add(pa_ExclusiveParametersView2);
                                    // This is the same two-way wiring as the online branch, using
                                    // the held PA_ExclusiveParamsSource.
                                    pa_ExclusiveParametersView2.GetPASwitchCallBackFunc(
                                        new PA_ExclusiveParametersView._GetPASwitchStatusDelegate(GetPASwitchDatas));
                                    SetUpdatePASwitchCallbackFunc(
                                        new UpdatePASwitchCallback(pa_ExclusiveParametersView2.UpdateSwitchData));
                                    btnDownLoadDGParam.IsEnabled = true;

                                    string str = "LangText[]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty,
                                        new Binding(str) {Source = LanguageSource});
                                    break;
                            }
                        }
                        break;
                    // Page 11 builds the PA GSD view from a device ID alone. Other protocols get
                    // an empty grid.
                    case 11:
                        GrdContent.Children.Clear();
                        if (!string.IsNullOrEmpty(channelHeader) && _SerialPortManageDic.ContainsKey(channelHeader))
                        {
                            switch (_SerialPortManageDic[channelHeader]._ProtocolTypeCode)
                            {
                                case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA:
                                    {
                                        // Substring(2) drops the first two characters of
                                        // DeviceType, so "0x1234" becomes "1234". A value shorter
                                        // than two characters throws and is logged.
                                        string devID = _SerialPortManageDic[channelHeader]._PADataHandle._DevInfo
                                            .DeviceType.Substring(2);
                                        // A new view model replaces _GSDFileViewModel on every
                                        // visit to this page.
                                        _GSDFileViewModel = new PA_GSDFileViewModel();
                                        // DevID is set before the view model is passed to the
                                        // view's constructor, so the model already carries the ID
                                        // when the view receives it.
                                        _GSDFileViewModel.DevID = devID;
                                        // The same view model instance is passed to the
                                        // constructor and also set as DataContext.
                                        PA_GSDFileView pa_GSDFileView = new PA_GSDFileView(_GSDFileViewModel)
                                        {
                                            DataContext = _GSDFileViewModel
                                        };
                                        GrdContent.Children.Add(pa_GSDFileView);
                                        // Download stays off while the PA GSD view is shown.
                                        btnDownLoadDGParam.IsEnabled = false;

                                        string str = "LangText[]";
                                        HelpInfo.SetBinding(TextBlock.TextProperty,
                                            new Binding(str) {Source = LanguageSource});
                                    }
                                    break;
                            }
                        }
                        else
                        {
                            // Offline page 11 exists only for PA. Any other header text leaves the
                            // grid empty.
                            switch (protocolType.Text)
                            {
                                case "PA":
                                    // devType.Text holds "0x" plus the ID, as online: drop the
                                    // prefix the same way.
                                    string devID = devType.Text.Substring(2);
                                    // As online, the view model is replaced, so _GSDFileViewModel
                                    // holds the model behind the most recent page 11 view built
                                    // here.
                                    _GSDFileViewModel = new PA_GSDFileViewModel();
                                    _GSDFileViewModel.DevID = devID;
                                    PA_GSDFileView pa_GSDFileView = new PA_GSDFileView(_GSDFileViewModel)
                                    {
                                        DataContext = _GSDFileViewModel
                                    };
                                    // The offline GSD view is added before the button is turned
                                    // off, the same order as online.
                                    GrdContent.Children.Add(pa_GSDFileView);
                                    btnDownLoadDGParam.IsEnabled = false;

                                    string str = "LangText[]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty,
                                        new Binding(str) {Source = LanguageSource});
                                    break;
                            }
                        }
                        break;
                }
            }
            catch (SystemException sysEx)
            {
                // Index, null-reference, format and argument errors from any page are
                // SystemExceptions and end up here. The grid was cleared before the page was
                // built, so a failed page is usually shown empty.
                WriteExceptionLog(sysEx);
            }
            finally
            {
                // Marking the routed event handled stops SelectionChanged from bubbling further,
                // and the null check allows a direct call without event arguments.
                if (e != null)
                {
                    // An exception whose type does not derive from SystemException is not caught
                    // above. It leaves the handler after this finally block has marked the event
                    // handled.
                    e.Handled = true;
                }
            }
        }
    }
}
