namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Display codes the FF-H1 handler passes to UpdateDatasDispCallback. They equal the PA
    /// handler's read codes, so both meet the same PADataHandle.DispTypecode cases.
    /// </summary>
    public static class TabPageIndex
    {
        public const byte DEVICE = 1;
        public const byte PUBLIC = 2;
        public const byte AI = 3;
        public const byte AO = 4;
        public const byte DI = 5;
        public const byte DO = 6;
        public const byte FLOATSETTING = 7;
        public const byte U32INTUNITS = 8;
        public const byte U16INTUNITS = 9;
        public const byte U8INTUNITS = 10;
        public const byte OCTETSTRUNITS = 11;
    }
}
