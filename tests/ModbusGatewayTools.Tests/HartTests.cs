using System.Collections.Generic;
using System.Linq;
using AddrDemo.APAddr;
using Modbus_Gateway_Tools.Models;
using Xunit;

namespace ModbusGatewayTools.Tests
{
    public class HartTests
    {
        #region Conflict detection

        // The port tree as ConflictDetection builds it: one device node holding one node per
        // command, with the command's send and receive buffer ranges.
        static APAddrPort Device(params APAddrPort[] commands)
        {
            var device = new APAddrPort { Level = 1, Desc = "Device 0" };
            foreach (var c in commands)
            {
                c.Level = 2;
                c.Parent = device;
                device.Children.Add(c);
            }
            return device;
        }

        static APAddrPort Command(int sbaStart, int sbaLength, int rbaStart, int rbaLength)
        {
            return new APAddrPort { SBAStart = sbaStart, SBALength = sbaLength, RBAStart = rbaStart, RBALength = rbaLength };
        }

        static APAddrType TypeAt(List<APAddrBoxRow> rows, int addr)
        {
            return rows.SelectMany(r => r.Values).Single(c => c.AddrValue == addr).AddrType;
        }

        // Two checked commands whose buffers overlap mark the shared addresses as conflicts, the
        // addresses only one of them uses as normal, and the rest of the 2000 to 6999 area blank;
        // an unchecked command counts for nothing.
        [Fact]
        public void ConflictMap_MarksOverlapConflictSingleUseNormalRestBlank()
        {
            var a = Command(2000, 10, 3000, 4);
            var b = Command(2005, 10, 3002, 4);
            var off = Command(2000, 20, 3000, 20);
            var device = Device(a, b, off);
            a.IsChecked = true;
            b.IsChecked = true;
            var helper = new APAddrHelper { PIn = new APAddrHelper_PIn { AddrPortExList = new List<APAddrPort> { device } } };

            var send = helper.GenSBAddrBoxDataList();
            var rcv = helper.GenRBAddrBoxDataList();

            // 5000 addresses over 16 columns: 313 rows, each starting 16 addresses on.
            Assert.Equal(313, send.Count);
            Assert.Equal(2000 + 16 * 5 + 3, send[5][3].AddrValue);
            Assert.Equal(APAddrType.Normal, TypeAt(send, 2000));
            Assert.Equal(APAddrType.Normal, TypeAt(send, 2004));
            Assert.Equal(APAddrType.Confilict, TypeAt(send, 2005));
            Assert.Equal(APAddrType.Confilict, TypeAt(send, 2009));
            Assert.Equal(APAddrType.Normal, TypeAt(send, 2014));
            Assert.Equal(APAddrType.Blank, TypeAt(send, 2015));
            Assert.Equal(APAddrType.Blank, TypeAt(send, 6999));

            Assert.Equal(APAddrType.Normal, TypeAt(rcv, 3001));
            Assert.Equal(APAddrType.Confilict, TypeAt(rcv, 3002));
            Assert.Equal(APAddrType.Confilict, TypeAt(rcv, 3003));
            Assert.Equal(APAddrType.Normal, TypeAt(rcv, 3005));
            Assert.Equal(APAddrType.Blank, TypeAt(rcv, 3006));
        }

        // The command picked in the tree shows its own range as selected, over a conflict too;
        // a zero length marks nothing.
        [Fact]
        public void ConflictMap_SelectedCommandOverridesItsRange()
        {
            var a = Command(2000, 10, 3000, 0);
            var b = Command(2005, 10, 3000, 0);
            var device = Device(a, b);
            device.IsChecked = true;
            var helper = new APAddrHelper { PIn = new APAddrHelper_PIn { AddrPortExList = new List<APAddrPort> { device }, SelectedAddrPortEx = b } };

            var send = helper.GenSBAddrBoxDataList();
            var rcv = helper.GenRBAddrBoxDataList();

            Assert.Equal(APAddrType.Normal, TypeAt(send, 2004));
            Assert.Equal(APAddrType.Selected, TypeAt(send, 2005));
            Assert.Equal(APAddrType.Selected, TypeAt(send, 2014));
            Assert.Equal(APAddrType.Blank, TypeAt(rcv, 3000));
        }

        // Checking a device checks its commands; a device stays checked while any command is.
        [Fact]
        public void PortCheck_CascadesDownToCommandsAndUpToTheDevice()
        {
            var a = Command(2000, 1, 2000, 1);
            var b = Command(2001, 1, 2001, 1);
            var device = Device(a, b);

            device.IsChecked = true;
            Assert.True(a.IsChecked && b.IsChecked);

            a.IsChecked = false;
            Assert.True(device.IsChecked);
            b.IsChecked = false;
            Assert.False(device.IsChecked);

            b.IsChecked = true;
            Assert.True(device.IsChecked);
            Assert.False(a.IsChecked);
        }

        #endregion

        #region Custom commands

        // Buffer addresses count bytes; the command's Modbus registers hold two bytes each and
        // cover every byte of the buffer.
        [Theory]
        [InlineData("2000", 3, "1000", 2)]
        [InlineData("2001", 3, "1000", 2)]
        [InlineData("2001", 4, "1000", 3)]
        [InlineData("2000", 4, "1000", 2)]
        [InlineData("6999", 1, "3499", 1)]
        [InlineData("2000", 0, "1000", 0)]
        public void CustomCommand_BufferBytesGiveRegisterStartAndCount(string start, int length, string regStart, int regCount)
        {
            var row = new CMDDataGridDatas();

            row.SendBufferStartAddr = start;
            row.SendBufferAddrLength = length;
            row.RcvBufferStartAddr = start;
            row.RcvBufferAddrLength = length;

            Assert.Equal(regStart, row.SendModbusRegStartAddr);
            Assert.Equal(regCount, row.SendModbusRegAddrLength);
            Assert.Equal(regStart, row.RcvModbusRegStartAddr);
            Assert.Equal(regCount, row.RcvModbusRegAddrLength);
        }

        #endregion
    }
}
