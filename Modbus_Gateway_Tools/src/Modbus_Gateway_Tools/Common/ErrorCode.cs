namespace Modbus_Gateway_Tools.Common
{
    /// <summary>
    /// Status reported with each HART to Modbus reply. Error and TimeOut equal
    /// SerialPortOper.StatusCode's E_CRC and E_TIME, so the main window shows their texts.
    /// </summary>
    public enum ErrorCode : byte
    {
        NoError = 0,
        Error = 5,
        TimeOut = 6,
    }
}
