using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using OpenNETCF.Windows.Forms;
using Ralnotec.Profiler.DAL;
using Xunit;

namespace Ralnotec.Profiler.Tests
{
    /// <summary>
    /// Measure setup, position gauge and measuring screen as the user drives them from the home
    /// screen, against the module stand-in (helpers Ui and Dialogs in SetupTests.cs).
    /// </summary>
    public class MeasureTests
    {
        /// <summary>Runs the message loop until the condition holds.</summary>
        private static void Pump(Func<bool> done)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(clock.ElapsedMilliseconds < 20000, "Timed out");
                Application.DoEvents();
                Thread.Sleep(10);
            }
        }

        [Fact]
        public void NextRefusesAnEmptyBarCountAndOpensTheGaugeForAGoodOneAndBackReturns()
        {
            using (new ModuleStandIn(""))
            {
                try
                {
                    frmMain home = Ui.Home();
                    frmMeasurementSetup setup = home.FrmMeasurementSetup;
                    Ui.Tap(home, "imgMeasure_Click");
                    Ui.Field<RadioButton>(setup, "rdoBarsSegments").Checked = true;
                    using (Dialogs dialogs = new Dialogs("", "7"))
                    {
                        Ui.Tap(setup, "btnAutoStopAfter_Click");
                        Ui.Tap(setup, "imgNext_Click");
                        Assert.Equal(new[] { "Enter the number of Bars to stop after" }, dialogs.Messages);
                        Assert.False(home.FrmPositionSensor.Visible);

                        Ui.Tap(setup, "btnAutoStopAfter_Click");
                        Ui.Tap(setup, "imgNext_Click");
                    }
                    Assert.True(home.FrmPositionSensor.Visible);
                    Assert.Equal(7, setup.AutostopBarCount);

                    // Back stops the gauge's readings and returns to the setup.
                    Ui.Tap(home.FrmPositionSensor, "imgBack_Click");
                    Assert.True(setup.Visible);
                }
                finally
                {
                    Ui.CloseAll();
                }
            }
        }

        [Fact]
        public void GaugeShowsTheModulesDisplacementAndOkOpensTheMeasuringScreen()
        {
            // No bar faces: the probe reads the gap depth, 1.5 mm down, all the way round.
            using (new ModuleStandIn("--bar-width 0 --gap-depth 1.5 --runout 0"))
            {
                try
                {
                    frmMain home = Ui.Home();
                    home.FrmPositionSensor.ShowForm();
                    RoundGauge dial = Ui.Field<RoundGauge>(home.FrmPositionSensor, "objGauge");
                    Pump(() => dial.Value != 0);
                    Assert.Equal(-1500f, dial.Value);
                    Assert.Equal(Color.Yellow, dial.BezelColor);

                    Ui.Tap(home.FrmPositionSensor, "imgOK_Click");
                    Assert.True(home.FrmMeasuringText.Visible);
                    Assert.False(home.FrmPositionSensor.Visible);
                }
                finally
                {
                    Ui.CloseAll();
                }
            }
        }

        [Fact]
        public void RecordingShowsLiveValuesStopsAtTheBarCountAndOpensTheReview()
        {
            // Bars of 10 mm and the stand-in's own gaps of 2 mm: one bar every 12 mm.
            using (new ModuleStandIn("--bar-width 10"))
            {
                try
                {
                    frmMain home = Ui.Home();
                    // As for a user, the start-up firmware check (one second after the start) has
                    // had the module before the recording does.
                    Pump(() => !Ui.Field<System.Windows.Forms.Timer>(home, "_initialFirmwareCheckTimer").Enabled);
                    frmMeasurementSetup setup = home.FrmMeasurementSetup;
                    Ui.Tap(home, "imgMeasure_Click");
                    Ui.Field<RadioButton>(setup, "rdoBarsSegments").Checked = true;
                    using (new Dialogs("3"))
                    {
                        Ui.Tap(setup, "btnAutoStopAfter_Click");
                    }
                    Ui.Tap(setup, "imgNext_Click");
                    Ui.Tap(home.FrmPositionSensor, "imgOK_Click");
                    frmMeasuringText measuring = home.FrmMeasuringText;
                    using (Dialogs dialogs = new Dialogs())
                    {
                        Ui.Tap(measuring, "imgStartStop_Click");
                        Pump(() => home.FrmMeasureReview.Visible);
                        Assert.Empty(dialogs.Messages);
                    }

                    // The live view kept running while the recorder recorded.
                    Assert.True(int.Parse(Ui.Text(measuring, "txtSegments").Split(' ')[0]) > 0);
                    Assert.True(int.Parse(Ui.Text(measuring, "txtBarCount")) > 0);

                    DeviceRecording recording = home.SensorRecorder.DeviceRecording;
                    Assert.Same(recording, Ui.Field<DeviceRecording>(home.FrmMeasureReview, "_deviceRecording"));
                    Assert.Equal(3, recording.Bars.Count);
                    // The bars passed over, less the first, which has no gap before it.
                    Assert.Equal((int)(recording.RecordingSamples.Last().Position / 12) - 1, recording.Bars.Count);
                }
                finally
                {
                    Ui.CloseAll();
                }
            }
        }
    }
}
