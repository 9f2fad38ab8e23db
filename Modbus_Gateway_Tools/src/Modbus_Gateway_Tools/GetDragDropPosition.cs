/*
 * Callback that computes a WPF Point for a given input element.
 */
using System.Windows;

namespace Modbus_Gateway_Tools
{
    public delegate Point GetDragDropPosition(IInputElement theElement);
}
