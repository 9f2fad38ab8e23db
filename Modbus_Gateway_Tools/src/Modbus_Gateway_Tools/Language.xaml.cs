/*
 * Dialog that hands back the language picked in cbLanguage: OK stores it in SelectedLanguage and
 * sets DialogResult true, while Cancel closes without setting either.
 */
using System.Windows;
using System.Windows.Controls;


namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// Language.xaml 的交互逻辑
    /// </summary>
    public partial class Language : Window
    {
        public Language()
        {
            InitializeComponent();
        }
        public string SelectedLanguage { get; set; }
        private void OK_Click(object sender, RoutedEventArgs e)
        {
            // Null if the selected value is not a string.
            SelectedLanguage = cbLanguage.SelectedValue as string;
            this.DialogResult = true;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
