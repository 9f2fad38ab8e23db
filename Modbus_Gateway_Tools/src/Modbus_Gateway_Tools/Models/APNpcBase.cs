/*
 * Base for data models that tell a bound UI a property changed: subclasses store a value, then
 * call Npc with the property's name, which raises PropertyChanged when anyone listens.
 */
using System.ComponentModel;

namespace Modbus_Gateway_Tools.Models
{/// <summary>
 /// 数据模型基类，用于通知UI层，大多数属性修改访问不用此
 /// </summary>
    public class APNpcBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// 属性修改通知
        /// </summary>
        /// <param name="Prop"></param>
        protected void Npc(string Prop)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(Prop));
            }
        }
    }
}
