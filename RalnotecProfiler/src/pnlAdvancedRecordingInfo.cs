/*
 * Shows bar-group statistics for a recording whose type is Bars. Every window of BarGroupSize
 * consecutive bars gets two values: its mean absolute bar-to-bar difference, and its runout, the
 * maximum minus the minimum displacement. The panel reports the largest and the average of each.
 * UpdateDisplay reads the group size back from the button text, runs CalculateBarStats and writes
 * the four labels. The button handler takes a new size from a numeric keypad, saves it to
 * ConfigurationSettings and calls UpdateDisplay again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;


namespace Ralnotec.Profiler
{
    public partial class pnlAdvancedRecordingInfo : UserControl
    {
        public frmMain FrmMain { get; set; }

        public pnlAdvancedRecordingInfo()
        {
            InitializeComponent();
            // The button text is the only copy of the group size that UpdateDisplay reads.
            this.btnBarGroupSize.Text = ConfigurationSettings.BarGroupSize.ToString();
        }

        private class BarStatsResults
        {
            public string MeanBTBMaxText = "N/A";
            public string MeanBTBAverageText = "N/A";
            public string RunoutMaxText = "N/A";
            public string RunoutAverageText = "N/A";
        }

        private class BarGroupResults
        {
            public int StartBar;
            public int EndBar;
            public double MeanBTB;
            public double Runout;
        }

        private DeviceRecording _deviceRecording;
        public DeviceRecording DeviceRecording
        {
            get { return _deviceRecording; }
            set { _deviceRecording = value; }
        }

        public void UpdateDisplay()
        {           
            BarStatsResults results = new BarStatsResults();
            // "N/A" is written first because the early returns below skip the later update.
            // Without this, values from an earlier recording would stay on screen.
            UpdateStatsFields(results);

            int barGroupSize;

            int loc = -1;
            try
            {
                loc = 0;
                // Text that is not an integer throws here; the catch logs it and the labels keep
                // "N/A".
                barGroupSize = int.Parse(this.btnBarGroupSize.Text);
                if (_deviceRecording == null) return;
                if (_deviceRecording.RecordingType != eRecordingType.Bars) return;
                results = CalculateBarStats(_deviceRecording, barGroupSize);
            }
            catch (Exception ex)
            {
                Cursor.Current = Cursors.Default;
                Cursor.Show();
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("UpdateDisplay() - exception at location " + loc, ex);
                Messagebox.Messagebox.Show("An unexpected error occurred:\r\n" + ex.Message, "Error", MessageBoxButtons.OK, true);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                Cursor.Show();
            }

            // After an exception, results is still the default instance, so every label shows
            // "N/A".
            UpdateStatsFields(results);

        }

        private void UpdateStatsFields(BarStatsResults results)
        {
            this.txtMeanBTBMax.Text = results.MeanBTBMaxText;
            this.txtMeanBTBAverage.Text = results.MeanBTBAverageText;
            this.txtRunoutMax.Text = results.RunoutMaxText;
            this.txtRunoutAverage.Text = results.RunoutAverageText;
        }

        private BarStatsResults CalculateBarStats(DeviceRecording _deviceRecording, int barGroupSize)
        {
            BarStatsResults results = new BarStatsResults();

            int barCount = _deviceRecording.Bars.Count;
            // A group needs two bars for a bar-to-bar difference, so smaller groups keep "N/A".
            if (barCount == 0 || barGroupSize < 2)
                return results;

            List<BarGroupResults> allResults = new List<BarGroupResults>();
            
            double[] displs;
            if (_deviceRecording.MeasuredExactlyOneRevolution)
            {
                // The bars wrap around one revolution, so barGroupSize - 1 entries from the start
                // are appended through i % Count. For example, 10 bars in groups of 3 gives 12
                // entries (displs[10] = bar 0, displs[11] = bar 1) and 10 windows. Without the
                // wrap, 10 entries give 8 windows.
                displs = new double[_deviceRecording.Bars.Count + barGroupSize - 1];
            }
            else
            {
                displs = new double[_deviceRecording.Bars.Count];
            }

            for (int i = 0; i < displs.Length; i++)
            {
                try
                {
                    displs[i] = _deviceRecording.Bars[i % _deviceRecording.Bars.Count].Displ;
                }
                catch (Exception)
                {
                    throw;
                }
            }

            int currBar = 0;
            double diff = 0;
            double tmpMax = 0.0;
            double tmpMin = 0.0;
            // Windows start at 0 and go up to displs.Length - barGroupSize. When the group is
            // longer than the unwrapped array, no window fits and the labels stay "N/A".
            while (currBar <= displs.Length - barGroupSize)
            {
                BarGroupResults rv = new BarGroupResults();
                rv.StartBar = currBar;
                rv.EndBar = currBar + barGroupSize - 1;

                diff = 0;
                int cnt = 0;
                // A group of N bars has N-1 adjacent differences.
                for (int i = rv.StartBar; i < rv.EndBar; i++)
                {
                    double first = displs[i];
                    double second = displs[i + 1];

                    diff += Math.Abs(first - second);
                    cnt++;
                }

                // cnt equals barGroupSize - 1, which is at least 1 after the guard above.
                rv.MeanBTB = diff / cnt;

                // The extremes are seeded so that the first displacement in the window replaces
                // both.
                tmpMin = double.MaxValue;
                tmpMax = double.MinValue;

                for (int i = rv.StartBar; i <= rv.EndBar; i++)
                {
                    if (displs[i] < tmpMin)
                        tmpMin = displs[i];
                    if (displs[i] > tmpMax)
                        tmpMax = displs[i];
                }

                rv.Runout = Math.Abs(tmpMax - tmpMin);

                allResults.Add(rv);
                currBar++;
            }

            if (allResults.Count == 0)
                return results;

            // When several windows tie, the one that comes first in the list is reported.
            // A window over the seam ends at a bar from the start, so its end is taken modulo the bar count.
            BarGroupResults maxMeanBTB = allResults.OrderByDescending(i => i.MeanBTB).FirstOrDefault();
            // Bar numbers are shown 1-based. With 10 bars and groups of 3, the window starting at
            // index 9 ends at index 11, which is shown as "@10-2".
            results.MeanBTBMaxText = clsHelpers.MillimetresToDisplacementString(maxMeanBTB.MeanBTB) + "@" + (maxMeanBTB.StartBar + 1) + "-" + (maxMeanBTB.EndBar % barCount + 1);
            double tmpMeanBTB = allResults.Average(i => i.MeanBTB);
            results.MeanBTBAverageText = clsHelpers.MillimetresToDisplacementString(tmpMeanBTB);

            BarGroupResults maxRunout = allResults.OrderByDescending(i => i.Runout).FirstOrDefault();
            results.RunoutMaxText = clsHelpers.MillimetresToDisplacementString(maxRunout.Runout) + "@" + (maxRunout.StartBar + 1) + "-" + (maxRunout.EndBar % barCount + 1); ;
            double tmpRunout = allResults.Average(i => i.Runout);
            results.RunoutAverageText = clsHelpers.MillimetresToDisplacementString(tmpRunout);

            return results;
        }

        public void ResetDisplayFields()
        {
            // This blanks the labels instead of showing "N/A"; UpdateDisplay fills them again.
            this.txtMeanBTBMax.Text = "";
            this.txtMeanBTBAverage.Text = "";
            this.txtRunoutMax.Text = "";
            this.txtRunoutAverage.Text = "";
        }

        private void btnBarGroupSize_Click(object sender, EventArgs e)
        {
            // FrmMain has to be set by the owner before the button is pressed.
            FrmMain.PlayTapSound();

            string displayText = "Number of Bars to Calculate For";
            frmKeyboardNumericInput kb = new frmKeyboardNumericInput(FrmMain, displayText, this.btnBarGroupSize.Text, false);
            short barGroupSize;
            // Stored as a short, so an empty keypad value or one outside the short range leaves the
            // group size as it was.
            if (kb.ShowDialog() == DialogResult.OK && short.TryParse(kb.Value, out barGroupSize))
            {
                this.btnBarGroupSize.Text = kb.Value;
                // The setting is saved before UpdateDisplay runs, and UpdateDisplay takes the new
                // size from the button text assigned just above.
                ConfigurationSettings.BarGroupSize = barGroupSize;
                ConfigurationSettings.Update();

                this.UpdateDisplay();
            }
        }
    }
}
