/*
 * Callback that gets a function code and a port name, and returns nothing.
 */
namespace Modbus_Gateway_Tools.Models
{
    public delegate void UpdateDatasDispCallback(byte funcCode, string portName);
}
