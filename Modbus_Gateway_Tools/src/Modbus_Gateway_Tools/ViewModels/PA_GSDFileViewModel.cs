namespace Modbus_Gateway_Tools.ViewModels
{
    /// <summary>
    /// View model of the PA GSD file page: PAParamsViewModel already reads the GSD template
    /// Conf\PRINEVIO0000 into the fields the page shows (DevID, FileName, GSDDiscription,
    /// ManufacturerAbbreviation, Vendor_Name, Model_Name, AuthorInfo, _FilePath).
    /// </summary>
    public class PA_GSDFileViewModel : PAParamsViewModel
    {
    }
}
