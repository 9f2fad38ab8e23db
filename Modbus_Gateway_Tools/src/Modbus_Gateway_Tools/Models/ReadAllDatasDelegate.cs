/*
 * Parameterless void delegate that passes nothing in and returns nothing.
 */
namespace Modbus_Gateway_Tools.Models
{
    public delegate void ReadAllDatasDelegate();
}
