namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// 设备处理
    /// </summary>
    public static class DeviceHandleBase
    {
        /// <summary>
        /// Function code of a request; 0 is the online request (ModbusModel.RequestOnline).
        /// </summary>
        public enum RequestTypecode : byte
        {
            Login = 0
        }
    }
}
