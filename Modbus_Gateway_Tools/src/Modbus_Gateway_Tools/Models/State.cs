/*
 * Three-state status whose default, None (0), is what an unset field holds.
 */
namespace Modbus_Gateway_Tools.Models
{
    public enum State
    {
        None,
        Online,
        Offline
    }
}
