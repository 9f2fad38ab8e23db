namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// 协议版本
    /// </summary>
    public static class ProtocolVersion
    {
        /// <summary>
        /// Protocol codes as the gateway reports them in register 0, the same numbers as
        /// Models.Protocol FF, PA, G1003 and DP.
        /// </summary>
        public enum ProtocolType : ushort
        {
            DP = 0x0306,
            PA = 0x0307,
            FF_H1 = 0x0313,
            HART = 0x1003
        }
    }
}
