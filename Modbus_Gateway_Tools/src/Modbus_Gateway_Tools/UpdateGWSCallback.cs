/*
 * Callback that receives an HMGatewayStatus instance and returns nothing.
 */
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools
{
    public delegate void UpdateGWSCallback(HMGatewayStatus datas);
}
