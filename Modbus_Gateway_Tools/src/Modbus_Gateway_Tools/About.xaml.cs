/*
 * Shows the about window, writing the running assembly's version into tbVersion once, at
 * construction.
 */
using System.Reflection;
using System.Windows;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// About.xaml 的交互逻辑
    /// </summary>
    public partial class About : Window
    {
        public About()
        {
            InitializeComponent();
            tbVersion.Text = Assembly.GetExecutingAssembly().GetName().Version.ToString();
        }
    }
}
