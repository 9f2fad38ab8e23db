using System;
using System.Windows.Forms;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// The print preview of the reports: a Windows Forms PrintPreviewDialog that comes to the
    /// front when shown, since it is opened from the WPF main window and would otherwise open
    /// behind it.
    /// </summary>
    public class ActivePrintPreviewDialog : PrintPreviewDialog
    {
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            Activate();
        }
    }
}
