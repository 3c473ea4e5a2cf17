using System;
using System.IO;
using System.Linq;
using System.Xml;
using Ralnotec.Profiler.BarDetector;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.DatabaseHelpers;
using Xunit;

namespace Ralnotec.Profiler.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Samples every 0.5 mm over bars 20 mm wide with 5 mm V-shaped gaps 1.2 mm deep, starting
        /// and ending with a gap.
        /// </summary>
        private static Sample[] BarProfile(int bars)
        {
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
                new DatabaseHelper().PopulateBarDataFromRecordingData(recording);
                store.AddRecording(recording, true);

                string[] files = Directory.GetFiles(Path.Combine("Storage Card", "Ralnotec", "Data"));
                Assert.Single(files);

                store.DeleteRecordings();
                Assert.Empty(new DatabaseHelper().LoadRecordings(new SeperateFileDatastore()));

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

        [Fact]
        public void FactoryDetectorFindsTheBarsOfAKnownProfile()
        {
            IBarDetector detector = BarDetectorFactory.CreateBarDetector(ErrorLogger.ErrorLogger.Instance);
            foreach (Sample sample in BarProfile(12))
                detector.AddSample(sample);
            detector.FinaliseRecording();

            Assert.Equal(12, detector.BarListCompletedOnly.Count);
        }

        [Fact]
        public void LoggedEntryReachesTheXmlLog()
        {
            using (new TestFolder())
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("wheel slipped at 42");
                ErrorLogger.ErrorLogger.Instance.Dispose();

                string log = Directory.GetFiles(Path.Combine("Storage Card", "Ralnotec", "Logs"), "*.xml").Single();
                XmlDocument document = new XmlDocument();
                document.Load(log);
                Assert.Contains("Message: wheel slipped at 42", document.DocumentElement.InnerText);
            }
        }
    }
}
