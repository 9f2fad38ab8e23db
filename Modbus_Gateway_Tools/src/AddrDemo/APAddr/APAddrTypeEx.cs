/*
 * Holds one shared static table that pairs five APAddrType values with a display label and a fill
 * brush, for looking up how a given type is labelled and coloured.
 */
using System.Collections.Generic;
using System.Windows.Media;

namespace AddrDemo.APAddr
{
    public class APAddrTypeEx
    {
        /// <summary>
        /// Built once per process; AddrTypeExList hands out this same list and these same brush
        /// objects, so a change made through it is seen by every reader.
        /// </summary>
        static List<APAddrTypeEx> _AddrTypeExList = new List<APAddrTypeEx>(){
            new APAddrTypeEx(){TypeValue = APAddrType.Unknown, TypeDesc = "Unknown", BoxFillBrush = new  SolidColorBrush(Colors.Yellow)},
            new APAddrTypeEx(){TypeValue = APAddrType.Normal, TypeDesc = "Normal", BoxFillBrush = new  SolidColorBrush(Colors.Green)},
            new APAddrTypeEx(){TypeValue = APAddrType.Blank, TypeDesc = "Unused", BoxFillBrush = new  SolidColorBrush(Colors.White)},
            new APAddrTypeEx(){TypeValue = APAddrType.Confilict, TypeDesc = "Conflictive", BoxFillBrush = new  SolidColorBrush(Colors.Red)},
            new APAddrTypeEx(){TypeValue = APAddrType.Selected, TypeDesc = "Selected", BoxFillBrush = new  SolidColorBrush(Colors.Navy)},
        };

        public static List<APAddrTypeEx> AddrTypeExList
        {
            get
            {
                return APAddrTypeEx._AddrTypeExList;
            }
        }

        public APAddrType TypeValue { get; set; }
        public string TypeDesc { get; set; }
        public Brush BoxFillBrush { get; set; }
    }
}
