using Modbus_Gateway_Tools.Common;

namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Holds the display codes of the HART to Modbus pages that the main window's
    /// UpdateTableDatasDis switches on.
    /// </summary>
    public static class HARTToModbusDataHandle
    {
        /// <summary>
        /// Each value is the code HARTToModbus passes to UpdateDatasDispCallback for that page:
        /// page 0 after the Modbus settings, page 1 after the HART settings, page 2 after the
        /// custom command table (sent as ModbusFunCode.Error). They stay clear of PA's 1 to 12,
        /// 17 to 19, 24 and 103, DP's 0x14 to 0x17 and the 62 handled apart.
        /// </summary>
        public enum DispTypecode : byte
        {
            DevInfo = (byte)ModbusFunCode.GetModbusCfgDatas,
            HARTCfg = (byte)ModbusFunCode.GetHARTCfgDatas,
            CustomCMD = (byte)ModbusFunCode.Error,
        }
    }
}
