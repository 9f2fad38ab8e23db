/*
 * Protocol identifiers: CUSTOM through MTCP take 0 to 4, and the rest have explicit,
 * non-sequential values.
 */
namespace Modbus_Gateway_Tools.Models
{
    public enum Protocol
    {
        CUSTOM,
        COM,
        CAN,
        MODB,
        MTCP,
        /// <summary>
        /// Values are explicit from here on, so inserting entries above does not shift them.
        /// </summary>
        DP = 774,
        PA = 775,
        PN = 8,
        G1003 = 4099,
        WH = 11,
        FF = 787,
        HSES = 14,
        DN = 16,
        EIP = 17,
        PL = 19,
        ECAT = 20,
        CCL = 21
    }
}
