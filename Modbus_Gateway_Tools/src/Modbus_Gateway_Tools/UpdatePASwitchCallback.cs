/*
 * Callback that receives a single boolean value and returns nothing.
 */
namespace Modbus_Gateway_Tools
{
    public delegate void UpdatePASwitchCallback(bool data);
}
