/*
 * Models a custom command table: CustomCMD holds the values being edited for one command, the grid
 * rows and the option lists its combo boxes show, while CMDDataGridDatas is one row. The edit
 * setters ignore blank or unchanged text, and they show a localized message instead of storing a
 * value outside its range. Each row turns the byte addresses of its send and receive buffers into
 * Modbus register addresses as they are set, so a row's buffer start must be set before its buffer
 * length. Display names are stored as language keys and turned into current-language text on each
 * read through App.Source.LangText.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Modbus_Gateway_Tools.Models
{
    public class CustomCMD : APNpcBase
    {
        /// <summary>
        /// Rows of the grid; the constructor starts the list empty, and this class adds no rows
        /// itself.
        /// </summary>
        private List<CMDDataGridDatas> _CMDDataGridDatas;
        public List<CMDDataGridDatas> CMDDataGridDatas
        {
            get { return _CMDDataGridDatas; }
            set { _CMDDataGridDatas = value; }
        }
        private List<CBNameID> _EditShortAddrCbDatas;
        public List<CBNameID> EditShortAddrCbDatas
        {
            get { return _EditShortAddrCbDatas; }
            set { _EditShortAddrCbDatas = value; }
        }
        /// <summary>
        /// Short address choices 0 to 15, each ID equal to its number.
        /// </summary>
        private List<CBNameID> GetShortAddrCbDatas()
        {
            List<CBNameID> temp = new List<CBNameID>()
            {
                new CBNameID{ Name = "0", ID = 0 }, new CBNameID{ Name = "1 ", ID = 1 },
                new CBNameID{ Name = "2 ", ID = 2 }, new CBNameID{ Name = "3", ID = 3 },
                new CBNameID{ Name = "4 ", ID = 4 }, new CBNameID{ Name = "5", ID = 5 },
                new CBNameID{ Name = "6 ", ID = 6 }, new CBNameID{ Name = "7", ID = 7 },
                new CBNameID{ Name = "8 ", ID = 8 }, new CBNameID{ Name = "9", ID = 9 },
                new CBNameID{ Name = "10 ", ID = 10 }, new CBNameID{ Name = "11", ID = 11 },
                new CBNameID{ Name = "12 ", ID = 12 }, new CBNameID{ Name = "13", ID = 13 },
                new CBNameID{ Name = "14 ", ID = 14 }, new CBNameID{ Name = "15 ", ID = 15 }
            };
            return temp;

        }
        /// <summary>
        /// Stores any int; nothing checks it against the 0 to 15 IDs of the list.
        /// </summary>
        private int _EditShortAddrSelectedID;
        public int EditShortAddrSelectedID
        {
            get { return _EditShortAddrSelectedID; }
            set { _EditShortAddrSelectedID = value; Npc("EditShortAddrSelectedID"); }
        }


        private string _EditCMDNumber = "0";
        public string EditCMDNumber
        {
            get { return _EditCMDNumber; }
            set
            {
                // Blank or unchanged text is ignored. Text that is not a whole number makes
                // int.Parse throw out of the setter. A number outside 0 to 255 shows a message and
                // leaves the old value.
                if (!string.IsNullOrWhiteSpace(value) && value != _EditCMDNumber)
                {
                    if (int.Parse(value) < 0 || int.Parse(value) > 255)
                    {
                        System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_HTCMDRange"]);
                        return;
                    }
                    _EditCMDNumber = value; Npc("EditCMDNumber");
                }
            }
        }

        private string _EditCMDModeSelectedID = "1";
        public string EditCMDModeSelectedID
        {
            get { return _EditCMDModeSelectedID; }
            set
            {
                // Blank text is ignored; no check ties the value to an ID in EditCMDModeCbDatas.
                if (!string.IsNullOrWhiteSpace(value) && value != _EditCMDModeSelectedID)
                {
                    _EditCMDModeSelectedID = value; Npc("EditCMDModeSelectedID");
                }
            }
        }

        private List<CBNameID> _EditCMDModeCbDatas;
        public List<CBNameID> EditCMDModeCbDatas
        {
            // Each read gives the names in the current language, the text a row's CMDModeName
            // holds and shows, so a mode ID and a row's mode name map to each other. The stored
            // list keeps the language keys.
            get
            {
                List<CBNameID> list = new List<CBNameID>();
                if (_EditCMDModeCbDatas != null)
                {
                    foreach (var item in _EditCMDModeCbDatas)
                    {
                        list.Add(new CBNameID() { Name = App.Source.LangText[item.Name], ID = item.ID });
                    }
                }
                return list;
            }
            set
            {
                // Null or the same list instance is ignored, so reassigning a list to itself
                // raises nothing.
                if (value != null && value != _EditCMDModeCbDatas)
                {
                    _EditCMDModeCbDatas = value; Npc("EditCMDModeCbDatas");
                }
            }
        }
        /// <summary>
        /// Mode options, stored as language keys with IDs 1 to 4; the getter of EditCMDModeCbDatas
        /// translates them.
        /// </summary>
        private List<CBNameID> GetCMDModeCbDatas()
        {
            List<CBNameID> temp = new List<CBNameID>()
            {
                new CBNameID{ Name = "HT_Init", ID = 1 },
                new CBNameID{ Name = "HT_Polling ", ID = 2 },
                new CBNameID{ Name = "HT_Change ", ID = 3 },
                new CBNameID{ Name = "HT_OutputNO", ID = 4 }
            };
            return temp;

        }

        private string _EditSendBufferStartAddr = "2000";
        public string EditSendBufferStartAddr
        {
            get { return _EditSendBufferStartAddr; }
            set
            {
                if (!string.IsNullOrWhiteSpace(value) && value != _EditSendBufferStartAddr)
                {
                    // ushort.Parse throws for negative or non-numeric text and for values above
                    // 65535 before the 2000 to 6999 check is reached; a value such as 2500 passes.
                    ushort tempStartAddr = ushort.Parse(value);
                    if (tempStartAddr < 2000 || tempStartAddr > 6999)
                    {
                        System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_HTAddrRange"]);
                        return;
                    }
                    _EditSendBufferStartAddr = value; Npc("EditSendBufferStartAddr");
                }
            }
        }

        private string _EditSendBufferAddrLength = "0";
        public string EditSendBufferAddrLength
        {
            get { return _EditSendBufferAddrLength; }
            set
            {
                if (!string.IsNullOrWhiteSpace(value) && value != _EditSendBufferAddrLength)
                {
                    // Same 0 to 255 rule and the same int.Parse behaviour as EditCMDNumber.
                    if (int.Parse(value) < 0 || int.Parse(value) > 255)
                    {
                        MessageBox.Show(App.Source.LangText["Msg_HTSBFLength"]);
                        return;
                    }
                    _EditSendBufferAddrLength = value; Npc("EditSendBufferAddrLength");
                }
            }
        }

        private string _EditRcvBufferStartAddr = "2000";
        public string EditRcvBufferStartAddr
        {
            get { return _EditRcvBufferStartAddr; }
            set
            {
                if (!string.IsNullOrWhiteSpace(value) && value != _EditRcvBufferStartAddr)
                {
                    // Same rules as EditSendBufferStartAddr: parse errors throw, and values
                    // outside 2000 to 6999 show the address range message.
                    ushort tempStartAddr = ushort.Parse(value);
                    if (tempStartAddr < 2000 || tempStartAddr > 6999)
                    {
                        System.Windows.Forms.MessageBox.Show(App.Source.LangText["Msg_HTAddrRange"]);
                        return;
                    }
                    _EditRcvBufferStartAddr = value; Npc("EditRcvBufferStartAddr");
                }
            }
        }

        private string _EditRcvBufferAddrLength = "0";
        public string EditRcvBufferAddrLength
        {
            get { return _EditRcvBufferAddrLength; }
            set
            {
                if (!string.IsNullOrWhiteSpace(value) && value != _EditRcvBufferAddrLength)
                {
                    // Reuses the send buffer length message for the receive buffer.
                    if (int.Parse(value) < 0 || int.Parse(value) > 255)
                    {
                        MessageBox.Show(App.Source.LangText["Msg_HTSBFLength"]);
                        return;
                    }
                    _EditRcvBufferAddrLength = value; Npc("EditRcvBufferAddrLength");
                }
            }
        }
        /// <summary>
        /// Fills the option lists. EditCMDModeCbDatas goes through its setter, which raises a
        /// notification that no one can have subscribed to yet.
        /// </summary>
        public CustomCMD()
        {
            _CMDDataGridDatas = new List<CMDDataGridDatas>();
            EditShortAddrCbDatas = GetShortAddrCbDatas();
            EditCMDModeCbDatas = GetCMDModeCbDatas();
        }
    }

    /// <summary>
    /// One grid row. Setting a buffer start or length also sets the matching Modbus register
    /// fields, and each of those raises its own notification.
    /// </summary>
    public class CMDDataGridDatas : APNpcBase
    {
        private int _Index;
        public int Index
        {
            get { return _Index; }
            set { _Index = value; Npc("Index"); }
        }

        private int _ShortAddrSelectedID;
        public int ShortAddrSelectedID
        {
            get { return _ShortAddrSelectedID; }
            set { _ShortAddrSelectedID = value; Npc("ShortAddrSelectedID"); }
        }

        private int _CMDNumber;
        public int CMDNumber
        {
            get { return _CMDNumber; }
            set { _CMDNumber = value; Npc("CMDNumber"); }
        }
        private string _CMDModeName;
        public string CMDModeName
        {
            get
            {
                string temp = ""; ;
                // Maps the stored mode text, in either its Chinese or its English display form,
                // back to its language key, then returns that key's text in the current language.
                // A name saved under one language therefore reads out in the active one. Null or
                // any other text falls to HT_OutputNO.
                switch (_CMDModeName)
                {
                    case "初始化":
                        temp = "HT_Init";
                        break;
                    case "On Startup":
                        temp = "HT_Init";
                        break;
                    case "轮询":
                        temp = "HT_Polling";
                        break;
                    case "Continuous":
                        temp = "HT_Polling";
                        break;
                    case "On Data Change":
                        temp = "HT_Change";
                        break;
                    case "逢变":
                        temp = "HT_Change";
                        break;
                    case "不输出":
                        temp = "HT_OutputNO";
                        break;
                    case "Disabled":
                        temp = "HT_OutputNO";
                        break;
                    default:
                        temp = "HT_OutputNO";
                        break;
                }
                return App.Source.LangText[temp];
            }
            // Stores the raw value and raises no notification, unlike the other row properties.
            set { _CMDModeName = value; }
        }

        private string _SendBufferStartAddr = "2000";
        public string SendBufferStartAddr
        {
            get { return _SendBufferStartAddr; }
            set
            {
                _SendBufferStartAddr = value;
                // Two buffer bytes per register, rounded down: start 2001 gives register start
                // "1000", and null gives "0". Non-numeric text throws after the field is already
                // stored.
                int tempStartAddr = value == null ? 0 : ushort.Parse(value);
                this.SendModbusRegStartAddr = (tempStartAddr / 2).ToString();
                Npc("SendBufferStartAddr");
            }
        }

        private int _SendBufferAddrLength;
        public int SendBufferAddrLength
        {
            get { return _SendBufferAddrLength; }
            set
            {
                _SendBufferAddrLength = value;
                // Reads the current start. Setting the length before the start leaves a register
                // count computed from the old start, and changing the start later does not redo
                // it.
                string tempSBSA = this.SendBufferStartAddr == null ? "0" : this.SendBufferStartAddr;
                // Registers needed to cover the bytes, with an odd start taking part of the first
                // register: start 2001 and length 4 give (4 + 1 + 1) / 2 = 3; start 2000 and
                // length 3 give (3 + 0 + 1) / 2 = 2.
                this.SendModbusRegAddrLength = (value + ushort.Parse(tempSBSA) % 2 + 1) / 2;
                Npc("SendBufferAddrLength");
            }
        }

        /// <summary>
        /// Unlike the send start, this has no default, so RcvModbusRegStartAddr stays null until
        /// this is set.
        /// </summary>
        private string _RcvBufferStartAddr;
        public string RcvBufferStartAddr
        {
            get { return _RcvBufferStartAddr; }
            set
            {
                _RcvBufferStartAddr = value;
                int tempStartAddr = value == null ? 0 : ushort.Parse(value);
                this.RcvModbusRegStartAddr = (tempStartAddr / 2).ToString();
                Npc("RcvBufferStartAddr");
            }
        }

        private int _RcvBufferAddrLength;
        public int RcvBufferAddrLength
        {
            get { return _RcvBufferAddrLength; }
            set
            {
                _RcvBufferAddrLength = value;
                string tempSBSA = this.RcvBufferStartAddr == null ? "0" : this.RcvBufferStartAddr;
                // Same rounding as the send side, using the receive start.
                this.RcvModbusRegAddrLength = (value + ushort.Parse(tempSBSA) % 2 + 1) / 2;
                Npc("RcvBufferAddrLength");
            }
        }

        /// <summary>
        /// Filled by the buffer setters; writing one directly does not change the buffer values.
        /// </summary>
        private string _SendModbusRegStartAddr;
        public string SendModbusRegStartAddr
        {
            get { return _SendModbusRegStartAddr; }
            set { _SendModbusRegStartAddr = value; Npc("SendModbusRegStartAddr"); }
        }

        private int _SendModbusRegAddrLength;
        public int SendModbusRegAddrLength
        {
            get { return _SendModbusRegAddrLength; }
            set { _SendModbusRegAddrLength = value; Npc("SendModbusRegAddrLength"); }
        }

        private string _RcvModbusRegStartAddr;
        public string RcvModbusRegStartAddr
        {
            get { return _RcvModbusRegStartAddr; }
            set { _RcvModbusRegStartAddr = value; Npc("RcvModbusRegStartAddr"); }
        }

        private int _RcvModbusRegAddrLength;
        public int RcvModbusRegAddrLength
        {
            get { return _RcvModbusRegAddrLength; }
            set { _RcvModbusRegAddrLength = value; Npc("RcvModbusRegAddrLength"); }
        }


    }
}
