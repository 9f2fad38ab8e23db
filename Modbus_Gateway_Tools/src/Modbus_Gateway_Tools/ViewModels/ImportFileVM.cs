/*
 * Exposes file-save naming state to a bound view. Every property reads and writes the member of
 * the same name on one FileSave instance, then raises PropertyChanged with its own name. No checks
 * happen here; whatever the view writes goes straight to the model.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Modbus_Gateway_Tools.ViewModels
{
    class ImportFileVM : INotifyPropertyChanged
    {
        /// <summary>
        /// Created in the constructor and never replaced, so all properties share this one object.
        /// </summary>
        private Models.FileSave fileSave;
        public ImportFileVM()
        {
            fileSave = new Models.FileSave();
        }


        public List<string> DicNamesList
        {
            get
            {
                return fileSave.DicNamesList;
            }

            set
            {
                fileSave.DicNamesList = value;
                OnPropertyChanged("DicNamesList");
            }
        }
        public string DicName
        {
            get
            {
                return fileSave.DicName;
            }

            set
            {
                fileSave.DicName = value;
                OnPropertyChanged("DicName");
            }
        }
        public string SelectedValue
        {
            get
            {
                return fileSave.SelectedValue;
            }

            set
            {
                fileSave.SelectedValue = value;
                OnPropertyChanged("SelectedValue");
            }
        }
        public int DicNameSelectedIndex
        {
            get
            {
                return fileSave.DicNameSelectedIndex;
            }
            set
            {
                fileSave.DicNameSelectedIndex = value;
                OnPropertyChanged("DicNameSelectedIndex");
            }
        }
        public string SaveName
        {
            get
            {
                return fileSave.SaveName;
            }
            set
            {
                fileSave.SaveName = value;
                OnPropertyChanged("SaveName");
            }
        }


        

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// When nothing is subscribed, the null check skips the call. Otherwise handlers get this
        /// view model as the sender and the given name.
        /// </summary>
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
