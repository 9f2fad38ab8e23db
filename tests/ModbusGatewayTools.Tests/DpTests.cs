/*
 * Checks the DP side of the tool: loop-command rows turn a typed count into cumulative byte
 * totals, byte-range texts and identifier bytes, and DP_CalParametersHelper turns a byte count
 * into identifier bytes. It also checks that the DP handler reports failures through its state
 * callback and that DP_GSDFileModel reads the shipped template. Handler tests register a callback
 * that queues each (code, status) pair, start a run or a write, then drain the queue for the code
 * they expect, waiting up to five seconds per report.
 */
using System;
using System.IO;
using System.Linq;
using System.Collections.Concurrent;
using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.Utils;
using Modbus_Gateway_Tools.ViewModels;
using Xunit;

namespace ModbusGatewayTools.Tests
{
    public class DpTests
    {
        /// <summary>
        /// The calculators fill a buffer longer than the identifiers they write, so only the first
        /// len bytes are compared; with len 2, {0x1F, 0x13, 0, ...} gives {0x1F, 0x13}.
        /// </summary>
        static byte[] Identifiers(ushort len, byte[] cfg)
        {
            return cfg.Take(len).ToArray();
        }

        // A register row's count change recomputes its bytes, its place in the block and the
        // identifiers, as the loop command page does through DP_LoopReadRegVM.
        [Fact]
        public void ReadRegisterRow_UpdatesBytesAndIdentifiers()
        {
            // The pre-count is in registers: 10 registers are 20 bytes before this row, and 5 more
            // take bytes 20 to 29, so the total is 30 and the single identifier 0x5E stands for 15
            // input words.
            var row = new DP_LoopReadRegVM { ReadRegPreCfgTotalCount = 10 };

            row.UpdateBytesDisp("5");

            Assert.Equal(30, row.ReadRegBytesCount);
            Assert.Equal("20~29", row.ReadRegByteDisp);
            Assert.Equal(new byte[] { 0x5E }, Identifiers(row.ReadRegIOCfglLen, row.ReadRegCoilsIOCfgData));
        }

        // Coil rows pack eight to a byte; each row's count is cumulative to the end of the row.
        [Theory]
        [InlineData(0, 10, 2, "0~1")]
        [InlineData(10, 6, 2, "1~1")]
        [InlineData(16, 1, 3, "2~2")]
        [InlineData(0, 1952, 244, "0~243")]
        public void CoilRow_BytesAreCumulativeToTheRow(int pre, int count, int bytes, string disp)
        {
            // Here the pre-count is in coils: pre 10 plus count 6 ends at coil 16, still inside
            // byte 1, so the range is 1~1; pre 16 plus count 1 reaches coil 17 and needs a third
            // byte.
            var row = new DP_LoopWriteCoilsVM { WCPreCfgTotalCount = (ushort)pre };

            row.UpdateBytesDisp(count.ToString());

            Assert.Equal(bytes, row.WCBytesCount);
            Assert.Equal(disp, row.WCByteDisp);
        }

        [Theory]
        [InlineData(0, 1, 2, "0~1", 0x60)]
        [InlineData(1, 3, 8, "2~7", 0x63)]
        [InlineData(0, 122, 244, "0~243", 0x69)]
        public void WriteRegisterRow_BytesAreCumulativeToTheRow(int pre, int count, int bytes, string disp, int lastIdentifier)
        {
            // Pre 1 and count 3 cover bytes 2 to 7, a total of 8, and 0x63 is 4 output words. 122
            // registers fill 244 bytes: seven 16-word identifiers and a last one of 10 words
            // (0x69).
            var row = new DP_LoopWriteRegVM { WRegPreCfgTotalCount = (ushort)pre };

            row.UpdateBytesDisp(count.ToString());

            Assert.Equal(bytes, row.WRegBytesCount);
            Assert.Equal(disp, row.WRegByteDisp);
            Assert.Equal(lastIdentifier, row.WRegCoilsIOCfgData[row.WRegIOCfglLen - 1]);
        }

        // Identifier byte: bits 0-3 units - 1, bits 4-5 direction (01 in, 10 out), bit 6 words.
        [Theory]
        [InlineData("RC", 4, new byte[] { 0x13 })]
        [InlineData("WC", 4, new byte[] { 0x23 })]
        [InlineData("RC", 16, new byte[] { 0x1F })]
        [InlineData("RC", 20, new byte[] { 0x1F, 0x13 })]
        [InlineData("RC", 244, new byte[] { 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x1F, 0x13 })]
        [InlineData("RR", 2, new byte[] { 0x50 })]
        [InlineData("RR", 40, new byte[] { 0x5F, 0x53 })]
        [InlineData("WR", 244, new byte[] { 0x6F, 0x6F, 0x6F, 0x6F, 0x6F, 0x6F, 0x6F, 0x69 })]
        [InlineData("WC", 0, new byte[0])]
        public void TableIdentifiers_FollowTheByteCount(string table, int bytes, byte[] expected)
        {
            // len starts at a value no case expects, so the WC 0 case proves the calculator sets
            // it to zero. The 16 bytes fit the longest list, which is 16 identifiers for 244
            // read-coil bytes.
            ushort len = 99;
            byte[] cfg = new byte[16];
            switch (table)
            {
                // Each identifier holds at most 16 units: 20 read-coil bytes give 0x1F for 16
                // bytes and 0x13 for the other 4. Register tables count words, so 40 bytes become
                // 16 words (0x5F) and 4 words (0x53).
                case "RC": DP_CalParametersHelper.CalReadCoilsIOCfgParams((ushort)bytes, ref len, ref cfg); break;
                case "RR": DP_CalParametersHelper.CalReadRegIOCfgParam((ushort)bytes, ref len, ref cfg); break;
                case "WC": DP_CalParametersHelper.CalWriteCoilsIOCfgParam((ushort)bytes, ref len, ref cfg); break;
                case "WR": DP_CalParametersHelper.CalWriteRegIOCfgParam((ushort)bytes, ref len, ref cfg); break;
            }

            Assert.Equal(expected, Identifiers(len, cfg));
        }

