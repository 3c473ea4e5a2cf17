/*
 * Replays a recorded session from a file as if it were a sensor. The file is deserialized into a
 * DeviceRecording once, and each later data request sleeps for a fixed delay and returns the next
 * stored sample, holding on the last one. GetSensorDataSimple advances the read position and flags
 * the final sample with -1. GetSensorData wraps one such read in a response that also carries the
 * count of samples still ahead, and ResetPosition rewinds playback.
 */
using System;
using System.Collections.Generic;
using System.IO;

using Ralnotec.Profiler.DAL;
using System.Threading;
using Ralnotec.Profiler.ErrorLogger;
namespace Ralnotec.Profiler.HAL
{
    public class clsFileReaderHardware : clsHardwareBase, IHardwareInterface
    {
        private readonly int _sampleDelayMilliseconds;
        public bool ReadToEndOfBufferOnTerminate { get { return false; } }

        private int _position = 0;
        private DeviceRecording _deviceRecording = null;

        public clsFileReaderHardware(FileInfo recordingFile, int sampleDelayMilliseconds, double sensorWheelDiameter, int wheelSlots)
                : base(sensorWheelDiameter, wheelSlots)
        {
            _sampleDelayMilliseconds = sampleDelayMilliseconds;
            OpenRecordingFile(recordingFile);
        }

        public void OpenRecordingFile(FileInfo recordingFile)
        {
            // Cleared first so that a failed load leaves no earlier recording in place.
            _deviceRecording = null;

            FileStream fileStream;
            DeviceRecording deviceRecording = null;

            try
            {
                using (fileStream = recordingFile.OpenRead())
                {
                    DeviceRecordingSerializer deviceRecordingSerializer = new DeviceRecordingSerializer(ErrorLogger.ErrorLogger.Instance);
                    deviceRecording = deviceRecordingSerializer.DeserializeFromFile(fileStream);
                }
            }
            catch (Exception ex)
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("OpenRecordingFile", ex);
                // The new exception carries only the message text; the full exception goes to the
                // error log entry written just before.
                throw new ApplicationException("Unable to open Recording File '" + recordingFile.Name + "': \r\n" + ex.Message);
            }
            // An empty recording is rejected, so the readers can index sample 0 without a count
            // check. _position is not reset here; ResetPosition starts a newly opened file from
            // its first sample.
            if (deviceRecording.RecordingSamples.Count <= 0)
            {
                string strErrorMsg = "Recording File '" + recordingFile.Name + "' has no samples";
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry(strErrorMsg);
                throw new System.ApplicationException(strErrorMsg);
            }

            _deviceRecording = deviceRecording;
        }
        /// <summary>
        /// Returns the first sample's displacement, whatever the playback position.
        /// </summary>
        public double GetSensorDisplacement()
        {
            return _deviceRecording.RecordingSamples[0].Displacement;
        }
        public void ResetPosition()
        {
            _position = 0;
        }
        public bool GetSensorDataSimple(out double Position, out double Displacement, out int remaining_data)
        {
            // Each sample costs at least this many milliseconds, which paces the playback.
            Thread.Sleep(_sampleDelayMilliseconds);

            Sample sample = _deviceRecording.RecordingSamples[_position];
            Position = sample.Position;
            Displacement = sample.Displacement;

            // The index advances only while more samples follow. At the last sample it stays put,
            // and every further call returns that sample again with -1.
            if (_position < _deviceRecording.RecordingSamples.Count - 1)
            {
                remaining_data = 0;
                _position++;
            }
            else
            {
                remaining_data = -1;
            }
            return true;
        }

        public GetSensorDataReponse GetSensorData(int maxSamplesBeforeReturning)
        {
            GetSensorDataReponse response = new GetSensorDataReponse();

            double Position, Displacement;
            int remaining_data = -1;

            List<SensorSample> data = new List<SensorSample>();

            SensorSample sample = new SensorSample();

            try
            {
                GetSensorDataSimple(out Position, out Displacement, out remaining_data);
                if (remaining_data >= 0)
                {
                    sample.Position = Position;
                    sample.Displacement = Displacement;
                    data.Add(sample);
                }

                response.SensorDataList = data;
                // Trace with 3 samples: the calls at _position 0 and 1 each add a sample and
                // report 1, then 0, remaining. The call at 2 gets remaining_data -1, so no sample
                // is added and RemainingSamples stays 0.
                response.RemainingSamples = _deviceRecording.RecordingSamples.Count - (_position + 1);
            }
            catch (Exception ex)
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("FileReader GetSensorData", ex);
                // Any failure is logged and rethrown with the current position and sample count in
                // the message.
                throw new ApplicationException("Unexpected Exception when read from recording file. _position = " + _position +
                                                                                        ", sample count = " + _deviceRecording.RecordingSamples.Count);
            }

            return response;
        }

    }
}
