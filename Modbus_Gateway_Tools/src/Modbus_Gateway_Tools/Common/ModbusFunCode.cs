namespace Modbus_Gateway_Tools.Common
{
    /// <summary>
    /// Internal request codes of the HART to Modbus handler, sent as a byte with each request and
    /// handed back with its reply. Reads are at or below 0x32 and writes above, as
    /// DecodingModbusDatas tells them apart; the values follow FuncCode's READ_HM*/WRITE_HM*.
    /// The main window's display switch meets the read codes through
    /// HARTToModbusDataHandle.DispTypecode (13, 14 and Error for the three pages) and
    /// PADataHandle.DispTypecode (17 to 19, 103); its reply switch takes ReadAll, WriteAll and
    /// SetOutputDatas as 60, 61 and 103.
    /// </summary>
    public enum ModbusFunCode : byte
    {
        GetModbusCfgDatas = 13,
        GetHARTCfgDatas = 14,
        GetCustomCMD = 15,
        /// <summary>
        /// Never a request; also the display code that shows the custom command table once
        /// ReadUserCMDCfgDatas has read it.
        /// </summary>
        Error = 16,
        GetStatusDatas = 17,
        RqtInputDatas = 18,
        RqtOutputDatas = 19,
        ReadAll = 60,
        WriteAll = 61,
        SetModbusCfgDatas = 100,
        SetHARTCfgDatas = 101,
        SetCustomCMD = 102,
        SetOutputDatas = 103,
        SetCustomCMDCount = 104,
    }
}
