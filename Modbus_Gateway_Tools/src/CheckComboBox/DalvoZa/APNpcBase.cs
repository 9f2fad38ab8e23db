/*
 * Raises PropertyChanged with the given property name so that bound views refresh. A derived class
 * can call Npc from its property setters. Nothing is raised while no handler is attached.
 */
using CheckComboBox.DalvoZa;

namespace CheckComboBox.DalvoZa
{
    public class APNpcBase : System.ComponentModel.INotifyPropertyChanged
    {
        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <param name="Prop">属性名称</param>
        protected void Npc(string Prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new System.ComponentModel.PropertyChangedEventArgs(Prop));
            }
        }
    }
}
