/*
 * Checks the CLogToFile logger on real files: the daily log keeps each entry as a block of lines,
 * and a named log past ten megabytes stays untouched while the next entry goes to a new file. Each
 * test uses a fresh GUID-named directory.
 */
using System;
using System.IO;
using System.Linq;
using LogToFile;
using Xunit;

namespace ModbusGatewayTools.Tests
{
    public class CLogToFileTests
    {
        // The library builds its paths with backslashes (the Windows convention); the expected
        // paths are built the same way so the test holds on either system.
        static string LogPath(string directoryName)
        {
            return AppDomain.CurrentDomain.BaseDirectory + directoryName + @"\";
        }

        [Fact]
        public void Writelog_AppendsAnEntryToTheDailyFile()
        {
            string dir = "LogTest_" + Guid.NewGuid().ToString("N");
            var log = new CLogToFile("Daily", dir);

            log.Writelog("first entry");
            log.Writelog("second entry");

            string file = LogPath(dir) + "Daily-" + DateTime.Now.ToString("yyyy-MM-dd") + ".log";
            string[] lines = File.ReadAllText(file).Split('\n').Select(l => l.Trim()).Where(l => l != "").ToArray();
            // Each entry gives three non-empty lines, text in the middle and a dashed line last,
            // so two entries give six.
            Assert.Equal(6, lines.Length);
            Assert.Equal("first entry", lines[1]);
            Assert.StartsWith("-----", lines[2]);
            Assert.Equal("second entry", lines[4]);
        }

        [Fact]
        public void WritelogByName_GoesOnInANewFilePastTenMegabytes()
        {
            string dir = "LogTest_" + Guid.NewGuid().ToString("N");
            var log = new CLogToFile("Port", dir);
            string file = LogPath(dir) + "Port_COM3.log";

            log.Writelog("COM3", "small");
            Assert.Contains("small", File.ReadAllText(file));

            // 10485761 is 10 × 1024 × 1024 + 1: one byte past the limit.
            File.WriteAllBytes(file, new byte[10485761]);
            log.Writelog("COM3", "after the limit");

            // Unchanged length shows nothing was appended to the full file.
            Assert.Equal(10485761, new FileInfo(file).Length);
            string baseDir = AppDomain.CurrentDomain.BaseDirectory;
            // Exactly one file in the log directory must end in "_Port_COM3.log".
            string next = Directory.GetFiles(baseDir).Concat(Directory.GetFiles(LogPath(dir)))
                .Single(f => f.StartsWith(LogPath(dir)) && f.EndsWith("_Port_COM3.log"));
            Assert.Contains("after the limit", File.ReadAllText(next));
        }
    }
}
