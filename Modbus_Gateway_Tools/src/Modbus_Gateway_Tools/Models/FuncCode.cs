namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Function codes are sent as a byte, so values must stay within 0 to 255. A member without a
    /// value takes the previous value plus one, so inserting a member shifts every later code in
    /// its group.
    /// </summary>
    public enum FuncCode : byte
    {
        RQT_ONLINE = 0,//0x00
        RQT_MFTINFO = 1,

        /// <summary>
        /// 读公开参数
        /// </summary>
        READ_PUBLIC = 2,
        /// <summary>
        /// This continues from READ_PUBLIC as 3, and the read codes end with READ_DP_GSDVALUE at
        /// 26.
        /// </summary>
        READ_ANALOGINPUT,
        READ_ANALOGOUTPUT,
        READ_DIGITALINPUT,
        READ_DIGITALOUTPUT,

        /// <summary>
        /// 读取浮点输出1~4：30022~30039
        /// </summary>
        READ_FLOATINPUT,

        /// <summary>
        /// 读取无符号下输出1~4：30042~30059
        /// </summary>
        READ_USIGN32DATAS,

        /// <summary>
        /// 读取无符号下输出1~8：30062~30077
        /// </summary>
        READ_USIGN16DATAS,

        /// <summary>
        /// 读取无符号下输出1~16：30082~30097
        /// </summary>
        READ_USIGN8DATAS,

        /// <summary>
        /// 读取八字节输出1~2：30122~30137
        /// </summary>
        READ_OTECT,

        /// <summary>
        /// 读取所有开关状态
        /// </summary>
        READ_SWTICH,

        /// <summary>
        /// 读取Modbus配置：30002~30012,30062~30099,30402~30431,40002~40011
        /// </summary>
        READ_HMMODBUSCFG,

        /// <summary>
        /// 读取HART配置：40022~40047，40062~40101
        /// </summary>
        READ_HMHARTCFG,

        /// <summary>
        ///读取自定义命令：40102~40141
        /// </summary>
        READ_HMCUSTOMCMD,

        /// <summary>
        /// 读取用户自定义命令
        /// </summary>
        READ_USERCMD,

        /// <summary>
        /// 读取状态信息：40142~40149
        /// </summary>
        READ_HMSTATUS,
        READ_HMINPUTDATAS,
        READ_HMOUTPUTDATAS,

        /// <summary>
        /// DP and PA reads take 20 to 26, which is still below the write block at 50.
        /// </summary>
        READ_DP_PUBLIC,
        READ_DP_EXCLUSIVEPARAM,
        READ_DP_LOOPMODBUS,
        READ_DP_PARAMETRICMODBUS,
        READ_PA_EXCLUSIVEPARAM,
        READ_DP_LOOPCFGDATACOUNT,
        READ_DP_GSDVALUE,

        /// <summary>
        /// 写公开参数
        /// </summary>
        WRITE_PUBLIC = 50,

        /// <summary>
        /// 写模拟输入1~4
        /// </summary>
        WRITE_ANALOGINTPUT,

        /// <summary>
        /// 写模拟输出1~8
        /// </summary>
        WRITE_ANALOGOUTPUT,

        /// <summary>
        /// 写数字输入1~16
        /// </summary>
        WRITE_DIGITALINPUT,

        /// <summary>
        /// 写数字输出1~16
        /// </summary>
        WRITE_DIGITALOUTPUT,

        /// <summary>
        /// 写浮点输出1~4
        /// </summary>
        WRITE_FLOATOUTPUT,

        /// <summary>
        /// 写无符号数32输出1~4
        /// </summary>
        WRITE_USIGN32DATAS,

        /// <summary>
        /// 写无符号数16位输出1~8
        /// </summary>
        WRITE_USIGN16DATAS,

        /// <summary>
        /// 写无符号输出1~16
        /// </summary>
        WRITE_USIGN8DATAS,

        /// <summary>
        /// 写八字节输出1~2
        /// </summary>
        WRITE_OTECT,
        /// <summary>
        /// READALL_COMPLETE is 60 and WRITEALL_COMPLETE is 61, so they fall inside the write block.
        /// </summary>
        READALL_COMPLETE,
        WRITEALL_COMPLETE,
        WRITE_DEVINFO,
        WRITE_CURRENTPAGE,
        WRITE_AIISCHECKED,
        WRITE_AOISCHECKED,
        WRITE_DIISCHECKED,
        WRITE_DOISCHECKED,
        WRITE_FLOATISCHECKED,
        WRITE_UNSIGN32ISCHECKED,
        WRITE_UNSIGN16ISCHECKED,
        WRITE_UNSIGN8ISCHECKED,
        WRITE_OCTETISCHECKED,
        /// <summary>
        /// WRITE_ERRORPARAM is 73, which leaves a gap before the explicit 100.
        /// </summary>
        WRITE_ERRORPARAM,

        WRITE_HMMODBUSCFG = 100,
        WRITE_HMHARTCFG,
        WRITE_USERCMD,
        WRITE_HMOUTPUT,
        WRITE_CMDCOUNT,
        /// <summary>
        /// The DP write block runs from 120 to 128, ending with WRITE_DP_RESTOREFACTORY.
        /// </summary>
        WRITE_DP_PUBLIC = 120,
        WRITE_DP_EXCLUSIVEPARAM,
        WRITE_DP_LOOPMODBUS,
        WRITE_DP_PARAMETRICMODBUS,
        WRITE_DP_LOOPMODBUSISCHECKED,
        WRITE_DP_PARAMETRICMODBUSISCHECKED,
        WRITE_DP_LOOPCMDCOUNT,
        WRITE_DP_GSDVALUE,
        WRITE_DP_RESTOREFACTORY,
    }
}
