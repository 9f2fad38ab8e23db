/*
 * Builds the left-hand tree of serial ports and drives the right-click actions on it. InitControl
 * adds one root node, and its menu opens a port picker. Each chosen port that opens becomes a
 * child node, with its ModbusModel stored in _SerialPortManageDic under the node's header text.
 * Each port node gets a seven-item context menu, and the connect and disconnect handlers enable or
 * disable its items by position, so the order they are added in matters. The item handlers walk
 * from the clicked menu item back to its node, use the header as the dictionary key, call the
 * model, and report through HelpInfo's localized text and the shared progress counters.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using LoadingMask_Demo;
using Modbus_Gateway_Tools.Data;
using Modbus_Gateway_Tools.Models;
using MultiLang;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using LogToFile;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow : Window
    {
        #region ______方法
        /// <summary>
        /// Wraps the given rows, tip text and checked flag in a fresh Dg2ViewModel set as the new
        /// control's DataContext; the checked flag is false unless the caller passes true.
        /// </summary>
        Dg2 CreateD2(IEnumerable<DgInfo2> p_datas, string p_checkTips, bool p_isChecked = false)
        {
            return new Dg2 { DataContext = new ViewModels.Dg2ViewModel { Source = p_datas, CheckTips = p_checkTips, IsChecked = p_isChecked } };
        }
        #endregion
        /// <summary>
        /// The root header is a TextBlock bound to LangText[RootName] on LanguageSource rather than
        /// a fixed string, so its text comes from the language source and not from this code;
        /// failures are logged, and only SystemException-derived errors are caught here and in the
        /// other handlers.
        /// </summary>
        public void InitControl()
        {
            try
            {
                TreeViewItem tvRoot = new TreeViewItem { Header = new TextBlock() };
                (tvRoot.Header as TextBlock).SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[RootName]") { Source = LanguageSource });
                TvLeftMenu.Items.Add(tvRoot);
                // The menu is attached in Loaded rather than here because it goes on the border
                // named Bd inside the node's template, which only exists once the template has
                // been applied.
                tvRoot.Loaded += TvRootRightMenu_Loaded;
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }

        /// <summary>
        /// Gives the root node a single-item context menu, "add serial", whose click opens the port
        /// picker.
        /// </summary>
        private void TvRootRightMenu_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewItem tvNode = sender as TreeViewItem;
                if (tvNode != null)
                {
                    ContextMenu tvRightMenu = new ContextMenu();
                    MenuItem mItem = new MenuItem { Header = new TextBlock() };
                    (mItem.Header as TextBlock).SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[RM_AddSerial]") { Source = LanguageSource });
                    mItem.Click += RootRightMenu_Click;
                    tvRightMenu.Items.Add(mItem);
                    // The menu is put on the template's Bd border, not on the TreeViewItem, so
                    // that border becomes the placement target the click handlers later walk back
                    // from.
                    Border border = GetChildObject<Border>(tvNode, "Bd");
                    border.ContextMenu = tvRightMenu;
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }
        //load the com serial which has already selected 
        private void RootRightMenu_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                PortsList portsList = new PortsList();
                if (portsList.ShowDialog() == true)
                {
                    _SelectedPortsList = portsList._SelectedPortsList;
                    // The root is taken as the first item of TvLeftMenu, which is where
                    // InitControl put it; if that item is not a TreeViewItem nothing is added.
                    var itemRoot = TvLeftMenu.Items[0] as TreeViewItem;
                    if (itemRoot != null)
                    {
                        for (int i = 0; i < _SelectedPortsList.Count; i++)
                        {
                            // Every port gets its own MyDataService and ModbusModel instance, so
                            // ports do not share a data service.
                            MyDataService openSerialPortmanagerObj = new MyDataService();

                            ModbusModel modbusModel = new ModbusModel(_SelectedPortsList[i].Name.ToString(), openSerialPortmanagerObj);
                            // A port that fails to open is dropped from App._SelectedPortsNameList
                            // and gets no node or dictionary entry; picking COM3 and COM4 with
                            // COM4 busy leaves only a COM3 node.
                            if (!modbusModel.OpenSeialPort())
                            {
                                App._SelectedPortsNameList.Remove(_SelectedPortsList[i].Name.ToString());
                                continue;
                            }
                            TreeViewItem tvItem = new TreeViewItem() { Header = _SelectedPortsList[i].Name.ToString() };
                            itemRoot.Items.Add(tvItem);
                            // Port nodes use the same Loaded pattern as the root, so their
                            // seven-item menu is built once their template exists.
                            tvItem.Loaded += DeviceRightMenu_Loaded;
                            itemRoot.IsExpanded = true;

                            // Indexer assignment replaces any model already stored under the same
                            // port name instead of throwing as Add would.
                            _SerialPortManageDic[_SelectedPortsList[i].Name.ToString()] = modbusModel;
                            // The online callback is registered on the stored model, so
                            // OnlineDatasHandleFunc receives this port's online data.
                            _SerialPortManageDic[_SelectedPortsList[i].Name.ToString()].SetOnlineCallbackFunc(OnlineDatasHandleFunc);
                        }

                        // The count covers the whole dictionary, so the "port added" text also
                        // shows when ports from an earlier pick exist but none opened this time.
                        if (_SerialPortManageDic.Count > 0)
                        {
                            string htmlSerialName = "LangText[Info_AddedPort]";
                            HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });
                        }
                    }

                    portsList.Close();
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Builds the port node's menu in a fixed order: 0 search, 1 delete, 2 connect, 3
        /// disconnect, 4 upload, 5 online download, 6 offline download; Connect_Click and
        /// Disconnect_Click toggle items by these indices.
        /// </summary>
        private void DeviceRightMenu_Loaded(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewItem tvNode = sender as TreeViewItem;
                ContextMenu tvRightMenu = new ContextMenu();

                MenuItem mItemSearchDev = new MenuItem { Header = new TextBlock() };
                (mItemSearchDev.Header as TextBlock).SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[RM_SearchDev]") { Source = LanguageSource });
                MenuItem mItemDelete = new MenuItem { Header = new TextBlock() };
                (mItemDelete.Header as TextBlock).SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[RM_DeleteDev]") { Source = LanguageSource });
                MenuItem mItemConect = new MenuItem { Header = new TextBlock() };
                (mItemConect.Header as TextBlock).SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[RM_Connect]") { Source = LanguageSource });
                MenuItem mItemDisconect = new MenuItem { Header = new TextBlock() };
                (mItemDisconect.Header as TextBlock).SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[RM_Disconnect]") { Source = LanguageSource });
                MenuItem mItemUpload = new MenuItem { Header = new TextBlock() };
                (mItemUpload.Header as TextBlock).SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[RM_UploadParam]") { Source = LanguageSource });
                MenuItem mItemDLOnlinePom = new MenuItem { Header = new TextBlock() };
                (mItemDLOnlinePom.Header as TextBlock).SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[RM_DLOnlineParam]") { Source = LanguageSource });
                MenuItem mItemDLOfflinePom = new MenuItem { Header = new TextBlock() };
                (mItemDLOfflinePom.Header as TextBlock).SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[RM_DLOfflineParam]") { Source = LanguageSource });

                // Initial state for a port that has not been connected from this menu: only
                // search, delete and connect are usable.
                mItemSearchDev.IsEnabled = true;
                mItemDelete.IsEnabled = true;
                mItemConect.IsEnabled = true;
                mItemDisconect.IsEnabled = false;
                mItemUpload.IsEnabled = false;
                mItemDLOnlinePom.IsEnabled = false;
                mItemDLOfflinePom.IsEnabled = false;

                mItemSearchDev.Click += SearchDevice_Click;
                mItemDelete.Click += DeleteDevice_Click;
                mItemConect.Click += Connect_Click;
                mItemDisconect.Click += Disconnect_Click;
                mItemUpload.Click += UploadParameters_Click;
                mItemDLOnlinePom.Click += DownloadParameters_Click;
                mItemDLOfflinePom.Click += DownloadOfflineParameters_Click;

                tvRightMenu.Items.Add(mItemSearchDev);
                tvRightMenu.Items.Add(mItemDelete);
                tvRightMenu.Items.Add(mItemConect);
                tvRightMenu.Items.Add(mItemDisconect);
                tvRightMenu.Items.Add(mItemUpload);
                tvRightMenu.Items.Add(mItemDLOnlinePom);
                tvRightMenu.Items.Add(mItemDLOfflinePom);
                Border border = GetChildObject<Border>(tvNode, "Bd");
                border.ContextMenu = tvRightMenu;
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }



        /// <summary>
        /// Finds the port node by going from the menu item to its ContextMenu, then to the
        /// placement target (the Bd border), then upward to a TreeViewItem; the VisualUpwardSearch
        /// result overwrites the templated-ancestor result and is the one passed on.
        /// </summary>
        private void SearchDevice_Click(Object sender, RoutedEventArgs e)
        {
          
                try
                {
                    DependencyObject del = LogicalTreeHelper.GetParent(sender as MenuItem);
                    UIElement uie = ContextMenuService.GetPlacementTarget(del);
                    FrameworkElement fEle = uie as FrameworkElement;
                    TreeViewItem tvNode = this.GetTemplatedAncestor<TreeViewItem>(fEle);
                    tvNode = VisualUpwardSearch<TreeViewItem>(uie) as TreeViewItem;


                    e.Handled = true;




                   
                        // A new BackgroundWorker is created on every click and stored in bgMeet,
                        // with the found node as its argument.
                        bgMeet = new BackgroundWorker();
                        bgMeet.WorkerReportsProgress = true;
                        bgMeet.DoWork += BgMeet_DoWork;
                        bgMeet.ProgressChanged += bgMeet_ProgressChanged;
                        bgMeet.RunWorkerCompleted += bgMeet_RunWorkerCompleted;
                        bgMeet.RunWorkerAsync(tvNode);
                   

                // The "searching" text is set right after the worker is started, without waiting
                // for it to finish.
                string htmlSerialName = "LangText[Msg_SearchDev]";
                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });
                
            }
            catch (SystemException ex)
                {

                    //这里实际是搜索设备失败
                    string htmlSerialName = "LangText[Msg_SearchDevFail]";
                    HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });

                    WriteExceptionLog(ex);
                }
                finally
                {
                    e.Handled = true;
                }
        }
        /// <summary>
        /// The whole body is marshalled back to the UI thread with Dispatcher.Invoke, because it
        /// reads TreeViewItem headers that belong to that thread; the worker thread blocks until
        /// RequestOnline returns.
        /// </summary>
        private void BgMeet_DoWork(object sender, DoWorkEventArgs e)
        {
           
            this.Dispatcher.Invoke(new Action(() =>
            {
                try
                {
                    // _RtlFlag is cleared before the online request is sent.
                    _RtlFlag = false;
                    // Without a node argument it falls back to FindTreeViewItem on the tree; the
                    // root's header is a TextBlock whose ToString matches no port key, so a root
                    // hit sends nothing.
                    TreeViewItem tvItemRoot = (e.Argument as TreeViewItem) ?? FindTreeViewItem(TvLeftMenu);
                    if (tvItemRoot != null && _SerialPortManageDic.ContainsKey(tvItemRoot.Header.ToString()))
                        _SerialPortManageDic[tvItemRoot.Header.ToString()].RequestOnline();
                }
                catch (SystemException ex)
                {
                    WriteExceptionLog(ex);
                }
            }));
        }

        private void bgMeet_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {

            }));
        }
        private void bgMeet_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            this.Dispatcher.Invoke(new Action(() =>
            {

            }));
        }


        /// <summary>
        /// Removes the port node from the tree, drops its name from App._SelectedPortsNameList,
        /// then closes the model's device; the model stays in _SerialPortManageDic.
        /// </summary>
        private void DeleteDevice_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                DependencyObject del = LogicalTreeHelper.GetParent(sender as MenuItem);
                UIElement uie = ContextMenuService.GetPlacementTarget(del);
                FrameworkElement fEle = uie as FrameworkElement;
                TreeViewItem tvNode = this.GetTemplatedAncestor<TreeViewItem>(fEle);
                // Only a node whose parent is a TreeViewItem, that is a port under the root, gets
                // past these checks; the root's parent is the TreeView itself.
                if (tvNode == null) return;
                var rootNode = tvNode.Parent as TreeViewItem;
                if (rootNode == null) return;
                rootNode.Items.Remove(tvNode);
                string selectedName = tvNode.Header.ToString();
                App._SelectedPortsNameList.Remove(tvNode.Header.ToString());
                // The node is already out of the tree when this runs; a missing key throws
                // KeyNotFoundException, a SystemException, so it lands in the catch below and
                // shows the delete-failed text.
                _SerialPortManageDic[selectedName].CloseDevice();
            }
            catch (SystemException ex)
            {

                //这里实际是删除设备失败
                string htmlSerialName = "LangText[Msg_DeleteDevFail]";
                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });

                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }



        }
        /// <summary>
        /// Reopens the serial port of a listed port node; an already-open port only gets a message,
        /// and a name missing from the dictionary does nothing.
        /// </summary>
        private void Connect_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                DependencyObject del = LogicalTreeHelper.GetParent(sender as MenuItem);
                UIElement uie = ContextMenuService.GetPlacementTarget(del);
                FrameworkElement fEle = uie as FrameworkElement;
                TreeViewItem tvNode = this.GetTemplatedAncestor<TreeViewItem>(fEle);
                if (tvNode != null)
                {
                    string selectedName = tvNode.Header.ToString();
                    if (_SerialPortManageDic.ContainsKey(selectedName))
                    {
                        if (IsConnected(selectedName))
                        {
                            // The localized Msg_IsOpened text is used as a format string, with the
                            // port name filling its first placeholder.
                            MessageBox.Show(string.Format(LanguageSource.LangText["Msg_IsOpened"], selectedName));
                            return;
                        }
                        else
                        {
                            if (_SerialPortManageDic[selectedName].OpenSeialPort())
                            {
                                MessageBox.Show(LanguageSource.LangText["Msg_OpenSuccess"]);

                                //打开串口成功
                                string htmlSerialName = "LangText[Msg_OpenSuccess]";
                                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });

                                // After a successful open, items 0 to 3 (search, delete, connect,
                                // disconnect) are enabled, and upload and both downloads are
                                // turned off.
                                Border border = GetChildObject<Border>(tvNode, "Bd");
                                (border.ContextMenu.Items[0] as MenuItem).IsEnabled = true;
                                (border.ContextMenu.Items[1] as MenuItem).IsEnabled = true;
                                (border.ContextMenu.Items[2] as MenuItem).IsEnabled = true;
                                (border.ContextMenu.Items[3] as MenuItem).IsEnabled = true;
                                (border.ContextMenu.Items[4] as MenuItem).IsEnabled = false;
                                (border.ContextMenu.Items[5] as MenuItem).IsEnabled = false;
                                (border.ContextMenu.Items[6] as MenuItem).IsEnabled = false;
                            }
                            else
                            {
                                MessageBox.Show(LanguageSource.LangText["Msg_OpenFail"]);

                                //打开串口失败
                                string htmlSerialName = "LangText[Msg_OpenFail]";
                                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });
                            }
                        }
                    }
                }
            }
            catch (SystemException ex)
            {

                //打开串口失败
                string htmlSerialName = "LangText[Msg_OpenFail]";
                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });

                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }
        /// <summary>
        /// Closes a connected port and returns its menu to the connect and delete items only; a
        /// port that is not connected gets the offline-state message instead.
        /// </summary>
        private void Disconnect_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                DependencyObject del = LogicalTreeHelper.GetParent(sender as MenuItem);
                UIElement uie = ContextMenuService.GetPlacementTarget(del);
                FrameworkElement fEle = uie as FrameworkElement;
                TreeViewItem tvNode = this.GetTemplatedAncestor<TreeViewItem>(fEle);
                if (tvNode != null)
                {
                    string selectedName = tvNode.Header.ToString();
                    if (_SerialPortManageDic.ContainsKey(selectedName))
                    {
                        if (IsConnected(selectedName))
                        {
                            // The device is closed before the menu is changed, so if CloseDevice
                            // throws, the menu keeps its connected state and the catch shows the
                            // disconnect-failed text.
                            _SerialPortManageDic[selectedName].CloseDevice();
                            Border border = GetChildObject<Border>(tvNode, "Bd");
                            (border.ContextMenu.Items[0] as MenuItem).IsEnabled = false;
                            (border.ContextMenu.Items[1] as MenuItem).IsEnabled = true;
                            (border.ContextMenu.Items[2] as MenuItem).IsEnabled = true;
                            (border.ContextMenu.Items[3] as MenuItem).IsEnabled = false;
                            (border.ContextMenu.Items[4] as MenuItem).IsEnabled = false;
                            (border.ContextMenu.Items[5] as MenuItem).IsEnabled = false;
                            (border.ContextMenu.Items[6] as MenuItem).IsEnabled = false;

                            // Only the first child of the port node is removed; any further
                            // children stay in the tree.
                            if (tvNode.HasItems)
                            {
                                tvNode.Items.RemoveAt(0);
                            }

                            //断开设备
                            string htmlSerialName = "LangText[Msg_DisconnectedDev]";
                            HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });
                        }
                        else
                        {
                            MessageBox.Show(LanguageSource.LangText["Msg_OfflineState"]);

                            //断开设备
                            string htmlSerialName = "LangText[Msg_OfflineState]";
                            HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });
                        }
                    }
                }
            }
            catch (SystemException ex)
            {

                //这里实际是关闭串口失败
                string htmlSerialName = "LangText[Msg_DisconnectedDevFail]";
                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });

                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }

           
        }

        /// <summary>
        /// Works out the port from the tree's found item rather than from the clicked menu's
        /// placement target, like the search worker's fallback. The lambda runs synchronously on
        /// the UI thread through Dispatcher.Invoke.
        /// </summary>
        private void UploadParameters_Click(Object sender, RoutedEventArgs e)
        {
            try
            {
                this.Dispatcher.Invoke(new Action(() =>
                {
                        _RtlFlag = false;

                        //获取当前选择的串口
                        TreeViewItem rootNode = FindTreeViewItem(TvLeftMenu);
                        if (rootNode == null)
                            return;

                        string selectedName = string.Empty;
                        // Picks the dictionary key. A found node under another TreeViewItem that
                        // has no children is treated as a device leaf, so its parent port's header
                        // is used; a leaf under COM3 gives the key "COM3". A childless port node
                        // steps up to the root, whose TextBlock header matches no key, so the
                        // no-serial path runs.
                        var haveChild = rootNode.Parent is TreeViewItem;
                        if (haveChild)
                        {
                            if (!rootNode.HasItems)
                                rootNode = rootNode.Parent as TreeViewItem;
                            selectedName = rootNode.Header.ToString();
                        }
                        else
                        {
                            selectedName = rootNode.Header.ToString();
                        }

                        if (_SerialPortManageDic.ContainsKey(selectedName))
                        {
                            // Each case clears CbSelectModel.ItemsSource before assigning its
                            // protocol's list, so the combo box is rebuilt even when the same list
                            // is assigned again; only HART shows the HM button.
                            switch (_SerialPortManageDic[selectedName]._ProtocolTypeCode)
                            {
                                // Each protocol sets how many progress steps its transfer reports,
                                // and the count restarts at 0. For example, an FF_H1 upload shows
                                // as 0/11 and finishes at 11/11, PA at 13 and HART at 3. The
                                // default case leaves both counters as they were.
                                case (ushort)ProtocolVersion.ProtocolType.FF_H1:
                                    CbSelectModel.ItemsSource = null;
                                    CbSelectModel.ItemsSource = _FFH1ToModbusCbList;
                                    EnableHMButtonVisible(false);
                                    _TotalProgressCount = 11;
                                    _CurrentProgressCount = 0;
                                    break;
                                case (ushort)ProtocolVersion.ProtocolType.PA:
                                    CbSelectModel.ItemsSource = null;
                                    CbSelectModel.ItemsSource = _PAToModbusCbList;
                                    EnableHMButtonVisible(false);
                                    _TotalProgressCount = 13;
                                    _CurrentProgressCount = 0;
                                    break;
                                case (ushort)ProtocolVersion.ProtocolType.HART:
                                    CbSelectModel.ItemsSource = null;
                                    CbSelectModel.ItemsSource = _HARTToModbusCbList;
                                    _TotalProgressCount = 3;
                                    _CurrentProgressCount = 0;
                                    EnableHMButtonVisible(true);
                                    break;
                                case (ushort)ProtocolVersion.ProtocolType.DP:
                                    CbSelectModel.ItemsSource = null;
                                    CbSelectModel.ItemsSource = _DPToModbusCbList;
                                    EnableHMButtonVisible(false);
                                    _TotalProgressCount = 6;
                                    _CurrentProgressCount = 0;
                                    break;
                                default:
                                    EnableHMButtonVisible(false);
                                    break;
                            }

                            string htmlSerialName = "LangText[Msg_UploadingDatas]";
                            HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });


                            //ProgressBar显示
                            _ProgressStart = true;
                            // _ProgressStart is raised before GetAllDeviceDatas starts the upload,
                            // and the loading mask is shown afterwards; the mode is then recorded
                            // as online.
                            _SerialPortManageDic[selectedName].GetAllDeviceDatas();
                            _loading.Visibility = Visibility.Visible;
                            _WorkMode = (ushort)WorkMode.Online;
                        }
                        else
                        {
                            MessageBox.Show(LanguageSource.LangText["Msg_NoSerial"]);

                            //没有可用串口
                            string htmlSerialName = "LangText[Msg_NoSerial]";
                            HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });

                            // This return leaves only the lambda, so statusInfo keeps its text on
                            // this path and the outer finally still runs.
                            e.Handled = true;

                            return;
                        }

                    // The status text is cleared only when a port was found and the upload was
                    // started.
                    statusInfo.Text = string.Empty;
                }));
            }
            catch (SystemException ex)
            {

                //上传参数失败
                string htmlSerialName = "LangText[Msg_UploadingDatasFail]";
                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });
                         

                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }

        //在线状态下下载在线数据
        private void DownloadParameters_Click(Object sender, RoutedEventArgs e)
        {
            try
            {   
                DependencyObject del = LogicalTreeHelper.GetParent(sender as MenuItem);
                UIElement uie = ContextMenuService.GetPlacementTarget(del);
                FrameworkElement fEle = uie as FrameworkElement;
                TreeViewItem tvNode = this.GetTemplatedAncestor<TreeViewItem>(fEle);
                if (tvNode != null)
                {
                    this._TotalProgressCount = 0;
                    this._CurrentProgressCount = 0;
                    _loading.SetValue(_CurrentProgressCount, _TotalProgressCount);
                    string selectedName = tvNode.Header.ToString();
                    // IsConnected is checked first; a disconnected port only gets its name
                    // followed by the Msg_DevDisconnect text, and an unlisted protocol code starts
                    // nothing.
                    if (IsConnected(selectedName))
                    {
                        switch (_SerialPortManageDic[selectedName]._ProtocolTypeCode)
                        {
                            case (ushort)ProtocolVersion.ProtocolType.FF_H1:
                                if (_SerialPortManageDic.ContainsKey(selectedName))
                                {
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Msg_StartDownloadOLData]") { Source = LanguageSource });
                                    // FF_H1 and PA downloads report 21 progress steps, against 11
                                    // and 13 for their uploads; HART reports 3.
                                    this._TotalProgressCount = 21;
                                    this._CurrentProgressCount = 0;
                                    _ProgressStart = true;
                                    _SerialPortManageDic[selectedName].SetAllDeviceDatas();
                                    _loading.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_NoOnlineData"]);

                                    //没有在线数据
                                    string htmlSerialName = "LangText[Msg_NoOnlineData]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });
                                }
                                break;
                            case (ushort)ProtocolVersion.ProtocolType.PA:
                                if (_SerialPortManageDic.ContainsKey(selectedName))
                                {
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Msg_StartDownloadOLData]") { Source = LanguageSource });
                                    this._TotalProgressCount = 21;
                                    this._CurrentProgressCount = 0;
                                    _ProgressStart = true;
                                    _SerialPortManageDic[selectedName].SetAllDeviceDatas();

                                    _loading.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_NoOnlineData"]);

                                    //没有在线数据
                                    string htmlSerialName = "LangText[Msg_NoOnlineData]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });
                                }
                                break;
                            case (ushort)ProtocolVersion.ProtocolType.HART:
                                if (_SerialPortManageDic.ContainsKey(selectedName))
                                {
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Msg_StartDownloadOLData]") { Source = LanguageSource });
                                    this._TotalProgressCount = 3;
                                    this._CurrentProgressCount = 0;
                                    _ProgressStart = true;
                                    _SerialPortManageDic[selectedName].SetAllDeviceDatas();

                                    _loading.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_NoOnlineData"]);

                                    //没有在线数据
                                    string htmlSerialName = "LangText[Msg_NoOnlineData]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });
                                }
                                break;
                            case (ushort)ProtocolVersion.ProtocolType.DP:
                                if (_SerialPortManageDic.ContainsKey(selectedName))
                                {
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding("LangText[Msg_StartDownloadOLData]") { Source = LanguageSource });
                                    // A DP download reports 3 steps when the parameter source
                                    // holds no commands (CMDCount 0) and 4 otherwise; a DP device
                                    // with two commands shows 0/4 at start.
                                    this._TotalProgressCount = _SerialPortManageDic[selectedName]._DPDataHandle._ParametricModbusSource.CMDCount == 0 ? 3 : 4;
                                    this._CurrentProgressCount = 0;
                                    _ProgressStart = true;
                                    _SerialPortManageDic[selectedName].SetAllDeviceDatas();

                                    _loading.Visibility = Visibility.Visible;
                                }
                                else
                                {
                                    MessageBox.Show(LanguageSource.LangText["Msg_NoOnlineData"]);

                                    //没有在线数据
                                    string htmlSerialName = "LangText[Msg_NoOnlineData]";
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });
                                }
                                break;
                        }
                    }
                    else
                    {
                        MessageBox.Show(string.Format("{0}", selectedName) + LanguageSource.LangText["Msg_DevDisconnect"]);
                    }
                }
            }
            catch (SystemException ex)
            {

                //下载在线数据失败
                string htmlSerialName = "LangText[Msg_DownloadOLDataFail]";
                HelpInfo.SetBinding(TextBlock.TextProperty, new System.Windows.Data.Binding(htmlSerialName) { Source = LanguageSource });

                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }


           
        }
    }
}
