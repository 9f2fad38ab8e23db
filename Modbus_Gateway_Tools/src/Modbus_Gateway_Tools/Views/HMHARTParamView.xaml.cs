using System.Windows.Controls;

namespace Modbus_Gateway_Tools.Views
{
    /// <summary>
    /// HART settings page of a HART to Modbus gateway (page 1). Its DataContext is the
    /// List&lt;HMHARTCfgParam&gt; that HARTToModbus reads and writes.
    /// </summary>
    public partial class HMHARTParamView : UserControl
    {
        public HMHARTParamView()
        {
            InitializeComponent();
        }
    }
}
