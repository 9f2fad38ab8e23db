namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Work codes of the PA handler, sent as a byte and numbered as FuncCode. Reads lie at or
    /// below WriteDevPublicInfoFunode (50), whose replies are decoded as data; the other writes
    /// lie above it. ReadDevAllFunode, WriteDevAllFunode and WriteDevExclusiveFunode are the 60,
    /// 61 and 62 the main window's reply handler switches on, and ReadDevSwitchFunode its 12.
    /// </summary>
    public enum PAFunctionCodeList
    {
        ReadDevOnlineFunode = 0,
        ReadDevMftFunode = 1,
        ReadDevPublicInfoFunode = 2,
        ReadDevAIDatasFunode = 3,
        ReadDevAODatasFunode = 4,
        ReadDevDIDatasFunode = 5,
        ReadDevDODatasFunode = 6,
        ReadDevFloatDatasFunode = 7,
        ReadDevUNSIGN32DatasFunode = 8,
        ReadDevUNSIGN16DatasFunode = 9,
        ReadDevUNSIGN8DatasFunode = 10,
        ReadDevOctetFunode = 11,
        ReadDevSwitchFunode = 12,
        ReadDevExclusiveFunode = 24,

        WriteDevPublicInfoFunode = 50,
        WriteDevAIDatasFunode = 51,
        WriteDevAODatasFunode = 52,
        WriteDevDIDatasFunode = 53,
        WriteDevDODatasFunode = 54,
        WriteDevFloatDatasFunode = 55,
        WriteDevUNSIGN32DatasFunode = 56,
        WriteDevUNSIGN16DatasFunode = 57,
        WriteDevUNSIGN8DatasFunode = 58,
        WriteDevOctetFunode = 59,
        ReadDevAllFunode = 60,
        WriteDevAllFunode = 61,
        WriteDevExclusiveFunode = 62,
        WriteDevAIIsCheckedFunode = 64,
        WriteDevAOIsCheckedFunode = 65,
        WriteDevDIIsCheckedFunode = 66,
        WriteDevDOIsCheckedFunode = 67,
        WriteDevFLOATIsCheckedFunode = 68,
        WriteDevUNSIGN32IsCheckedFunode = 69,
        WriteDevUNSIGN16IsCheckedFunode = 70,
        WriteDevUNSIGN8IsCheckedFunode = 71,
        WriteDevOCTETIsCheckedFunode = 72,
    }
}
