/*
 * Dialog that collects four serial settings from combo boxes. The constructor preselects the first
 * item of each box. OK copies each box's displayed item as text into BaudRate, DataBits, Parity
 * and StopBits and sets DialogResult, while Cancel closes without filling them.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.IO.Ports;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// SerialPortSetting.xaml 的交互逻辑
    /// </summary>
    public partial class SerialPortSetting : Window
    {
        public List<string> _BautRateList = new List<string>();
        public List<string> _DataBitsList = new List<string>();
        public List<string> _ParityList = new List<string>();
        public List<string> _StopBitsList = new List<string>();
        public string BaudRate { get; set; }
        public string DataBits { get; set; }
        public string Parity { get; set; }
        public string StopBits { get; set; }
        public SerialPortSetting()
        {
            InitializeComponent();
            bautRate.SelectedIndex = 0;
            dataBits.SelectedIndex = 0;
            parity.SelectedIndex = 0;
            stopBits.SelectedIndex = 0;
        }
        public void SerialPortSetting_Load()
        { }
        private void OK_Click(object sender, RoutedEventArgs e)
        {
              
            // SelectionBoxItem is the content shown in the closed combo box, so these strings are
            // the visible labels, not parsed numbers or enum values.
            BaudRate = bautRate.SelectionBoxItem.ToString();
            DataBits = dataBits.SelectionBoxItem.ToString();
            Parity = parity.SelectionBoxItem.ToString();
            StopBits = stopBits.SelectionBoxItem.ToString();
           
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
    /// <summary>
    /// Plain Name/ID pair with no behavior of its own.
    /// </summary>
    public class PortsParam
    {
         public string Name { get; set; }
         public int ID { get; set; }
    }
   
}
