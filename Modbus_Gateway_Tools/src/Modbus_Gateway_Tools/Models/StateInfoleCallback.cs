/*
 * Same parameters as OnlineCallback, but a distinct delegate type, so the two are not
 * interchangeable.
 */
namespace Modbus_Gateway_Tools.Models
{
    public delegate void StateInfoleCallback(byte funcCode, byte statusCode, string portName);
}
