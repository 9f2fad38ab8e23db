namespace Modbus_Gateway_Tools.Models
{
    /// <summary>
    /// The seven values of the gateway status block, as HARTToModbus.HandleGatewayStatusInfo
    /// decodes them and HMGatewayStatusMonitor shows them.
    /// </summary>
    public class HMGatewayStatus : APNpcBase
    {
        private ushort _SendHARTReqCount;
        public ushort SendHARTReqCount
        {
            get { return _SendHARTReqCount; }
            set { _SendHARTReqCount = value; Npc("SendHARTReqCount"); }
        }

        private ushort _RcvHARTReqCount;
        public ushort RcvHARTReqCount
        {
            get { return _RcvHARTReqCount; }
            set { _RcvHARTReqCount = value; Npc("RcvHARTReqCount"); }
        }

        /// <summary>
        /// One entry per error bit, 0 or 1. The decoder fills the same array in place, so the
        /// setter raises the change even for the same instance.
        /// </summary>
        private byte[] _GatewayErrorInfo = new byte[7];
        public byte[] GatewayErrorInfo
        {
            get { return _GatewayErrorInfo; }
            set { _GatewayErrorInfo = value; Npc("GatewayErrorInfo"); }
        }

        /// <summary>
        /// One entry per device, 0 or 1.
        /// </summary>
        private byte[] _DevOnlineStatusData = new byte[16];
        public byte[] DevOnlineStatusData
        {
            get { return _DevOnlineStatusData; }
            set { _DevOnlineStatusData = value; Npc("DevOnlineStatusData"); }
        }

        private float _SoftVersion;
        public float SoftVersion
        {
            get { return _SoftVersion; }
            set { _SoftVersion = value; Npc("SoftVersion"); }
        }

        private float _HardVersion;
        public float HardVersion
        {
            get { return _HardVersion; }
            set { _HardVersion = value; Npc("HardVersion"); }
        }

        private byte _WorkMode;
        public byte WorkMode
        {
            get { return _WorkMode; }
            set { _WorkMode = value; Npc("WorkMode"); }
        }
    }
}
