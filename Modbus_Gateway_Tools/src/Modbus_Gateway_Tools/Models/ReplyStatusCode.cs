namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Status codes handed to the online callback: 0 success, 6 three missed replies.
    /// </summary>
    public enum ReplyStatusCode : byte
    {
        OK = 0,
        Timeout = 6
    }
}
