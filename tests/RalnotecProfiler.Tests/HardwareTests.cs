using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using Ralnotec.Profiler.HAL;
using Xunit;

namespace Ralnotec.Profiler.Tests
{
    /// <summary>
    /// The hardware layer (clsActualHardware) against the module stand-in, with a 20 mm wheel of
    /// 100 slots on both sides.
    /// </summary>
    public class HardwareTests
    {
        /// <summary>
        /// Builds one line in the Intel HEX layout: a colon, the record, then a checksum that makes
        /// all bytes of the line sum to zero modulo 256.
        /// </summary>
        private static string HexLine(string record)
        {
            int sum = ByteHelpers.ByteHelpers.StringToByteArray(record).Sum(b => b);
            // The cast keeps only the low byte of the negated sum; for a byte sum of 500, -500
            // becomes 0x0C, and 500 + 12 = 512 wraps to 0.
            return ":" + record + ((byte)-sum).ToString("X2");
        }

        /// <summary>
        /// Writes the lines to image.hex in the current folder, records every reported percentage
        /// and returns the last report, or null if none came.
        /// </summary>
        private static FirmwareUpdateProgress Update(clsActualHardware hardware, List<int> percents, params string[] lines)
        {
            File.WriteAllLines("image.hex", lines);
            FirmwareUpdateProgress last = null;
            // The last report is read as soon as the call returns, so this helper counts on all
            // progress arriving before DoFirmwareUpdate returns.
            hardware.DoFirmwareUpdate(new FileInfo("image.hex"), progress => { percents.Add(progress.ProgressPercent); last = progress; });
            return last;
        }

        [Fact]
        public void VersionsAndSerialNumberAreThoseOfTheModule()
        {
            using (new ModuleStandIn("--firmware 4.0.2 --serial 123456 --revision 2.3"))
            {
                clsActualHardware hardware = new clsActualHardware(20, 100);
                Assert.Equal(new Version(4, 0, 2), hardware.FirmwareVersion);
                Assert.Equal(new Version(2, 3), hardware.HardwareVersion);
                Assert.Equal(123456, hardware.ModuleSerialNumber);
            }
        }

        [Fact]
        public void RecordingGivesRisingPositionsAndTheBarProfile()
        {
            using (new ModuleStandIn("--bar-width 20 --gap-width 5 --gap-depth 1 --runout 0"))
            {
                clsActualHardware hardware = new clsActualHardware(20, 100);
                List<SensorSample> samples = new List<SensorSample>();
                hardware.ResetPosition();
                while (samples.Count < 60)
                {
                    samples.AddRange(hardware.GetSensorData(20).SensorDataList);
                    Thread.Sleep(10);
                }
                hardware.TerminateRecording();

                // Positions must rise strictly from each sample to the next.
                for (int i = 1; i < samples.Count; i++) Assert.True(samples[i].Position > samples[i - 1].Position);
                foreach (SensorSample sample in samples)
                    Assert.Equal(sample.Position % 25 < 20 ? 0 : -1, sample.Displacement, 3);
                // Without at least one gap sample the shape check above would pass on flat bars
                // alone.
                Assert.Contains(samples, sample => sample.Displacement < 0);
            }
        }

        [Fact]
        public void FirmwareUpdateWritesTheImageAndTheModuleRunsIt()
        {
            using (new ModuleStandIn("--firmware 4.0.0 --flashed 4.1.1"))
            {
                clsActualHardware hardware = new clsActualHardware(20, 100);
                Assert.Equal(new Version(4, 0, 0), hardware.FirmwareVersion);
                List<int> percents = new List<int>();
                FirmwareUpdateProgress last = Update(hardware, percents, HexLine("020000040000"),
                    HexLine("10000000000102030405060708090A0B0C0D0E0F"), HexLine("00000001"));

                Assert.Null(last.Error);
                Assert.True(last.UpdateComplete);
                Assert.Equal(100, percents.Last());
                Assert.Equal(new Version(4, 1, 1), hardware.FirmwareVersion);
            }
        }

        [Fact]
        public void FirmwareLineWithABadChecksumIsReported()
        {
            using (new ModuleStandIn("--firmware 4.0.0"))
            {
                clsActualHardware hardware = new clsActualHardware(20, 100);
                // Keeps the colon and the 40 record digits (41 characters) and replaces the two
                // checksum digits with "00".
                string badLine = HexLine("10000000000102030405060708090A0B0C0D0E0F").Substring(0, 41) + "00";
                FirmwareUpdateProgress last = Update(hardware, new List<int>(), HexLine("020000040000"), badLine, HexLine("00000001"));

                // A failed line still ends the update; the failure is carried in Error and names
                // the second line of the file.
                Assert.True(last.UpdateComplete);
                Assert.NotNull(last.Error);
                Assert.Contains("at line 2", last.Error.Message);
            }
        }

        [Fact]
        public void NewSerialNumberAndRevisionAreReadBack()
        {
            using (new ModuleStandIn("--serial 1001 --revision 1.0"))
            {
                clsActualHardware hardware = new clsActualHardware(20, 100);
                // The new serial and the revision 3.1 are expected to be what the module reports
                // afterwards.
                hardware.SetSerialAndHardwareRevision(424242, 3, 1);
                Assert.Equal(424242, hardware.ModuleSerialNumber);
                Assert.Equal(new Version(3, 1), hardware.HardwareVersion);
            }
        }
    }
}
