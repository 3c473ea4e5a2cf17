using System;
using System.Drawing;
using System.Threading;
using com.quinncurtis.chart2dnetcf;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.HAL;
using Xunit;

namespace Ralnotec.Profiler.Tests
{
    /// <summary>
    /// The recorder against the module stand-in, the plotted recording's figures, and the review's
    /// views (helpers Ui and Dialogs in SetupTests.cs).
    /// </summary>
    public class RecordingTests
    {
        /// <summary>A recording of the given type with one sample per entry, 10 mm apart.</summary>
        private static DeviceRecording Recording(eRecordingType type, bool oneRevolution, params double[] displacements)
        {
            // MeasuredExactlyOneRevolution decides whether the radial view is offered.
            DeviceRecording recording = new DeviceRecording { RecordingType = type, MeasuredExactlyOneRevolution = oneRevolution };
            for (int i = 0; i < displacements.Length; i++)
                recording.RecordingSamples.Add(new Sample(10 * i, displacements[i]));
            return recording;
        }

        /// <summary>The review of a recording after the given number of taps on its view button.</summary>
        private static frmMeasureReview Review(DeviceRecording recording, int taps)
        {
            frmMain home = Ui.Home();
            // The home form is passed as the form the review came from.
            home.FrmMeasureReview.ShowRecording(recording, home);
            for (int i = 0; i < taps; i++)
                Ui.Tap(home.FrmMeasureReview, "imgGraphOrText_Click");
            return home.FrmMeasureReview;
        }

        private static Recorder Recorder(ManualResetEvent completed)
        {
            Recorder recorder = new Recorder(new clsActualHardware(ConfigurationSettings.SensorWheelDiameter, ConfigurationSettings.SensorNumberOfSlots));
            // Signals the event once a recording has completed, so tests can wait for the reader
            // without polling.
            recorder.RecorderCompleted += (sender, e) => completed.Set();
            return recorder;
        }

        [Fact]
        public void RadialViewKeepsTheLayoutsMargins()
        {
            using (new ModuleStandIn(""))
            {
                try
                {
                    // For a continuous recording over exactly one revolution, two taps reach the
                    // radial view, whose coordinate transform is then read.
                    frmMeasureReview review = Review(Recording(eRecordingType.Continuous, true, 0.1, 0.2, 0.3, 0.2), 2);
                    AntennaCoordinates radial = Ui.Field<AntennaCoordinates>(review, "_antennaTransform");
                    foreach (string inset in new[] { "_left", "_top", "_right", "_bottom" })
                        Assert.Equal(0.12, (double)typeof(PhysicalCoordinates).GetField(inset, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(radial), 6);
                }
                finally
                {
                    Ui.CloseAll();
                }
            }
        }

        [Fact]
        public void ViewButtonPassesOverRadialForARecordingOfLessThanOneRevolution()
        {
            using (new ModuleStandIn(""))
            {
                try
                {
                    // Same recording but not one full revolution: the second tap skips radial and
                    // lands on the basic text view.
                    frmMeasureReview review = Review(Recording(eRecordingType.Continuous, false, 0.1, 0.2, 0.3, 0.2), 2);
                    Assert.Equal("TextBasic", Ui.Field<object>(review, "_displayMode").ToString());
                }
                finally
                {
                    Ui.CloseAll();
                }
            }
        }

        [Fact]
        public void BarRunoutIsTheSpanOfTheBarHeights()
        {
            // Bars of 0.10-0.12, 0.30-0.32 and 0.20-0.22 mm, each followed by a gap.
            PlotRecording plot = new PlotRecording(Recording(eRecordingType.Bars, true, 0.10, 0.12, -1.5, 0.30, 0.32, -1.5, 0.20, 0.22, -1.5), Color.Blue);
            Assert.Equal(3, plot.BarCount);
            Assert.Equal(0.20, plot.TotalIndicatedRunout, 6);
        }

        [Fact]
        public void PositionsAndDegreesConvertOverTheRecordedSpan()
        {
            // Five samples span 0 to 40 mm for 360 degrees, so 10 mm maps to 90 degrees and 180
            // degrees to 20 mm.
            PlotRecording plot = new PlotRecording(Recording(eRecordingType.Continuous, true, 0.1, 0.2, 0.3, 0.2, 0.1), Color.Blue);
            Assert.Equal(90, plot.PositionInMillimetresToDegrees(10), 6);
            Assert.Equal(20, plot.DegreesToPositionInMillimetres(180), 6);
        }

        [Fact]
        public void BarRecordingThatNeverDropsHasNoBars()
        {
            // The displacement only rises, so no gap is ever seen and no bar is formed.
            PlotRecording plot = new PlotRecording(Recording(eRecordingType.Bars, true, 0.10, 0.11, 0.12, 0.13), Color.Blue);
            Assert.Equal(0, plot.BarCount);
        }

        [Fact]
        public void RecordingKeepsItsStartTime()
        {
            using (new ModuleStandIn(""))
            {
                ManualResetEvent completed = new ManualResetEvent(false);
                Recorder recorder = Recorder(completed);
                recorder.StartRecording(new RecordingArgs { RecordingType = eRecordingType.Continuous });
                // Records for at least half a second before stopping by hand.
                Thread.Sleep(500);
                recorder.ManualRecordingStop();
                DeviceRecording recording = recorder.DeviceRecording;
                // The stop must not reset the start or creation time, so both lie at least 500 ms
                // before the end.
                Assert.True(recording.RecordingDatetimeEnd - recording.RecordingDatetimeStart >= TimeSpan.FromMilliseconds(500));
                Assert.True(recording.RecordingDatetimeEnd - recording.RecordingDatetimeCreated >= TimeSpan.FromMilliseconds(500));
            }
        }

        [Fact]
        public void ManualStopAfterAnAutostoppedRecordingWaitsForTheReader()
        {
            using (new ModuleStandIn(""))
            {
                ManualResetEvent completed = new ManualResetEvent(false);
                Recorder recorder = Recorder(completed);
                recorder.StartRecording(new RecordingArgs { RecordingType = eRecordingType.Continuous, AutostopCircumference = 10 });
                // Waits up to 20 s for the autostop at a circumference of 10 to complete the first
                // recording.
                Assert.True(completed.WaitOne(20000));

                // Reset so the event can signal again for the second recording.
                completed.Reset();
                recorder.StartRecording(new RecordingArgs { RecordingType = eRecordingType.Continuous });
                Thread.Sleep(200);
                recorder.ManualRecordingStop();
                // The state is read right after ManualRecordingStop returns, so the stop must
                // already have waited for the reading to finish.
                Assert.Equal(eRecordingState.Idle, recorder.RecordingState);
                Assert.NotEmpty(recorder.DeviceRecording.RecordingSamples);
            }
        }
    }
}
