/*
 * Callback that gets a function code, the received bytes and a port state flag.
 */
namespace Modbus_Gateway_Tools.Models
{
    public delegate void RcvDatasHandleCallback(byte funcCode, byte[] rcvDatas, bool portState);
}
