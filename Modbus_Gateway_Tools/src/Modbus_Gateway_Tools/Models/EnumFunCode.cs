namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Request tags of the DP to Modbus handler (DP.cs). The reads take the same values as the
    /// case labels of DP.DecodingModbusDatas and timer_Elapsed, and the display codes handed to
    /// the main window are the values of DPDataHandle.DispTypecode. READALL and WRITEALL are the
    /// completion codes that the main window's status handler takes for every protocol.
    /// </summary>
    public enum EnumFunCode : byte
    {
        REQONLINE = 0x00,
        RQTMFT = 0x01,
        REQSWITCH = 0x0C,
        RQTPUBLICDATAS = 0x14,
        READEXCLUSIVE = 0x15,
        RQTEXCLUSIVE = 0x15,
        READLOOPCMD = 0x16,
        RQTLOOPCMD = 0x16,
        READPARAMETRIC = 0x17,
        RQTPARAMETRIC = 0x17,
        READLOOPCMDCOUNT = 0x19,
        GETGSDVALUE = 0x1A,
        READALL = 60,
        WRITEALL = 61
    }

    /// <summary>
    /// Failure codes the DP handler reports beside the Modbus exception codes (1 to 4) and the
    /// CRC failure (5).
    /// </summary>
    public enum EnumStatusCode : byte
    {
        TIMEOUT_STATUS = 6,
        BAD_STATUS = 7,
        CHECK_DATAS_ERROR = 8
    }
}
