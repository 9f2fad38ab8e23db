/*
 * Handles status replies from the serial-port managers and drives the tree menu, context menus,
 * help text, device fields and progress bar in MainWindow. ReplyStatusDatasHandleFunc first runs
 * per-command handling chosen by function code, then runs a common pass on the UI thread for every
 * reply. That pass keeps the status text and the progress counters current.
 * TreeMouseLeftButtonDown starts a full upload when a protocol node is selected, and sets
 * _TotalProgressCount to the number of successful replies that complete the progress bar.
 * FindTreeViewItem shares the _RtlFlag field with its callers, so each caller resets it to false
 * before searching.
 */
using System;
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Drawing.Printing;
using System.IO.Ports;
using System.Printing;
using System.Security.Cryptography.X509Certificates;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {

        //报文通知
        public void ReplyStatusDatasHandleFunc(Byte funcCode, Byte code, string portName)
        {
            // Every branch runs inside this try, so a SystemException is logged by
            // WriteExceptionLog instead of reaching the caller. This includes a
            // KeyNotFoundException from a port missing in _SerialPortManageDic, and exceptions
            // that Dispatcher.Invoke rethrows from its delegates.
            try
            {
                // Only the function codes listed below get specific handling. Any other code,
                // including 128, falls through to the common UI pass after the switch.
                switch (funcCode)
                {
                    case 12://读取PA使能设置
                        // A status code of 0x00 means success here and throughout the method. Only
                        // on success is the PA handle's IsEnableSet value of portName pushed to
                        // the registered callback.
                        if (code == 0x00)//PA eabel set status
                        {
                            if (_UpdatePASwitchCallback != null)
                                _UpdatePASwitchCallback(_SerialPortManageDic[portName]._PADataHandle._ExclusiveParamsInfoList.IsEnableSet);
                        }
                        break;
                    case 103://设置输出数据
                        // Kept for the SetAllOutputValue display case, which ends the pass with
                        // this status.
                        _StatusCode = code;
                        if (_UpdateSetOutputDatasStatusCallback != null)
                            _UpdateSetOutputDatasStatusCallback(code);
                        break;
                    // After a successful handshake the selected port node gets a child node named
                    // after its protocol. The HasItems check keeps a repeated success reply from
                    // adding a second child.
                    case 0:  //自动握手后，是否两端类型一致
                        {
                            Dispatcher.Invoke(new Action(() =>
                            {
                                if (code == 0x00)
                                {
                                    // FindTreeViewItem stops descending once _RtlFlag is true, so
                                    // it must be cleared before each search.
                                    _RtlFlag = false;
                                    TreeViewItem selectItem = FindTreeViewItem(TvLeftMenu);   //查找指定串口

                                    if (selectItem != null)
                                    {
                                        if (!selectItem.HasItems)
                                        {
                                            // The port node's header is used as the dictionary
                                            // key. Casting _ProtocolTypeCode to the Protocol enum
                                            // and calling ToString gives the member name, or the
                                            // plain number if the value is not defined.
                                            var newItem = new TreeViewItem { Header = ((Protocol)(_SerialPortManageDic[selectItem.Header.ToString()])._ProtocolTypeCode).ToString() };

                                            selectItem.Items.Add(newItem);
                                            selectItem.IsExpanded = true;
                                            // Selecting this child node later runs
                                            // TreeMouseLeftButtonDown, which starts the full data
                                            // upload.
                                            newItem.Selected += TreeMouseLeftButtonDown;

                                            // The context menu belongs to the Border named "Bd" in
                                            // the item's template. The entries below are addressed
                                            // by position 0 to 6, so reordering the menu changes
                                            // which command each line enables.
                                            Border bt = GetChildObject<Border>(selectItem, "Bd");

                                            (bt.ContextMenu.Items[0] as MenuItem).IsEnabled = false;    //Refresh
                                            (bt.ContextMenu.Items[1] as MenuItem).IsEnabled = true;     //close
                                            (bt.ContextMenu.Items[2] as MenuItem).IsEnabled = true;     //saveconfig
                                            (bt.ContextMenu.Items[3] as MenuItem).IsEnabled = true;     //save file
                                            (bt.ContextMenu.Items[4] as MenuItem).IsEnabled = true;     //bulkDL
                                            (bt.ContextMenu.Items[5] as MenuItem).IsEnabled = true;     //uploadconfig
                                            (bt.ContextMenu.Items[6] as MenuItem).IsEnabled = true;     //DownloadConfig
                                            // The help text is bound through the LanguageSource
                                            // indexer rather than set once, so it follows a later
                                            // language switch.
                                            HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Info_Online]") { Source = LanguageSource });
                                        }
                                    }
                                }

                            }));
                        }
                        break;
                    case 60://元数据初始化
                        {
                            Dispatcher.Invoke(new Action(() =>
                            {
                                // The loading overlay is hidden before the result is checked, so
                                // it closes on both success and failure.
                                _loading.Visibility = Visibility.Hidden;
                                if (code == 0x00)
                                {
                                    _RtlFlag = false;
                                    TreeViewItem selectItem = FindTreeViewItem(TvLeftMenu);

                                    //读取数据成功，将菜单栏中还未设置的选项设置完成！保存文件，批量等操作
                                    if (selectItem != null && selectItem.Parent != null)
                                    {
                                        // A node with children is the port node itself. A node
                                        // without children is the protocol child added in case 0.
                                        if (selectItem.HasItems)
                                        {
                                            Border bt = GetChildObject<Border>(selectItem, "Bd");

                                            (bt.ContextMenu.Items[0] as MenuItem).IsEnabled = false;    //Refresh
                                            (bt.ContextMenu.Items[1] as MenuItem).IsEnabled = true;     //close
                                            (bt.ContextMenu.Items[2] as MenuItem).IsEnabled = true;     //saveconfig
                                            (bt.ContextMenu.Items[3] as MenuItem).IsEnabled = true;     //save file
                                            (bt.ContextMenu.Items[5] as MenuItem).IsEnabled = true;     //uploadconfig
                                        }
                                        else
                                        {
                                            // With the protocol child selected, its parent
                                            // TreeViewItem is the port node whose "Bd" border
                                            // holds the menu.
                                            TreeViewItem tvi = selectItem.Parent as TreeViewItem;
                                            Border bt = GetChildObject<Border>(tvi, "Bd");

                                            (bt.ContextMenu.Items[0] as MenuItem).IsEnabled = false;    //Refresh
                                            (bt.ContextMenu.Items[1] as MenuItem).IsEnabled = true;     //close
                                            (bt.ContextMenu.Items[2] as MenuItem).IsEnabled = true;     //saveconfig
                                            (bt.ContextMenu.Items[3] as MenuItem).IsEnabled = true;     //save file
                                            (bt.ContextMenu.Items[5] as MenuItem).IsEnabled = true;     //uploadconfig
                                        }
                                    }
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Info_UploadDatas]") { Source = LanguageSource });
                                }
                                else
                                {
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_ReadAllDataFailed]") { Source = LanguageSource });
                                    MessageBox.Show(App.Source.LangText["Msg_ReadAllDataFailed"]);
                                    _loading.Visibility = Visibility.Hidden;
                                }

                            }));
                        }
                        break;
                    // The save-metadata reply is treated in two ways: as one step of a bulk
                    // download across ports while _BulkDownloadFlag is set, or as a single
                    // download otherwise.
                    case 61://保存元数据代码为0x00时data1=1时载入成功，代码为0-6时data1=2时下载成功 
                        if (_BulkDownloadFlag)
                        {
                            // Replies from several ports can arrive on different threads, so the
                            // countdown and its follow-up run under _BulkDownloadCountLock. The
                            // lock stays held while the dialog below is shown, because
                            // Dispatcher.Invoke waits for it to close.
                            lock (_BulkDownloadCountLock)
                            {
                                if (code == 0x00)
                                {
                                    Dispatcher.Invoke(new Action(() =>
                                    {
                                        HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_FinishBulkDL]") { Source = LanguageSource });
                                    }));
                                }
                                else
                                {
                                    Dispatcher.Invoke(new Action(() =>
                                    {
                                        // On failure the user chooses whether the bulk operation
                                        // continues for the remaining ports. The port name
                                        // prefixes the question.
                                        if (MessageBox.Show(portName + " " + App.Source.LangText["Msg_IsGoOnBulk"], LanguageSource.LangText["Msg_IsBulkCaption"], MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                                        {
                                            // Cancel raises cancelBulkFlag under _BulkProtectOb
                                            // and resets the overlay and progress state in the
                                            // same locked block.
                                            lock (_BulkProtectOb)
                                            { cancelBulkFlag = true; _loading.Visibility = Visibility.Hidden; _ProgressStart = false; _CurrentProgressCount = 0; }
                                        }
                                    }));
                                }
                                // Each reply counts down whether it succeeded or failed. With
                                // three ports, the count goes 3→2 and 2→1, each time signalling
                                // _BulkDownloadAutoReset. The third reply reaches 0, which clears
                                // _BulkDownloadFlag and shows the finished message.
                                _BulkDownloadCount--;
                                if (_BulkDownloadCount > 0)
                                {
                                    _BulkDownloadAutoReset.Set();
                                }
                                else
                                {
                                    _BulkDownloadFlag = false;
                                    Dispatcher.Invoke(new Action(() =>
                                    {
                                        _loading.Visibility = Visibility.Hidden;
                                        HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_FinishBulkDL]") { Source = LanguageSource });
                                    }));
                                }
                            }
                        }
                        else
                        {
                            // Outside bulk mode the result only changes the help text. A failure
                            // also shows a message box.
                            if (code == 0x00)
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Info_DownloadDatas]") { Source = LanguageSource });
                                }));
                            }
                            else
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_DownloadAllDataFailed]") { Source = LanguageSource });
                                    MessageBox.Show(App.Source.LangText["Msg_DownloadAllDataFailed"]);
                                }));
                            }
                        }
                        break;
                    case 62://读设备信息
                        // Dispatcher.Invoke called from the dispatcher's own thread runs the
                        // delegate directly, so the nested Invoke calls below run inline.
                        Dispatcher.Invoke(new Action(() =>
                        {
                            if (code == 0x00)
                            {
                                if (_SerialPortManageDic.ContainsKey(portName))
                                {
                                    // Only PA and FF H1 devices fill the manufacturer, device type
                                    // and protocol fields. Other protocol codes leave these fields
                                    // unchanged.
                                    switch ((_SerialPortManageDic[portName])._ProtocolTypeCode)
                                    {
                                        case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA://PA
                                            Dispatcher.Invoke(new Action(() =>
                                            {
                                                mftID.Text = _SerialPortManageDic[portName]._PADataHandle._DevInfo.MfgID;
                                                devType.Text = _SerialPortManageDic[portName]._PADataHandle._DevInfo.DeviceType;
                                                protocolType.Text = ((Protocol)(_SerialPortManageDic[portName])._ProtocolTypeCode).ToString();
                                            }));
                                            break;
                                        case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF://FF H1
                                            Dispatcher.Invoke(new Action(() =>
                                            {
                                                mftID.Text = _SerialPortManageDic[portName]._FFH1DataHandle._DevInfo.MfgID;
                                                devType.Text = _SerialPortManageDic[portName]._FFH1DataHandle._DevInfo.DeviceType;
                                                protocolType.Text = ((Protocol)(_SerialPortManageDic[portName])._ProtocolTypeCode).ToString();
                                            }));
                                            break;
                                    }
                                }
                            }
                            else
                            {
                                Dispatcher.Invoke(new Action(() =>
                                {
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_ReadAllDataFailed]") { Source = LanguageSource });
                                    MessageBox.Show(App.Source.LangText["Msg_ReadAllDataFailed"]);
                                    _loading.Visibility = Visibility.Hidden;
                                }));
                            }
                        }));
                        break;
                    default:
                        break;

                }

                // The common pass runs for every function code on the UI thread, after the case
                // handling above.
                Dispatcher.Invoke(new Action(() =>
                {
                    _StatusCode = code;

                    //还原出场
                    if (funcCode == 128)
                    {
                        if (code == 0x00)
                        {
                            MessageBox.Show(App.Source.LangText["Msg_DP_SusRestore"]);
                        }
                    }

                    // _SetCurrentPageFlag is a one-shot flag. The first reply after it is set
                    // reports success or failure of setting the current page, hides the overlay,
                    // and then clears the flag.
                    if (_SetCurrentPageFlag)
                    {
                        if (_StatusCode == 0x00)
                        {
                            // Setting the value to 1 of 1 shows a full bar before the overlay is
                            // hidden.
                            _loading.SetValue(1, 1);

                            _CurrentProgressCount = 0;
                            _loading.Visibility = Visibility.Hidden;
                            HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[E_SUCCESS]") { Source = LanguageSource });

                            MessageBox.Show(App.Source.LangText["Msg_SuccessSetCurrentPage"]);
                        }
                        else
                        {
                            _CurrentProgressCount = 0;
                            _loading.Visibility = Visibility.Hidden;
                            HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Info_ERROR]") { Source = LanguageSource });

                            MessageBox.Show(App.Source.LangText["Msg_FailedSetCurrentPage"]);
                        }


                        _SetCurrentPageFlag = false;
                    }



                    // Codes missing from _StatusCodeDic leave the previous status text in place.
                    if (_StatusCodeDic.ContainsKey(code))
                    {
                        statusInfo.Text = _StatusCodeDic[code];
                    }
                    if (code != 0x00)
                    {
                        // Status code 7 marks the port offline. It still gets the generic error
                        // help text below, like every other non-zero code.
                        if (code == 7)
                        {
                            if (_SerialPortManageDic.ContainsKey(portName))
                            {
                                (_SerialPortManageDic[portName]).IsOnline = false;
                            }
                        }
                        HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Info_ERROR]") { Source = LanguageSource });
                    }
                    // During a progress run, each successful reply advances the bar by one. For a
                    // PA upload with a total of 13, the thirteenth success reaches 13 >= 13, which
                    // hides the overlay and resets the counter to 0.
                    if (_ProgressStart)
                    {
                        if (code != 0x00)//未成功则退出读取
                        {
                            // Outside bulk mode, a failed reply stops the whole progress run. In
                            // bulk mode it counts as a step but the bar is not redrawn.
                            if (!_BulkDownloadFlag)
                            {
                                _ProgressStart = false;
                                _loading.Visibility = Visibility.Hidden;
                                _CurrentProgressCount = 0;
                                this._loading.SetValue(_CurrentProgressCount, _TotalProgressCount);
                            }
                            else
                                _CurrentProgressCount++;
                            // This returns from the dispatched lambda only, which ends the common
                            // pass for this reply.
                            return;
                        }
                        _CurrentProgressCount++;
                        this._loading.SetValue(_CurrentProgressCount, _TotalProgressCount);
                        if (_CurrentProgressCount >= _TotalProgressCount)
                        {
                            _loading.Visibility = Visibility.Hidden;
                            _ProgressStart = false;
                            _CurrentProgressCount = 0;
                            this._loading.SetValue(_CurrentProgressCount, _TotalProgressCount);
                        }
                    }
                }));
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);

            }
        }

        /// <summary>
        /// Runs when a protocol child node is selected, because case 0 attaches it to that node's
        /// Selected event. It loads the protocol's model list and expected reply count, then asks
        /// the port's manager for all device data.
        /// </summary>
        private void TreeMouseLeftButtonDown(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                    _RtlFlag = false;
                    // The search starts from a cleared _RtlFlag and returns the selected protocol
                    // node. Its parent's header is the port name used as the dictionary key.
                    TreeViewItem selectItem = FindTreeViewItem(TvLeftMenu);   //查找指定串口
                    var port = (selectItem.Parent as TreeViewItem).Header;      //获取端口
                    if (_SerialPortManageDic.ContainsKey(port.ToString()))
                    {
                        switch (_SerialPortManageDic[port.ToString()]._ProtocolTypeCode) //设备类型转换
                        {
                            case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.FF: //ffh转modbus
                                // Clearing ItemsSource first makes the ComboBox rebind even if the
                                // same list instance is assigned again.
                                CbSelectModel.ItemsSource = null;
                                CbSelectModel.ItemsSource = _FFH1ToModbusCbList;

                                EnableHMButtonVisible(false);   //设置H/M恢复默认出厂是否可见

                                // This is the number of successful status replies that fill the
                                // progress bar for an FF H1 upload. It has to grow when the upload
                                // reads more items.
                                _TotalProgressCount = 11;       //菜单选项增加，则对应进度条起点长度需要增加
                                _CurrentProgressCount = 0;

                                btnRestoreFactory.Visibility = Visibility.Hidden;
                                break;

                            case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.PA: //pa转modbus
                                CbSelectModel.ItemsSource = null;
                                CbSelectModel.ItemsSource = _PAToModbusCbList;
                                EnableHMButtonVisible(false);

                                _TotalProgressCount = 13;
                                _CurrentProgressCount = 0;

                                btnRestoreFactory.Visibility = Visibility.Hidden;
                                break;

                            case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.HART_TO_Modbus: //hart转modbus
                                CbSelectModel.ItemsSource = null;
                                CbSelectModel.ItemsSource = _HARTToModbusCbList;

                                _TotalProgressCount = 3;
                                _CurrentProgressCount = 0;
                                EnableHMButtonVisible(true);
                                btnRestoreFactory.Visibility = Visibility.Hidden;
                                break;

                            case (int)Modbus_Gateway_Tools.Controllers.SerialPortManage.MgrCode.DP_TO_Modbus://dp转modbus
                                CbSelectModel.ItemsSource = null;
                                CbSelectModel.ItemsSource = _DPToModbusCbList;
                                EnableHMButtonVisible(false);


                                _TotalProgressCount = 6;
                                _CurrentProgressCount = 0;

                                // Only the DP gateway shows the restore-factory button. Its reply
                                // arrives as function code 128 in ReplyStatusDatasHandleFunc.
                                btnRestoreFactory.Visibility = Visibility.Visible;
                                break;

                            default:
                                // An unknown protocol keeps the previous model list, totals and
                                // progress count, but the upload below still starts.
                                EnableHMButtonVisible(false);
                                break;
                        }

                        // The flag is raised before the request so that replies to it are counted
                        // by the progress logic in ReplyStatusDatasHandleFunc.
                        _ProgressStart = true;
                        _SerialPortManageDic[port.ToString()].GetAllDeviceDatas();
                        _loading.Visibility = Visibility.Visible;
                        _WorkMode = (ushort)WorkMode.Online;
                        String txt = "LangText[Info_StartUploadDatas]";
                        HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(txt) { Source = LanguageSource });
                    }
                    else
                    {
                        MessageBox.Show(LanguageSource.LangText["Msg_NoSerial"]);
                        String txt = "LangText[Msg_NoSerial]";
                        HelpInfo.SetBinding(TextBlock.TextProperty, new Binding(txt) { Source = LanguageSource });
                        // e.Handled is also set in finally. This early return skips clearing the
                        // status text below.
                        e.Handled = true;
                        return;
                    }

                    // Clearing the status text leaves it to be refilled by the first reply's
                    // status code.
                    statusInfo.Text = string.Empty;
                }));
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);

            }
            finally
            {
                // Selected is a routed event that bubbles. Marking it handled keeps ancestor items
                // from reacting to the same selection.
                e.Handled = true;
            }
        }

        //判断端口是否存在
        private bool IsConnected(string portName)
        {
            // Returns true only when the port is registered and its serial link reports connected.
            // An unknown port or a logged exception gives false.
            try
            {
                if (_SerialPortManageDic.ContainsKey(portName))
                {
                    if ((_SerialPortManageDic[portName])._CommSerial.IsConnected)
                    {
                        return true;
                    }
                    return false;
                }
                else
                {

                    return false;
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);

            }
            return false;
        }

        /// <summary>
        /// Looks through the direct children of targetItemContainer that have children themselves.
        /// A selected one is returned directly; otherwise the search continues through
        /// FindTreeViewItem. A later matching child replaces an earlier result, and children
        /// without items are skipped.
        /// </summary>
        private TreeViewItem ExpandInternal(ItemsControl targetItemContainer)
        {
            System.Windows.Controls.TreeViewItem tvi = null;
            try
            {
                if (targetItemContainer == null)
                {
                    return tvi;
                }
                if (targetItemContainer.Items == null)
                {
                    return tvi;
                }
                for (int i = 0; i < targetItemContainer.Items.Count; i++)
                {
                    TreeViewItem childItem = targetItemContainer.Items[i] as TreeViewItem;
                    if (childItem != null && childItem.HasItems)
                    {
                        if (childItem.IsSelected)
                        {
                            tvi = childItem;
                        }
                        else
                        {
                            tvi = FindTreeViewItem(childItem);
                        }
                    }
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);

            }
            return tvi;

        }

        /// <summary>
        /// Depth-first search for the selected item. Collapsed items are expanded and laid out
        /// first, because ContainerFromIndex returns null for containers that have not been
        /// generated yet. As a side effect, the search leaves visited nodes expanded.
        /// </summary>
        private TreeViewItem FindTreeViewItem(ItemsControl item)
        {
            TreeViewItem tvi = null;
            try
            {
                if (item is System.Windows.Controls.TreeViewItem)
                {
                    System.Windows.Controls.TreeViewItem itemTvi = item as System.Windows.Controls.TreeViewItem;

                    bool isExpanded = itemTvi.IsExpanded;
                    if (!isExpanded)
                    {
                        itemTvi.SetValue(System.Windows.Controls.TreeViewItem.IsExpandedProperty, true);
                        itemTvi.UpdateLayout();
                    }
                }

                for (int i = 0; i < item.Items.Count; i++)
                {
                    // Only generated TreeViewItem containers are examined. The direct cast assumes
                    // every container of the menu is a TreeViewItem.
                    System.Windows.Controls.TreeViewItem current = (System.Windows.Controls.TreeViewItem)item.ItemContainerGenerator.ContainerFromIndex(i);
                    if (current != null)
                    {
                        if (current.IsSelected)
                        {
                            tvi = current;
                            // Setting _RtlFlag stops the loops at every outer level from searching
                            // further siblings. This keeps the found item from being overwritten
                            // by a null result from a later sibling.
                            _RtlFlag = true;
                            break;
                        }

                        if (!_RtlFlag)
                        {
                            // Recursion happens only while nothing has been found. With a selected
                            // protocol child, the search goes from the menu to the port node and
                            // finds the child at the second level.
                            tvi = FindTreeViewItem(current);
                        }
                    }
                }


            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
            return tvi;
        }

        private void bgGetAllDatas_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // Marshals to the UI thread, because the tree search reads and expands
                // TreeViewItems.
                Dispatcher.Invoke(new Action(() =>
                {
                    _RtlFlag = false;
                    TreeViewItem tvi = FindTreeViewItem(TvLeftMenu);
                    // The port node, whether it or its protocol child is selected.
                    tvi = (tvi?.Parent as TreeViewItem) ?? tvi;
                    //转到线程操作
                    if (tvi != null && _SerialPortManageDic.ContainsKey(tvi.Header.ToString()))
                        _SerialPortManageDic[tvi.Header.ToString()].GetAllDeviceDatas();

                }));
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);

            }
        }

        private void bgGetAllDatas_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
            }));
        }

        private void bgGetAllDatas_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            Dispatcher.Invoke(new Action(() =>
            {
            }));
        }

    }
}
