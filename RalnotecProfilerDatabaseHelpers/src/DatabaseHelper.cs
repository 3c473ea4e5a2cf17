/*
 * Loads device recordings from files into a database interface, turning XML or another serialized
 * format into DeviceRecording objects. LoadRecordings clears the database, asks it for the file
 * list and calls LoadRecording for each file, collecting failure messages instead of stopping.
 * LoadRecording picks a deserializer by file extension. When a bar recording has no stored bars,
 * PopulateBarDataFromRecordingData runs its samples through a bar detector and hands the
 * detector's bars to PopulateBarDataFromBarDetector, which converts them into DAL bars.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Xml;
using System.Xml.Serialization;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.BarDetector;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler.DatabaseHelpers
{
    public class DatabaseHelper
    {
        public void PopulateBarDataFromRecordingData(DeviceRecording deviceRecording)
        {
            // Recordings with no samples, or of any type other than bars, keep their Bars list
            // untouched.
            if (deviceRecording.RecordingSamples.Count == 0)
            {
                return;
            }
            if (deviceRecording.RecordingType != eRecordingType.Bars)
            {
                return;
            }

            IBarDetector barDetector = BarDetectorFactory.CreateBarDetector(ErrorLogger.ErrorLogger.Instance);
            foreach (Ralnotec.Profiler.DAL.Sample sample in deviceRecording.RecordingSamples)
            {
                // Each sample is passed to the detector as a new Sample built from the same
                // position and displacement.
                barDetector.AddSample(new Ralnotec.Profiler.DAL.Sample(sample.Position, sample.Displacement));
            }
            // The bars passed on are those from BarListCompletedOnly.
            PopulateBarDataFromBarDetector(deviceRecording, barDetector.BarListCompletedOnly);
        }

        public void PopulateBarDataFromBarDetector(DeviceRecording deviceRecording, List<Ralnotec.Profiler.Bar> barList)
        {
            // Any existing bars are replaced. Sequence is the bar's index in barList.
            deviceRecording.Bars = new List<Ralnotec.Profiler.DAL.Bar>();
            for (int i = 0; i < barList.Count; i++)
            {
                Ralnotec.Profiler.Bar barDetectorBar = barList[i];
                Ralnotec.Profiler.DAL.Bar bar = new Ralnotec.Profiler.DAL.Bar();
                bar.Sequence = i;
                // StartPos and EndPos are the positions of the first and last samples in the list,
                // so each detector bar needs at least one sample.
                bar.StartPos = barDetectorBar.SampleList[0].Position;
                bar.EndPos = barDetectorBar.SampleList[barDetectorBar.SampleList.Count - 1].Position;
                // The extremes start at opposite limits so the first sample sets both. For
                // displacements 2.5, -1 and 4, MinDispl is -1 and MaxDispl is 4.
                double minDispl = double.MaxValue;
                double maxDispl = double.MinValue;
                foreach (Ralnotec.Profiler.DAL.Sample sample in barDetectorBar.SampleList)
                {
                    if (sample.Displacement > maxDispl)
                    {
                        maxDispl = sample.Displacement;
                    }
                    if (sample.Displacement < minDispl)
                    {
                        minDispl = sample.Displacement;
                    }
                }

                bar.MinDispl = minDispl;
                bar.MaxDispl = maxDispl;

                deviceRecording.Bars.Add(bar);

            }

        }

        public DeviceRecording LoadRecording(FileInfo fileInfo, IDatabaseInterface databaseInterface)
        {
            DeviceRecording deviceRecording = null;

            bool timingActive = false;
            Stopwatch watch = Stopwatch.StartNew();
            FileStream fs = null;
            try
            {
                // The file is opened read-only.
                fs = new FileStream(fileInfo.FullName, FileMode.Open, FileAccess.Read);
                if (timingActive) Debug.WriteLine("......LoadRecordings - Open File " + fileInfo.FullName + " took: " + watch.Elapsed + " sec");
                // The extension is lowercased, so ".XML" also takes the XmlSerializer path.
                if (fileInfo.Extension.ToLower() == ".xml")
                {
                    XmlSerializer serializer = new XmlSerializer(typeof(DeviceRecording));
                    // The reader prohibits DTDs and has no resolver, so external references are
                    // not fetched.
                    object outObj = serializer.Deserialize(XmlReader.Create(fs, new XmlReaderSettings { DtdProcessing = DtdProcessing.Prohibit, XmlResolver = null }));
                    if (timingActive) Debug.WriteLine("......LoadRecordings - After Raw Deserialize took: " + watch.Elapsed + " sec");

                    deviceRecording = (DeviceRecording)outObj;
                    if (timingActive) Debug.WriteLine("......LoadRecordings - Cast to DeviceRecording took: " + watch.Elapsed + " sec");
                }
                else if (fileInfo.Extension.ToLower() == DeviceRecordingSerializer.FileExtension)
                {
                    var serializer = new DeviceRecordingSerializer(ErrorLogger.ErrorLogger.Instance);
                    deviceRecording = serializer.DeserializeFromFile(fs);
                }
                else
                {
                    // Other extensions only raise a debug assertion, and no deserializer runs.
                    System.Diagnostics.Debug.Assert(false);
                }

                // The stream is closed before bars are rebuilt and the recording is added. The
                // finally block closes it again when an earlier step threw.
                fs.Close();
                fs.Dispose();

                // Bars are rebuilt from samples only when a bar recording arrives without any
                // bars.
                if ((deviceRecording.RecordingType == eRecordingType.Bars) && (deviceRecording.Bars.Count == 0))
                {
                    PopulateBarDataFromRecordingData(deviceRecording);
                }

                // The recording is added to the database only after its bars have been filled in.
                databaseInterface.AddRecording(deviceRecording);
                if (timingActive) Debug.WriteLine("......LoadRecordings - After Add Recording took: " + watch.Elapsed + " sec");
            }
            catch (Exception ex)
            {
                // Failures are rethrown with the file path prepended. Only the original message
                // text is carried over.
                throw new ApplicationException("Loading " + fileInfo.FullName + " failed: " + ex.Message);
            }
            finally
            {
                if (fs != null) fs.Close();
            }

            Debug.WriteLine("......LoadRecordings - End Loop took: " + watch.Elapsed + " sec");

            return deviceRecording;
        }

        public List<String> LoadRecordings(IDatabaseInterface databaseInterface)
        {

            Debug.WriteLine("LoadRecordings Start");
            Stopwatch watch = Stopwatch.StartNew();

            var errorList = new List<String>();
            // All existing recordings are deleted before the reload, so the database ends up
            // holding only the files that load.
            databaseInterface.DeleteRecordings();
            var fileList = databaseInterface.GetRecordingFilelist();

            Debug.WriteLine("LoadRecordings - Get Files took: " + watch.Elapsed + " msec");

            foreach (FileInfo fileInfo in fileList)
            {
                try
                {
                    LoadRecording(fileInfo, databaseInterface);
                }
                catch (Exception ex)
                {
                    // One failing file does not stop the rest. The returned list has one message
                    // per failed file and is empty when every file loads.
                    errorList.Add(ex.Message);
                }
            }

            Debug.WriteLine("LoadRecordings - Loading all took: " + watch.Elapsed + " sec");

            return errorList;
        }
    }
}
