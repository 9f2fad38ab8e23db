/*
 * Handles the main window's menu and toolbar actions: closing the window, serial-port settings, a
 * lazily loaded file-library tree, searching all serial ports for devices, bulk downloading
 * configuration to each port, and printing. The file tree starts with one root node holding a
 * blank placeholder child, and ViewItem_Expanded swaps each placeholder for directory and file
 * nodes read on BackgroundWorker threads. Search and bulk download hand the port nodes under
 * TvLeftMenu's first item to a worker, which takes one port at a time, waits on an auto-reset
 * event before each, and does all UI and port work through Dispatcher.Invoke. Shared counters
 * (_SearchCount, _BulkDownloadCount, _TotalProgressCount) and flags link the click handlers, the
 * workers and any other code that sets those events again.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Data;
using System.IO;
using System.Linq;
using System.Resources;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Controls.Primitives;
using System.IO.Ports;
using System.Windows.Data;
using Modbus_Gateway_Tools.Models;
using System.Windows.Shapes;
using Modbus_Gateway_Tools.ViewModels;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// Interaction logic for MainWindow.xaml
    /// </summary>
    public partial class MainWindow
    {
        #region 成员变量
        private void Eixt_Clicked(object sender, RoutedEventArgs e)
        {
            // Closing the window here raises the window's usual Closing and Closed events.
            this.Close();
            // Marking the routed Click event handled stops it from bubbling on to parent elements.
            e.Handled = true;
        }
        /// <summary>
        /// 串口设置
        /// </summary>
        private void SerialSettings_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SerialPortSetting serialPortSetting = new SerialPortSetting();
                // The new settings are copied only when ShowDialog returns true. Cancel or closing
                // the dialog leaves the previous serial settings unchanged.
                if (serialPortSetting.ShowDialog() == true)
                {
                    // Fields are assigned one by one, so a parse failure part way keeps the
                    // earlier ones. For example, a valid baud rate with unknown parity text stores
                    // the new baud rate and leaves parity, data bits and stop bits as they were.
                    SerialPortModel._BaudRate = System.Convert.ToInt32(serialPortSetting.BaudRate);
                    // Enum.Parse needs the dialog text to be a Parity member name. Any other text
                    // throws ArgumentException, which is caught below as a SystemException and
                    // logged.
                    SerialPortModel._Parity = (Parity)Enum.Parse(typeof(Parity), serialPortSetting.Parity);
                    // int.Parse throws FormatException on non-numeric text; it is handled by the
                    // same catch.
                    SerialPortModel._DataBits = int.Parse(serialPortSetting.DataBits);
                    SerialPortModel._StopBits = (StopBits)Enum.Parse(typeof(StopBits), serialPortSetting.StopBits);
                }
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
            finally
            {
                // Handled is set in finally so it holds whether the settings were applied,
                // cancelled or failed.
                e.Handled = true;
            }
        }
        //遍历子对象
        /// <summary> 
        /// 在visual子树种获取匹配Name的指定类型子控件
        /// </summary> 
        /// <typeparam name="T">控件类型</typeparam>
        /// <param name="name">名称</param>
        /// <returns></returns>
        public T GetChildObject<T>(DependencyObject obj, string name) where T : FrameworkElement
        {
            try
            {
                DependencyObject child = null;
                T grandChild = null;
                // Search is depth first in child order. Each child is tested, and if it does not
                // match, its whole subtree is searched before the next sibling, so the first match
                // in that order is returned.
                for (int i = 0; i <= VisualTreeHelper.GetChildrenCount(obj) - 1; i++)
                {
                    child = VisualTreeHelper.GetChild(obj, i);
                    // A null or empty name matches the first element of type T. A T whose Name
                    // differs is not returned, but its own descendants are still searched through
                    // the else branch.
                    if (child is T && (((T)child).Name == name | string.IsNullOrEmpty(name)))
                    {
                        return (T)child;
                    }
                    else
                    {
                        grandChild = GetChildObject<T>(child, name);
                        // Returning only a non-null result lets the loop go on to the next sibling
                        // when a subtree holds no match.
                        if (grandChild != null)
                            return grandChild;
                    }
                }
                // Null means no descendant matched, which includes an obj with no visual children
                // at all.
                return null;
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
                // A SystemException from the visual tree walk is logged and reported to the caller
                // as not found.
                return null;
            }
        }

        #endregion

        #region 菜单项
        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // Clearing first keeps a second Loaded event from adding a second root node next to
            // the first.
            if (fileLibTreeView.Items.Count >= 1)
            {
                fileLibTreeView.Items.Clear();
            }
            // The library folder is FileLibs under the application's base directory; the trailing
            // backslash stays part of the root's FullName.
            FileLibsSavePath = AppDomain.CurrentDomain.BaseDirectory + "FileLibs" + "\\";
            //构建根节点
            TreeViewItem Pathitem = new TreeViewItem()
            {
                IsExpanded = false,
                Header = new APPathData() { PathType = APPathType.Root, Title = LanguageSource.LangText["F_Tile"], FullName = FileLibsSavePath },
                HeaderTemplate = this.FindResource("TplPathItem") as DataTemplate,
            };
            // A blank placeholder child with FullName "" gives the root an expander without
            // listing the folder yet. ViewItem_Expanded recognises it by the empty FullName and
            // replaces it. An empty or unreadable folder gets no placeholder and so shows no
            // expander.
            if (IsPathSubItems(FileLibsSavePath))
            {
                TreeViewItem node = new TreeViewItem()
                {
                    IsExpanded = false,
                    Header = new APPathData() { FullName = "" },
                };
                Pathitem.Items.Add(node);
            }
            // Expanding the root starts the lazy load of its real contents.
            Pathitem.Expanded += ViewItem_Expanded;
            fileLibTreeView.Items.Add(Pathitem);
            // Selection changes drive the enabled state of the load and delete buttons.
            fileLibTreeView.SelectedItemChanged += TreeView_SelectedItemChanged;
        }
        private void TreeView_SelectedItemChanged(object sender, RoutedPropertyChangedEventArgs<object> e)
        {
            // SelectedItem is the TreeViewItem itself, because nodes are added as TreeViewItem
            // objects rather than bound data.
            TreeViewItem item = fileLibTreeView.SelectedItem as TreeViewItem;
            if (item != null)
            {
                APPathData data = item.Header as APPathData;
                // Only file nodes enable load and delete and update _SelectedFileFullName.
                // Selecting the root or a directory disables both buttons, and
                // _SelectedFileFullName keeps its last value.
                if (data.PathType == APPathType.File)
                {
                    btnLoadFile.IsEnabled = true;
                    btnDelete.IsEnabled = true;
                    _SelectedFileFullName = data.FullName;
                }
                else
                {
                    btnLoadFile.IsEnabled = false;//如果文件没选中 加载文件按钮不可用
                    btnDelete.IsEnabled = false;
                }
            }
        }
        /// <summary>
        /// 加载目录
        /// </summary>
        /// <param name="Item"></param>
        /// <param name="Path"></param>
        private void LoadDirs(TreeViewItem Item, String Path)
        {
            try
            {
                string[] Dirs = null;
                // The directory listing runs on a worker thread so that a slow or large folder
                // does not block the UI while it is read.
                BackgroundWorker Bk = new BackgroundWorker();
                Bk.DoWork += (s1, e1) =>
                {
                    // Dirs is written by the worker and then read in the completion handler, which
                    // runs after DoWork has finished.
                    Dirs = Directory.GetDirectories(Path);

                };
                // RunWorkerCompleted is raised through the synchronization context captured by
                // RunWorkerAsync. Here that is the UI thread, because the expand handler starts
                // the worker, so tree nodes can be created and added here.
                Bk.RunWorkerCompleted += (s1, e1) =>
                {
                    Bk.Dispose();
                    foreach (String tPath in Dirs)
                    {
                        TreeViewItem node = new TreeViewItem()
                        {
                            IsExpanded = false,
                            Header = new APPathData() { PathType = APPathType.Dir, FullName = tPath },
                            HeaderTemplate = this.FindResource("TplPathItem") as DataTemplate
                        };
                        // A subdirectory that has content gets its own placeholder so it also
                        // loads lazily when expanded. Each check lists that subfolder on the UI
                        // thread.
                        if (IsPathSubItems(tPath))
                        {
                            TreeViewItem node1 = new TreeViewItem()
                            {
                                IsExpanded = false,
                                Header = new APPathData() { FullName = "" }
                            };
                            node.Items.Add(node1);
                        }
                        // Every directory node gets the same expand handler, so deeper levels load
                        // the same way.
                        node.Expanded += ViewItem_Expanded;
                        Item.Items.Add(node);
                    }

                };
                // The try and catch only cover creating and starting the worker; exceptions thrown
                // inside DoWork go to the completion event instead.
                Bk.RunWorkerAsync();
            }
            catch
            {
            }
        }
        /// <summary>
        /// Lists files the same way LoadDirs lists directories. File nodes are leaves, so they get
        /// PathType File, no placeholder and no Expanded handler, and only their selection enables
        /// loading and deleting.
        /// </summary>
        private void LoadFiles(TreeViewItem Item, String Path)
        {
            try
            {
                BackgroundWorker Bk = new BackgroundWorker();
                string[] Files = null;
                Bk.DoWork += (s1, e1) =>
                {
                    Files = Directory.GetFiles(Path);
                };
                Bk.RunWorkerCompleted += (s1, e1) =>
                {
                    Bk.Dispose();
                    foreach (string tPath in Files)
                    {
                        TreeViewItem node = new TreeViewItem()
                        {
                            IsExpanded = false,
                            Header = new APPathData() { PathType = APPathType.File, FullName = tPath },
                            HeaderTemplate = this.FindResource("TplPathItem") as DataTemplate
                        };
                        // Nodes are added in the order Directory.GetFiles returns them.
                        Item.Items.Add(node);
                    }
                };
                Bk.RunWorkerAsync();
            }
            catch (SystemException ex)
            {
                String sErr = ex.Message;
            }
        }
        private void ViewItem_Expanded(object sender, RoutedEventArgs e)
        {
            TreeViewItem itemTmp = sender as TreeViewItem;
            // Loading happens only when the first child is the placeholder. After real nodes
            // replace it, the first child has a non-empty FullName, so collapsing and expanding
            // again does not reload.
            if (itemTmp.HasItems && itemTmp.Items.Count >= 1)
            {
                // Expanded is a bubbling routed event. Expanding a subfolder also runs this
                // handler for each ancestor with sender set to that ancestor, and because their
                // first child is already a real node, those calls do nothing.
                if (String.IsNullOrEmpty(((itemTmp.Items[0] as TreeViewItem).Header as APPathData).FullName))
                {
                    // The placeholder is removed before the asynchronous loads add the real
                    // children.
                    itemTmp.Items.Clear();
                    APPathData data = itemTmp.Header as APPathData;
                    // The folder is checked again; if it was emptied since the placeholder was
                    // made, the node stays with no children.
                    if (IsPathSubItems(data.FullName))
                    {
                        // The two workers run independently, so directory and file nodes are added
                        // as each worker completes, in whichever order that happens.
                        LoadDirs(itemTmp, data.FullName);
                        LoadFiles(itemTmp, data.FullName);
                    }
                }
            }
        }
        private bool IsPathSubItems(String Path)
        {
            bool sRst = false;
            try
            {
                // Both listings are read in full even when the first one already has entries.
                if (Directory.GetFiles(Path).Count() > 0 || Directory.GetDirectories(Path).Count() > 0)
                {
                    sRst = true;
                }
            }
            catch
            {
                // Any exception, such as a missing folder, denied access or a malformed path,
                // counts as no content.
                sRst = false;
            }
            return sRst;
        }
        #endregion

        #region Serial rootItem
        /// <summary>
        /// 搜索客户端
        /// </summary>
        private void SearchAllDev_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // The first item of TvLeftMenu is the root whose child nodes are the serial ports.
                // Each node's header text is used as the port name and as the key into
                // _SerialPortManageDic.
                TreeViewItem rootItem = TvLeftMenu.Items[0] as TreeViewItem;
                if (!rootItem.HasItems)
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoneSerial"]);
                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_NoneSerial]") { Source = LanguageSource });
                    e.Handled = true;
                    return;
                }
                int serialCount = rootItem.Items.Count;
                if (serialCount > 0)
                {
                    // A port node that already has children is treated as searched. When every
                    // port has children there is nothing to search, so the method returns without
                    // starting the worker.
                    if (rootItem.Items.Cast<TreeViewItem>().Where(x => !x.HasItems).Count() == 0)
                    {
                        e.Handled = true;
                        return;
                    }
                    statusInfo.Text = string.Empty;
                    // The worker and its handlers are created only once and reused by later
                    // searches.
                    if (_SearchAllDevWorker == null)
                    {
                        _SearchAllDevWorker = new BackgroundWorker();
                        _SearchAllDevWorker.DoWork += new DoWorkEventHandler(SearchAllDev_DoWork);
                        _SearchAllDevWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(worker_RunWorkerCompleted);
                        _SearchAllDevWorker.WorkerReportsProgress = true;
                        _SearchAllDevWorker.ProgressChanged += new ProgressChangedEventHandler(worker_ProgressChanged);
                        _SearchAllDevWorker.WorkerSupportsCancellation = true;
                    }
                    // _SearchCount covers every port, including those already searched, because
                    // DoWork also lowers the count for those ports.
                    lock (_LockObj)
                    {
                        _SearchCount = serialCount;
                    }
                    // RunWorkerAsync on a worker that is still busy throws
                    // InvalidOperationException; the catch below reports it as a failed search.
                    _SearchAllDevWorker.RunWorkerAsync(rootItem);
                    _SearchFlag = true;
                    // This signal lets DoWork's first WaitOne pass. Because the event resets
                    // automatically, each signal releases exactly one port.
                    _SearchAutoReset.Set();
                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_AllSearchStart]") { Source = LanguageSource });
                }
                e.Handled = true;
            }
            catch (SystemException ex)
            {
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_AllSearchFail]") { Source = LanguageSource });
                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }
        private void SearchAllDev_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // The rootItem passed by the click handler comes back here as e.Argument.
                for (int i = 0; i < (e.Argument as TreeViewItem).Items.Count; ++i)
                {
                    // The worker blocks before each port until the event is signalled. After a
                    // port is counted, the Set further down releases the next one; after
                    // RequestOnline, the loop waits until _SearchAutoReset is set again.
                    _SearchAutoReset.WaitOne();
                    lock (_CancelSearchProtectOb)
                    {
                        // The flag is cleared under the same lock it is checked with, so one
                        // cancel request stops only the current search. Break then ends DoWork.
                        if (_CancelSearch)     //取消掉一次搜索
                        {
                            // MessageBox and bindings must run on the UI thread, so they go
                            // through the Dispatcher.
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_CancelSearch]") { Source = LanguageSource });
                                MessageBox.Show(LanguageSource.LangText["Msg_CancelSearch"]);
                            }));
                            _CancelSearch = false;
                            break;
                        }
                    }
                    // Dispatcher.Invoke runs synchronously and blocks the worker until it returns,
                    // so the lambda sees the current value of i.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        TreeViewItem data = (e.Argument as TreeViewItem).Items[i] as TreeViewItem;
                        if (data != null)
                        {
                            // A port node with children has already been searched, and a
                            // disconnected port cannot be. Either only lowers _SearchCount, and
                            // reaching 0 reports that the whole search is complete.
                            bool counted = data.HasItems;
                            if (!data.HasItems)
                            {
                                String serName = data.Header.ToString();
                                // Selecting and focusing the port node shows which port is being
                                // searched.
                                data.IsSelected = true;
                                data.Focus();
                                // A port name that is missing from _SerialPortManageDic leaves
                                // counted false, so the count and the event stay unchanged.
                                if (_SerialPortManageDic.ContainsKey(serName))
                                {
                                    if (IsConnected(serName))
                                    {
                                        // After this request, counted stays false. This code
                                        // lowers neither the count nor the event for a port that
                                        // was queried.
                                        _SerialPortManageDic[serName].RequestOnline();
                                    }
                                    else
                                    {
                                        MessageBox.Show(LanguageSource.LangText["Msg_SerialDisconnected"]);   //串口未连接，请先连接串口，再进行搜素Modbus
                                        // A disconnected port can't be searched, so it is counted
                                        // as done, letting the search move on.
                                        counted = true;
                                    }
                                }
                            }
                            if (counted)
                            {
                                --_SearchCount;
                                // Example: with three ports, where one was already searched and
                                // two are disconnected, the count goes 3, 2, 1, 0, and the third
                                // port shows the completion message.
                                if (_SearchCount == 0)
                                {
                                    _SearchFlag = false;
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_CompleteSerachAll]") { Source = LanguageSource });
                                    MessageBox.Show(LanguageSource.LangText["Msg_CompleteSerachAll"]);
                                }
                                // Releases the next iteration's WaitOne for a counted port.
                                _SearchAutoReset.Set();
                            }
                        }
                    }));
                    // This check runs on the worker thread after Invoke returns, using the count
                    // the UI-thread lambda just changed.
                    if (_SearchCount == 0)
                    {
                        _SearchFlag = false;
                    }
                }
            }
            catch (SystemException ex)
            {
                // The event is signalled on failure as well, and then the exception is logged.
                _SearchAutoReset.Set();
                WriteExceptionLog(ex);
            }
        }
        private void worker_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs an empty action on the UI thread; search progress is not displayed from here.
            this.Dispatcher.Invoke(new Action(() =>
           {

           }));
        }
        /// <summary>
        /// Nothing is done when the search worker completes.
        /// </summary>
        private void worker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
        }
        #endregion

        #region 批量下载
        /// <summary>
        /// 批量下载
        /// </summary>
        private void BulkDownload_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Choosing Cancel leaves before any worker, counter or progress bar is touched;
                // the finally below still marks the event handled.
                if (MessageBox.Show(LanguageSource.LangText["Msg_IsBulk"], LanguageSource.LangText["Msg_IsBulkCaption"], MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                {
                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_CancelBulkDL]") { Source = LanguageSource });
                    return;
                }
                TreeViewItem rootItem = TvLeftMenu.Items[0] as TreeViewItem;
                // With no port nodes there is nothing to download; the user is told and no worker
                // is started.
                if (!rootItem.HasItems)
                {
                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_NoneSerial]") { Source = LanguageSource });
                    MessageBox.Show(LanguageSource.LangText["Msg_NoneSerial"]);
                    e.Handled = true;
                    return;
                }
                int serialCount = rootItem.Items.Count;
                if (serialCount > 0)
                {
                    statusInfo.Text = string.Empty;
                    // Like the search worker, this worker and its handlers are created once and
                    // reused.
                    if (_BulkDownloadWorker == null)
                    {
                        _BulkDownloadWorker = new BackgroundWorker();
                        _BulkDownloadWorker.WorkerReportsProgress = true;
                        _BulkDownloadWorker.WorkerSupportsCancellation = true;
                        _BulkDownloadWorker.DoWork += new DoWorkEventHandler(BulkDownload_DoWork);
                        _BulkDownloadWorker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(BulkDownload_RunWorkerCompleted);
                        _BulkDownloadWorker.ProgressChanged += new ProgressChangedEventHandler(BulkDownload_ProgressChanged);

                    }
                    // Counters and the bar are reset before the new total is built, so a previous
                    // run's values do not carry over.
                    _TotalProgressCount = 0;
                    _CurrentProgressCount = 0;
                    _loading.SetValue(_CurrentProgressCount, _TotalProgressCount);
                    lock (_BulkDownloadCountLock)
                    {
                        // Progress total is the sum of a weight per port by protocol: FF 21, PA
                        // 21, HM 3, DP 3 (4 with parametric commands). For example, two FF ports
                        // and one HM port give 21 + 21 + 3 = 45. A port with any other protocol
                        // code adds 0. A port name missing from _SerialPortManageDic throws, and
                        // the catch below reports a failed bulk download.
                        for (int i = 0; i < serialCount; i++)
                        {
                            // Called on the UI thread, Dispatcher.Invoke runs the action at once,
                            // so i is still the current index.
                            this.Dispatcher.Invoke(new Action(() =>
                            {
                                string serialName = (rootItem.Items[i] as TreeViewItem).Header.ToString();
                                switch (_SerialPortManageDic[serialName]._ProtocolTypeCode)
                                {
                                    case (ushort)Protocol.FF:
                                        _TotalProgressCount += 21;

                                        break;
                                    case (ushort)Protocol.PA:
                                        _TotalProgressCount += 21;
                                        break;
                                    case (ushort)Protocol.G1003:
                                        _TotalProgressCount += 3;
                                        break;
                                    case (ushort)Protocol.DP:
                                        _TotalProgressCount += DP_ParametricModbusDataSource.CMDCount == 0 ? 3 : 4;
                                        break;
                                }
                            }));
                        }
                        _CurrentProgressCount = 0;
                        // Number of ports still to handle. It is lowered for each skipped port,
                        // and the bulk download ends when it reaches 0.
                        _BulkDownloadCount = serialCount;
                    }
                    // The bar is shown at 0 of the new total before the worker starts taking
                    // ports.
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        _loading.Visibility = System.Windows.Visibility.Visible;
                        _loading.SetValue(0, _TotalProgressCount);
                        _ProgressStart = true;
                    }));
                    // The signal is set before RunWorkerAsync. Because it resets automatically, it
                    // stays set until the worker's first WaitOne consumes it.
                    _BulkDownloadAutoReset.Set();
                    _BulkDownloadWorker.RunWorkerAsync(rootItem);
                    _BulkDownloadFlag = true;
                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_BulkDownloading]") { Source = LanguageSource });
                }
                e.Handled = true;
            }
            catch (SystemException ex)
            {
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_BulkDownloadFail]") { Source = LanguageSource });
                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }
        private void BulkDownload_DoWork(object sender, DoWorkEventArgs e)
        {
            try
            {
                // One iteration is made for each port node under rootItem, taken in tree order.
                for (int i = 0; i < (e.Argument as TreeViewItem).Items.Count; ++i)
                {
                    // One port per signal. A port sent by SetAllDeviceDatas does not set the event
                    // here, so the next port waits until it is set again.
                    _BulkDownloadAutoReset.WaitOne();
                    lock (_BulkProtectOb)
                    {
                        // Cancelling clears the flag and ends the loop; ports after this one are
                        // not processed.
                        if (cancelBulkFlag)
                        {
                            cancelBulkFlag = false;
                            break;
                        }
                    }
                    this.Dispatcher.Invoke(new Action(() =>
                    {
                        TreeViewItem data = (e.Argument as TreeViewItem).Items[i] as TreeViewItem;
                        // The port node is selected and focused before protocolType.Text is read
                        // further down.
                        data.IsSelected = true;
                        data.Focus();
                        String serName = data.Header.ToString();
                        if (IsConnected(serName))
                        {
                            // An empty protocol text counts as unidentified configuration, and the
                            // port is skipped.
                            if (protocolType.Text.ToString() == "")     //未识别的配置数据
                            {
                                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_UnidentifyParam]") { Source = LanguageSource });
                                MessageBox.Show(LanguageSource.LangText["Msg_UnidentifyParam"]);
                                // Setting the event and lowering the count let the loop move on;
                                // return leaves only this lambda, not the for loop.
                                _BulkDownloadAutoReset.Set();
                                _BulkDownloadCount--;
                                // The port leaves the total with the weight it was added with,
                                // taken from its own protocol code.
                                switch (((Protocol)_SerialPortManageDic[serName]._ProtocolTypeCode).ToString())
                                {
                                    case "FF":
                                        _TotalProgressCount -= 21;
                                        break;
                                    case "PA":
                                        _TotalProgressCount -= 21;
                                        break;
                                    case "G1003":
                                        _TotalProgressCount -= 3;
                                        break;
                                    case "DP":
                                        _TotalProgressCount -= DP_ParametricModbusDataSource.CMDCount == 0 ? 3 : 4;
                                        break;
                                }
                                // When no ports remain, the bulk download ends: the bar is hidden
                                // and both flags are cleared.
                                if (_BulkDownloadCount <= 0)
                                {
                                    _loading.Visibility = Visibility.Hidden;
                                    _BulkDownloadFlag = false;
                                    _ProgressStart = false;
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_FinishBulkDL]") { Source = LanguageSource });
                                }
                                return;
                            }
                            ushort protocolCode = 0;
                            // The selected text is mapped to a protocol code. "FF" and "PA" match
                            // the enum names and are parsed. "HART To Modbus" differs from its
                            // enum name, so it is mapped to G1003 directly. Any other text leaves the
                            // code at 0.
                            switch (this.protocolType.Text.ToString())
                            {
                                case "FF":
                                    protocolCode = ((UInt16)(Models.Protocol)Enum.Parse(typeof(Models.Protocol), this.protocolType.Text.ToString()));
                                    break;
                                case "PA":
                                    protocolCode = ((UInt16)(Models.Protocol)Enum.Parse(typeof(Models.Protocol), this.protocolType.Text.ToString()));
                                    break;
                                case "HART To Modbus":
                                    protocolCode = (ushort)Protocol.G1003;
                                    break;
                                case "DP":
                                    protocolCode = (ushort)Protocol.DP;
                                    break;
                            }
                            // A port missing from the dictionary gets nothing sent, and neither
                            // the event nor the count changes.
                            if (_SerialPortManageDic.ContainsKey(serName))
                            {
                                // Example: the text "HART To Modbus" gives G1003. A port whose
                                // code is FF is then skipped, and 21 is removed from the total.
                                if (_SerialPortManageDic[serName]._ProtocolTypeCode != protocolCode)
                                {
                                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_ProtocolMismatch]") { Source = LanguageSource });
                                    MessageBox.Show(LanguageSource.LangText["Msg_ProtocolMismatch"]);
                                    _BulkDownloadAutoReset.Set();
                                    _BulkDownloadCount--;
                                    switch (((Protocol)_SerialPortManageDic[serName]._ProtocolTypeCode).ToString())
                                    {
                                        case "FF":
                                            _TotalProgressCount -= 21;
                                            break;
                                        case "PA":
                                            _TotalProgressCount -= 21;
                                            break;
                                        case "G1003":
                                            _TotalProgressCount -= 3;
                                            break;
                                        case "DP":
                                            _TotalProgressCount -= DP_ParametricModbusDataSource.CMDCount == 0 ? 3 : 4;
                                            break;
                                    }
                                    if (_BulkDownloadCount <= 0)
                                    {
                                        _loading.Visibility = Visibility.Hidden;
                                        _BulkDownloadFlag = false;
                                        _ProgressStart = false;
                                        HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_FinishBulkDL]") { Source = LanguageSource });
                                    }
                                    return;
                                }
                                // Before sending, the port's handler for its own protocol gets the
                                // window's current data collections. FF and PA get the same ten
                                // shared lists, PA also gets its exclusive parameters, and HART
                                // and DP get their own sources.
                                switch (_SerialPortManageDic[serName]._ProtocolTypeCode)
                                {
                                    case (ushort)Protocol.FF:
                                        _SerialPortManageDic[serName]._FFH1DataHandle._PublicInfoList = PublicDataSource;
                                        _SerialPortManageDic[serName]._FFH1DataHandle._AnalogInputInfoList = AnalogInputDataSource;
                                        _SerialPortManageDic[serName]._FFH1DataHandle._AnalogOutputInfoList = AnalogOutputDataSource;
                                        _SerialPortManageDic[serName]._FFH1DataHandle._DigitalInputInfoList = DigitalInputDataSource;
                                        _SerialPortManageDic[serName]._FFH1DataHandle._DigitalOutputInfoList = DigitalOutputDataSource;
                                        _SerialPortManageDic[serName]._FFH1DataHandle._FloatDatasInfoList = FloatDataSource;
                                        _SerialPortManageDic[serName]._FFH1DataHandle._USIGN32DatasInfoList = UNSIGN32DataSource;
                                        _SerialPortManageDic[serName]._FFH1DataHandle._USIGN16DatasInfoList = UNSIGN16DataSource;
                                        _SerialPortManageDic[serName]._FFH1DataHandle._USIGN8DatasInfoList = UNSIGN8DataSource;
                                        _SerialPortManageDic[serName]._FFH1DataHandle._OctetInfoList = OctetStrDataSource;
                                        break;
                                    case (ushort)Protocol.PA:
                                        _SerialPortManageDic[serName]._PADataHandle._PublicInfoList = PublicDataSource;
                                        _SerialPortManageDic[serName]._PADataHandle._AnalogInputInfoList = AnalogInputDataSource;
                                        _SerialPortManageDic[serName]._PADataHandle._AnalogOutputInfoList = AnalogOutputDataSource;
                                        _SerialPortManageDic[serName]._PADataHandle._DigitalInputInfoList = DigitalInputDataSource;
                                        _SerialPortManageDic[serName]._PADataHandle._DigitalOutputInfoList = DigitalOutputDataSource;
                                        _SerialPortManageDic[serName]._PADataHandle._FloatDatasInfoList = FloatDataSource;
                                        _SerialPortManageDic[serName]._PADataHandle._USIGN32DatasInfoList = UNSIGN32DataSource;
                                        _SerialPortManageDic[serName]._PADataHandle._USIGN16DatasInfoList = UNSIGN16DataSource;
                                        _SerialPortManageDic[serName]._PADataHandle._USIGN8DatasInfoList = UNSIGN8DataSource;
                                        _SerialPortManageDic[serName]._PADataHandle._OctetInfoList = OctetStrDataSource;
                                        _SerialPortManageDic[serName]._PADataHandle._ExclusiveParamsInfoList = PA_ExclusiveParamsSource;
                                        break;
                                    case (ushort)Protocol.G1003:
                                        _SerialPortManageDic[serName]._HARTToModbusDataHandle._ModbusCfgList = HT_ModbusCfgDatasSource;
                                        _SerialPortManageDic[serName]._HARTToModbusDataHandle._HARTCfgList = HT_HARTCfgDatasSource;
                                        _SerialPortManageDic[serName]._HARTToModbusDataHandle._CustomCMDCfg = HMCustomCMDSource;
                                        break;
                                    case (ushort)Protocol.DP:
                                        _SerialPortManageDic[serName]._DPDataHandle._PublicInfoList = DP_PublicDataSource;
                                        _SerialPortManageDic[serName]._DPDataHandle._LoopModbusVM = DP_LoopModbusVMDataSource;
                                        _SerialPortManageDic[serName]._DPDataHandle._ParametricModbusSource = DP_ParametricModbusDataSource;
                                        break;
                                }
                                // All of the port's configuration goes out in this one call. On
                                // this path the count and the event are not changed here.
                                _SerialPortManageDic[serName].SetAllDeviceDatas();
                            }
                        }
                        else
                        {
                            // A disconnected port is reported by name, and then it is skipped the
                            // same way as an unidentified or mismatched one.
                            MessageBox.Show($"{serName}" + LanguageSource.LangText["Msg_DevDisconnect"]);
                            _BulkDownloadAutoReset.Set();
                            _BulkDownloadCount--;
                            // If the port name is not a key, the indexer throws
                            // KeyNotFoundException. Dispatcher.Invoke rethrows it on the worker,
                            // and the catch below handles it.
                            switch (((Protocol)_SerialPortManageDic[serName]._ProtocolTypeCode).ToString())
                            {
                                case "FF":
                                    _TotalProgressCount -= 21;
                                    break;
                                case "PA":
                                    _TotalProgressCount -= 21;
                                    break;
                                case "G1003":
                                    _TotalProgressCount -= 3;
                                    break;
                                case "DP":
                                    _TotalProgressCount -= DP_ParametricModbusDataSource.CMDCount == 0 ? 3 : 4;
                                    break;
                            }
                            if (_BulkDownloadCount <= 0)
                            {
                                _loading.Visibility = Visibility.Hidden;
                                _BulkDownloadFlag = false;
                                _ProgressStart = false;
                                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_FinishBulkDL]") { Source = LanguageSource });
                            }
                        }
                    }));
                }
            }
            catch (SystemException ex)
            {
                // The catch runs on the worker thread, so the failure text is set through the
                // Dispatcher. The loop has already ended, so the remaining ports are not
                // processed.
                this.Dispatcher.Invoke(new Action(() =>
                {
                    HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_BulkDownloadFail]") { Source = LanguageSource });
                }));
                WriteExceptionLog(ex);
            }
        }
        private void BulkDownload_ProgressChanged(object sender, ProgressChangedEventArgs e)
        {
            // Runs an empty action on the UI thread; download progress is not updated from here.
            this.Dispatcher.Invoke(new Action(() =>
            {

            }));
        }
        private void BulkDownload_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Only a cancelled run is handled: the bar is hidden and both progress counters are
            // zeroed. Other completions leave the bar and flags as they are.
            if (e.Cancelled)
            {
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_CancelBulkDL]") { Source = LanguageSource });
                _loading.Visibility = Visibility.Hidden;
                _TotalProgressCount = 0;
                _CurrentProgressCount = 0;
                return;
            }
        }
        #endregion

        #region 打印

        private void PrintWorker()
        {
            try
            {
                // The dialog is never shown. PrintDocument uses the dialog's default print queue
                // and ticket.
                PrintDialog printDialog = new PrintDialog();
                // The ParamDocument.xaml template is rendered with the rows in _MdPrintTable.
                FlowDocument f1 = PrintPreviewWindow.LoadDocumentAndRender("ParamDocument.xaml", _MdPrintTable, new FlowDocumentTable());
                // The description string is the job name shown in the print queue.
                printDialog.PrintDocument(((IDocumentPaginatorSource)f1).DocumentPaginator, "Modbus Parameter Document");
            }
            catch (SystemException ex)
            {
                WriteExceptionLog(ex);
            }
        }
        
        private void PrintReport_Clicked(object sender, RoutedEventArgs e)
        {
            try
            {
                // Handled is set before printing and again in finally, so it holds whether
                // printing succeeds or fails.
                e.Handled = true;
                // The print routine is picked by the protocol text shown. "HART To Modbus" is the
                // display text rather than an enum name, and any other or empty text prints
                // nothing.
                switch (protocolType.Text)
                {
                    case "PA":
                        PrintModbusToPADatas();
                        break;
                    case "FF":
                        PrintModbusToFFH1Datas();
                        break;
                    case "HART To Modbus":
                        PrintHARTToModbusDatas();
                        break;
                    case "DP":
                        PrintModbusToDPDatas();
                        break;
                }
            }
            catch (SystemException ex)
            {
                // Any SystemException from a print routine shows the print failure text and is
                // logged.
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_PrintFail]") { Source = LanguageSource });
                WriteExceptionLog(ex);
            }
            finally
            {
                e.Handled = true;
            }
        }
        #endregion
    }
}
