/*
 * Bindable counterpart of PAParams in which setters call Npc with the property's own name. Most
 * setters first compare against the stored value and return early if it is unchanged.
 * SelectedFunCodeID, DataType and Addr call Npc on every assignment, and FunCode never calls it.
 * SelectedFunCodeID is a ushort here but an int in PAParams, and DataType is a string here rather
 * than a list.
 */
using System.Collections.Generic;

namespace Modbus_Gateway_Tools.Models
{
    public class PA_ExclusiveParametersModel : APNpcBase
    {
		private string _ManufacturerID;
        private string _DevID;
        private string _Profile;
        private string _DevType;
        private string _DevSN;
        private string _DeviceAuthentication;
        private string _InstallationTime;
        private bool _IsEnabled;
        /// <summary>
        /// Copying from PAParams.SelectedFunCodeID needs an explicit cast. In an unchecked context
        /// an int of 70000 becomes 70000 − 65536 = 4464.
        /// </summary>
        private ushort _SelectedFunCodeID;
		private List<NameIDMap> _FunCode;
		private string _DataType;
		private string _Addr;
        public string ManufacturerID
        {
            get { return _ManufacturerID; }
            set
            {
                // string == compares text, so assigning an equal string, even a different
                // instance, returns here without calling Npc. The same holds for the other guarded
                // setters.
                if (_ManufacturerID == value) return;
                _ManufacturerID = value;
                Npc("ManufacturerID");
            }
        }
        public string DevID
        {
            get { return _DevID; }
            set
            {
                if (_DevID == value) return;
                _DevID = value;
                Npc("DevID");
            }
        }
        public string Profile
        {
            get { return _Profile; }
            set
            {
                if (_Profile == value) return;
                _Profile = value;
                Npc("Profile");
            }
        }
        public string DevType
        {
            get { return _DevType; }
            set
            {
                if (_DevType == value) return;
                _DevType = value;
                Npc("DevType");
            }
        }
        public string DevSN
        {
            get { return _DevSN; }
            set
            {
                if (_DevSN == value) return;
                _DevSN = value;
                Npc("DevSN");
            }
        }
        public string DeviceAuthentication
        {
            get { return _DeviceAuthentication; }
            set
            {
                if (_DeviceAuthentication == value) return;
                _DeviceAuthentication = value;
                Npc("DeviceAuthentication");
            }
        }
        public string InstallationTime
        {
            get { return _InstallationTime; }
            set
            {
                if (_InstallationTime == value) return;
                _InstallationTime = value;
                Npc("InstallationTime");
            }
        }
        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set
            {
                // Assigning the current bool value again returns early and calls Npc zero times.
                if (_IsEnabled == value) return;
                _IsEnabled = value;
                Npc("IsEnabled");
            }
        }
        public ushort SelectedFunCodeID
        {
            get { return _SelectedFunCodeID; }
            set
            {
                // This setter has no equality check, so assigning the same ID still calls Npc.
                _SelectedFunCodeID = value;
                Npc("SelectedFunCodeID");
            }
        }
        public List<NameIDMap> FunCode
        {
            get { return _FunCode; }
            // Npc is not called here, and adding to or removing from the list calls it neither.
            set { _FunCode = value; }
        }


		public string DataType
		{
			get { return _DataType; }
			// Npc is called on every assignment, including one with an unchanged value, and the
			// same is true of Addr below.
			set { _DataType = value;  Npc("DataType"); }
		}

        public string Addr
        {
            get { return _Addr; }
            set { _Addr = value; Npc("Addr"); }
        }
       
    }
}
