/*
 * Callback that receives its device info entries as one List<string>.
 */
using System.Collections.Generic;

namespace Modbus_Gateway_Tools.Models
{
    public delegate void DeviceInfoleCallback(List<string> devInfoList);
}
