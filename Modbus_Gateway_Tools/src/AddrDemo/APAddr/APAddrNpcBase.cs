/*
 * Base for bindable objects: Npc raises PropertyChanged with the given property name and does
 * nothing while no handler is attached.
 */
using System.ComponentModel;

namespace AddrDemo.APAddr
{
    public class APAddrNpcBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public void Npc(string PropName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(PropName));
            }
        }
    }
}
