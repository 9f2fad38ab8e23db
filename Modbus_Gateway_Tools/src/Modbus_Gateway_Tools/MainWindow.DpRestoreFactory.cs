/*
 * Handles the restore-factory command: after an OK/Cancel confirmation it works out a serial port
 * name from the node selected in the left tree menu and asks that port's DP data handler, if one
 * is registered, to restore factory settings. Any exception is logged and the help area is bound
 * to a failure message.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// MainWindow.xaml 的交互逻辑
    /// </summary>
    public partial class MainWindow
    {

        /// <summary>
        /// 恢复出厂设置：确认后，对左侧菜单所选串口下的设备执行恢复出厂设置。
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void DP_RestoreFactory_Clicked(object sender, RoutedEventArgs e)
        {

            try
            {
                // Marking the event handled stops the routed click from reaching handlers further
                // up the element tree.
                e.Handled = true;

                if (MessageBox.Show(App.Source.LangText["Msg_IsRestoreFactory"],
                    App.Source.LangText["Msg_IsRestoreFactoryCaption"], MessageBoxButton.OKCancel, MessageBoxImage.Question) == MessageBoxResult.Cancel)
                    return;

                string portName = string.Empty;
                _RtlFlag = false;
                var item = this.FindTreeViewItem(this.TvLeftMenu);

                if (item == null)
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }

                // A selected node with no parent TreeViewItem is at the top level of the tree and
                // is rejected with the same no-device message.
                if (item.Parent as TreeViewItem == null)
                {
                    MessageBox.Show(LanguageSource.LangText["Msg_NoDev"]);
                    return;
                }

                // A leaf node is replaced by its parent, so its header supplies the port name; for
                // example, selecting a leaf under a node headed "COM3" gives portName "COM3".
                if (!item.HasItems)
                {
                    item = item.Parent as TreeViewItem;
                }
                portName = item.Header.ToString();

                statusInfo.Text = string.Empty;

                // If the port is not in the dictionary or has no DP handler, nothing happens and
                // no message is shown.
                if (_SerialPortManageDic.ContainsKey(portName) && _SerialPortManageDic[portName]._DPDataHandle != null)
                    _SerialPortManageDic[portName]._DPDataHandle.RestoreFactorySettings();
            }
            catch (Exception ex)
            {
                // The text is bound through the language source rather than copied, so the failure
                // message follows a language switch.
                HelpInfo.SetBinding(TextBlock.TextProperty, new Binding("LangText[Msg_DLDGFail]") { Source = LanguageSource });
                this.WriteExceptionLog(ex);
            }
        }

    }
}
