/*
 * Two bindable single-value models: InputDataModel holds a byte and OutputDataModel a string, and
 * each raises a Data change notification only when the stored value actually changes.
 */
namespace Modbus_Gateway_Tools.Models
{
    public class InputDataModel : APNpcBase
    {

        public InputDataModel()
        {

        }

        private byte _Data;
        public byte Data
        {
            get { return _Data; }
            set
            {
                if (_Data == value)
                {
                    return;
                }
                _Data = value;
                Npc("Data");
            }
        }
    }
    public class OutputDataModel : APNpcBase
    {

        public OutputDataModel()
        {

        }

        private string _Data;
        public string Data
        {
            get { return _Data; }
            set
            {
                // Null or empty input is ignored like an unchanged value, so once set, Data can't
                // be cleared through this setter.
                if (string.IsNullOrEmpty(value) || _Data == value)
                {
                    return;
                }
                _Data = value;

                Npc("Data");
            }
        }
    }
}
