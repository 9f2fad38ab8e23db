namespace Modbus_Gateway_Tools.Controllers
{
    /// <summary>
    /// 串口管理
    /// </summary>
    public static class SerialPortManage
    {
        /// <summary>
        /// Gateway kinds by the protocol code the gateway reports when it comes online; the same
        /// values as Models.Protocol FF, PA, G1003 and DP.
        /// </summary>
        public enum MgrCode
        {
            DP_TO_Modbus = 774,
            PA = 775,
            FF = 787,
            HART_TO_Modbus = 4099
        }
    }
}
