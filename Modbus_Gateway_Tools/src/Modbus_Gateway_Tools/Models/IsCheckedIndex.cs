namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// Positions in _IsCheckedList of the nine enable flags, in the order the public-info reply
    /// adds them (registers 0x18 to 0x20).
    /// </summary>
    public enum AIIsCheckedIndex { AICHECKED = 0 }
    public enum AOIsCheckedIndex { AOCHECKED = 1 }
    public enum DIIsCheckedIndex { DICHECKED = 2 }
    public enum DOIsCheckedIndex { DOCHECKED = 3 }
    public enum FLOATIsCheckedIndex { FLOATCHECKED = 4 }
    public enum UNSIGN32IsCheckedIndex { UNSIGN32CHECKED = 5 }
    public enum UNSIGN16IsCheckedIndex { UNSIGN16CHECKED = 6 }
    public enum UNSIGN8IsCheckedIndex { UNSIGN8CHECKED = 7 }
    public enum OCTETIsCheckedIndex { OCTETCHECKED = 8 }
}
