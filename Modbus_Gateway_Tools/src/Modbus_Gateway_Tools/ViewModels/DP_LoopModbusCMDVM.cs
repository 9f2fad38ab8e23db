using System.Collections.Generic;
using Modbus_Gateway_Tools.Models;

namespace Modbus_Gateway_Tools.ViewModels
{
    /// <summary>
    /// Data of the command-block view (LoopModbusParam): the blocks, how many of them are in
    /// use and the input and output data lengths they must fit in.
    /// </summary>
    public class DP_LoopModbusCMDVM : APNpcBase
    {
        private List<DP_LoopModbus> _LoopModbusDGSource = new List<DP_LoopModbus>();
        private int _CMDCountSelectedID;
        private int _InputDataLen;
        private int _OutputDataLen;

        public List<DP_LoopModbus> LoopModbusDGSource
        {
            get { return _LoopModbusDGSource; }
            set { _LoopModbusDGSource = value; Npc("LoopModbusDGSource"); }
        }

        public int CMDCountSelectedID
        {
            get { return _CMDCountSelectedID; }
            set { _CMDCountSelectedID = value; Npc("CMDCountSelectedID"); }
        }

        public int InputDataLen
        {
            get { return _InputDataLen; }
            set { _InputDataLen = value; Npc("InputDataLen"); }
        }

        public int OutputDataLen
        {
            get { return _OutputDataLen; }
            set { _OutputDataLen = value; Npc("OutputDataLen"); }
        }
    }
}
