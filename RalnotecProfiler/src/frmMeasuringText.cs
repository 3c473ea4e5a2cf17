/*
 * Runs the live measuring screen: it starts and stops a sensor recording and, while the recorder
 * is in the Recording state, keeps refreshing either text readouts or a chart. ShowForm prepares
 * each session: it builds the RecordingArgs from the setup form, creates a new Recorder,
 * subscribes RecordingCompleted and powers the module on. StartRecording starts the recorder and
 * then a background thread that copies recorder values into a shared RecorderStatusUpdateArgs and
 * Invokes UpdateDisplayHandler on the UI thread, waiting on an AutoResetEvent for each refresh.
 * When the recorder finishes, RecordingCompleted restores the buttons, powers the module off and
 * either reports the error or opens the review form.
 */
using com.quinncurtis.chart2dnetcf;
using Microsoft.WindowsCE.Forms;
using Ralnotec.Profiler.BarDetector;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.DatabaseHelpers;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.Exceptions;
using Ralnotec.Profiler.HAL;
using Ralnotec.Profiler.Messagebox;
using Ralnotec.Profiler.Properties;
using Ralnotec.Profiler.Sound;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace Ralnotec.Profiler
{
    public partial class frmMeasuringText : frmToggleModeFormBase
    {
        #region private member variables
        /// <summary>
        /// Minimum time between speed recalculations; speed is derived from distance moved over
        /// this window rather than per refresh, so it stays readable.
        /// </summary>
        private const int kSpeedUpdateMsec = 500;
        /// <summary>
        /// Used twice: as the bar plot width in x units (bars sit one unit apart, leaving a 0.25
        /// gap), and as the fraction of the bar height range used for FloatingBars and
        /// GradientBars.
        /// </summary>
        private const double kbarwidth  = 0.75;
        /// <summary>
        /// How many of the most recent bars the bar chart shows; older bars scroll off the left
        /// edge.
        /// </summary>
        private const int kNumBars      = 10;

        private Font _font = new Font("Microsoft Sans Serif", 12, FontStyle.Bold);

        /// <summary>
        /// Replaced on every ShowForm call with values taken from the measurement setup form, and
        /// handed to the recorder when recording starts.
        /// </summary>
        private RecordingArgs _recordingArgs = new RecordingArgs();

        /// <summary>
        /// Chooses how GetBarRecordingDataset computes each bar's lower end; with AlignedBottoms
        /// every bar starts from the same baseline.
        /// </summary>
        private eBarStyle _barStyle = eBarStyle.AlignedBottoms;
        #endregion

        #region frmMeasuringText constructor
        public frmMeasuringText(frmMain frmMain)
        {
            // Must run first, because SetDisplayMode below touches chartView and imgGraphOrText,
            // which are created here.
            InitializeComponent();

            _frmMain = frmMain;

            //Display buttons that applicable in this form.
            _AllowedDisplayModes = new List<eDisplayMode>();
            _AllowedDisplayModes.Add(eDisplayMode.TextBasic);
            _AllowedDisplayModes.Add(eDisplayMode.Chart);

            // Starts in text mode; ShowForm rebuilds the allowed list and resets the mode again
            // each time the form is shown.
            SetDisplayMode(eDisplayMode.TextBasic);
        }
        #endregion

        #region private event handlers for button clicks
        private void imgGraphOrText_Click(object sender, EventArgs e)
        {
            // The base class picks the next allowed mode and calls the SetDisplayMode override
            // below.
            NextDisplayModeClicked();
        }

        //Set the display Mode, and use it to make other changes.
        protected override void SetDisplayMode(eDisplayMode mode)
        {
            // Only modes in _AllowedDisplayModes are accepted, so Radial throws unless ShowForm
            // added it for a positive autostop circumference.
            int idx = _AllowedDisplayModes.IndexOf(mode);
            if(idx < 0)
            {
                throw (new ApplicationException("Display Mode '" + mode.ToString() + "' not valid for this screen."));
            }

            _displayMode = mode;

            switch(_displayMode)
            {
                // Text mode shrinks and buries the chart so the text labels underneath are both
                // visible and clickable.
                case eDisplayMode.TextBasic:
                    //Hide the Chart View
                    chartView.Visible = false;

                    //Shrink the Size of the Chart to a tiny square.
                    chartView.Size = new Size(0, 0);

                    //Send the Chart to the back (of all the controls).
                    chartView.SendToBack();
                    break;

                // Radial uses the same chart control as Chart; UpdateChart decides which drawing
                // routine runs.
                case eDisplayMode.Chart:
                case eDisplayMode.Radial:
                    //Show the Chart View
                    chartView.Visible = true;

                    //Overcome visibility bug in OpenNETCF.ChartView, which doesn't
                    //really hide itself, its graph objects are still getting drawn.
                    chartView.Size = new Size(240, 245);
                    
                    //Bring the Chart to the front (of all the controls).
                    chartView.BringToFront();
                    break;

                default:
                    throw (new ApplicationException("Unexpected Display Mode '" + _displayMode.ToString() + "'"));
            }

            // The toggle button shows the icon of the mode it will switch to, not the current one;
            // for example, in TextBasic with Chart next, it shows the chart icon.
            eDisplayMode nextMode = GetNextMode(_displayMode);
            switch (nextMode)
            {
                case eDisplayMode.TextBasic:
                    imgGraphOrText.Image = Resources.imgText;
                    break;

                case eDisplayMode.Chart:
                    imgGraphOrText.Image = Resources.imgChart;
                    break;

                case eDisplayMode.Radial:
                    imgGraphOrText.Image = Resources.imgRadial;
                    break;

                default:
                    throw (new ApplicationException("Unexpected Next Display Mode '" + nextMode.ToString() + "'"));
            }
        }

        private void imgStartStop_Click(object sender, EventArgs e)
        {
            // Stopping is deliberately a no-op, so taps while the recorder winds down cannot start
            // a new recording or stop twice.
            switch (_frmMain.SensorRecorder.RecordingState)
            {
                case eRecordingState.Idle:
                    _frmMain.PlayTapSound();
                    StartRecording();
                    break;

                case eRecordingState.Recording:
                    _frmMain.PlayTapSound();
                    TerminateRecording();
                    break;

                case eRecordingState.Stopping:
                    //Ignore
                    break;
            }
        }

        /// <summary>
        /// Disables the start/stop button until RecordingCompleted calls ResetButtonStateToDefault,
        /// which re-enables it and restores the start image.
        /// </summary>
        private void TerminateRecording()
        {
            //Ask the recording object to time out and stop. (Note that if it's currently
            //waiting for some response, it will keep listening for that response for the next
            //5 seconds or so, which means we'll still receive completion events. It's
            //best to let it just time-out naturally.)
            _frmMain.SensorRecorder.ManualRecordingStop();
            // Freezes elapsed time so later speed updates stop advancing once a stop is requested.
            _recordingStopwatch.Stop();
            imgStartStop.Image = Resources.imgStopGrey;
            imgStartStop.Enabled = false;
        }

        /// <summary>
        /// Puts every readout back to zero; the bar count row is shown only for Bars recordings,
        /// since only those produce bar counts.
        /// </summary>
        private void ResetDisplayFields()
        {
            txtSegments.Text = "0";
            txtPos.Text = clsHelpers.MillimetresToPositionString(0.0);
            txtSpeed.Text = clsHelpers.MillimetresPerSecondToSpeedString(0.0);
            txtSpeed.ForeColor = Color.Black;
            txtMin.Text = clsHelpers.MillimetresToDisplacementString(0.0);
            txtCurrent.Text = clsHelpers.MillimetresToDisplacementString(0.0);
            txtMax.Text = clsHelpers.MillimetresToDisplacementString(0.0);

            if (_frmMain.FrmMeasurementSetup.RecordingType == eRecordingType.Bars)
            {
                lblBarCount.Visible = true;
                txtBarCount.Visible = true;
                txtBarCount.Text = "0";
            }
            else
            {
                lblBarCount.Visible = false;
                txtBarCount.Visible = false;
            }
        }

        /// <summary>
        /// Clears the display, asks the recorder to start, and then starts the UI refresh thread.
        /// Does nothing unless the recorder is Idle.
        /// </summary>
        private void StartRecording()
        {
            // Guards against a second start while a recording or its shutdown is still in
            // progress.
            if (_frmMain.SensorRecorder.RecordingState != eRecordingState.Idle)
            {
                return;
            }

            ResetDisplayFields();
            // Clears chart objects left from the previous recording so the new one starts from an
            // empty chart.
            ResetChart();

            imgStartStop.Image = Resources.imgStop;
            imgBack.Image = Resources.imgBackGreySmall;
            // Lets the button image change paint before the recorder and display thread begin
            // competing for the CPU.
            Application.DoEvents();

            // Speed tracking restarts from position 0 at time 0, with the first speed computed
            // after kSpeedUpdateMsec.
            _lastSpeedUpdatePos = 0.0;
            _lastSpeedUpdateMsec = 0;
            _lastSpeed = 0.0;
            _recordingStopwatch = Stopwatch.StartNew();
            _nextSpeedUpdateMsec = kSpeedUpdateMsec;

            //Start the recording in a separate thread, before the display thread that needs its Recording state.
            _frmMain.SensorRecorder.StartRecording(_recordingArgs);

            //Start the background thread periodically updating the on-screen display. We can't do
            //this from the handler for the Recorder's ProgressUpdate event as that happens in a 
            //background thread and all ALL manipulation of Device Controls must be on the main thread.
            //We do it on a timer instead.
            _progressUpdateValues = new RecorderStatusUpdateArgs();
            // Reset before the thread starts so a flag left from a previous run cannot end the new
            // loop at once.
            _stopDisplayUpdateThread = false;
            _displayUpdateThread = new Thread(UpdateDisplayThread);
            _displayUpdateThread.Start();
        }

        /// <summary>
        /// Runs off the UI thread; loops until the flag is set or the recorder leaves the Recording
        /// state, which also covers the Stopping state after a manual stop.
        /// </summary>
        private void UpdateDisplayThread()
        {
            // The event is created per thread run and disposed when the loop exits;
            // UpdateDisplayHandler signals it after each refresh.
            using (_displayUpdateCompleted = new AutoResetEvent(false))
            {
                while (true)
                {
                    // Checked at the top of each pass, so the recorder must already be Recording
                    // when this thread starts or it exits on the first pass.
                    if(_stopDisplayUpdateThread || _frmMain.SensorRecorder.RecordingState != eRecordingState.Recording)
                        break;

                    _progressUpdateValues.Count = _frmMain.SensorRecorder.SampleCount;
                    _progressUpdateValues.Position = _frmMain.SensorRecorder.LatestPosition;
                    _progressUpdateValues.SampleDisplacement = _frmMain.SensorRecorder.LatestDisplacement;
                    _progressUpdateValues.RecordingMinDisplacement = _frmMain.SensorRecorder.MinDisplacement;
                    _progressUpdateValues.RecordingMaxDisplacement = _frmMain.SensorRecorder.MaxDisplacement;
                    // Bar count is read under the recorder lock because the recorder's reader
                    // thread changes the bar data while holding that lock.
                    lock (_frmMain.SensorRecorder)
                        _progressUpdateValues.BarCount = _frmMain.SensorRecorder.CompleteBarCount;
                    _progressUpdateValues.RecordingException = _frmMain.SensorRecorder.LastException;
                    _progressUpdateValues.RemainingSamples = _frmMain.SensorRecorder.WaitingSampleCount;
                    // Invoke runs the refresh on the UI thread, the only thread allowed to touch
                    // the controls; the wait that follows keeps at most one refresh in flight.
                    Invoke(new EventHandler(UpdateDisplayHandler));
                    _displayUpdateCompleted.WaitOne();

                    //Yield the remainder of the current timeslice.
                    Thread.Sleep(0);
                }
            }
        }

        /// <summary>
        /// Runs on the UI thread; it reads the snapshot filled by UpdateDisplayThread and must end
        /// by setting _displayUpdateCompleted so that thread can continue.
        /// </summary>
        private void UpdateDisplayHandler(object sender, EventArgs e)
        {
            // The recorder's reader thread adds to the lists read here while it holds this lock.
            lock (_frmMain.SensorRecorder)
            switch(_displayMode)
            {

                // Text mode shows the snapshot values; the segment count gets the number of
                // samples still waiting appended in brackets, for example "120 (15)".
                case eDisplayMode.TextBasic:
                    long curMsec = _recordingStopwatch.ElapsedMilliseconds;

                    txtSegments.Text = _progressUpdateValues.Count.ToString();
                    if(_progressUpdateValues.RemainingSamples > 0)
                    {
                        txtSegments.Text += " (" + _progressUpdateValues.RemainingSamples + ")";
                    }
                    txtPos.Text = clsHelpers.MillimetresToPositionString(_progressUpdateValues.Position);

                    //We need to update the speed field on a timer too as the sensor often decelerates
                    //at the end of a recording - which would not be detected by the sensor's own measurement
                    //as it only refreshes the speed when it gets more samples.
                    if (curMsec > _nextSpeedUpdateMsec)
                    {
                        // Uses total distance travelled rather than the snapshot position, so the
                        // speed reflects movement in either direction added up.
                        double curPos = _frmMain.SensorRecorder.TotalDistanceTravelled;
                        double deltaPos = curPos - _lastSpeedUpdatePos;
                        double deltaTimeSec = (curMsec - _lastSpeedUpdateMsec) / 1000.0;
                        double speed;
                        // Guards the division; a zero elapsed interval gives a speed of 0 instead
                        // of infinity.
                        if(deltaTimeSec > 0.0)
                        {
                            speed = deltaPos / deltaTimeSec;
                        }
                        else
                        {
                            speed = 0.0;
                        }

                        txtSpeed.Text = clsHelpers.MillimetresPerSecondToSpeedString(speed);
                        // Red marks a speed shown while samples are still queued, meaning the
                        // figures lag the sensor.
                        if(_progressUpdateValues.RemainingSamples > 0)
                        {
                            txtSpeed.ForeColor = Color.Red;
                        }
                        else
                        {
                            txtSpeed.ForeColor = Color.Black;
                        }

                        _lastSpeedUpdateMsec = curMsec;
                        _lastSpeedUpdatePos = curPos;
                        _nextSpeedUpdateMsec = curMsec + kSpeedUpdateMsec;
                    }

                    txtMin.Text = clsHelpers.MillimetresToDisplacementString(_progressUpdateValues.RecordingMinDisplacement);
                    txtMax.Text = clsHelpers.MillimetresToDisplacementString(_progressUpdateValues.RecordingMaxDisplacement);
                    txtCurrent.Text = clsHelpers.MillimetresToDisplacementString(_progressUpdateValues.SampleDisplacement);
                    txtBarCount.Text = _progressUpdateValues.BarCount.ToString();
                    break;

                case eDisplayMode.Chart:
                case eDisplayMode.Radial:
                    UpdateChart();
                    break;

                default:
                    throw new ApplicationException ("Unexpected Display Mode '" + _displayMode.ToString() + "'");
            }

            // Outside the lock and after the switch; if this line is skipped the display thread
            // waits on the event again.
            _displayUpdateCompleted.Set();
        }

        private void btnRotate_Click(object sender, EventArgs e)
        {
            // Toggles between portrait and 90 degrees; any other orientation, such as 180, also
            // goes back to Angle0.
            if (SystemSettings.ScreenOrientation == ScreenOrientation.Angle0)
            {
                SystemSettings.ScreenOrientation = ScreenOrientation.Angle90;
            }
            else
            {
                SystemSettings.ScreenOrientation = ScreenOrientation.Angle0;
            }
        }

        private class barPoint
        {
            public barPoint() { }

            public double displacement;
            public double degrees;
        }

        #endregion

        #region members that interact with Main form and control record flow

        //frmMeasuringText object provides the functionality to re-draw chart at real time i.e. while taking reading 
        internal void ShowForm()
        {
            // Shown first, then session state is rebuilt from the current setup form values.
            Show();
            BringToFront();

            _recordingArgs = new RecordingArgs();
            _recordingArgs.RecordingType = _frmMain.FrmMeasurementSetup.RecordingType;
            _recordingArgs.AutostopBarCount = _frmMain.FrmMeasurementSetup.AutostopBarCount;
            _recordingArgs.AutostopCircumference = _frmMain.FrmMeasurementSetup.AutostopCircumferenceInMillimetres;
            _recordingArgs.RecordingSingleRev = _frmMain.FrmMeasurementSetup.MeasuringExactlyOneRevolution;

            //Make the default Display Mode available as long as it doesn't force us into overlap mode.
            _AllowedDisplayModes = new List<eDisplayMode>();
            _AllowedDisplayModes.Add(eDisplayMode.TextBasic);
            _AllowedDisplayModes.Add(eDisplayMode.Chart);

            // Radial mode is offered only for a positive autostop circumference; with no
            // circumference the list stays TextBasic and Chart.
            if(_recordingArgs.AutostopCircumference != null)
            {
                if(_recordingArgs.AutostopCircumference > 0 && _recordingArgs.AutostopCircumference != null)
                {
                    _AllowedDisplayModes.Add(eDisplayMode.Radial);
                }
            }
            
            // A new Recorder replaces the previous one each time the form is shown, so completion
            // is subscribed afresh for this recorder.
            _frmMain.SensorRecorder = new Recorder(_frmMain.SensorInterface);
            _frmMain.SensorRecorder.RecorderCompleted += new RecorderCompletedHandler(RecordingCompleted);
            _frmMain.ModulePowerOn();
            
            //Reset the fields back to their initial values.
            ResetDisplayFields();
            ResetChart();

            // Stays null until StartRecording creates the snapshot that the display thread fills.
            _progressUpdateValues = null;

            // Also sets TextBasic mode, so each session opens in text view.
            ResetButtonStateToDefault();
        }
        
        /// <summary>
        /// Losing activation, for example when another form is shown, always powers the sensor
        /// module off; ShowForm powers it on again.
        /// </summary>
        private void frmMeasuringText_Deactivate(object sender, EventArgs e)
        {
            _frmMain.ModulePowerOff();
        }
        #endregion


        #region Chart Members

        /// <summary>
        /// Radial draws for either recording type; Chart draws a shape line for Continuous and a
        /// bar chart for Bars, and any other type throws.
        /// </summary>
        private void UpdateChart()
        {
            if (_displayMode == eDisplayMode.Radial)
            {
                DrawRadialChart(_frmMain.SensorRecorder);
                return;
            }

            if (_displayMode == eDisplayMode.Chart)
            {
                if (_frmMain.FrmMeasurementSetup.RecordingType == eRecordingType.Continuous)
                {
                    DrawShapeChart(_frmMain.SensorRecorder);
                    return;
                }

                if (_frmMain.FrmMeasurementSetup.RecordingType == eRecordingType.Bars)
                {
                    DrawBarChart(_frmMain.SensorRecorder);
                    return;
                }

                throw new ApplicationException("Unknown Recording Type '" + _frmMain.FrmMeasurementSetup.RecordingType + "'");
            }
        }

        protected override bool IsRadialModeAllowed()
        {
            // True when either autostop bar count or autostop circumference is set and greater
            // than zero.
            return ((_frmMain.FrmMeasurementSetup.AutostopBarCount != null && _frmMain.FrmMeasurementSetup.AutostopBarCount.Value > 0) || (_frmMain.FrmMeasurementSetup.AutostopCircumferenceInMillimetres != null && _frmMain.FrmMeasurementSetup.AutostopCircumferenceInMillimetres.Value > 0));
        }

        private void ResetButtonStateToDefault()
        {
            // RecordingCompleted can be raised off the UI thread, so the call re-enters itself
            // through Invoke on the UI thread.
            if (imgStartStop.InvokeRequired)
            {
                DelegateNoArgReturningVoid sfd = new DelegateNoArgReturningVoid(this.ResetButtonStateToDefault);
                this.Invoke(sfd);
                return;
            }

            imgStartStop.Image = Resources.imgStart;
            imgBack.Image = Resources.imgBackSmall;
            imgStartStop.Enabled = true;
            imgBack.Enabled = true;

            // Returns to text mode, hiding the chart until the user switches again.
            SetDisplayMode(eDisplayMode.TextBasic);
        }

        #endregion

        private void imgBack_Click(object sender, EventArgs e)
        {
            // Going back is allowed only when Idle, so the setup form cannot be opened
            // mid-recording.
            if (_frmMain.SensorRecorder.RecordingState == eRecordingState.Idle)
            {
                _frmMain.PlayBackSound();
                _frmMain.FrmMeasurementSetup.ShowForm();
            }
        }

        private void RecordingCompleted(object sender, RecorderCompletedArgs args)
        {
            // Buttons are restored first, so the screen is usable even when the error path returns
            // early.
            ResetButtonStateToDefault();

            try
            {
                //Make sure sensor is off.
                _frmMain.ModulePowerOff();
            }
            catch (NullReferenceException)
            {
                //Suppress null reference exceptions 
            }

            // On error the user sees the message and the review form is not opened.
            if (args.Exception != null)
            {
                Messagebox.Messagebox.Show ("Error while recording:\r\n" + args.Exception.Message, 
                                            "Recording Error", 
                                            MessageBoxButtons.OK, 
                                            true);
                return;
            }

            // For Bars recordings with no stored bars, the bars are filled from the recorder's
            // detected bar list before review.
            if(_frmMain.SensorRecorder.DeviceRecording.RecordingType == eRecordingType.Bars && _frmMain.SensorRecorder.DeviceRecording.Bars.Count == 0)
            {
                DatabaseHelper dbHelper = new DatabaseHelper();
                dbHelper.PopulateBarDataFromBarDetector(_frmMain.SensorRecorder.DeviceRecording, _frmMain.SensorRecorder.BarList);
            }

            DelegateNoArgReturningVoid dele = new DelegateNoArgReturningVoid(GoToShowRecordingForm);
            // The review form is shown through Invoke so it is created and shown on the UI thread.
            this.Invoke(dele);
        }

        private void GoToShowRecordingForm()
        {
            _frmMain.FrmMeasureReview.ShowRecording(_frmMain.SensorRecorder.DeviceRecording, _frmMain.FrmPositionSensor);
        }

        private delegate void DelegateNoArgReturningVoid();

        /// <summary>
        /// Also keeps _chartView pointing at the designer's chart control, which the draw routines
        /// use.
        /// </summary>
        protected void ResetChart()
        {
            _chartView = chartView;
            _chartView.ResetChartObjectList();
        }

        private void DrawShapeChart(Recorder recorder)
        {
            // Draws only the recent position window; with no samples the previous chart is left as
            // it was.
            List<SensorDataPoint> positionCache = recorder.PositionCacheRecent;

            if(positionCache.Count == 0)
            {
                return;
            }

            double[] xPositions = new double[positionCache.Count];
            double[] yDisplacements = new double[positionCache.Count];

            for(int i = 0; i < positionCache.Count; i++)
            {
                xPositions[i] = positionCache[i].position;
                yDisplacements[i] = positionCache[i].displacement;
            }

            // Every refresh rebuilds the whole chart from scratch, so old objects must be cleared
            // before new ones are added.
            _chartView = chartView;
            _chartView.ResetChartObjectList();


            SimpleDataset dataset = new SimpleDataset("displacements", xPositions, yDisplacements);

            _cartesianTransform = new CartesianCoordinates();
            _cartesianTransform.AutoScale(dataset, 0, 2);

            // The y range is widened to include the recorder's overall min and max, so the scale
            // covers the whole recording, not just the recent window.
            double minDisplacement = dataset.GetDatasetMin(1);
            if (recorder.MinDisplacement < minDisplacement)
            {
                minDisplacement = recorder.MinDisplacement;
            }

            double maxDisplacement = dataset.GetDatasetMax(1);
            if (recorder.MaxDisplacement > maxDisplacement)
            {
                maxDisplacement = recorder.MaxDisplacement;
            }

            // Adds 5% padding on each side: min -0.98 and max 0.37 give a range of 1.35, so the
            // axis runs from -1.0475 to 0.4375. When all values are equal the range is 0 and no
            // padding is added.
            double displacementRange = maxDisplacement - minDisplacement;
            minDisplacement -= 0.05 * displacementRange;
            maxDisplacement += 0.05 * displacementRange;

            _cartesianTransform.SetScaleStartY(minDisplacement);
            _cartesianTransform.SetScaleStopY(maxDisplacement);
            _cartesianTransform.SetGraphBorderInsets(0.1, 0, .01, .1);

            // just an color background for the working area, not needed
            Background bkg0 = new Background(_cartesianTransform, 0, System.Drawing.SystemColors.Window);
            // Background is added first among the chart objects, ahead of the lines, axes, grid
            // and plot.
            _chartView.AddChartObject(bkg0);

            //draw some min and max lines
            ChartHelpers.DrawHLine (_chartView, _cartesianTransform, minDisplacement, Color.Green, DashStyle.Dash);
            ChartHelpers.DrawHLine (_chartView, _cartesianTransform, maxDisplacement, Color.Green, DashStyle.Dash);

            // set up a linear x axis for the bottom
            LinearAxis ax = new LinearAxis(_cartesianTransform, ChartObj.X_AXIS);
            ax.SetColor(System.Drawing.Color.Black);
            _chartView.AddChartObject(ax);

            NumericAxisLabels axlab1 = new NumericAxisLabels(ax);
            axlab1.SetColor(System.Drawing.Color.Black);
            _chartView.AddChartObject(axlab1);

            // set up a linear y axis for the left side of the plot
            LinearAxis ay = new LinearAxis(_cartesianTransform, ChartObj.Y_AXIS);
            ay.SetColor(System.Drawing.Color.Black);
            _chartView.AddChartObject(ay);

            NumericAxisLabels aylab1 = new NumericAxisLabels(ay);
            aylab1.SetColor(System.Drawing.Color.Black);
            _chartView.AddChartObject(aylab1);

            // draw a grid, both x and y in black dotted lines
            Grid gr1 = new Grid(ax, ay, 1, 2);
            gr1.SetColor(System.Drawing.Color.Black);
            _chartView.AddChartObject(gr1);

            // set up an blue line plot with no symbols
            ChartAttribute hattr = new ChartAttribute(Color.Blue, 2, DashStyle.Solid);
            SimpleLinePlot plot;
            plot = new SimpleLinePlot(_cartesianTransform, dataset, hattr);
            _chartView.AddChartObject(plot);
            _chartView.UpdateDraw();
        }

        private void DrawRadialChart(Recorder recorder)
        {
            // The wait cursor is shown while drawing and restored in finally, including on the
            // early return.
            try
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                System.Windows.Forms.Cursor.Show();

                _chartView = chartView;
                // The radial layout is set up before the single-revolution check, so the chart is
                // reset even when nothing is plotted.
                _antennaTransform = ChartHelpers.InitRadialChartLayout(_chartView);

                // If we are not recording for one full revolution don't display the radial chart
                if (recorder.RecordingArgs.RecordingSingleRev == false)
                {
                    return;
                }

                SimpleDataset dataset = ChartHelpers.GetRadialChartDataset(recorder);  
                // A null dataset leaves the freshly initialised layout without a plot.
                if(dataset != null)
                {
                    ChartHelpers.DrawRadialChart(_chartView, _antennaTransform, dataset);
                }
            }
            finally
            {
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                System.Windows.Forms.Cursor.Show();
            }
        }

        private void DrawBarChart(Recorder recorder)
        {
            // With no bars the earlier chart is left untouched.
            List<Bar> bars = recorder.BarList;

            if(bars.Count == 0)
            {
                return;
            }

            _chartView = chartView;
            _chartView.ResetChartObjectList();

            GroupDataset barDataSet = (GroupDataset)GetBarRecordingDataset(recorder);

            _cartesianTransform = new CartesianCoordinates();
            _cartesianTransform.SetGraphBorderInsets (0.1, 0, .01, .1);
            _cartesianTransform.AutoScale (barDataSet, 0, 2);

            // As in DrawShapeChart, the y range includes the recorder's bar height extremes and
            // then gets 5% padding each side.
            double minDisplacement = barDataSet.GetDatasetMin(1);
            if (recorder.BarHeightMin < minDisplacement)
            {
                minDisplacement = recorder.BarHeightMin;
            }

            double maxDisplacement = barDataSet.GetDatasetMax(1);
            if (recorder.BarHeightMax > maxDisplacement)
            {
                maxDisplacement = recorder.BarHeightMax;
            }

            double displacementRange = maxDisplacement - minDisplacement;
            minDisplacement -= 0.05 * displacementRange;
            maxDisplacement += 0.05 * displacementRange;

            _cartesianTransform.SetScaleStartY(minDisplacement);
            _cartesianTransform.SetScaleStopY(maxDisplacement);

            // Shows only the last kNumBars bars: with 25 bars the scale starts at 16; with 4 bars
            // the value 4 - 10 + 1 = -5 is clamped to 1, matching the first x value from
            // GetBarRecordingDataset.
            int startBarIdx = bars.Count - kNumBars + 1;
            if(startBarIdx < 1)
            {
                startBarIdx = 1;
            }
            _cartesianTransform.SetScaleStartX (startBarIdx);

            double xmin, xmax;
            xmin = _cartesianTransform.GetScaleStartX();
            xmax = _cartesianTransform.GetScaleStopX();
            // Half a unit of margin on each side keeps the outer bars, which are centred on whole
            // numbers, fully inside the plot.
            _cartesianTransform.SetScaleStartX(xmin - .5);
            _cartesianTransform.SetScaleStopX(xmax + .5);

            // just an color background for the working area, not needed
            Background bkg0 = new Background(_cartesianTransform, 0, System.Drawing.SystemColors.Window);
            _chartView.AddChartObject(bkg0);

            //draw some min and max lines
            ChartHelpers.DrawHLine (_chartView, _cartesianTransform, minDisplacement, Color.Green, DashStyle.Dash);
            ChartHelpers.DrawHLine (_chartView, _cartesianTransform, maxDisplacement, Color.Green, DashStyle.Dash);

            // set up a linear x axis for the bottom
            LinearAxis ax = new LinearAxis(_cartesianTransform, ChartObj.X_AXIS);
            ax.SetColor(Color.Black);
            _chartView.AddChartObject(ax);

            NumericAxisLabels axlab1 = new NumericAxisLabels(ax);
            axlab1.SetColor(Color.Black);
            _chartView.AddChartObject(axlab1);

            // set up a linear y axis for the left side of the plot
            LinearAxis ay = new LinearAxis(_cartesianTransform, ChartObj.Y_AXIS);
            ay.SetColor(Color.Black);
            _chartView.AddChartObject(ay);

            NumericAxisLabels aylab1 = new NumericAxisLabels(ay);
            aylab1.SetColor(Color.Black);
            _chartView.AddChartObject(aylab1);

            // draw a grid, both x and y in black dotted lines
            Grid gr1 = new Grid(ax, ay, 1, 2);
            gr1.SetColor(Color.Black);
            _chartView.AddChartObject(gr1);

            // set up a blue filled bar plot
            ChartAttribute hattr = new ChartAttribute(Color.Blue, 2, DashStyle.Solid, Color.Blue);
            hattr.SetFillFlag(true);
            double barwidth = kbarwidth;
            FloatingBarPlot plot;
            // Each bar spans from the dataset's first row to its second row, centred on its x
            // position.
            plot = new FloatingBarPlot(_cartesianTransform, barDataSet, barwidth, hattr, ChartObj.JUSTIFY_CENTER);
            plot.SetBarOrient(ChartObj.VERT_DIR);
            _chartView.AddChartObject(plot);
            _chartView.UpdateDraw();
        }

        /// <summary>
        /// Builds a two-row GroupDataset: row 0 holds each bar's top (its displacement), row 1 its
        /// lower end chosen by _barStyle, with x values 1..count.
        /// </summary>
        private ChartDataset GetBarRecordingDataset(Recorder recorder)
        {
            List<Bar> bars = recorder.BarList;

            // DrawBarChart checks for an empty list before calling this, so this null return is
            // not cast.
            if(bars.Count == 0)
            {
                return null;
            }

            GroupDataset dataset = null;

            double[] barPositions = new double[bars.Count];
            for(int i = 0; i < bars.Count; i++)
            {
                barPositions[i] = bars[i].Displacement;
            }

            double minDisplacement = recorder.BarHeightMin;
            double maxDisplacement = recorder.BarHeightMax;

            // Used only by FloatingBars and GradientBars: with heights from 0 to 2, each bar is
            // 1.5 tall below its top.
            double barHeight = (maxDisplacement - minDisplacement) * kbarwidth;
            
            int count = barPositions.Count();
            double[,] barRanges = new double[2, count];
            for(int i = 0; i < count; i++)
            {
                barRanges[0, i] = clsHelpers.MillimetresToDisplacement(barPositions[i]);
                switch(_barStyle)
                {
                    case eBarStyle.FloatingBars:
                    case eBarStyle.GradientBars:
                        barRanges[1, i] = clsHelpers.MillimetresToDisplacement(barPositions[i] - barHeight);
                        break;
                    // TopLinesOnly makes bars 0.0001 tall, so only a thin line at each top shows.
                    case eBarStyle.TopLinesOnly:
                        barRanges[1, i] = clsHelpers.MillimetresToDisplacement(barPositions[i] - 0.0001);
                        break;
                    // Every bar gets the same bottom, 5% of the range below the minimum, matching
                    // the padded lower edge of the y scale.
                    case eBarStyle.AlignedBottoms:
                        barRanges[1, i] = clsHelpers.MillimetresToDisplacement(minDisplacement - (maxDisplacement - minDisplacement) * 0.05);
                        break;
                    default:
                        throw (new ApplicationException("Unexpected Bar Style setting " + _barStyle));
                }

            }


            double[] xvalues = new double[count];
            for (int i = 0; i < count; i++)
            {
                // Bars are numbered from 1, so the first bar sits at x = 1.
                xvalues[i] = (i + 1);
            }

            dataset = new GroupDataset("Bar Data", xvalues, barRanges);
            return dataset;
        }

        #region Fields
        /// <summary>
        /// Points to the designer's chartView; set by ResetChart and each draw routine before use.
        /// </summary>
        private ChartView _chartView;
        /// <summary>
        /// Rebuilt on every shape or bar chart redraw.
        /// </summary>
        private CartesianCoordinates _cartesianTransform;
        private AntennaCoordinates _antennaTransform;

        /// <summary>
        /// Started in StartRecording and stopped in TerminateRecording; only speed updates read it.
        /// </summary>
        private Stopwatch _recordingStopwatch;
        /// <summary>
        /// Distance travelled and time at the last speed update; speed is the change in these over
        /// the elapsed time.
        /// </summary>
        private double _lastSpeedUpdatePos;
        private long _lastSpeedUpdateMsec;
        private long _nextSpeedUpdateMsec;
        private double _lastSpeed;

        /// <summary>
        /// Checked by the display loop at the start of each pass.
        /// </summary>
        private bool _stopDisplayUpdateThread;
        private Thread _displayUpdateThread;
        /// <summary>
        /// Written by the display thread and read by UpdateDisplayHandler; the AutoResetEvent
        /// handshake keeps one side from writing while the other reads.
        /// </summary>
        private RecorderStatusUpdateArgs _progressUpdateValues;
        /// <summary>
        /// Created and disposed inside UpdateDisplayThread; set by UpdateDisplayHandler after each
        /// refresh.
        /// </summary>
        private AutoResetEvent _displayUpdateCompleted;

        #endregion
    }
}
