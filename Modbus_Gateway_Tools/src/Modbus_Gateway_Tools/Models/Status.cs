/*
 * Holds a single status text for display and raises PropertyChanged on every assignment, including
 * one that repeats the current value, so bound views refresh.
 */
using System.ComponentModel;

namespace Modbus_Gateway_Tools.Models
{
    class Status : INotifyPropertyChanged
    {
        private string _StatusInfo;
        public string StatusInfo
        {
            get { return _StatusInfo; }
            set { _StatusInfo = value; 
                OnPropertyChanged("StatusInfo");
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
