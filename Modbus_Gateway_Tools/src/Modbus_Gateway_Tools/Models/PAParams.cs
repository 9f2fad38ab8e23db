/*
 * Plain parameter record with no change notification. For data types and function codes it holds a
 * list of NameIDMap options alongside a separate selected index and selected ID. The class itself
 * keeps no link between a list, its index and its ID, so callers must set all of them together.
 */
using System.Collections.Generic;

namespace Modbus_Gateway_Tools.Models
{
    public class PAParams
    {
        private string _ManufacturerID;
        private string _DevID;
        private string _Profile;
        private string _DevType;
        private string _DevSN;
        private string _DeviceAuthentication;
        private string _InstallationTime;
        /// <summary>
        /// IsEnableSet and IsEnabled are independent flags, and neither setter touches the other.
        /// </summary>
        private bool _IsEnableSet;
        private bool _IsEnabled;
        private string _Addr;
        private int _SelectedDataTypeID;
		/// <summary>
		/// Defaults to null until assigned, so callers must check it before enumerating.
		/// </summary>
		private List<NameIDMap> _DataType;
        private int _SelectedFunCodeID;
        private List<NameIDMap> _FunCode;

		public string ManufacturerID
		{
			get { return _ManufacturerID; }
			set { _ManufacturerID = value; }
		}
		public string DevID
		{
			get { return _DevID; }
			set { _DevID = value; }
		}
		public string Profile
		{
			get { return _Profile; }
			set { _Profile = value; }
		}
		public string DevType
		{
			get { return _DevType; }
			set { _DevType = value; }
		}
        /// <summary>
        /// A plain auto-property with no matching option list in this class.
        /// </summary>
        public int SelectedReadModeIndex { get; set; }
        public string Date { get; set; }
        public string DevSN
        {
            get { return _DevSN; }
            set { _DevSN = value; }
        }
        public string DeviceAuthentication
        {
            get { return _DeviceAuthentication; }
            set { _DeviceAuthentication = value; }
        }
        public string InstallationTime
        {
            get { return _InstallationTime; }
            set { _InstallationTime = value; }
        }
        public bool IsEnableSet
        {
            get { return _IsEnableSet; }
            set { _IsEnableSet = value; }
        }
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set { _IsEnabled = value; }
        }
        public string Addr
        {
            get { return _Addr; }
            set { _Addr = value; }
        }
        /// <summary>
        /// This index is a ushort, while SelectedDataTypeID is an int. Copying one into the other
        /// needs a cast, and neither is checked against DataType's Count.
        /// </summary>
        public ushort SelectedDataTypeIndex { get; set; }
        public int SelectedDataTypeID
        {
            get { return _SelectedDataTypeID; }
            set { _SelectedDataTypeID = value; }
        }
        public List<NameIDMap> DataType
        {
            get { return _DataType; }
            set { _DataType = value; }
        }
        /// <summary>
        /// Same index and ID pairing as for data types. Changing SelectedFunCodeIndex leaves
        /// SelectedFunCodeID unchanged.
        /// </summary>
        public ushort SelectedFunCodeIndex { get; set; }
        public int SelectedFunCodeID
        {
            get { return _SelectedFunCodeID; }
            set { _SelectedFunCodeID = value; }
        }
        public List<NameIDMap> FunCode
        {
            get { return _FunCode; }
            set { _FunCode = value; }
        }
	}
}
