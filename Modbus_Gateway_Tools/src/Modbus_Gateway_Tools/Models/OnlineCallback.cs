/*
 * Callback that gets a function code, a status code and a port name.
 */
namespace Modbus_Gateway_Tools.Models
{
    public delegate void OnlineCallback(byte funcCode, byte statusCode, string portName);
}
