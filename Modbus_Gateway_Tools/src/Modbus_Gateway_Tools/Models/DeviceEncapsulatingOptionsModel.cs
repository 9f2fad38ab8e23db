/*
 * Models for device parameter screens. They cover a name and value parameter row with localized
 * labels, an IO configuration row whose Continuity flag mirrors bit 7 of its IO byte, a plain
 * holder of IO arrays, and a register address and function code model with a range-checked
 * address. Each one raises PropertyChanged through APNpcBase when a notifying property is set.
 * Display strings are stored as language keys and translated on each read through
 * App.Source.LangText.
 */
namespace Modbus_Gateway_Tools.Models
{
    public class DP_ComprehensiveParamsModel : APNpcBase
    {
        private string _Name;
        /// <summary>
        /// Name
        /// </summary>
        public string Name
        {
            // Stored as a language key and translated on each read, so Values can compare it
            // against the localized PA_DevID text.
            get { return App.Source.LangText[_Name]; }
            set { _Name = value; Npc("Name"); }
        }
        private string _Values;
        /// <summary>
        /// Values
        /// </summary>
        public string Values
        {
            get { return _Values; }
            set
            {
                // Only the device ID parameter refuses an empty value: it shows a message and
                // keeps the old one. Other rows accept empty or null.
                if (string.IsNullOrEmpty(value) && Name == App.Source.LangText["PA_DevID"])
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_DP_DevIDNoNull"]);
                    return;
                }
                _Values = value;
                Npc("Values");
            }
        }
        private byte _IsChecked;
        /// <summary>
        /// IsChecked
        /// </summary>
        public byte IsChecked
        {
            get { return _IsChecked; }
            set { _IsChecked = value; Npc("IsChecked"); }
        }
        private string _UnChecked;

        public string UnChecked
        {
            // Checked and UnChecked labels are language keys too, translated on every read.
            get { return App.Source.LangText[_UnChecked]; }
            set { _UnChecked = value; Npc("UnChecked"); }
        }
        private string _Checked;

        public string Checked
        {
            get { return App.Source.LangText[_Checked]; }
            set { _Checked = value; Npc("Checked"); }
        }
        private string _DataType;

