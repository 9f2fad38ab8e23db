namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Positions of the FF-H1 pages in the page combo box, as SetCurrentPageDatas receives them.
    /// </summary>
    public static class PageIndex
    {
        public const int PUBLIC = 0;
        public const int ANALOG_INPUT = 1;
        public const int ANALOG_OUTPUT = 2;
        public const int DIGITAL_INPUT = 3;
        public const int DIGITAL_OUTPUT = 4;
        public const int FLOATSETTING = 5;
        public const int U32INTUNITS = 6;
        public const int U16INTUNITS = 7;
        public const int U8INTUNITS = 8;
        public const int OCTETSTRUNITS = 9;
    }
}
