namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// 串口操作
    /// </summary>
    public static class SerialPortOper
    {
        /// <summary>
        /// Reply status bytes 0 to 8, the keys of MainWindow's status text dictionary.
        /// </summary>
        public enum StatusCode : byte
        {
            E_SUCCESS,
            E_FUNCTION,
            E_ADDRESS,
            E_VALUE,
            E_SLAVE,
            E_CRC,
            E_TIME,
            E_COMMUNICATION,
            E_UNKNOWN
        }
    }
}
