namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Holds the display codes the main window's UpdateTableDatasDis switches on.
    /// </summary>
    public static class PADataHandle
    {
        /// <summary>
        /// Each value equals the code a handler passes to UpdateDatasDispCallback: the PA read
        /// codes (PAFunctionCodeList, which FF-H1's TabPageIndex repeats) and the HART gateway
        /// codes. They stay clear of HART's 13 to 15, DP's 0x14 to 0x17 and the 62 handled apart.
        /// </summary>
        public enum DispTypecode : byte
        {
            DevInfo = 1,
            PublicDatas = 2,
            AnalogInputDatas = 3,
            AnalogOutputDatas = 4,
            DigitalInputDatas = 5,
            DigitalOutputDatas = 6,
            FloatParamsDatas = 7,
            Unsigned32Datas = 8,
            Unsigned16Datas = 9,
            Unsigned8Datas = 10,
            OctetDatas = 11,
            FaultSet = 12,
            GateWayStatus = 17,
            ModbusSlaveInputData = 18,
            ModbusSlaveOutputData = 19,
            ExclusiveDatas = 24,
            SetAllOutputValue = 103,
        }
    }
}
