/*
 * Checks the FF and PA parts of the tool: the default tables and their register addresses, and how
 * a DgInfo2 row recomputes its function codes and data format when its mode or a code changes. It
 * also checks how the PA handler decodes reply frames. The PaReplies helper owns one PA handler,
 * records every display code and every (code, status) report its callbacks raise, and releases a
 * semaphore once per status report. Each reply it feeds waits for one release, so a test reads the
 * lists only after the handler has reported. Further tests load the PA GSD template and check the
 * failure reports for a failed send and for a write-all that cannot be filled.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Modbus_Gateway_Tools.Data;
using Modbus_Gateway_Tools.Models;
using Modbus_Gateway_Tools.ViewModels;
using Xunit;

namespace ModbusGatewayTools.Tests
{
    public class FfPaTests
    {
        #region Default tables

        /// <summary>
        /// Each case gives a table, its row count and the address of row 0; rows lie two registers
        /// apart.
        /// </summary>
        public static IEnumerable<object[]> PaTables()
        {
            yield return new object[] { "AI", 4, 40000 };
            yield return new object[] { "AO", 4, 41000 };
            yield return new object[] { "DI", 4, 42000 };
            yield return new object[] { "DO", 4, 43000 };
            yield return new object[] { "Float", 10, 44000 };
            yield return new object[] { "U32", 10, 45000 };
            yield return new object[] { "U16", 10, 46000 };
            yield return new object[] { "U8", 10, 47000 };
            yield return new object[] { "Octet", 2, 48000 };
        }

        /// <summary>
        /// Any name not listed above, here Octet, falls through to the octet table.
        /// </summary>
        static List<DgInfo2> PaTable(string name)
        {
            switch (name)
            {
                case "AI": return PAInitDatasService.GetAnalogInputInitDatas();
                case "AO": return PAInitDatasService.GetAnalogOutputInitDatas();
                case "DI": return PAInitDatasService.GetDigitalInputInitDatas();
                case "DO": return PAInitDatasService.GetDigitalOutputInitDatas();
                case "Float": return PAInitDatasService.GetFloatInitDatas();
                case "U32": return PAInitDatasService.GetUNSIGN32InitDatas();
                case "U16": return PAInitDatasService.GetUNSIGN16InitDatas();
                case "U8": return PAInitDatasService.GetUNSIGN8InitDatas();
                default: return PAInitDatasService.GetOctetStrInitDatas();
            }
        }

        [Theory]
        [MemberData(nameof(PaTables))]
        public void PaDefaultTable_HasItsRowsAtConsecutiveRegisterPairs(string table, int rows, int firstAddress)
        {
            List<DgInfo2> list = PaTable(table);

            Assert.Equal(rows, list.Count);
            for (int i = 0; i < rows; i++)
            {
                Assert.Equal(i.ToString(), list[i].Index);
                // For Float, row 3 must carry index "3" and address 44000 + 2 * 3 = 44006.
                Assert.Equal((firstAddress + 2 * i).ToString(), list[i].Address);
            }
        }

        [Fact]
        public void FfAndPaDefaultTables_CoverEveryPublicRowTheHandlersIndex()
        {
            // FF reads rows 0 to 20 of the public table (20 is the error parameter), PA rows 0 to 19.
            var ff = new MyDataService();
            Assert.Equal(21, ff.GetDgInfo1List().Count);
            Assert.Equal(20, PAInitDatasService.GetDgInfo1List().Count);

            // FF tables have 8 rows for AI to DO, 10 for the numeric tables and 2 for octets.
            Assert.Equal(new[] { 8, 8, 8, 8, 10, 10, 10, 10, 2 }, new[]
            {
                ff.GetAnalogInputInitDatas().Count, ff.GetAnalogOutputInitDatas().Count,
                ff.GetDigitalInputInitDatas().Count, ff.GetDigitalOutputInitDatas().Count,
                ff.GetFloatInitDatas().Count, ff.GetUNSIGN32InitDatas().Count,
                ff.GetUNSIGN16InitDatas().Count, ff.GetUNSIGN8InitDatas().Count,
                ff.GetOctetStrInitDatas().Count
            });
        }

        #endregion

        #region DgInfo2 rules

        // TableType, mode index -> read code, write code, data format of a row that started as
        // PA's defaults for that table.
        [Theory]
        [InlineData("Float", 1, 4, 0, 2)]   // read-only: write code cleared
        [InlineData("Float", 2, 0, 8, 2)]   // write-only: read code cleared, write 16
        [InlineData("U16", 0, 4, 2, 8)]     // read-write u16 keeps write 06
        [InlineData("U8", 2, 0, 2, 5)]      // u8 falls back to Unsigned8_0
        [InlineData("U32", 1, 4, 0, 10)]
        [InlineData("Octet", 2, 0, 8, 8)]
        public void DgInfo2_ModeChangeSetsFunctionCodesAndFormat(string table, int mode, int read, int write, int format)
        {
            DgInfo2 row = PaTable(table)[0];

            // Setting the mode alone recomputes both codes and the format. For the first Float
            // case, read-only keeps read code 4, clears the write code to 0 and leaves format 2.
            row.SelectModeIndex = mode;

            Assert.Equal(read, row.SelectReadFunCodeID);
            Assert.Equal(write, row.SelectWriteFunCodeID);
            Assert.Equal(format, row.SelectDataFormatID);
        }

        [Fact]
        public void DgInfo2_FunctionCodeKeepsAFittingFormatAndReplacesAnother()
        {
            DgInfo2 row = PaTable("Float")[0];

            row.SelectDataFormatID = 3;        // Float_3210
            row.SelectReadFunCodeID = 8;       // 04 Read Input Registers
            // Format 3 fits a float row, so the new read code leaves it as it is.
            Assert.Equal(3, row.SelectDataFormatID);

            row.SelectDataFormatID = 9;        // a u32 format does not fit a float row
            row.SelectWriteFunCodeID = 8;
            // The write-code change finds format 9 unfit and puts back format 2, the float format
            // the mode cases also give.
            Assert.Equal(2, row.SelectDataFormatID);

            row = PaTable("Octet")[0];
            row.SelectModeIndex = 1;          // read-only, 03 Read Holding Registers
            row.SelectDataFormatID = 2;
            row.SelectReadFunCodeID = 8;
            // Format 2 is not kept on an octet row, so the read-code change sets it to 8, the
            // format the octet mode case gives.
            Assert.Equal(8, row.SelectDataFormatID);
        }

        [Fact]
        public void DgInfo2_DigitalOutputWriteCoilCarriesNoFormat()
        {
            DgInfo2 row = PaTable("DO")[0];

            row.SelectWriteFunCodeID = 1;      // 05 Write Single Coil

            Assert.Equal(0, row.SelectDataFormatID);
            // With no format chosen, every entry of the format list is disabled too.
            Assert.All(row.DataFormatList, f => Assert.False(f.IsEnabled));
        }

        #endregion

        #region PA handler replies

        /// <summary>
        /// Each test builds its own instance, so the recorded lists and the semaphore count start
        /// empty.
        /// </summary>
        class PaReplies
        {
            public readonly PA Handle = new PA(new SerialPortModel());
            public readonly List<byte> Shown = new List<byte>();
            public readonly List<Tuple<byte, byte>> Status = new List<Tuple<byte, byte>>();
            /// <summary>
            /// Starts at zero, so a wait blocks until the handler raises a status report.
            /// </summary>
            readonly SemaphoreSlim _replies = new SemaphoreSlim(0);

            public PaReplies()
            {
                // Records which display case each decoded reply refreshes, in the order they are
                // raised.
                Handle.UpdateDatasDispCallbackFunc((code, port) => { lock (Shown) Shown.Add(code); });
                Handle.StateInfoleCallbackFunc((code, status, port) =>
                {
                    lock (Status) Status.Add(Tuple.Create(code, status));
                    // One release per report keeps the waits in Reply, WaitForReport and
                    // ReplyWithBadCrc matched to reports one to one.
                    _replies.Release();
                });
            }

            /// <summary>Hands a reply frame (CRC appended) to the handler and waits for its report.</summary>
            public void Reply(PAFunctionCodeList code, params byte[] frame)
            {
                // The true flag marks a received frame, unlike the null buffer with false that
                // signals a failed send.
                Handle.RcvDatasHandleFunc((byte)code, CRC16.addCrc16(frame), true);
                Assert.True(_replies.Wait(5000));
            }

            public void WaitForReport()
            {
                // Used where a call raises reports with no reply fed in; each call consumes
                // exactly one report.
                Assert.True(_replies.Wait(5000));
            }

            public void ReplyWithBadCrc(PAFunctionCodeList code, params byte[] frame)
            {
                byte[] bad = CRC16.addCrc16(frame);
                // Flipping every bit of the last byte, which belongs to the CRC, makes the check
                // fail while the frame length stays the same.
                bad[bad.Length - 1] ^= 0xFF;
                Handle.RcvDatasHandleFunc((byte)code, bad, true);
                Assert.True(_replies.Wait(5000));
            }
        }

        [Fact]
        public void PaDeviceInfoReply_FillsTheHeaderAndMeetsTheDevInfoDisplayCase()
        {
            var pa = new PaReplies();

            // The frame is slave 1, function 03, byte count 4. The register pair 0x001A becomes
            // MfgID and 0x12AB becomes DeviceType, each written as "0x" and four hex digits.
            pa.Reply(PAFunctionCodeList.ReadDevMftFunode, 0x01, 0x03, 0x04, 0x00, 0x1A, 0x12, 0xAB);

            Assert.Equal("0x001A", pa.Handle._DevInfo.MfgID);
            Assert.Equal("0x12AB", pa.Handle._DevInfo.DeviceType);
            Assert.Equal(new[] { (byte)PADataHandle.DispTypecode.DevInfo }, pa.Shown);
            Assert.Equal(Tuple.Create((byte)1, (byte)0), pa.Status.Single());
        }

        [Fact]
        public void PaFloatReply_DecodesTheCountedRowsAndMeetsTheFloatDisplayCase()
        {
            var pa = new PaReplies();
            // Public row 6 holds the count of float rows the handler decodes. With 2, rows 0 and 1
            // are filled and row 2 keeps its default address.
            pa.Handle._PublicInfoList[6].SelectedID = 2;
            // One flag per table in PaTables order; the fifth is Float, so the decoded float row 0
            // comes back checked.
            pa.Handle._IsCheckedList.AddRange(new ushort[] { 0, 0, 0, 0, 1, 0, 0, 0, 0 });
            // The 80 data bytes hold ten rows of 8 bytes. Within each row, byte 1 is the mode,
            // byte 3 the format, bytes 4 and 5 the address (high byte first) and byte 7 the
            // function codes.
            var payload = new byte[80];
            // row 0: read-write, Float_3210, address 100, write 16 / read 04
            payload[1] = 0; payload[3] = 3; payload[5] = 100; payload[7] = 0x84;
            // row 1: read-only, Float_2301, address 0x0102, read 03
            payload[9] = 1; payload[11] = 4; payload[12] = 1; payload[13] = 2; payload[15] = 0x04;
            // The header is slave 1, function 03 and the byte count 80, ahead of the payload.
            var frame = new byte[] { 0x01, 0x03, 80 }.Concat(payload).ToArray();

            pa.Reply(PAFunctionCodeList.ReadDevFloatDatasFunode, frame);

            List<DgInfo2> rows = pa.Handle.GetFloatDatasInfoList();
            Assert.True(rows[0].IsChecked);
            Assert.Equal(new[] { 0, 3, 4, 8 }, new[] { rows[0].SelectModeIndex, rows[0].SelectDataFormatID, rows[0].SelectReadFunCodeID, rows[0].SelectWriteFunCodeID });
            Assert.Equal("100", rows[0].Address);
            Assert.Equal(new[] { 1, 4, 4, 0 }, new[] { rows[1].SelectModeIndex, rows[1].SelectDataFormatID, rows[1].SelectReadFunCodeID, rows[1].SelectWriteFunCodeID });
            // Address bytes 0x01, 0x02 read high byte first give 0x0102, which is 258.
            Assert.Equal("258", rows[1].Address);
            Assert.Equal("44004", rows[2].Address);   // past the count: untouched
            Assert.Equal(new[] { (byte)PADataHandle.DispTypecode.FloatParamsDatas }, pa.Shown);
        }

        [Theory]
        [InlineData(0x00, false)]
        [InlineData(0x01, true)]
        public void PaSwitchReply_SetsIsEnableSetAndReportsTheSwitchCode(byte value, bool enabled)
        {
            var pa = new PaReplies();
            // Starting from the opposite value shows that the reply, not the default, set the
            // flag.
            pa.Handle._ExclusiveParamsInfoList.IsEnableSet = !enabled;

            // The byte count is 2 and the switch state sits in the second data byte.
            pa.Reply(PAFunctionCodeList.ReadDevSwitchFunode, 0x01, 0x03, 0x02, 0x00, value);

            Assert.Equal(enabled, pa.Handle.GetExclusiverParamsDatasInfoList().IsEnableSet);
            // The main window's reply handler calls UpdateSwitchData on code 12.
            Assert.Equal(Tuple.Create((byte)12, (byte)0), pa.Status.Single());
        }

        [Fact]
        public void PaReplyWithBadCrc_ReportsTheCrcStatusAndDecodesNothing()
        {
            var pa = new PaReplies();

            pa.ReplyWithBadCrc(PAFunctionCodeList.ReadDevMftFunode, 0x01, 0x03, 0x04, 0x00, 0x1A, 0x12, 0xAB);

            // A failed CRC leaves MfgID unset and triggers no display refresh; the only report
            // carries the CRC error status.
            Assert.Null(pa.Handle._DevInfo.MfgID);
            Assert.Empty(pa.Shown);
            Assert.Equal((byte)return_Code._CRCErrCode, pa.Status.Single().Item2);
        }

        [Fact]
        public void PaExceptionReply_ReportsTheModbusExceptionCode()
        {
            var pa = new PaReplies();

            // 0x83 is function 03 with its high bit set, the Modbus exception form. 0x02 is the
            // exception code, and the report carries it as its status.
            pa.Reply(PAFunctionCodeList.ReadDevMftFunode, 0x01, 0x83, 0x02);

            Assert.Null(pa.Handle._DevInfo.MfgID);
            Assert.Equal(Tuple.Create((byte)0, (byte)2), pa.Status.Single());
        }

        #endregion

        [Fact]
        public void PaGsdFileViewModel_ReadsTheShippedTemplate()
        {
            // The view model reads AppDomain's base directory + "Conf\\PRINEVIO0000"; on a system
            // where that is no path separator, the shipped template is copied under that name.
            string shipped = System.IO.Path.Combine(System.AppContext.BaseDirectory, "Conf", "PRINEVIO0000");
            string read = System.AppDomain.CurrentDomain.BaseDirectory + "Conf\\PRINEVIO0000";
            // The two paths match on Windows, where no copy is needed; the copy overwrites any
            // file left by an earlier run.
            if (read != shipped)
            {
                System.IO.File.Copy(shipped, read, true);
            }
            // The constructor reads the template, so the file must be in place before this line.
            var vm = new PA_GSDFileViewModel();

            Assert.True(System.IO.File.Exists(vm._FilePath));
            Assert.Equal("PRIN", vm.ManufacturerAbbreviation);
            Assert.Equal("Vendor", vm.Vendor_Name);
            Assert.Equal("PA Modbus Gateway", vm.Model_Name);
            Assert.Equal("Author", vm.AuthorInfo);
            Assert.False(string.IsNullOrEmpty(vm.GSDDiscription));
        }

        #region PA failed send

        [Fact]
        public void PaNullBufferAfterAGoodReply_ReportsTheCommunicationError()
        {
            var pa = new PaReplies();
            // The good reply already leaves one report in Status, so the failure is checked as the
            // last entry.
            pa.Reply(PAFunctionCodeList.ReadDevMftFunode, 0x01, 0x03, 0x04, 0x00, 0x1A, 0x12, 0xAB);

            // The serial layer's signal for a send that failed.
            pa.Handle.RcvDatasHandleFunc((byte)PAFunctionCodeList.ReadDevMftFunode, null, false);

            Assert.Equal(7, pa.Status.Last().Item2);
        }

        #endregion

        #region PA general-settings write

        [Fact]
        public void PaWriteAllWithUnfilledGeneralSettings_EndsWithAFailure()
        {
            var pa = new PaReplies();   // no serial number, no selections: nothing can be sent

            // The write-all fails with no reply fed in, so the test waits for two reports
            // directly.
            pa.Handle.SetAllDeviceDatas();

            pa.WaitForReport();
            pa.WaitForReport();
            // The last report carries the write-all code; its status is compared as a raw value.
            Assert.Equal(Tuple.Create((byte)PAFunctionCodeList.WriteDevAllFunode, (byte)8), pa.Status.Last());
        }

        #endregion
    }
}
