/*
 * Plain data holders with no change notification. PAGSDFile keeps descriptive strings for one
 * file. NameIDMap pairs a display name with an integer ID and serves as the item type of the
 * FunCode and DataType lists in PAParams and PA_ExclusiveParametersModel.
 */
namespace Modbus_Gateway_Tools.Models
{
    public class PAGSDFile
    {
        private string _GSDDiscription;
        private string _Data;
        private string _FileName;
        private string _AuthorInfo;
        private string _Caption;
        private string _ManufacturerAbbreviation;
        private string _Vendor_Name;
        private string _Model_Name;
        private string _Ident_Number;
        private string _Bitmap_Device;


        public string GSDDiscription
        {

            get { return _GSDDiscription; }
            set { _GSDDiscription = value; }
        }
       
        /// <summary>
        /// Date reads and writes the field _Data; the property and field names differ.
        /// </summary>
        public string Date
        {
            get { return _Data; }
            set { _Data = value; }
        }

        public string FileName
        {
            get { return _FileName; }
            set { _FileName = value; }
        }

        public string AuthorInfo
        {
            get { return _AuthorInfo; }
            set { _AuthorInfo = value; }
        }

        public string Caption
        {
            get { return _Caption; }
            set { _Caption = value; }
        }

        public string ManufacturerAbbreviation
        {
            get { return _ManufacturerAbbreviation; }
            set { _ManufacturerAbbreviation = value; }
        }

        public string Vendor_Name
        {
            get { return _Vendor_Name; }
            set { _Vendor_Name = value; }
        }

        public string Model_Name
        {
            get { return _Model_Name; }
            set { _Model_Name = value; }
        }
        public string Ident_Number
        {
            get { return _Ident_Number; }
            set { _Ident_Number = value; }
        }
        /// <summary>
        /// None of these setters validate or convert their input, so null or empty strings are
        /// stored as given.
        /// </summary>
        public string Bitmap_Device
        {
            get { return _Bitmap_Device; }
            set { _Bitmap_Device = value; }
        }
    }
    /// <summary>
    /// Unlike CBNameID, Name here is returned exactly as assigned, with no language lookup. Nothing
    /// in this class keeps IDs unique, so duplicates in a list are possible.
    /// </summary>
    public class NameIDMap
    {
        public string Name { get; set; }
        public int ID { get; set; }
    }
}
