/*
 * Callback that receives a single byte status code and returns nothing.
 */
namespace Modbus_Gateway_Tools
{
    public delegate void UpdateSetOutputDatasStatusCallback(byte statusCode);
}
