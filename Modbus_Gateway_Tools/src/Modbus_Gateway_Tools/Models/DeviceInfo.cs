/*
 * Holds a device's manufacturer ID, device type and protocol type strings for binding, and raises
 * PropertyChanged on every set, even when the value is unchanged. It has its own notification code
 * rather than deriving from APNpcBase, and OnPropertyChanged is public so other code can raise the
 * event.
 */
using System.ComponentModel;

namespace Modbus_Gateway_Tools.Models
{
    public class DeviceInfo : INotifyPropertyChanged
    {
        private string _MfgID;
        public string MfgID
        {
            get { return _MfgID; }
            set
            {
                _MfgID = value;
                OnPropertyChanged("MfgID");
            }
        }

        private string _DeviceType;
        public string DeviceType
        {
            get { return _DeviceType; }
            set
            {
                _DeviceType = value;
                OnPropertyChanged("DeviceType");
            }
        }

        private string _ProtocolType;
        public string ProtocolType
        {
            get { return _ProtocolType; }
            set
            {
                _ProtocolType = value;
                OnPropertyChanged("ProtocolType");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }


}
