using System;
using System.Windows;
using System.Windows.Documents;

namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// Builds the printable FlowDocument of the FlowDocument print path (PrintWorker, Print_DoWork).
    /// </summary>
    public static class PrintPreviewWindow
    {
        /// <summary>
        /// Loads the document compiled from the XAML page strTmplName, gives it data as its
        /// DataContext and lets renderer fill its tables.
        /// </summary>
        public static FlowDocument LoadDocumentAndRender(string strTmplName, object data, IDocumentRenderer renderer)
        {
            FlowDocument doc = (FlowDocument)Application.LoadComponent(new Uri(strTmplName, UriKind.Relative));
            doc.DataContext = data;
            renderer.Render(doc, data);
            return doc;
        }
    }
}
