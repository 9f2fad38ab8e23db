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

    /// <summary>
    /// MainWindow._WorkMode: UI (1) means the tables hold data loaded from a library file.
    /// </summary>
    public enum WorkModeEnum
    {
        UI = 1
    }
}
