using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.ViewModels
{
    /// <summary>
    /// View model of the PA GSD file page. It reads the GSD template Conf\PRINEVIO0000 beside the
    /// program; PA_GSDFileView's Modify rewrites that template with these values into a new file.
    /// </summary>
    public class PA_GSDFileViewModel : System.ComponentModel.INotifyPropertyChanged
    {
        private PAGSDFile _PAGSDFile;
        private string _DevID;

        public string _FilePath = "";

        private LogToFile.CLogToFile m_LogToFile = new LogToFile.CLogToFile("PA_GSDFileViewModel");

        public PA_GSDFileViewModel()
        {
            try
            {
                _FilePath = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Conf", "PRINEVIO0000");
                _PAGSDFile = new PAGSDFile();
                InitDisp();
            }
            catch (System.SystemException ex)
            {
                m_LogToFile.Writelog(ex.Message + "\n" + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fills the fields from the template: the description, manufacturer abbreviation and
        /// author from the second, fourth and fifth lines, and the vendor and model names from
        /// their keys.
        /// </summary>
        private void InitDisp()
        {
            string lineContent;
            int cnt = 0;
            using (StreamReader reader = new StreamReader(_FilePath, Encoding.Default))
            {
                while ((lineContent = reader.ReadLine()) != null)
                {
                    string[] strArray;
                    switch (cnt++)
                    {
                        case 1:
                            strArray = lineContent.Split(';');
                            GSDDiscription = strArray[1].TrimStart();
                            break;
                        case 3:
                            strArray = lineContent.Split(':');
                            ManufacturerAbbreviation = strArray[1].TrimStart().Substring(0, 4);
                            break;
                        case 4:
                            strArray = lineContent.Split(',');
                            AuthorInfo = strArray[1].TrimStart();
                            break;
                        default:
                            if (Regex.IsMatch(lineContent, @"Vendor_Name[\s]*="))
                            {
                                strArray = lineContent.Split('=');
                                Vendor_Name = strArray[1].Replace("\"", "").TrimStart();
                            }
                            if (Regex.IsMatch(lineContent, @"Model_Name[\s]*="))
                            {
                                strArray = lineContent.Split('=');
                                Model_Name = strArray[1].Replace("\"", "").TrimStart().TrimEnd();
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// The device's identifier as hex digits without "0x", written after "0x" as Ident_Number.
        /// </summary>
        public string DevID
        {
            get { return _DevID; }
            set { _DevID = value; OnPropertyChanged("DevID"); }
        }

        public string FileName
        {
            get { return _PAGSDFile.FileName; }
            set { _PAGSDFile.FileName = value; OnPropertyChanged("FileName"); }
        }

        public string GSDDiscription
        {
            get { return _PAGSDFile.GSDDiscription; }
            set { _PAGSDFile.GSDDiscription = value; OnPropertyChanged("GSDDiscription"); }
        }

        public string ManufacturerAbbreviation
        {
            get { return _PAGSDFile.ManufacturerAbbreviation; }
            set { _PAGSDFile.ManufacturerAbbreviation = value; OnPropertyChanged("ManufacturerAbbreviation"); }
        }

        public string AuthorInfo
        {
            get { return _PAGSDFile.AuthorInfo; }
            set { _PAGSDFile.AuthorInfo = value; OnPropertyChanged("AuthorInfo"); }
        }

        public string Vendor_Name
        {
            get { return _PAGSDFile.Vendor_Name; }
            set { _PAGSDFile.Vendor_Name = value; OnPropertyChanged("Vendor_Name"); }
        }

        public string Model_Name
        {
            get { return _PAGSDFile.Model_Name; }
            set { _PAGSDFile.Model_Name = value; OnPropertyChanged("Model_Name"); }
        }

        #region [INotifyChange]
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        public void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }
        #endregion
    }
}
