/*
 * Checks the CRC16 frame check and how FilesLibrariesModel reads saved configuration files back
 * into flat string lists. Each file test builds an XML tree with helpers that also record the
 * expected values. It saves the tree to a uniquely named temporary file, loads it under the
 * protocol name, deletes it, and compares each list with the values in document order. Field texts
 * are built from their section and field names, so a value out of place shows which field moved.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Modbus_Gateway_Tools.Models;
using Xunit;

namespace ModbusGatewayTools.Tests
{
    public class ShellTests
    {
        // The online request every device job starts with (read one register at address 0, CRC
        // low byte first), a reply to it carrying protocol code 0x0313 (FF) as it arrives, and
        // that reply with one data byte or the CRC damaged.
        [Theory]
        [InlineData(new byte[] { 0x01, 0x03, 0x00, 0x00, 0x00, 0x01, 0x84, 0x0A }, true)]
        [InlineData(new byte[] { 0x01, 0x03, 0x02, 0x03, 0x13, 0xF9, 0x79 }, true)]
        [InlineData(new byte[] { 0x01, 0x03, 0x02, 0x03, 0x07, 0xF9, 0x79 }, false)]
        [InlineData(new byte[] { 0x01, 0x03, 0x02, 0x03, 0x13, 0xF9, 0x78 }, false)]
        [InlineData(new byte[] { 0x01, 0x03, 0x02 }, false)]
        public void CrcCheck_AcceptsAGoodFrameAndRejectsADamagedOne(byte[] frame, bool good)
        {
            // The request and the FF reply both pass. Changing a data byte or the last CRC byte
            // fails the check, and so do three bytes with no valid CRC at the end.
            Assert.Equal(good, CRC16.CRCCheckResult(frame));
        }

        static string Save(XElement root)
        {
            // A new GUID in each name keeps tests that run at the same time from writing the same
            // file.
            string path = Path.Combine(Path.GetTempPath(), "shelltest_" + Guid.NewGuid().ToString("N") + ".xml");
            new XDocument(root).Save(path);
            return path;
        }

        static FilesLibrariesModel Load(string protocol, XElement root)
        {
            string path = Save(root);
            try
            {
                var lib = new FilesLibrariesModel(path, protocol);
                // A false return fails the test before any list is compared.
                Assert.True(lib.LoadXMLFile());
                return lib;
            }
            finally
            {
                // The file is removed even when loading throws, so failed runs leave no temporary
                // files behind.
                File.Delete(path);
            }
        }

        static XElement DevInfo(string protocolType)
        {
            // The three values come back in this order in _DevInfoValuesList.
            return new XElement("DevInfo", new XElement("MftID", "0x1E"), new XElement("DevType", "0x3A"), new XElement("ProtocolType", protocolType));
        }

        // Two entries of an FF/PA table as the save writes them: the first with the table's
        // check flag, each with mode, read and write codes, data format and address.
        static XElement Table(string name, string entry, string tag, List<string> expected)
        {
            var table = new XElement(name);
            for (int i = 0; i < 2; i++)
            {
                // Entries carry their index in the name, as AnalogInput0 and AnalogInput1 for the
                // AI table.
                var e = new XElement(entry + i);
                if (i == 0)
                {
                    // Only entry 0 has the flag, and XElement writes the bool true as the text
                    // "true" expected here.
                    e.Add(new XElement("IsChecked", true));
                    expected.Add("true");
                }
                foreach (string field in new[] { "RwFlag", "ReadFunCode", "WriteFunCode", "DataFormat", "Address" })
                {
                    string v = tag + i + field;
                    // Values are padded with spaces but expected without them, so the loader must
                    // trim each text. The AI list therefore runs true, AI0RwFlag to AI0Address,
                    // then AI1RwFlag to AI1Address: eleven values.
                    e.Add(new XElement(field, " " + v + " "));
                    expected.Add(v);
                }
                table.Add(e);
            }
            return table;
        }

        static XElement Fields(string name, params string[] fields)
        {
            // Each field's text is section.field, as PublicInfo.SN, which Values rebuilds for the
            // expected list.
            return new XElement(name, fields.Select(f => new XElement(f, name + "." + f)));
        }

        static IEnumerable<string> Values(string name, params string[] fields)
        {
            return fields.Select(f => name + "." + f);
        }

        [Theory]
        [InlineData("FF", "0x0313")]
        [InlineData("PA", "0x0307")]
        public void FfAndPaFile_LoadsBackEachTableInOrder(string protocol, string code)
        {
            var ai = new List<string>(); var ao = new List<string>(); var di = new List<string>(); var dout = new List<string>();
            var fl = new List<string>(); var u32 = new List<string>(); var u16 = new List<string>(); var u8 = new List<string>(); var oc = new List<string>();
            string[] pub = { "DataCfgFlag", "SN", "AnalogInputNum", "BautRate", "Address", "ErrorParam" };
            string[] exc = { "VendorID", "DeviceID", "ProfileID", "DeviceType", "DeviceSN", "Certification", "InstallationDate" };
            // The root carries the protocol's code attribute, the device info, the public fields
            // and the nine tables in the order their lists are compared.
            var root = new XElement("Root", new XAttribute("ProtocolCode", code),
                DevInfo(protocol),
                Fields("PublicInfo", pub),
                Table("AnalogInputInfo", "AnalogInput", "AI", ai),
                Table("AnalogOutputInfo", "AnalogOutput", "AO", ao),
                Table("DigitalInputInfo", "DigitalInput", "DI", di),
                Table("DigitalOutputInfo", "DigitalOutput", "DO", dout),
                Table("FloatInfo", "Float", "FL", fl),
                Table("USING32Info", "USING32_", "U32", u32),
                Table("USING16Info", "USING16_", "U16", u16),
                Table("USING8Info", "USING8_", "U8", u8),
                Table("OctetInfo", "Octet", "OC", oc));
            // Only PA files have the exclusive section; for FF the model leaves that list null.
            if (protocol == "PA")
            {
                root.Add(Fields("ExclusiveInfo", exc));
            }

            var lib = Load(protocol, root);

            Assert.Equal(new[] { "0x1E", "0x3A", protocol }, lib._DevInfoValuesList);
            Assert.Equal(Values("PublicInfo", pub), lib._PublicValuesList);
            Assert.Equal(ai, lib._AnalogInputValuesList);
            Assert.Equal(ao, lib._AnalogOutputValuesList);
            Assert.Equal(di, lib._DigitalInputValuesList);
            Assert.Equal(dout, lib._DigitalOutputValuesList);
            Assert.Equal(fl, lib._FloatValuesList);
            Assert.Equal(u32, lib._USIGN32ValuesList);
            Assert.Equal(u16, lib._USIGN16ValuesList);
            Assert.Equal(u8, lib._USIGN8ValuesList);
            Assert.Equal(oc, lib._OctetValuesList);
            if (protocol == "PA")
            {
                Assert.Equal(Values("ExclusiveInfo", exc), lib._PAExclusiveInfoList);
            }
            else
            {
                Assert.Null(lib._PAExclusiveInfoList);
            }
        }

        [Fact]
        public void HartFile_LoadsBackItsSettingsAndCommandsInOrder()
        {
            string[] modbus = { "BautRate", "DataBits", "Parity", "StopBits", "CRC", "SlaveAddr", "Mode" };
            string[] hart = { "NetMode", "MasterType", "ShortAddr", "LeaderCharNum", "CustomCmdNum", "TryNum", "ModeEnable", "PollingTime", "ResponseTime" };
            string[] cmd = { "Index", "ShortAddrSelectedID", "CMDNumber", "CMDModeName", "SendBufferStartAddr", "SendBufferAddrLength" };
            // The HART file holds the Modbus and HART settings and two custom commands whose field
            // texts start with the command's index.
            var root = new XElement("Root", new XAttribute("ProtocolCode", "0x1003"),
                DevInfo("HART To Modbus"),
                Fields("ModbusCfgInfo", modbus),
                Fields("HARTCfgInfo", hart),
                new XElement("CustomCMDCfgInfo",
                    new XElement("CMD0", cmd.Select(f => new XElement(f, "0" + f))),
                    new XElement("CMD1", cmd.Select(f => new XElement(f, "1" + f)))));

            var lib = Load("HART", root);

            Assert.Equal(new[] { "0x1E", "0x3A", "HART To Modbus" }, lib._DevInfoValuesList);
            Assert.Equal(Values("ModbusCfgInfo", modbus), lib._HMModbusCfgValuesList);
            Assert.Equal(Values("HARTCfgInfo", hart), lib._HMHARTCfgValuesList);
            // Commands are flattened one after another: every field of CMD0, then every field of
            // CMD1.
            Assert.Equal(cmd.Select(f => "0" + f).Concat(cmd.Select(f => "1" + f)), lib._HMCustomCMDCfgValuesList);
        }

        [Fact]
        public void DpFile_LoadsBackEverySectionInOrder()
        {
            string[] pub = { "DataCfgFlag", "BautRate", "DataBits", "Parity", "PhysicalStandard", "StopBits", "Address", "CRC", "TimeOut", "RetryNum" };
            string[] exc = { "ID", "IdentifierLength", "SerialPortAddrEnable", "FunCode", "CMDRegAddr", "AddrValidByte" };
            string[] loop = { "CMDCountSelectedID", "InputDataLen", "OutputDataLen" };
            string[] read = { "Index", "ReadFunCode", "RegAddr", "PreCfgBytes", "RegCount" };
            string[] write = { "Index", "ReadFunCode", "RegAddr", "PreCfgBytes", "RegCount", "Mode" };
            string[] param = { "Index", "ReadFunCode", "RegAddr", "RegCount", "GSDValueDisp" };
            // Builds a section with two CMD children whose texts join the section name, index and
            // field, as RCLoopModbusCMD0Index; cmdValues lists the same texts in the same order.
            Func<string, string[], XElement> cmds = (name, fields) =>
                new XElement(name, Enumerable.Range(0, 2).Select(i => new XElement("CMD", fields.Select(f => new XElement(f, name + i + f)))));
            Func<string, string[], IEnumerable<string>> cmdValues = (name, fields) =>
                Enumerable.Range(0, 2).SelectMany(i => fields.Select(f => name + i + f));
            // The parametric section puts its count and total length directly before its CMD
            // elements. Elements() takes the CMD children out of the P wrapper so they sit beside
            // those two fields.
            var root = new XElement("Root", new XAttribute("ProtocolCode", "0x0306"),
                DevInfo("DP"),
                Fields("PublicInfo", pub),
                Fields("ExclusiveParameters", exc),
                new XElement("IOCfg",
                    new XElement("IO", new XElement("Identifier", "19"), new XElement("Mode", "0")),
                    new XElement("IO", new XElement("Identifier", "35"), new XElement("Mode", "1"))),
                cmds("RCLoopModbusCMD", read),
                cmds("RRLoopModbusCMD", read),
                cmds("WCLoopModbusCMD", write),
                cmds("WRLoopModbusCMD", write),
                Fields("LoopModbusCMD", loop),
                new XElement("ParametricModbus", new XElement("CMDCountSelectedID", "2"), new XElement("DataTotalLen", "12"),
                    cmds("P", param).Elements()));

            var lib = Load("DP", root);

            Assert.Equal(new[] { "0x1E", "0x3A", "DP" }, lib._DevInfoValuesList);
            Assert.Equal(Values("PublicInfo", pub), lib._DPPublicInfoDataList);
            Assert.Equal(Values("ExclusiveParameters", exc), lib._DPExclusiveParametersDataList);
            // Each IO entry gives its identifier, then its mode, and the entries are read back as
            // one flat list: 19, 0, 35, 1.
            Assert.Equal(new[] { "19", "0", "35", "1" }, lib._DPIOCfgDataList);
            Assert.Equal(cmdValues("RCLoopModbusCMD", read), lib._DPReadCoilsCMDList);
            Assert.Equal(cmdValues("RRLoopModbusCMD", read), lib._DPReadRegCMDList);
            Assert.Equal(cmdValues("WCLoopModbusCMD", write), lib._DPWriteCoilsCMDList);
            Assert.Equal(cmdValues("WRLoopModbusCMD", write), lib._DPWriteRegCMDList);
            Assert.Equal(Values("LoopModbusCMD", loop), lib._DPLoopModbusCMDDatasList);
            // The count and total length come first, then every field of both parameter commands.
            Assert.Equal(new[] { "2", "12" }.Concat(cmdValues("P", param)), lib._DPParametricModbusDatasList);
        }
    }
}
