namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Status codes the PA handler reports: 5 and 6 are the status texts E_CRC and E_TIME.
    /// </summary>
    public enum return_Code : byte
    {
        _HandleSuccessCode = 0,
        _CRCErrCode = 5,
        _TimeOut = 6,
    }
}
