/*
 * Same shape as ReadAllDatasDelegate, but a separate type that does not convert to it.
 */
namespace Modbus_Gateway_Tools.Models
{
    public delegate void WriteAllDatasDelegate();
}
