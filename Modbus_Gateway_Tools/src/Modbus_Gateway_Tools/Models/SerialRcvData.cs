/*
 * Pairs a function code byte with the bytes received for it.
 */
namespace Modbus_Gateway_Tools.Models
{
    public class SerialRcvData
    {
        public byte FuncCode { get; set; }
        public byte[] RcvDatas { get; set; }
    }
}
