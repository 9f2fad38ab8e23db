namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Positions of the page menu (CbSelectModel). FF and PA use Original to Octet, HART to Modbus
    /// uses HTMD_Modbus, HTMD_HART and HTMD_CustomCMD.
    /// </summary>
    public enum GrdViewModel
    {
        Original = 0,
        AI,
        AO,
        DI,
        DO,
        Float,
        U32,
        U16,
        U8,
        Octet,
        HTMD_Modbus = 0,
        HTMD_HART = 1,
        HTMD_CustomCMD = 2
    }
}
