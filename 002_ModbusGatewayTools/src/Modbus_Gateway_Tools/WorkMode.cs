namespace Modbus_Gateway_Tools
{
    /// <summary>
    /// Unlike State, there is no None member, so the default value is Online.
    /// </summary>
    public enum WorkMode
    {
        Online,
        Offline
    }
}
