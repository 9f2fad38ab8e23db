using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.ViewModels
{
    /// <summary>
    /// DataContext of Dg2: the rows of one data table and its check, which makes row 0 the
    /// template for every row. The check is kept on row 0's IsChecked, which the writes send.
    /// </summary>
    public class Dg2ViewModel : INotifyPropertyChanged
    {
        public IEnumerable<DgInfo2> Source { get; set; }

        private string _CheckTips;
        /// <summary>
        /// Set with a language-pack key (or empty); the getter returns its translation.
        /// </summary>
        public string CheckTips
        {
            get { return string.IsNullOrEmpty(_CheckTips) ? string.Empty : App.Source.LangText[_CheckTips]; }
            set { _CheckTips = value; OnPropertyChanged("CheckTips"); }
        }

        private bool _IsChecked;
        public bool IsChecked
        {
            get { return _IsChecked; }
            set
            {
                _IsChecked = value;
                // Source is set first, so the check lands on row 0 of the table shown.
                DgInfo2 first = Source == null ? null : Source.FirstOrDefault();
                if (first != null)
                {
                    first.IsChecked = value;
                }
                OnPropertyChanged("IsChecked");
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
