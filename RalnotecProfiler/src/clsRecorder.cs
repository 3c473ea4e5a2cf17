/*
 * Runs one sensor recording on a background thread and turns it into a DeviceRecording.
 * StartRecording stores the arguments, resets the counters, powers the module, creates a
 * provisional DeviceRecording, resets the hardware position and starts ReadSensorData. That thread
 * polls the hardware, appends each sample to PointList while holding the lock, tracks the min and
 * max displacement, feeds bar recordings to the bar detector and checks the autostop limits. Once
 * the stop flag is set, by a manual stop, an autostop or a processing error, it ends the hardware
 * recording, finalises the bars and builds the final DeviceRecording. It then returns to Idle,
 * signals the stop event and raises RecorderCompleted on the reader thread with the last
 * exception, if any.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using System.Windows.Forms;

using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.DatabaseHelpers;
using Ralnotec.Profiler.BarDetector;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// A null or non-positive AutostopCircumference or AutostopBarCount turns that autostop off.
    /// The charting code reads AutostopCircumference for continuous recordings and AutostopBarCount
    /// for bar recordings, so those must be set for their type.
    /// </summary>
    public class RecordingArgs
    {
        public DAL.eRecordingType RecordingType;
        public int? AutostopBarCount;
        public double? AutostopCircumference;
        public bool RecordingSingleRev;
    }

    public delegate void RecorderCompletedHandler(object sender, RecorderCompletedArgs e);
    public class RecorderCompletedArgs : EventArgs
    {
        public Exception Exception;
    }

    /// <summary>
    /// Public state is written by the reader thread while a recording runs, and PointList and the
    /// bar detector are updated under lock(this).
    /// </summary>
    public class Recorder
    {
        private readonly double _sensorPositionResolutionInMillimetres = 0.5;
        /// <summary>
        /// The size of PositionCacheRecent: at most this many of the newest points.
        /// </summary>
        private const int kChartPositionDisplayCount = 100;
        private const double KMaxRotorDiameterInMillmetres = 2000.0;   // must be wide enough to accommodate some useful rotor sizes


        private bool debugOutput = false;

        public double SensorPositionResolutionInMillimetres
        {
            get { return _sensorPositionResolutionInMillimetres; }
        }

        public double MaxRotorDiameterInMillmetres
        {
            get { return KMaxRotorDiameterInMillmetres; }
        }

        public event RecorderCompletedHandler RecorderCompleted;

        public DeviceRecording DeviceRecording { get; private set; }

        private RecordingArgs _recordingArgs;
        public RecordingArgs RecordingArgs
        {
            get { return _recordingArgs; }
        }

        private double _autostopDistance;
        private int _autostopBarcount;
        /// <summary>
        /// When true, samples that already arrived in the current batch are still kept after a stop
        /// is requested; when false, the rest of that batch is dropped.
        /// </summary>
        private bool _emptySensorBufferBeforeStopping = true;

        public int SampleCount { get; private set; }
        public double LatestPosition { get; private set; }
        public double LatestDisplacement { get; private set; }
        public double MinDisplacement { get; private set; }
        public double MaxDisplacement { get; private set; }
        public Exception LastException { get; private set; }
        public List<SensorDataPoint> PointList { get; private set; }
        public int WaitingSampleCount { get; private set; }
        public eRecordingState RecordingState { get; private set; }

        /// <summary>
        /// Null when no bar detector exists, whereas CompleteBarCount below reports 0 in that case.
        /// </summary>
        public int? BarCount
        {
            get
            {
                if (BarDetector != null)
                    return BarDetector.CompleteBarCount;
                else
                    return null;
            }
        }

        public double BarHeightMin
        {
            get
            {
                if (BarDetector != null)
                    return BarDetector.GetMinimumBarHeight();
                else
                    return 0;
            }
        }

        public double BarHeightMax
        {
            get
            {
                if (BarDetector != null)
                    return BarDetector.GetMaximumBarHeight();
                else
                    return 0;
            }
        }

        public double BarWidthMean
        {
            get
            {
                if (BarDetector != null)
                    return BarDetector.CompleteBarWidthMean;
                else
                    return 0;
            }
        }

        public int CompleteBarCount
        {
            get
            {
                if (BarDetector != null)
                    return BarDetector.CompleteBarCount;
                else
                    return 0;
            }
        }

        /// <summary>
        /// Example: pi times 2000 divided by 0.5 is 12566.37, which the cast truncates to 12566.
        /// </summary>
        private int NumberOfDistinctPositionValues
        {
            get
            {
                return (int)((Math.PI * KMaxRotorDiameterInMillmetres) / (SensorPositionResolutionInMillimetres));
            }
        }

        /// <summary>
        /// This is the last sample's position reading, not a sum of the distances between samples.
        /// </summary>
        public double TotalDistanceTravelled
        {
            get
            {
                if (PointList != null && PointList.Count > 0)
                    return PointList.Last().position;
                else
                    return 0;
            }
        }

        public List<Bar> BarList
        {
            get
            {
                if (BarDetector != null)
                    return BarDetector.BarListCompletedOnly;
                else
                    return new List<Bar>();
            }
        }

        /// <summary>
        /// Returns a new list of at most the last 100 points, so callers can use it while the
        /// reader thread keeps adding points.
        /// </summary>
        public List<SensorDataPoint> PositionCacheRecent
        {
            get
            {
                if (PointList != null)
                    return PointList.TakeLast(kChartPositionDisplayCount).ToList();
                else
                    return new List<SensorDataPoint>();
            }
        }
        
        /// <summary>
        /// Replaced with a new detector on each Reset of a bar recording; Reset leaves it unchanged
        /// for other recording types.
        /// </summary>
        public IBarDetector BarDetector;

        private Thread _sensorReaderThread;
        private bool _stopSensorReaderThread = false;
        /// <summary>
        /// Set once when a run finishes. A single WaitOne takes the signal, and Reset clears any
        /// signal still pending.
        /// </summary>
        private AutoResetEvent _sensorReadingStopped = new AutoResetEvent(false);


        private IHardwareInterface _hardwareInterface;

        public Recorder(IHardwareInterface hardwareInterface)
        {
            _hardwareInterface = hardwareInterface;
        }

        ~Recorder()
        {
            _stopSensorReaderThread = true;
        }

        /// <summary>
        /// Reads _recordingArgs, so StartRecording must assign the arguments before calling this
        /// method. Any failure is logged, stored in LastException and rethrown, and RecordingState
        /// is set to Idle only when the reset succeeds.
        /// </summary>
        public void Reset()
        {
            try
            {
                if (_recordingArgs.RecordingType == DAL.eRecordingType.Bars)
                {
                    this.BarDetector = BarDetectorFactory.CreateBarDetector(ErrorLogger.ErrorLogger.Instance);
                }

                SampleCount = 0;
                LatestPosition = 0;
                LatestDisplacement = 0;
                // The extreme seeds make the first sample replace both the minimum and the
                // maximum.
                MinDisplacement = Double.MaxValue;
                MaxDisplacement = Double.MinValue;
                PointList = new List<SensorDataPoint>();
                LastException = null;

                _stopSensorReaderThread = false;
                // A stop signal left by an earlier run that nobody waited for (an autostop) must
                // not release the next wait before this run's reader thread has finished.
                _sensorReadingStopped.Reset();
            }
            catch (Exception ex)
            {
                string msg = "Recorder.Reset() Exception: " + ex.Message;
                this.LastException = ex;
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry(msg);
                throw;
            }
            this.RecordingState = eRecordingState.Idle;
        }

        /// <summary>
        /// Keeps the samples already received and blocks until the reader thread has saved the
        /// recording. Calling it from the reader thread would wait on a signal that only that same
        /// thread can set, so it never returns there.
        /// </summary>
        public void ManualRecordingStop()
        {
            StopRecording(true, true);
        }

        /// <summary>
        /// Only sets the stop flag and the state; the reader loop notices the flag between samples
        /// and on its next loop check. Autostops and error handling call this from the reader
        /// thread with both arguments false, so they neither keep the rest of the batch nor wait.
        /// </summary>
        public void StopRecording(bool emptyBufferBeforeStopping, bool waitForReaderThreadToTerminate)
        {
            this.RecordingState = eRecordingState.Stopping;
            _emptySensorBufferBeforeStopping = emptyBufferBeforeStopping;
            _stopSensorReaderThread = true;
            if (waitForReaderThreadToTerminate)
                _sensorReadingStopped.WaitOne();
        }

        /// <summary>
        /// Failures in Reset, power-on, the provisional DeviceRecording or the position reset go
        /// straight to the caller. Only a failure to create or start the thread is caught here;
        /// that path clears DeviceRecording and raises RecorderCompleted with the exception.
        /// </summary>
        public void StartRecording(RecordingArgs recordingArgs)
        {
            _recordingArgs = recordingArgs;

            Reset();

            _hardwareInterface.ModulePowerOn();

            this.RecordingState = eRecordingState.Recording;
            this.DeviceRecording = CreateNewDeviceRecording(this.RecordingArgs);

            // The position is reset before the thread starts, so every sample the thread reads
            // comes after the reset.
            _hardwareInterface.ResetPosition();

            try
            {
                _stopSensorReaderThread = false;
                _emptySensorBufferBeforeStopping = true;
                _sensorReaderThread = new Thread(ReadSensorData);
                _sensorReaderThread.Start();
            }
            catch (Exception ex)
            {
                this.DeviceRecording = null;
                OnRecordingCompleted(new RecorderCompletedArgs { Exception = ex });
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("Recorder.StartRecording exception", ex);
            }
        }

        GetSensorDataReponse _sensorResponse;
        
        private void ReadSensorData()
        {
            this.LastException = null;

            while (_stopSensorReaderThread == false)
            {
                try
                {
                    // A DataException skips this poll and polls again; the stop flag is still
                    // checked on every loop.
                    _sensorResponse = _hardwareInterface.GetSensorData(10);
                }
                catch(System.Data.DataException)
                {
                    //Nothing to do in this scenario, continue polling sensor
                    continue;
                }

                // The hardware reports how many samples it still holds, so the display can show
                // the backlog.
                this.WaitingSampleCount = _sensorResponse.RemainingSamples;

                if (debugOutput)
                {
                    System.Diagnostics.Debug.WriteLine("H'ware Response - " + _sensorResponse.SensorDataList.Count + " 'samples'");
                }

                try
                {
                    // The live display reads the point list and the bar detector from other threads.
                    lock (this)
                    foreach (SensorSample sample in _sensorResponse.SensorDataList)
                    {
                        // Samples are kept while running, or after a stop only when the buffer is
                        // to be emptied. After an autostop or a manual stop without emptying, the
                        // remaining samples in the batch are passed over.
                        if ((_stopSensorReaderThread == false) || (_stopSensorReaderThread == true && _emptySensorBufferBeforeStopping))
                        {
                            if (debugOutput)
                            {
                                System.Diagnostics.Debug.WriteLine("H'ware - POSITION: '" + sample.Position.ToString("0.##") + "'     DISPLACEMENT: '" + sample.Displacement.ToString("0.#") + "'");
                            }

                            LatestPosition = sample.Position;
                            LatestDisplacement = sample.Displacement;
                            SampleCount++;

                            var pt = new SensorDataPoint(sample.Position, sample.Displacement);
                            this.PointList.Add(pt);

                            if (pt.displacement < MinDisplacement)
                            {
                                MinDisplacement = pt.displacement;
                                if (debugOutput)
                                {
                                    System.Diagnostics.Debug.WriteLine("POST NEW MINIMUM : '" + pt.displacement + "'     at POSITION: '" + pt.position.ToString("0.##") + "'; SampleCount: '" + SampleCount.ToString() + "'");

                                }
                            }
                            if (pt.displacement > MaxDisplacement)
                            {
                                MaxDisplacement = pt.displacement;
                                if (debugOutput)
                                {
                                    System.Diagnostics.Debug.WriteLine("NEK NEW MAXIMUM : '" + pt.displacement + "'     at POSITION: '" + pt.position.ToString("0.##") + "'; SampleCount: '" + SampleCount.ToString() + "'");

                                }
                            }

                            // if this is a bar measurement, check to see if the bar detector has found a bar
                            if (this.RecordingArgs.RecordingType == DAL.eRecordingType.Bars)
                            {
                                if (this.BarDetector != null)
                                {
                                    this.BarDetector.AddSample(new DAL.Sample(sample.Position, sample.Displacement));
                                }
                            }

                            // The circumference limit is checked first and the bar count only when
                            // it has not fired. Example: with a limit of 500, the first sample at
                            // a position of 500 or more stops the recording, and it is still
                            // included.
                            if (this.RecordingArgs.AutostopCircumference.HasValue &&
                                this.RecordingArgs.AutostopCircumference.Value > 0 &&
                                pt.position >= this.RecordingArgs.AutostopCircumference.Value)
                            {
                                StopRecording(false, false);
                            }
                            else if (this.RecordingArgs.AutostopBarCount.HasValue &&
                                     this.RecordingArgs.AutostopBarCount.Value > 0 &&
                                     (this.BarDetector.CompleteBarCount >= this.RecordingArgs.AutostopBarCount.Value)
                                     )
                            {
                                StopRecording(false, false);
                            }
                        }

                    }
                }
                catch (Exception ex)
                {
                    string msg = "Exception adding incoming point: terminating recording";
                    this.LastException = ex;
                    StopRecording(false, false);
                    ErrorLogger.ErrorLogger.Instance.WriteLogEntry(msg);
                }
            }


            // terminate recording
            try
            {
                // Each cleanup step below has its own try block, so one failure does not skip the
                // steps after it. A later failure overwrites LastException, so the completion
                // event reports the last error.
                _hardwareInterface.TerminateRecording();
            }
            catch (Exception ex)
            {
                string msg = "Exception when Terminating Recording.\r\n" + ex.Message;
                this.LastException = ex;
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry(msg);
            }

            // clean off bardetector
            try
            {
                if (this.RecordingArgs.RecordingType == DAL.eRecordingType.Bars &&
                    this.BarDetector != null)
                {
                    // Runs after the last sample has been added, so the bar list read below
                    // reflects the whole run.
                    this.BarDetector.FinaliseRecording();
                }
            }
            catch (Exception ex)
            {
                string msg = "Exception when Finalising Bar Recording.\r\n" + ex.Message;
                this.LastException = ex;
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry(msg);
            }


            try
            {
                try
                {
                    // create and populate the DeviceRecording object; it keeps the start and
                    // created times of the one made when the recording started
                    DeviceRecording startedRecording = this.DeviceRecording;
                    // A fresh object re-reads the device ID and the sensor's displacement range
                    // from the hardware. Only the start and created times are copied from the
                    // provisional recording made by StartRecording.
                    this.DeviceRecording = CreateNewDeviceRecording(this.RecordingArgs);
                    this.DeviceRecording.RecordingDatetimeStart = startedRecording.RecordingDatetimeStart;
                    this.DeviceRecording.RecordingDatetimeCreated = startedRecording.RecordingDatetimeCreated;
                    this.DeviceRecording.RecordingDatetimeEnd = DateTime.Now;

                    // wipe out the LastSaved date (now out of date)
                    this.DeviceRecording.RecordingDatetimeLastSaved = null;

                    foreach (SensorDataPoint pt in this.PointList)
                    {
                        // Every kept point is copied, including those from a batch emptied after a
                        // manual stop.
                        this.DeviceRecording.RecordingSamples.Add(new Sample(pt.position, pt.displacement));
                    }

                    // if this is a bar-based recording, add the bar data
                    if (this.DeviceRecording.RecordingType == DAL.eRecordingType.Bars)
                    {
                        var dbHelper = new DatabaseHelper();
                        // Only completed bars are stored, and an empty list is used if the
                        // detector has none.
                        dbHelper.PopulateBarDataFromBarDetector(this.DeviceRecording, this.BarDetector.BarListCompletedOnly ?? new List<Bar>());
                    }
                }
                catch (Exception ex)
                {
                    string msg = "Exception creating Recording objest: " + ex.Message;
                    this.LastException = ex;
                    ErrorLogger.ErrorLogger.Instance.WriteLogEntry(msg);
                }
            }
            finally
            {
                // The state changes and the event is signalled before RecorderCompleted is raised,
                // so a ManualRecordingStop caller is released even if a handler throws. The event
                // is raised whether or not the run failed; the exception is null when every step
                // succeeded.
                this.RecordingState = eRecordingState.Idle;
                _sensorReadingStopped.Set();
                OnRecordingCompleted(new RecorderCompletedArgs { Exception = this.LastException });
            }



        }

        /// <summary>
        /// Raises RecorderCompleted on the calling thread, which is the reader thread when a run
        /// finishes; with no subscribers nothing happens.
        /// </summary>
        protected virtual void OnRecordingCompleted(RecorderCompletedArgs e)
        {
            if (this.RecorderCompleted != null)
                this.RecorderCompleted(this, e);
        }


        /// <summary>
        /// Sets both the created and start times to the current time and queries the hardware for
        /// the sensor's displacement range each time it is called.
        /// </summary>
        private DeviceRecording CreateNewDeviceRecording(RecordingArgs args)
        {
            var dr = new DeviceRecording
            {
                DeviceID = frmMain.GetDeviceID(),
                RecordingDatetimeCreated = DateTime.Now,
                RecordingType = args.RecordingType,
                AutostopBarCount = args.AutostopBarCount,
                AutostopCircumference = args.AutostopCircumference,
                MinSensorDisplacement = _hardwareInterface.GetSensorMinDisplacement(),
                MaxSensorDisplacement = _hardwareInterface.GetSensorMaxDisplacement(),
                RecordingDatetimeStart = DateTime.Now,
                MeasuredExactlyOneRevolution = args.RecordingSingleRev,
            };
            return dr;
        }
    }
}
