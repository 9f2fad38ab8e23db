using System.ComponentModel;

namespace Modbus_Gateway_Tools.ViewModels
{
    /// <summary>
    /// IDataErrorInfo base of the PA view models: each column's message comes from GetErrorFor,
    /// which the subclasses override for their own fields. An empty string means no error.
    /// </summary>
    public class BaseDataErrorInfo : IDataErrorInfo
    {
        public string Error
        {
            get { return string.Empty; }
        }

        public string this[string columnName]
        {
            get { return GetErrorFor(columnName); }
        }

        public virtual string GetErrorFor(string columnName)
        {
            return string.Empty;
        }
    }
}
