namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// 发送命令
    /// </summary>
    public static class SendCommand
    {
        /// <summary>
        /// Data groups in the order of the page menu (CbSelectModel), public parameters first.
        /// </summary>
        public enum AnxDataType : byte
        {
            PublicParamater,
            AnalogInput,
            AnalogOutput,
            DigitalInput,
            DigitalOutput,
            FloatDatas,
            UNSIGN32Datas,
            UNSIGN16Datas,
            UNSIGN8Datas,
            OctetStrDatas
        }
    }
}
