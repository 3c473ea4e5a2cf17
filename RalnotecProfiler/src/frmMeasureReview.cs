/*
 * Shows a device recording after measurement or from storage, in four views: basic text, advanced
 * text (offered only for bar recordings), a Cartesian chart, and a radial chart. ShowRecording
 * stores the recording and builds the list of allowed modes. It then resets the chart range and
 * enters the basic text view. SetDisplayMode shows or hides the two text panels and the chart
 * view, and UpdateDisplay fills in whichever one is visible. The chart code reads the index fields
 * firstSample/lastSample or firstBar/lastBar, which ResetChart sets to the full recording and the
 * arrow keys narrow or shift before UpdateChart redraws. Back and Home offer to save an unsaved
 * recording and delete it from the database if the user declines.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;
using Ralnotec.Profiler.DatabaseHelpers;
using Ralnotec.Profiler.DAL;
using com.quinncurtis.chart2dnetcf;
using Ralnotec.Profiler.Exceptions;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.Messagebox;
using System.Drawing.Drawing2D;
using Microsoft.WindowsCE.Forms;

namespace Ralnotec.Profiler
{
    public partial class frmMeasureReview : frmToggleModeFormBase
    {
        #region Members
        /// <summary>
        /// Used twice: as the bar width passed to FloatingBarPlot, and in GetBarChartDataset as the
        /// fraction of the visible displacement span that a floating bar extends below its top.
        /// </summary>
        const double kbarwidth = 0.75;

        /// <summary>
        /// Both indices are inclusive. ResetChart sets them to 0 and Count-1, so a recording with
        /// no samples gets lastSample = -1 and the dataset loop adds nothing.
        /// </summary>
        int firstSample, lastSample; //indices into recording list of samples for first and last samples to be displayed
        /// <summary>
        /// Inclusive like the sample indices. With no bars, lastBar is -1 and GetBarChartDataset
        /// builds zero-length arrays.
        /// </summary>
        int firstBar, lastBar; //indices into recording list of bars for first and last Bars to be displayed

        /// <summary>
        /// The step is this percentage of the current width (last minus first), truncated to an int
        /// and raised to at least 1. For example, a width of 50 gives a step of 5, and a width of 9
        /// gives 0.9, which truncates to 0 and is raised to 1.
        /// </summary>
        const int ZoomPercent = 10; //percentage each press of the zoom button adjusts the displayed data by
        const int PanPercent = 10;  //percentage each press of the pan button adjusts the displayed data by
        /// <summary>
        /// Zooming is allowed only while the width is strictly greater than this, so the result can
        /// end below it. A width of 6 gives a step of 1, and trimming one index from each end
        /// leaves a width of 4.
        /// </summary>
        const int MinZoomSampleCount = 5; //don't zoom in past this many samples
        /// <summary>
        /// The same rule applies to bars. A width of 3 (four bars) blocks zooming, while a width of
        /// 4 shrinks to 2.
        /// </summary>
        const int MinZoomBarCount = 3; //don't zoom in past this many bars

        /// <summary>
        /// Reassigned from the designer's chartView at the start of each drawing method, so both
        /// names refer to the same control while drawing.
        /// </summary>
        ChartView _chartView;
        /// <summary>
        /// Rebuilt on every Cartesian draw, so it always matches the dataset that was last
        /// autoscaled.
        /// </summary>
        CartesianCoordinates _cartesianTransform;
        AntennaCoordinates _antennaTransform;

        /// <summary>
        /// Chooses how GetBarChartDataset computes the lower end of each bar. The default draws
        /// every bar from a shared baseline just under the smallest visible displacement.
        /// </summary>
        eBarStyle _barStyle = eBarStyle.AlignedBottoms;
        Font _font = new Font("Microsoft Sans Serif", 12, FontStyle.Bold);
        #endregion        

        #region Constructors
        /// <summary>
        /// Both text panels are moved to the origin and sized 240x245, which fills the area above
        /// the row of buttons placed at y = 245 in the designer. The two panels overlap, and
        /// SetDisplayMode decides which one is visible.
        /// </summary>
        public frmMeasureReview(frmMain frmMain)
        {
            InitializeComponent();

            _frmMain = frmMain;
            // The panels get the same main-form reference that the form itself uses.
            pnlBasicInfo.FrmMain = _frmMain;
            pnlBasicInfo.Location = new Point(0, 0);
            pnlBasicInfo.Size = new Size(240, 245);
            
            
            pnlAdvancedInfo.FrmMain = _frmMain;
            pnlAdvancedInfo.Location = new Point(0, 0);
            pnlAdvancedInfo.Size = new Size(240, 245);
        }
        #endregion

        #region Forms Navigation
        /// <summary>
        /// The stage number records how far the method got, so the log entry shows which step
        /// failed. A null recording fails at stage 15, where RecordingType is read, and the logged
        /// null flags identify that case.
        /// </summary>
        public void ShowRecording(DeviceRecording deviceRecording, IShowForm originatingForm)
        {
            int stage = 0;
            try
            {
                Show();
                BringToFront();

                // When null is passed, the previously stored originating form is kept, and Back
                // returns there.
                if (originatingForm != null)
                {
                    _originatingForm = originatingForm;
                }
                stage = 10;
                _deviceRecording = deviceRecording;
                stage = 15;
                // The list is rebuilt on every call in the order TextBasic, TextAdvanced (bars
                // only), Chart, Radial. A continuous recording therefore never gets the advanced
                // text view.
                _AllowedDisplayModes = new List<eDisplayMode>();
                _AllowedDisplayModes.Add(eDisplayMode.TextBasic);
                if (_deviceRecording.RecordingType == eRecordingType.Bars)
                {
                    _AllowedDisplayModes.Add(eDisplayMode.TextAdvanced);
                }
                _AllowedDisplayModes.Add(eDisplayMode.Chart);
                _AllowedDisplayModes.Add(eDisplayMode.Radial);
                stage = 20;
                SetWindowTitle();
                stage = 30;
                pnlBasicInfo.DeviceRecording = _deviceRecording;
                stage = 35;
                pnlAdvancedInfo.DeviceRecording = _deviceRecording;
                stage = 40;
                // Sets the zoom indices to the full range for the new recording before any view
                // draws, because the chart code indexes samples or bars through them.
                ResetChart();
                stage = 50;
                // Every new recording opens in the basic text view, whatever mode was shown
                // before.
                SetDisplayMode(eDisplayMode.TextBasic);
                stage = 60;
                SetSaveButtonStatus();
            }
            catch(Exception ex)
            {
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("frmMeasureReview.ShowRecording() - exception at " +
                    stage + ". deviceRecording is null = " + (deviceRecording == null ? "true" : "false") +
                    ". originatingForm is null = " + (originatingForm == null ? "true" : "false"), ex);
                Messagebox.Messagebox.Show("An unexpected error occurred:\r\n" + ex.Message, "Error");
            }
        }

        /// <summary>
        /// A recording with no last-saved timestamp can be saved. Once one is set, the Save button
        /// is disabled and shows the grey icon.
        /// </summary>
        private void SetSaveButtonStatus()
        {
            if (_deviceRecording.RecordingDatetimeLastSaved == null)
            {
                imgSave.Enabled = true;
                imgSave.Image = Properties.Resources.imgSaveSmall;
            }
            else
            {
                imgSave.Enabled = false;
                imgSave.Image = Properties.Resources.imgSaveSmallGrey;
            }

        }

        /// <summary>
        /// An unsaved recording keeps the default title. A saved recording gets its creation date
        /// and time, but only when FolderName is not empty; otherwise the title is left as it was.
        /// </summary>
        private void SetWindowTitle()
        {
            if (_deviceRecording.RecordingDatetimeLastSaved == null)
            {
                Text = "Measurement Complete";
            }
            else
            {
                if (_deviceRecording.FolderName != "")
                {
                    Text = "Recorded " + _deviceRecording.RecordingDatetimeCreated.ToShortDateString() + " " +
                         _deviceRecording.RecordingDatetimeCreated.ToShortTimeString();
                }
            }
        }

        /// <summary>
        /// If the recording is unsaved, Yes opens the save form with this form as the one to return
        /// to. No deletes the recording by ID and clears the reference. In both cases the main
        /// form's ShowForm is then called.
        /// </summary>
        private void imgHome_Click(object sender, EventArgs e)
        {
            _frmMain.PlayOKSound();
            if (_deviceRecording.RecordingDatetimeLastSaved == null)
            {
                if (Messagebox.Messagebox.Show("Do you want to save this Recording?", "Recording Not Saved",
                    MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // This form is passed so that the save form can return to it.
                    _frmMain.FrmSaveMeasurement.ShowRecording(_deviceRecording, this);
                }
                else
                {
                    // The recording is already stored in the database at this point, so declining
                    // to save removes it there, not just from memory.
                    _frmMain.DatabaseInterface.DeleteRecording(_deviceRecording.ID);
                    _deviceRecording = null;
                }
            }
            _frmMain.ShowForm();
        }

        /// <summary>
        /// Always opens the save form. For saved recordings the button is disabled by
        /// SetSaveButtonStatus, so this runs only for unsaved ones.
        /// </summary>
        private void imSave_Click(object sender, EventArgs e)
        {
            _frmMain.PlayOKSound();
            _frmMain.FrmSaveMeasurement.ShowRecording(_deviceRecording, this);
        }

        /// <summary>
        /// Follows the same save-or-delete prompt as Home, then returns to the form stored as
        /// _originatingForm and hides this one. intLocation marks the last step reached, for the
        /// log entry.
        /// </summary>
        private void imgBack_Click(object sender, EventArgs e)
        {
            int intLocation = 0;
            try
            {
                _frmMain.PlayBackSound();
                intLocation = 1;
                // A recording counts as saved only when RecordingDatetimeLastSaved is set.
                Boolean saved = _deviceRecording.RecordingDatetimeLastSaved != null;
                if (!saved)
                {
                    if (Messagebox.Messagebox.Show("Do you want to save this Recording?", "Recording Not Saved",
                        MessageBoxButtons.YesNo) == DialogResult.Yes)
                    {
                        intLocation = 2;
                        _frmMain.FrmSaveMeasurement.ShowRecording(_deviceRecording, this);
                    }
                    else
                    {
                         intLocation = 3;
                        _frmMain.DatabaseInterface.DeleteRecording(_deviceRecording.ID);
                        _deviceRecording = null;
                    }
                }
                intLocation = 4;
                // Shows the caller before hiding this form. If an exception occurs before Hide,
                // the form stays on screen after the error message.
                _originatingForm.ShowForm();
                intLocation = 5;
                Hide();
            }
            catch (Exception eSystem)
            {
                // Restores the normal cursor in case an exception escaped while a wait cursor was
                // showing.
                Cursor.Current = Cursors.Default;
                Cursor.Show();
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("frmMeasureReview.imgBack_Click() - exception at location " + intLocation, eSystem);
                Ralnotec.Profiler.Messagebox.Messagebox.Show("An unexpected error occurred:\r\n" + eSystem.Message, "Error");
            }
        }

        private void imgBargraph_Click(object sender, EventArgs e)
        {
            _frmMain.FrmMeasuringBargraph.ShowRecording(_deviceRecording, this);
        }
        #endregion

        private void tmrMachineScroll_Tick(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// The button icon set in SetDisplayMode shows the mode this press moves to.
        /// </summary>
        private void imgGraphOrText_Click(object sender, EventArgs e)
        {
            NextDisplayModeClicked();
        }

        
        /// <summary>
        /// First arranges the controls for the requested mode, then calls UpdateDisplay to fill
        /// them, then sets the toggle button icon for the following mode. An unknown mode throws
        /// into the catch block, which restores the cursor, logs the stage, and reports the error.
        /// </summary>
        protected override void SetDisplayMode(eDisplayMode mode)
        {
            int stage = -1;
            try
            {
                stage = 0;
                _displayMode = mode;

                switch (_displayMode)
                {
                    case eDisplayMode.TextBasic:
                        chartView.Visible = false;
                        // In the two text modes the chart is hidden and sized 0x0. The chart modes
                        // restore it to 240x245, the same area the panels use.
                        chartView.Size = new Size(0, 0);
                        chartView.SendToBack();
                        pnlBasicInfo.Visible = true;
                        pnlBasicInfo.BringToFront();
                        pnlAdvancedInfo.Visible = false;
                        pnlAdvancedInfo.SendToBack();
                        break;

                    case eDisplayMode.TextAdvanced:
                        chartView.Visible = false;
                        chartView.Size = new Size(0, 0);
                        chartView.SendToBack();
                        pnlBasicInfo.Visible = false;
                        pnlBasicInfo.SendToBack();
                        pnlAdvancedInfo.Visible = true;
                        pnlAdvancedInfo.BringToFront();
                        break;

                    case eDisplayMode.Chart:
                        chartView.Visible = true;
                        chartView.Size = new Size(240, 245);
                        chartView.BringToFront();
                        pnlBasicInfo.Visible = false;
                        pnlBasicInfo.SendToBack();
                        pnlAdvancedInfo.Visible = false;
                        pnlAdvancedInfo.SendToBack();
                        break;

                    // Radial arranges the controls exactly like Chart. UpdateChart then draws
                    // different content into the same ChartView.
                    case eDisplayMode.Radial:
                        chartView.Visible = true;
                        chartView.Size = new Size(240, 245);
                        chartView.BringToFront();
                        pnlBasicInfo.Visible = false;
                        pnlBasicInfo.SendToBack();
                        pnlAdvancedInfo.Visible = false;
                        pnlAdvancedInfo.SendToBack();
                        break;

                    default:
                        throw new ApplicationException("Unexpected Display Mode '" + _displayMode + "'");
                }

                // UpdateDisplay runs after the visibility changes, so it draws into whichever
                // control is now shown.
                stage = 1;
                UpdateDisplay();
                stage = 2;
                // The icon reflects the mode a press will switch to, not the current one. For
                // example, in TextBasic on a continuous recording the next mode is whatever
                // GetNextMode returns from the allowed list.
                eDisplayMode NextMode = GetNextMode(_displayMode);
                stage = 3;
                switch (NextMode)
                {
                    case eDisplayMode.TextBasic:
                        imgGraphOrText.Image = Properties.Resources.imgText;
                        break;

                    case eDisplayMode.TextAdvanced:
                        imgGraphOrText.Image = Properties.Resources.imgTextAdvanced;
                        break;

                    case eDisplayMode.Chart:
                        imgGraphOrText.Image = Properties.Resources.imgChart;
                        break;

                    case eDisplayMode.Radial:
                        imgGraphOrText.Image = Properties.Resources.imgRadial;
                        break;

                    default:
                        throw new ApplicationException("Unexpected Display Mode '" + _displayMode + "'");
                }
            }
            catch (Exception eSystem)
            {
                Cursor.Current = Cursors.Default;
                Cursor.Show();
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("SetDisplayMode() - exception at location " + stage, eSystem); 
                Messagebox.Messagebox.Show("An unexpected error occurred - Contact Technical Support:\r\n" + eSystem.Message, "Error");
            }
        }

        /// <summary>
        /// Fills in the view for the current _displayMode. The inner catch restores the cursor,
        /// logs the stage, and shows the error, while the finally block restores the cursor on
        /// every path. A null recording is reported through the same catch instead of reaching the
        /// caller.
        /// </summary>
        private void UpdateDisplay()
        {
            int stage = -1;
            try
            {
                try
                {
                    if (_deviceRecording == null)
                    {
                        throw new ApplicationException("No recording to display - contact Technical Support.");
                    }
                    stage = 0;
                    Cursor.Current = Cursors.WaitCursor;
                    Cursor.Show();
                    Application.DoEvents(); // ensure cursor change is actually applied by checking forr waiting Windows messages

                    // special case - when called by frmMeasuringMachine just after measurement has finished
                    // check if bar data exists and if not, process it now
                    if (_deviceRecording.RecordingType == eRecordingType.Bars)
                    {
                        // A bar recording with no bars yet has its bars derived from its stored
                        // data here. After that, the recording is written back through
                        // AddRecording, so later views and reloads see the bars.
                        int barCount = _deviceRecording.Bars.Count();
                        if (barCount == 0)
                        {
                            stage = 6;
                            // process & populate bar data
                            DatabaseHelper dbHelper = new DatabaseHelper();
                            // Stage 6 marks a failure while the bars are being computed, and stage
                            // 60 a failure while the recording is being stored.
                            dbHelper.PopulateBarDataFromRecordingData(_deviceRecording);
                            stage = 60;
                            _frmMain.DatabaseInterface.AddRecording(_deviceRecording);
                            barCount = _deviceRecording.Bars.Count();
                        }
                    }

                    stage = 1;

                    // Both text panels get the recording again before they update, so they show
                    // the current _deviceRecording even if it changed since ShowRecording.
                    switch (_displayMode)
                    {
                        case eDisplayMode.TextBasic:
                            {
                                stage = 2;
                                pnlBasicInfo.DeviceRecording = _deviceRecording;
                                pnlBasicInfo.UpdateDisplay();
                                break;
                            }

                        case eDisplayMode.TextAdvanced:
                            {
                                stage = 2;
                                pnlAdvancedInfo.DeviceRecording = _deviceRecording;
                                pnlAdvancedInfo.UpdateDisplay();
                                break;
                            }

                        case eDisplayMode.Chart:
                        case eDisplayMode.Radial:
                            {
                                // Both chart modes reset the zoom and pan range to the whole
                                // recording first, so every switch into a chart view starts fully
                                // zoomed out.
                                ResetChart();
                                stage = 13;
                                UpdateChart();
                                break;
                            }

                        default:
                            throw new ApplicationException("Unexpected Display Mode '" + _displayMode + "'");
                    }
                }
                catch (Exception eSystem)
                {
                    Cursor.Current = Cursors.Default;
                    Cursor.Show();
                    ErrorLogger.ErrorLogger.Instance.WriteLogEntry("UpdateDisplay() - exception at location " + stage, eSystem); 
                    Messagebox.Messagebox.Show("An unexpected error occurred:\r\n" + eSystem.Message, "Error");
                }
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                Cursor.Show();
            }
        }

        /// <summary>
        /// KeyPreview is set in the designer, so this form receives key-up events even when a child
        /// control has focus. The handlers run in every mode. In the text modes UpdateChart draws
        /// nothing, but the zoom indices still change.
        /// </summary>
        private void frmMeasureReview_KeyUp(object sender, KeyEventArgs e)
        {
            // The key values are the standard arrow key codes (37 left, 38 up, 39 right, 40 down)
            // and 13 for Enter.
            switch (e.KeyValue)
            {
                case 38: // up     
                    ZoomIn();
                    break;
                case 40: // down
                    ZoomOut();
                    break;
                case 37: // left
                    PanLeft();
                    break;
                case 39: // right
                    PanRight();
                    break;
                // Enter restores the full range and redraws the chart immediately.
                case 13: // centre
                    ResetChart();
                    UpdateChart();
                    break;
            }
        }

        /// <summary>
        /// Clears every object from the chart and sets the index pair for the recording's type to
        /// the full list. Only the pair for the current type is touched. A type that is neither
        /// continuous nor bars throws, so callers see an exception, not a partial reset.
        /// </summary>
        protected void ResetChart()
        {
            // assign global chartview
            _chartView = chartView;
            //remove old data
            _chartView.ResetChartObjectList();

            // reset zoom levels
            if (_deviceRecording.RecordingType == eRecordingType.Continuous)
            {
                firstSample = 0;
                // With 200 samples this gives 0..199. With none, it gives 0..-1, an empty range.
                lastSample = _deviceRecording.RecordingSamples.Count - 1;
            }
            else if (_deviceRecording.RecordingType == eRecordingType.Bars)
            {
                firstBar = 0;
                lastBar = _deviceRecording.Bars.Count - 1;
            }
            else
            {
                throw new ApplicationException("Unknown Recording Type '" + _deviceRecording.RecordingType + "'");
            }
        }

        /// <summary>
        /// Radial mode is allowed only when the recording is flagged as covering exactly one
        /// revolution.
        /// </summary>
        override protected bool IsRadialModeAllowed()
        {
            bool allowed = this._deviceRecording.MeasuredExactlyOneRevolution;

            return allowed;
        }

        #region Chart-drawing
        /// <summary>
        /// Draws the radial chart in Radial mode and, in Chart mode, a line chart for continuous
        /// recordings or a bar chart for bar recordings. In either text mode neither branch runs
        /// and nothing is drawn. Errors are logged together with the mode, and the cursor is
        /// restored in finally.
        /// </summary>
        private void UpdateChart()
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Cursor.Show();
                Application.DoEvents(); // ensure cursor change is actually applied by checking for waiting Windows messages

                if (_displayMode == eDisplayMode.Radial)
                {
                    DrawRadialChart(_deviceRecording);
                }
                else if (_displayMode == eDisplayMode.Chart)
                {
                    if (_deviceRecording.RecordingType == eRecordingType.Continuous)
                    {
                        DrawShapeChart(_deviceRecording);
                    }
                    else if (_deviceRecording.RecordingType == eRecordingType.Bars)
                    {
                        DrawBarChart(_deviceRecording);
                    }
                    else
                    {
                        throw new ApplicationException("Unknown Recording Type '" + _deviceRecording.RecordingType + "'");
                    }
                }
            
            }
            catch(Exception eSystem)
            {
                Cursor.Current = Cursors.Default;
                Cursor.Show();
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("frmMeasureViewChart.UpdateChart() - system.exception in Mode " + _displayMode, eSystem);
                Messagebox.Messagebox.Show("An unexpected error occurred:\r\n" + eSystem.Message, "Error");
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                Cursor.Show();
            }
        }

        /// <summary>
        /// Rebuilds the whole line chart from the current sample window: the dataset is built
        /// first, then the coordinate scale is fitted to it. After that come the background, dashed
        /// green lines at the recording's minimum and maximum displacement, the black axes with
        /// labels, the grid, and the blue data line. UpdateDraw at the end renders everything
        /// added.
        /// </summary>
        private void DrawShapeChart(DeviceRecording deviceRecording)
        {
            // assign global chartview
            _chartView = chartView;
            //remove old data
            _chartView.ResetChartObjectList();

            // load dataset
            SimpleDataset dataset = GetShapeChartDataset(deviceRecording);

            // A new transform is fitted to each dataset, so the axes follow the zoom window.
            _cartesianTransform = new CartesianCoordinates();
            _cartesianTransform.AutoScale(dataset, 0, 2);
            _cartesianTransform.SetGraphBorderInsets(0.15, 0.0, 0.01, 0.10);

            Background graphbackground = new Background(_cartesianTransform, 0, SystemColors.Window);
            _chartView.AddChartObject(graphbackground);

            // x zero line
            ChartHelpers.DrawHLine(_chartView, _cartesianTransform,
                clsHelpers.MillimetresToDisplacement(deviceRecording.MinDisplacement), Color.Green, DashStyle.Dash);

            // x limit line
            ChartHelpers.DrawHLine(_chartView, _cartesianTransform,
                clsHelpers.MillimetresToDisplacement(deviceRecording.MaxDisplacement), Color.Green, DashStyle.Dash); ;

            // x axis
            LinearAxis abcissa = new LinearAxis(_cartesianTransform, 0);
            abcissa.SetColor(Color.Black);
            _chartView.AddChartObject(abcissa);
            NumericAxisLabels abcissalabels = new NumericAxisLabels(abcissa);
            abcissalabels.SetColor(Color.Black);
            _chartView.AddChartObject(abcissalabels);

            // y axis
            LinearAxis ordinate = new LinearAxis(_cartesianTransform, 1);
            ordinate.SetColor(Color.Black);
            _chartView.AddChartObject(ordinate);
            NumericAxisLabels ordinatelabels = new NumericAxisLabels(ordinate);
            ordinatelabels.SetColor(Color.Black);
            _chartView.AddChartObject(ordinatelabels);
            // The grid is built from both axis objects, so it must come after they are created.
            Grid grid = new Grid(abcissa, ordinate, 1, 2);
            grid.SetColor(Color.Black);
            _chartView.AddChartObject(grid);

            // data
            ChartAttribute attr = new ChartAttribute(Color.Blue, 2, DashStyle.Solid);
            // The line uses the same transform as the axes and reference lines, so all of them
            // share one scale.
            SimpleLinePlot lineplot = new SimpleLinePlot(_cartesianTransform, dataset, attr);
            _chartView.AddChartObject(lineplot);

            // draw chart
            _chartView.UpdateDraw();

        }

        /// <summary>
        /// Adds one point per sample from firstSample to lastSample inclusive: x is the sample's
        /// Position and y is its Displacement converted by MillimetresToDisplacement. For example,
        /// indices 10..19 give 10 points.
        /// </summary>
        private SimpleDataset GetShapeChartDataset(DeviceRecording deviceRecording)
        {
            SimpleDataset dataset = new SimpleDataset();

            double position;
            double displacement;

            // If the window is empty (lastSample below firstSample), the loop does not run and the
            // dataset is empty.
            for (int i = firstSample; i <= lastSample; i++)
            {
                position = deviceRecording.RecordingSamples[i].Position;
                displacement = clsHelpers.MillimetresToDisplacement(deviceRecording.RecordingSamples[i].Displacement);
                dataset.AddDataPoint(position, displacement);
            }

            return dataset;
        }

        /// <summary>
        /// Built like the line chart but from a GroupDataset of bars. The x scale is widened after
        /// autoscaling, and a filled blue FloatingBarPlot draws each bar between the two y values
        /// of its group.
        /// </summary>
        private void DrawBarChart(DeviceRecording deviceRecording)
        {
            // assign global chartview
            _chartView = chartView;
            // remove old chart
            _chartView.ResetChartObjectList();

            GroupDataset dataset = GetBarChartDataset(deviceRecording);
            dataset.GetDatasetMin(0);
            dataset.GetDatasetMax(0);

            // The transform is fitted to the bar dataset before its x range is adjusted.
            _cartesianTransform = new CartesianCoordinates();
            _cartesianTransform.AutoScale(dataset, 1, 1);
            double x2start = _cartesianTransform.GetScaleStartX();
            double x2stop = _cartesianTransform.GetScaleStopX();
            // Bars sit at whole x positions, so the range is widened by half a unit on each side
            // to leave room for the outer bars. If autoscale gave 1 and 10, the axis becomes 0.5
            // to 10.5.
            _cartesianTransform.SetScaleStartX(x2start - 0.5);
            _cartesianTransform.SetScaleStopX(x2stop + 0.5);
            _cartesianTransform.SetGraphBorderInsets(0.15, 0.0, 0.01, 0.10);

            Background graphbackground = new Background(_cartesianTransform, 0, SystemColors.Window);
            _chartView.AddChartObject(graphbackground);

            // x zero line
            ChartHelpers.DrawHLine(_chartView, _cartesianTransform, 
                clsHelpers.MillimetresToDisplacement(deviceRecording.MinDisplacement), Color.Green, DashStyle.Dash);

            // x limit line
            ChartHelpers.DrawHLine(_chartView, _cartesianTransform, 
                clsHelpers.MillimetresToDisplacement(deviceRecording.MaxDisplacement), Color.Green, DashStyle.Dash); ;

            // x axis
            LinearAxis abcissa = new LinearAxis(_cartesianTransform, 0);
            abcissa.SetColor(Color.Black);
            _chartView.AddChartObject(abcissa);
            NumericAxisLabels abcissalabels = new NumericAxisLabels(abcissa);
            abcissalabels.SetColor(Color.Black);
            _chartView.AddChartObject(abcissalabels);

            // y axis
            LinearAxis ordinate = new LinearAxis(_cartesianTransform, 1);
            ordinate.SetColor(Color.Black);
            _chartView.AddChartObject(ordinate);
            NumericAxisLabels ordinatelabels = new NumericAxisLabels(ordinate);
            ordinatelabels.SetColor(Color.Black);
            _chartView.AddChartObject(ordinatelabels);
            Grid grid = new Grid(abcissa, ordinate, 1, 2);
            grid.SetColor(Color.Black);
            _chartView.AddChartObject(grid);

            // data
            ChartAttribute attr = new ChartAttribute(Color.Blue, 2, DashStyle.Solid, Color.Blue);
            attr.SetFillFlag(true);
            // The fifth argument and VERT_DIR are passed to the chart library as given, and the
            // bars are drawn vertically.
            FloatingBarPlot barplot = new FloatingBarPlot(_cartesianTransform, dataset, kbarwidth, attr, 1);
            barplot.SetBarOrient(ChartObj.VERT_DIR);
            _chartView.AddChartObject(barplot);

            // draw chart
            _chartView.UpdateDraw();

        }
        
        /// <summary>
        /// Makes two passes over bars firstBar..lastBar. The first finds the smallest and largest
        /// Displ in millimetres. The second builds x positions and a two-row y array, where row 0
        /// is each bar's top and row 1 is its lower end according to _barStyle. All arithmetic is
        /// done in millimetres and converted only when stored.
        /// </summary>
        private GroupDataset GetBarChartDataset(DeviceRecording deviceRecording)
        {
            int barCount = lastBar - firstBar + 1;

            // get min and max
            double barPos = 0;
            // The sentinels are replaced by the first visible bar. With an empty window they stay
            // unchanged, but no bars are then built.
            double dispmin = double.MaxValue;
            double dispmax = double.MinValue;
            for (int i = firstBar; i <= lastBar; i++)
            {
                barPos = deviceRecording.Bars[i].Displ;
                if (barPos < dispmin)
                {
                    dispmin = barPos;
                }
                if (barPos > dispmax)
                {
                    dispmax = barPos;
                }
            }


            // For floating bars this sets the bar depth. With visible displacements 2 to 12 mm the
            // span is 10, so each bar extends 7.5 mm below its top.
            Double dispwidth = (dispmax - dispmin) * kbarwidth;
            double[] x = new double[barCount];
            double[,] y = new double[2, barCount];

            int newIndex;
            
            // barCount is lastBar - firstBar + 1, so a window of 0..-1 gives zero iterations and
            // empty arrays.
            for (int i = 0; i < barCount; i++)
            {
                newIndex = i + firstBar;

                // make x start from 1, not from 0, or negative number
                x[i] = newIndex + 1;

                // Row 0 holds the bar's top, its own displacement converted.
                barPos = deviceRecording.Bars[newIndex].Displ;
                y[0, i] = clsHelpers.MillimetresToDisplacement(barPos);

                // Row 1 is the lower end. TopLinesOnly sets it 0.0001 mm under the top, giving a
                // thin line. AlignedBottoms places every bar at 5% of the span below the minimum,
                // so with 2 to 12 mm all bars reach down to 1.5 mm and even the lowest bar keeps a
                // visible 0.5 mm height.
                switch (_barStyle)
                {
                    case eBarStyle.FloatingBars:
                    case eBarStyle.GradientBars:
                        // set to bar width for floating bar graph type
                        y[1, i] = clsHelpers.MillimetresToDisplacement(barPos - dispwidth);
                        break;
                    case eBarStyle.TopLinesOnly:
                        y[1, i] = clsHelpers.MillimetresToDisplacement(barPos - 0.0001);
                        break;
                    case eBarStyle.AlignedBottoms:
                        y[1, i] = clsHelpers.MillimetresToDisplacement(dispmin - (dispmax - dispmin) * 0.05);
                        break;
                    default:
                        throw new ApplicationException("Unexpected Bar Style setting " + _barStyle);
                }

            }

            // Each x value is the bar's list index plus one. For example, bars 4..8 appear at x =
            // 5..9, so positions stay the same while panning.
            GroupDataset dataset = new GroupDataset("Bar Data", x, y);

            return dataset;
        }



        /// <summary>
        /// Draws the whole recording on a radial layout prepared by ChartHelpers. It ignores the
        /// zoom and pan indices, so the arrow keys only redraw the same picture.
        /// </summary>
        private void DrawRadialChart(DeviceRecording deviceRecording)
        {
            _chartView = chartView;

            // The layout is drawn before the empty check, so an empty recording still shows an
            // empty radial grid.
            _antennaTransform = ChartHelpers.InitRadialChartLayout(_chartView);

            // With no samples, or a bar recording with no bars, only the empty radial layout is drawn
            // and the method returns before a dataset is built.
            if (deviceRecording.RecordingSamples.Count == 0 || (deviceRecording.RecordingType == eRecordingType.Bars && deviceRecording.Bars.Count == 0))
            {
                return;
            }

            SimpleDataset dataset = GetRadialChartDataset(deviceRecording); // use positions from 0 to position of end of last complete revolution

            // The dataset holds displacement in its first array and angle in degrees in its
            // second.
            ChartHelpers.DrawRadialChart(_chartView, _antennaTransform, dataset);
        }

        /// <summary>
        /// Converts a recording into displacement and angle pairs for the polar plot. Positions are
        /// scaled so that the measured travel maps to 360 degrees, angles above 360 are wrapped,
        /// and exactly 360 becomes 359.99. Continuous recordings use one point per sample. Bar
        /// recordings use four points per bar, drawing its flat top. Any other type throws.
        /// </summary>
        protected SimpleDataset GetRadialChartDataset(DeviceRecording deviceRecording)
        {
            // load recording data
            SimpleDataset dataset = null;

            // The wrapper supplies the displacement and position arrays and the total distance
            // travelled used for scaling.
            PlotRecording recording = new PlotRecording(deviceRecording, Color.Blue);

            if (recording.Recording.RecordingType == eRecordingType.Continuous)
            {
                // The copies are bounded by the sample count, so the arrays built here are exactly
                // arrlen long.
                double[] arrdispl = recording.GetDisplacementArray();
                int arrlen = recording.Recording.RecordingSamples.Count;
                double[] xords = new double[arrlen];
                for (int i = 0; i < arrlen; i++)
                {
                    xords[i] = arrdispl[i];
                }

                double[] arrpos = recording.GetPositionArray();
                double[] yords = new Double[arrlen];
                for (int i = 0; i < arrlen; i++)
                {
                    yords[i] = arrpos[i];
                }

                // set graph to have valid positions starting with highest position for -270 degrees, going backwards to 0 for 0 degrees
                double totalRange = recording.TotalDistanceTravelled;

                // For example, with a total distance of 200, a position of 150 maps to 270
                // degrees. A position of 450 gives 810, which wraps through 450 to 90. A position
                // of 200 gives exactly 360, which becomes 359.99. Angles below zero are not
                // adjusted.
                double angle = 0;

                for (int i = 0; i < arrlen; i++)
                {
                    double stoppos = yords[i];
                    // With a total distance of zero this division gives infinity or NaN, not a
                    // number of degrees.
                    angle = (stoppos / totalRange) * 360d; // there are 360 degrees for RecordingLength when a full revolution is measured
                    if (angle > 360)
                    {
                        while (angle > 360)
                        {
                            angle -= 360;
                        }
                    }
                    // ensure angle never equals 360 as this causes polar plot library problems - just use 359.99 instead
                    if (angle == 360)
                    {
                        angle = 359.99;
                    }
                    yords[i] = angle;
                }
                // build dataset
                dataset = new SimpleDataset("Recording", xords, yords);
            }
            else if (recording.Recording.RecordingType == eRecordingType.Bars)
            {
                List<DAL.Bar> barlist = recording.Recording.Bars;
                double totalAngle = 0;
                if (barlist.Count > 0)
                {
                    // The angular span runs from the first bar's start to the last bar's end, so
                    // gaps before the first bar or after the last are not counted.
                    totalAngle = barlist.Last().EndPos - barlist.First().StartPos;
                }
                else // no bars: return null on empty dataset
                {
                    // With no bars, this returns null instead of a dataset. DrawRadialChart does not
                    // get here for a recording with no bars.
                    return null;
                }

                // Angles and displacements are added in pairs, so the two lists always stay the
                // same length and their indices line up.
                List<double> angles = new List<double>();
                List<double> displacements = new List<double>();
                // for each bar, starting from the first bar...
                foreach (DAL.Bar bar in barlist)
                {
                    // Each bar adds four points: the start just below the top, the start at the
                    // top, the end at the top, and the end just below the top. This traces a flat
                    // cap with short 0.01 drops at both edges. MaxDispl is used without
                    // conversion.
                    angles.Add(bar.StartPos);
                    displacements.Add(bar.MaxDispl - 0.01);
                    angles.Add(bar.StartPos);
                    displacements.Add(bar.MaxDispl);
                    angles.Add(bar.EndPos);
                    displacements.Add(bar.MaxDispl);
                    angles.Add(bar.EndPos);
                    displacements.Add(bar.MaxDispl - 0.01);
                }

                double[] arrAngles = angles.ToArray();
                double[] arrDisplacements = displacements.ToArray();

                // The first entry is the first bar's StartPos, so subtracting it makes the first
                // bar begin at 0 degrees.
                double start = arrAngles[0];
                double angle;

                for (int i = 0; i < arrAngles.Count(); i++)
                {
                    angle = arrAngles[i];
                    angle -= start;
                    // For example, if the first bar starts at 10 and the last ends at 110, the
                    // span is 100, and a bar from 35 to 60 covers 90 to 180 degrees. The last
                    // bar's end lands on exactly 360 and is changed to 359.99 below.
                    angle = (angle / totalAngle) * 360d; // there are 360 degrees for RecordingLength when a full revolution is measured
                    if (angle > 360)
                    {
                        while (angle > 360)
                        {
                            angle -= 360;
                        }
                    }
                    // ensure angle never equals 360 as this causes polar plot library problems - just use 359.99 instead
                    if (angle == 360)
                    {
                        angle = 359.99;
                    }

                    arrAngles[i] = angle;
                }

                // build dataset
                dataset = new SimpleDataset("Recording", arrDisplacements, arrAngles);
            }
            else
            {
                throw new ApplicationException("Recording has unknown Recording Type '" + (int)_frmMain.FrmMeasurementSetup.RecordingType + "'");
            }

            return dataset;

        }

        #endregion

        #region Zoom / Pan
        /// <summary>
        /// Narrows the visible range by the same step at both ends, keeps it centred, and then
        /// redraws. The step is 10% of the current width, with a minimum of 1.
        /// </summary>
        private void ZoomIn()
        {
            // check whether Shapes or Bars and manipulate bars or shapes accordingly
            if (_deviceRecording.RecordingType == eRecordingType.Continuous)
            {
                int change = (int)((float)ZoomPercent / (float)100 * (lastSample - firstSample));
                if (change < 1)
                {
                    change = 1;
                }
                // Zooming in is blocked once the shape range is no wider than MinZoomSampleCount (5).
                // With a width of 10, change is 1, so each press removes one sample from each end.
                if ((lastSample - firstSample) > MinZoomSampleCount)
                {
                    firstSample = firstSample + change;
                    lastSample = lastSample - change;
                }
                // Trimming both ends can cross the indices when the range is narrow. This clamp
                // keeps lastSample no lower than firstSample, so the range is at least one sample;
                // a recording with no samples keeps its empty range.
                if (lastSample < firstSample && _deviceRecording.RecordingSamples.Count > 0)
                {
                    lastSample = firstSample;
                }
            }
            else // Bars
            {
                // Example: bars 0..19 have a width of 19, giving a step of 1 (1.9 truncated).
                // Since 19 is greater than 3, the range becomes 1..18.
                int change = (int)((float)ZoomPercent / (float)100 * (lastBar - firstBar));
                if (change < 1)
                {
                    change = 1;
                }
                if ((lastBar - firstBar) > MinZoomBarCount)
                {
                    firstBar = firstBar + change;
                    lastBar = lastBar - change;
                }
                if (lastBar < firstBar && _deviceRecording.Bars.Count > 0)
                {
                    lastBar = firstBar;
                }
            }

            // The chart is redrawn even when the range did not change.
            UpdateChart();
        }

        /// <summary>
        /// Widens the visible range by the step at both ends, then clamps to the first and last
        /// index. Near an edge, one side is clamped and the range grows only on the other side.
        /// </summary>
        private void ZoomOut()
        {
            // check whether Shapes or Bars and manipulate bars or shapes accordingly
            if (_deviceRecording.RecordingType == eRecordingType.Continuous)
            {
                // Example: samples 20..29 have a width of 9, so the step is 0.9, truncated to 0
                // and raised to 1, giving 19..30. At 0..29 the result is 0..30.
                int change = (int)((float)ZoomPercent / (float)100 * (lastSample - firstSample));
                if (change < 1)
                {
                    change = 1;
                }

                firstSample = firstSample - change;
                lastSample = lastSample + change;

                if (firstSample < 0)
                {
                    firstSample = 0;
                }

                // The upper clamp uses the current list size. With no samples it sets lastSample
                // to -1, keeping the range empty.
                if (lastSample > _deviceRecording.RecordingSamples.Count - 1)
                {
                    lastSample = _deviceRecording.RecordingSamples.Count - 1;
                }
            }
            else // Bars
            {
                int change = (int)((float)ZoomPercent / (float)100 * (lastBar - firstBar));
                if (change < 1)
                {
                    change = 1;
                }

                firstBar = firstBar - change;
                lastBar = lastBar + change;

                if (firstBar < 0)
                {
                    firstBar = 0;
                }

                // With no bars, the clamp gives lastBar = -1 and the bar chart draws no bars.
                if (lastBar > _deviceRecording.Bars.Count - 1)
                {
                    lastBar = _deviceRecording.Bars.Count - 1;
                }
            }

            UpdateChart();
        }

        /// <summary>
        /// Moves the range toward the start by the step, keeping its width. If the move would pass
        /// index 0, the range is placed at 0 instead, with the same width.
        /// </summary>
        private void PanLeft()
        {
            // check whether Shapes or Bars and manipulate bars or shapes accordingly
            if (_deviceRecording.RecordingType == eRecordingType.Continuous)
            {
                // Example: samples 3..42 have a width of 39 and a step of 3 (3.9 truncated), so
                // the range becomes 0..39. From 2..41 the step of 3 would go below 0, so the else
                // branch also gives 0..39.
                int change = (int)((float)PanPercent / (float)100 * (lastSample - firstSample));
                if (change < 1)
                {
                    change = 1;
                }

                if (firstSample - change >= 0)
                {
                    firstSample = firstSample - change;
                    lastSample = lastSample - change;
                }
                else
                {
                    //start sample falls off start of available samples, so keep range the same
                    //and just set start to start of drawable samples

                    // save range
                    int range = lastSample - firstSample;

                    // reset indices so it starts at index 0
                    firstSample = 0;
                    lastSample = range;
                }
            }
            else // Bars
            {
                // The same rule applies to bars. A width of 0 still moves by 1, because the step
                // is never less than 1.
                int change = (int)((float)PanPercent / (float)100 * (lastBar - firstBar));
                if (change < 1)
                {
                    change = 1;
                }

                if (firstBar - change >= 0)
                {
                    firstBar = firstBar - change;
                    lastBar = lastBar - change;
                }
                else
                {
                    //start sample falls off start of available Bars, so keep range the same
                    //and just set start to start of drawable bars

                    // save range
                    int range = lastBar - firstBar;

                    // reset indices so it starts at index 0
                    firstBar = 0;
                    lastBar = range;
                }
            }

            UpdateChart();
        }

        /// <summary>
        /// Moves the range toward the end by the step, keeping its width. If the new end would
        /// reach Count or beyond, the range is placed so that it ends at the last index.
        /// </summary>
        private void PanRight()
        {
            // check whether Shapes or Bars and manipulate bars or shapes accordingly
            if (_deviceRecording.RecordingType == eRecordingType.Continuous)
            {
                int count = _deviceRecording.RecordingSamples.Count;
                int change = (int)((float)PanPercent / (float)100 * (lastSample - firstSample));
                if (change < 1)
                {
                    change = 1;
                }

                // Example: with 100 samples, 55..94 has a width of 39 and a step of 3. Since 97 <
                // 100 the range becomes 58..97. The next press would give 100, which fails the
                // test, so the range becomes 60..99.
                if (lastSample + change < count)
                {
                    firstSample = firstSample + change;
                    lastSample = lastSample + change;
                }
                else
                {
                    // end sample falls off end of available samples, so keep range the same
                    // and just set end to end of drawable samples

                    // save range
                    int range = lastSample - firstSample;

                    // reset indices so it ends at index [count - 1]
                    lastSample = count - 1;
                    // The start is taken from the saved width, so the range has the same size as
                    // before the press.
                    firstSample = lastSample - range;
                }
            }
            else // Bars
            {
                int count = _deviceRecording.Bars.Count;
                int change = (int)((float)PanPercent / (float)100 * (lastBar - firstBar));
                if (change < 1)
                {
                    change = 1;
                }

                if (lastBar + change < count)
                {
                    firstBar = firstBar + change;
                    lastBar = lastBar + change;
                }
                else
                {
                    // end sample falls off end of available Bars, so keep range the same
                    // and just set end to end of drawable bars

                    // save range
                    int range = lastBar - firstBar;

                    // reset indices so it ends at index [count - 1]
                    lastBar = count - 1;
                    // As with samples, a range ending at the last bar stays there on further
                    // presses.
                    firstBar = lastBar - range;
                }
            }

            // The chart is redrawn after every pan, including presses that leave the range
            // unchanged.
            UpdateChart();
        }
        #endregion
    }
}
