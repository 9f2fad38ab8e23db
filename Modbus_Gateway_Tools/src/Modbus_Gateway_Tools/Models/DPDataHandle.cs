namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Display codes of the DP to Modbus handler. DP passes EnumFunCode values to the
    /// UpdateDatasDispCallback, so each code here equals the request it follows. They are case
    /// labels of the same switch as the PA and HART display codes, so they stay distinct from them.
    /// </summary>
    public static class DPDataHandle
    {
        public enum DispTypecode : byte
        {
            PublicDatas = 0x14,             // EnumFunCode.RQTPUBLICDATAS
            DevInfoList = 0x15,             // EnumFunCode.RQTEXCLUSIVE
            LoopModbusParams = 0x16,        // EnumFunCode.RQTLOOPCMD
            ParametricModbusParams = 0x17   // EnumFunCode.RQTPARAMETRIC
        }
    }
}
