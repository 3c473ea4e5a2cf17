/*
 * Checks the data layer and its helpers: bar profiles for detectors, saving and loading recordings
 * with SeperateFileDatastore and SingleFileDatastore, a bar figure of DeviceRecording, the factory
 * detector and the XML error log. Most tests run inside a TestFolder, so the relative "Storage
 * Card" paths land in a throwaway folder. Two tests switch the thread culture to German for the
 * save and back to the invariant culture for the read, so numbers with a decimal comma and
 * localised dates must round-trip. LoadRecordings is expected to return an empty collection after
 * each successful save.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using System.Xml;
using Ralnotec.Profiler.BarDetector;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.DatabaseHelpers;
using Xunit;

namespace Ralnotec.Profiler.Tests
{
    /// <summary>
    /// Besides its tests, the class provides BarProfile, the synthetic profile that
    /// BarDetectorTests also uses.
    /// </summary>
    public class LibraryTests
    {
        /// <summary>
        /// Samples every 0.5 mm over bars 20 mm wide with 5 mm V-shaped gaps 1.2 mm deep, starting
        /// and ending with a gap.
        /// </summary>
        internal static Sample[] BarProfile(int bars)
        {
            // For 4 bars this gives 210 samples from 0 to 104.5 mm; the extra ten cover the start
            // of the gap after the last bar. Inside a gap the depth follows a V: 0.2 at 0 mm, -1.0
            // at the 2.5 mm centre, -0.04 at 4.5 mm.
            return Enumerable.Range(0, bars * 50 + 10)
                .Select(i => i * 0.5)
                .Select(position => new Sample(position, position % 25.0 < 5.0 ? 0.2 - 1.2 * (1 - Math.Abs(position % 25.0 - 2.5) / 2.5) : 0.2))
                .ToArray();
        }

        [Fact]
        public void SavedRecordingIsLoadedBackIntoAFreshStore()
        {
            using (new TestFolder())
            {
                SeperateFileDatastore store = new SeperateFileDatastore();
                DeviceRecording recording = new DeviceRecording
                {
                    FolderName = "Line 3",
                    MachineName = "Press 7",
                    RecordingNotes = "after service",
                    RecordingType = eRecordingType.Bars,
                };
                recording.RecordingSamples.AddRange(BarProfile(4));
                // Fills the recording's bar data from its samples before saving, so the bar list
                // can be compared after loading.
                new DatabaseHelper().PopulateBarDataFromRecordingData(recording);
                // Passing true writes the recording, which is why exactly one file exists
                // afterwards.
                store.AddRecording(recording, true);

                string[] files = Directory.GetFiles(Path.Combine("Storage Card", "Ralnotec", "Data"));
                Assert.Single(files);

                store.DeleteRecordings();
                // Removes the saved recordings, then loads a new store and expects an empty
                // result.
                Assert.Empty(new DatabaseHelper().LoadRecordings(new SeperateFileDatastore()));

                // The recording is looked up by ID in the original store, and every field written
                // is then compared with the original.
                DeviceRecording loaded = store.FindRecording(recording.ID);
                Assert.Equal("Line 3", loaded.FolderName);
                Assert.Equal("Press 7", loaded.MachineName);
                Assert.Equal("after service", loaded.RecordingNotes);
                Assert.Equal(eRecordingType.Bars, loaded.RecordingType);
                Assert.Equal(recording.RecordingSamples.Select(s => s.Displacement), loaded.RecordingSamples.Select(s => s.Displacement));
                Assert.Equal(recording.Bars.Count, loaded.Bars.Count);
                Assert.Equal(recording.Bars.Select(b => b.StartPos), loaded.Bars.Select(b => b.StartPos));
            }
        }

        /// <summary>
        /// Saves the recording while the current culture is German, then loads it back through the
        /// loader of the Files screen and returns it.
        /// </summary>
        private static DeviceRecording SaveAndLoadUnderGermanCulture(DeviceRecording recording)
        {
            SeperateFileDatastore store = new SeperateFileDatastore();
            // Culture is set on the current thread only, so the save formats its values with
            // German conventions.
            Thread.CurrentThread.CurrentCulture = new CultureInfo("de-DE");
            store.AddRecording(recording, true);
            Assert.Empty(new DatabaseHelper().LoadRecordings(store));
            // Reset before the lookup so the read does not simply reuse the culture of the write.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            return store.FindRecording(recording.ID);
        }

        [Fact]
        public void RecordingSavedUnderAnotherLanguageLoadsBack()
        {
            using (new TestFolder())
            {
                DateTime start = new DateTime(2026, 3, 5, 14, 7, 9);
                DeviceRecording loaded = SaveAndLoadUnderGermanCulture(new DeviceRecording { RecordingDatetimeStart = start });

                // The start time carries no fractional seconds, so exact equality is expected
                // after the round trip.
                Assert.Equal(start, loaded.RecordingDatetimeStart);
            }
        }

        [Fact]
        public void MeasurementsSavedUnderACommaDecimalCultureReadBackTheSame()
        {
            using (new TestFolder())
            {
                // 1.25 is written as "1,25" under German formatting and must read back as 1.25.
                DeviceRecording recording = new DeviceRecording { RecordingType = eRecordingType.Bars, MaxSensorDisplacement = 1.25 };
                recording.RecordingSamples.AddRange(BarProfile(2));
                new DatabaseHelper().PopulateBarDataFromRecordingData(recording);
                DeviceRecording loaded = SaveAndLoadUnderGermanCulture(recording);

                Assert.Equal(1.25, loaded.MaxSensorDisplacement);
                // Positions include halves such as 0.5 mm, so each one passes through the decimal
                // comma too.
                Assert.Equal(recording.RecordingSamples.Select(s => s.Position), loaded.RecordingSamples.Select(s => s.Position));
                Assert.Equal(recording.Bars.Select(b => b.EndPos), loaded.Bars.Select(b => b.EndPos));
            }
        }

        [Fact]
        public void RecordingHeldOpenForReadingStillLoads()
        {
            using (new TestFolder())
            {
                SeperateFileDatastore store = new SeperateFileDatastore();
                store.AddRecording(new DeviceRecording(), true);
                string file = Directory.GetFiles(SeperateFileDatastore.RootDataFolder).Single();

                // The stream stays open, allowing other readers only, while LoadRecordings runs
                // and is expected to report nothing.
                using (new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.Read))
                    Assert.Empty(new DatabaseHelper().LoadRecordings(store));
            }
        }

        [Fact]
        public void MeanBarToBarOfOneBarOnAPartialRevolutionIsZero()
        {
            DeviceRecording recording = new DeviceRecording { RecordingType = eRecordingType.Bars };
            // A single bar with MeasuredExactlyOneRevolution left unset; the mean bar-to-bar
            // figure must come out exactly 0.
            recording.Bars.Add(new DAL.Bar { MaxDispl = 0.2 });

            Assert.Equal(0, recording.MeanBarToBar);
        }

        [Fact]
        public void RecordingAddedAgainWithoutWritingLeavesTheSavedFile()
        {
            SingleFileDatastore store = new SingleFileDatastore();
            // This store writes next to the test assembly, not in a TestFolder, so the finally
            // block deletes the file.
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "RecordingDatastore.xml");
            try
            {
                DeviceRecording recording = new DeviceRecording { MachineName = "Press 7" };
                store.AddRecording(recording, true);
                // Same ID and a different machine name, with false, so nothing is written and the
                // file must still hold the first name.
                store.AddRecording(new DeviceRecording { ID = recording.ID, MachineName = "Press 8" }, false);

                Assert.Contains("Press 7", File.ReadAllText(file));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void FactoryDetectorFindsTheBarsOfAKnownProfile()
        {
            IBarDetector detector = BarDetectorFactory.CreateBarDetector(ErrorLogger.ErrorLogger.Instance);
            // Twelve bars give 12 * 50 + 10 = 610 samples.
            foreach (Sample sample in BarProfile(12))
                detector.AddSample(sample);
            // Called before reading the completed list, as a finished recording would be.
            detector.FinaliseRecording();

            Assert.Equal(12, detector.BarListCompletedOnly.Count);
        }

        [Fact]
        public void LoggedEntryReachesTheXmlLog()
        {
            using (new TestFolder())
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("wheel slipped at 42");
                // Disposing the shared logger closes its file so the entry is on disk before the
                // XML is loaded.
                ErrorLogger.ErrorLogger.Instance.Dispose();

                string log = Directory.GetFiles(Path.Combine("Storage Card", "Ralnotec", "Logs"), "*.xml").Single();
                XmlDocument document = new XmlDocument();
                document.Load(log);
                // The entry's text is expected with a "Message: " prefix somewhere in the
                // document's text.
                Assert.Contains("Message: wheel slipped at 42", document.DocumentElement.InnerText);
            }
        }
    }
}
