/*
 * Holds an ID, an enabled flag and a name. The stored name is used as a key into
 * App.Source.LangText, so reading Name returns the looked-up text rather than the value that was
 * assigned.
 */
namespace Modbus_Gateway_Tools.Models
{
    public class  CBNameID
    {
        private string _Name;
        private bool _IsEnabled;

        public string Name
        {
            get { return App.Source.LangText[this._Name]; }
            set { this._Name = value; }
        }

        public int ID
        {
            get;
            set;
        }

        public bool IsEnabled
        {
            get { return _IsEnabled; }
            set {  _IsEnabled = value; }
        }
    }
}