        public string DataType
        {
            get { return _DataType; }
            // Not notified, unlike the other properties.
            set { _DataType = value; }
        }
    }

    public class DP_IOCfgModel : APNpcBase
    {
        private int _Index;

        public int Index
        {
            get { return _Index; }
            set { _Index = value; Npc("Index"); }
        }

        private byte _IOData;

        public byte IOData
        {
            get { return _IOData; }
            set
            {
                _IOData = value;
                // While InitFlag is true, the first IOData set copies bit 7 into Continuity (0x85
                // sets it to 1) and then clears InitFlag. A clear bit leaves Continuity as it was.
                if (InitFlag)
                {
                    if ((_IOData & 0x80) == 0x80)
                    {
                        // InitFlag is still true here, so the Continuity setter does not write
                        // back into IOData. Clearing the flag only after this step keeps the two
                        // setters from feeding each other.
                        Continuity = 1;
                    }
                    InitFlag = false;
                }
                Npc("IOData");
            }
        }
        private byte _Continuity;

        public byte Continuity
        {
            get { return _Continuity; }
            set
            {
                _Continuity = value;
                if (!InitFlag)
                {
                    // After initialization, 0 clears and 1 sets bit 7 of IOData, so IOData 0x85
                    // with Continuity set to 0 becomes 0x05. Other values are stored but leave
                    // IOData alone, and later IOData sets do not update Continuity.
                    switch (_Continuity)
                    {
                        case 0:
                            IOData &= 0x7F;
                            break;
                        case 1:
                            IOData |= 0x80;
                            break;
                    }
                }
                Npc("Continuity");
            }
        }

        /// <summary>
        /// Must be set true before the first IOData load for bit 7 to reach Continuity.
        /// </summary>
        private bool _InitFlag;

        public bool InitFlag
        {
            get { return _InitFlag; }
            set { _InitFlag = value; }
        }

    }

    /// <summary>
    /// Replacing an array raises a notification; writing an element inside it does not.
    /// </summary>
    sealed class DP_IOCfgParamsModel : APNpcBase //与硬件交互用的
    {
        /// <summary>
        /// IO口总个数
        /// </summary>
        private ushort _IOTotalCount;

        public ushort IOTotalCount
        {
            get { return _IOTotalCount; }
            set { _IOTotalCount = value; Npc("IOTotalCount"); }
        }
        /// <summary>
        /// IO配置
        /// </summary>
        private byte[] _IODataArray;

        public byte[] IODataArray
        {
            get { return _IODataArray; }
            set { _IODataArray = value; Npc("IODataArray"); }
        }
        /// <summary>
        /// IO口变化模式
        /// </summary>
        private bool[] _IODataMode;

        public bool[] IODataMode
        {
            get { return _IODataMode; }
            set { _IODataMode = value; Npc("IODataMode"); }
        }

    }

    public class SerialSetAddrModel : APNpcBase
    {
        private byte _IsSetEnabled;
        /// <summary>
        /// 是否允许设置从模式下短地址
        /// </summary>
        public byte IsSetEnabled
        {
            get { return _IsSetEnabled; }
            set { _IsSetEnabled = value; Npc("IsSetEnabled"); }
        }
        private string _SSAddr;
        /// <summary>
        /// 寄存器地址  0~65535
        /// </summary>
        public string SSAddr
        {
            get { return _SSAddr; }
            set
            {
                // Identical text returns before any check, so setting null while the value is
                // already null shows no message.
                if (_SSAddr == value)
                {
                    return;//没必要处理相同数据
                }
                if (string.IsNullOrEmpty(value))
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_RegAddressError"]);
                    return;
                }
                uint u;
                // Text that does not parse as an unsigned number, or a number above 65535, shows
                // the message and keeps the old address.
                bool parsed = uint.TryParse(value, out u);
                if (!parsed || u < 0 || u > 65535)
                {
                    System.Windows.MessageBox.Show(App.Source.LangText["Msg_RegAddressError"]);
                    return;
                }
                _SSAddr = value;
                Npc("SSAddr");
            }
        }

        private int _SSFunctionCode;
        /// <summary>
        /// 功能码
        /// </summary>
        public int SSFunctionCode
        {
            get { return _SSFunctionCode; }
            set { _SSFunctionCode = value; Npc("SSFunctionCode"); }
        }

        private byte _EffectiveByte;
        /// <summary>
        /// 有效字节
        /// </summary>
        public byte EffectiveByte
        {
            get { return _EffectiveByte; }
            set { _EffectiveByte = value; Npc("EffectiveByte"); }
        }
        private int _SetAddrSelectedID;

        public int SetAddrSelectedID
        {
            get { return _SetAddrSelectedID; }
            set { _SetAddrSelectedID = value; Npc("SetAddrSelectedID"); }
        }

        private System.Collections.Generic.List<CBNameID> _SetAddrFuncCodeCbDatas;

        public System.Collections.Generic.List<CBNameID> SetAddrFuncCodeCbDatas
        {
            get
            {
                return _SetAddrFuncCodeCbDatas;
            }
            set
            {
                _SetAddrFuncCodeCbDatas = value; Npc("SetAddrFuncCodeCbDatas");
            }
        }

        /// <summary>
        /// Function code choices, with each ID being the code itself: 0x03 and 0x04.
        /// </summary>
        public SerialSetAddrModel()
        {
            _SetAddrFuncCodeCbDatas = new System.Collections.Generic.List<CBNameID>();
            _SetAddrFuncCodeCbDatas.Add(new CBNameID { Name = "03 Read Holding Registers", ID = 0x03 });
            _SetAddrFuncCodeCbDatas.Add(new CBNameID { Name = "04 Read Input Registers", ID = 0x04 });
        }
    }
}
