using System.Windows.Controls;

namespace LoadingMask_Demo
{
    /// <summary>
    /// Overlay shown while a device operation runs; the caller shows and hides it.
    /// </summary>
    public partial class LoadingWait : UserControl
    {
        public LoadingWait()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows how many of the expected steps are done; a total of 0 shows an empty bar.
        /// </summary>
        public void SetValue(int current, int total)
        {
            progress.Maximum = total > 0 ? total : 1;
            progress.Value = total > 0 ? current : 0;
            percent.Text = total > 0 ? (current * 100 / total) + "%" : "";
        }
    }
}
