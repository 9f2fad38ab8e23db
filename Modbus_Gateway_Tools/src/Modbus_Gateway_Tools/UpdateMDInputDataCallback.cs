/*
 * Callback that receives a whole List of InputDataModel items at once.
 */
using System.Collections.Generic;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools
{
    public delegate void UpdateMDInputDataCallback(List<InputDataModel> datas);

}
