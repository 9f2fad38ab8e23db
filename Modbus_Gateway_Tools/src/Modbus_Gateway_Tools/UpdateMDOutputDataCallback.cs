/*
 * Callback that receives a whole List of OutputDataModel items at once.
 */
using System.Collections.Generic;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools
{
    public delegate void UpdateMDOutputDataCallback(List<OutputDataModel> datas);
}