        #region Handler failures

        /// <summary>
        /// The callback ignores the port and queues each report, so a test can wait for reports
        /// that arrive after its call returns.
        /// </summary>
        static DP WithReports(BlockingCollection<Tuple<byte, byte>> reports)
        {
            var dp = new DP(new SerialPortModel());
            dp.StateInfoleCallbackFunc((code, status, port) => reports.Add(Tuple.Create(code, status)));
            return dp;
        }

        /// <summary>
        /// Reports under other codes are taken and dropped. Each wait fails the test after five
        /// seconds with nothing, and the status of the first matching report is returned.
        /// </summary>
        static byte ReportOf(BlockingCollection<Tuple<byte, byte>> reports, EnumFunCode code)
        {
            Tuple<byte, byte> report;
            do
            {
                Assert.True(reports.TryTake(out report, 5000));
            } while (report.Item1 != (byte)code);
            return report.Item2;
        }

        [Fact]
        public void NullBufferDuringReadAll_EndsTheRunWithTheCommunicationError()
        {
            var reports = new BlockingCollection<Tuple<byte, byte>>();
            DP dp = WithReports(reports);

            // Starts a read-all run, so the failure below is fed while that run is in progress.
            dp.GetAllDeviceDatas();
            // The serial layer's signal for a send that failed.
            dp.RcvDatasHandleFunc((byte)EnumFunCode.READEXCLUSIVE, null, false);

            // The failure comes in under the exclusive-read code but is expected under READALL,
            // the run in progress.
            Assert.Equal((byte)EnumStatusCode.BAD_STATUS, ReportOf(reports, EnumFunCode.READALL));
        }

        [Fact]
        public void PublicSettingsWithEmptyTexts_AreWrittenUpToTheSend()
        {
            var reports = new BlockingCollection<Tuple<byte, byte>>();
            DP dp = WithReports(reports);
            foreach (DPPublicInfo row in dp._PublicInfoList)
            {
                // A selection on every list row lets the settings frame be built with empty text
                // rows, so the run gets as far as the send.
                row.SelectedID = 0;
            }
            // The address and timeout rows (text) stay empty, as before a read.

            dp.SetCurrentPageDatas(0);

            // With no port here, the send fails and is reported under the write's tag.
            Assert.True(reports.TryTake(out Tuple<byte, byte> report, 5000));
            Assert.Equal(0x78, report.Item1);
        }

        [Fact]
        public void PublicSettingsThatCannotBeBuilt_ReportAFailure()
        {
            var reports = new BlockingCollection<Tuple<byte, byte>>();
            DP dp = WithReports(reports);

            // The list rows have no selection (-1) until a read fills them.
            dp.SetCurrentPageDatas(0);

            Assert.True(reports.TryTake(out Tuple<byte, byte> report, 5000));
            // The build stops before any send and reports CHECK_DATAS_ERROR as its status.
            Assert.Equal((byte)EnumStatusCode.CHECK_DATAS_ERROR, report.Item2);
        }

        #endregion

        // DP_GSDFileModel reads the template that ships beside the program. It builds the path
        // with a backslash (the Windows convention); elsewhere the template is put at that name.
        static DP_GSDFileModel LoadShippedTemplate()
        {
            string shipped = Path.Combine(AppContext.BaseDirectory, "Conf", "MCYB_DP");
            string read = AppDomain.CurrentDomain.BaseDirectory + "Conf\\MCYB_DP";
            if (read != shipped)
            {
                File.Copy(shipped, read, true);
            }
            return new DP_GSDFileModel();
        }

        [Fact]
        public void GSDFileModel_ReadsTheShippedTemplate()
        {
            DP_GSDFileModel gsd = LoadShippedTemplate();

            // Two expected values keep a leading space or quotes, so the model returns these texts
            // untrimmed.
            Assert.Equal("Modbus to PROFIBUS-DP gateway", gsd.GSDFileDsc);
            Assert.Equal(" Date: 2020-01-01", gsd.Date);
            Assert.Equal("MCYB", gsd.ManufacturerAbbreviation);
            Assert.Equal("Author", gsd.AuthorInfo);
            Assert.Equal("Vendor", gsd.Vendor_Name);
            Assert.Equal("Modbus-DP Gateway", gsd.Model_Name);
            Assert.Equal("0000", gsd.Ident_Number);
            Assert.Equal(" \"MCYB0000\"", gsd.Bitmap_Device);
        }
    }
}
