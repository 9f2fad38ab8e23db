/*
 * Contract for rendering an untyped data object into a WPF FlowDocument.
 */
using System.Windows.Documents;

namespace Modbus_Gateway_Tools
{
    public interface IDocumentRenderer
    {
        void Render(FlowDocument doc, object data);
    }
}
