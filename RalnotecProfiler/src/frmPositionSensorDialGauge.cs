using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// Live view of the smoothed position sensor reading. The update timer runs from ShowForm until
    /// OK or Back is pressed.
    /// </summary>
    public class frmPositionSensorDialGauge : Form, IShowForm
    {
        // reference to our main form
        private readonly frmMain frmMain;

        // size of the moving average filer used to smooth the position sensor output
        private const int kFilterLength = 5;
        
        // moving average calculator
        private ExponentialMovingAverageCalculator _movingAverageCalculator;

        // form's controls
        private System.ComponentModel.IContainer components;
        private PictureBox imgOK;
        private PictureBox imgBack;
        private OpenNETCF.Windows.Forms.RoundGauge objGauge;
        private Label lblBatteryWarning;

        // form's timer object
        private Timer _updateTimer = new Timer();

        // constructor
        public frmPositionSensorDialGauge(frmMain FrmMain)
        {
            this.SuspendLayout();

            //Required for Windows Form Designer support
            InitializeComponent();

            // get a reference to frmMain object
            this.frmMain = FrmMain;

            // Must come after frmMain is assigned, because SetUpGauge reads the sensor range
            // through frmMain.SensorInterface.
            SetUpGauge();

            this.ResumeLayout();
        }

        private void SetUpGauge() 
        {
            int minTicks;
            int maxTicks;
            
            // figure out the minimum and maximum positions of our position sensor
            double minDisp = frmMain.SensorInterface.GetSensorMinDisplacement();
            double maxDisp = frmMain.SensorInterface.GetSensorMaxDisplacement();

            // translate the position values into suitable position ticks
            minTicks = (int) clsHelpers.MillimetresToDisplacement(minDisp, true);
            maxTicks = (int) clsHelpers.MillimetresToDisplacement(maxDisp, true);

            // figure out how many "ticks" intervals we have
            objGauge.TickInterval = (maxTicks - minTicks) / 8;
            objGauge.MinValue = minTicks;
            objGauge.MaxValue = maxTicks;

            // we'll use red for the warning highlight areas up the front
            Color warnColour = Color.Red;
            objGauge.HighWarnColor = warnColour;
            objGauge.LowWarnColor = warnColour;

            // the high and low warning ranges are 20% margins from the appropriate side
            objGauge.LowWarnValue = minTicks + (maxTicks - minTicks) / 5;
            objGauge.HighWarnValue = maxTicks - (maxTicks - minTicks) / 5;

            // default settings
            objGauge.NeedleWidth = 20;
            objGauge.Value = 0;
            objGauge.ValueDigits = -1;
            objGauge.BackColor = SystemColors.Window;
            objGauge.BezelWidth = (short)18;
            objGauge.ShowTickLabels = false;

            // Centres the gauge against frmMain's width, not this form's width.
            objGauge.Location = new Point((frmMain.Width - objGauge.Width) / 2, objGauge.Location.Y);

            objGauge.Font = new Font("Arial", 10, FontStyle.Bold);
        }

        public void ShowForm()
        {
            // display this form
            this.Show();

            // bring to front
            this.BringToFront();

            //-----------------------------------------------
            // check the battery level, and warn if necessary

            // get the battery level
            int? batteryLevel = BatteryLevelHelper.BatteryLevelPercent;

            // warn based on status
            BatteryLevelHelper.BatteryStatus batteryStatus = BatteryLevelHelper.BatteryState;
            // OK hides the label. Any other status plays the error sound and shows the label,
            // but only Alarm and Warning set its text and colour. When the percentage is null, the
            // text reads "Low".
            if (BatteryLevelHelper.BatteryStatus.OK == batteryStatus)
            {
                // hide the battery allert label
                lblBatteryWarning.Visible = false;
            }
            else
            {
                // play the warning sound
                frmMain.PlayErrorSound();

                // show the battery level warning label
                lblBatteryWarning.Visible = true;

                // set the text color depending on the status
                if (BatteryLevelHelper.BatteryStatus.Alarm == batteryStatus)
                {
                    // panic!!  set text to red...
                    lblBatteryWarning.ForeColor = Color.Red;

                    // build the text of the warning message
                    lblBatteryWarning.Text = "Alert: Battery Level " + (batteryLevel.HasValue ? batteryLevel.Value.ToString() + "%" : "Low");
                }
                else if (BatteryLevelHelper.BatteryStatus.Warning == batteryStatus)
                {
                    // ok, just a warning...
                    lblBatteryWarning.ForeColor = Color.Orange;

                    // build the text of the warning message
                    lblBatteryWarning.Text = "Warning: Battery Level " + (batteryLevel.HasValue ? batteryLevel.Value.ToString() + "%" : "Low");
                }
            }

            //-----------------------------------------------
            // power up the position sensor...
            frmMain.ModulePowerOn();

            //--------------------------------

            // moving average filter
            _movingAverageCalculator = new ExponentialMovingAverageCalculator(kFilterLength);

            // update timer
            _updateTimer.Tick -= new EventHandler(TimerEventProcessor);
            // Paired with the removal just before it, so repeated ShowForm calls leave exactly one
            // handler attached. The filter was also recreated above, so smoothing restarts on
            // every show.
            _updateTimer.Tick += new EventHandler(TimerEventProcessor);
            _updateTimer.Interval = 100;    // every 0.1 second
            _updateTimer.Enabled = true;
        }

        // "Exit" button/label click event
        private void imgBack_Click(System.Object sender, System.EventArgs e)
        {
            // disable the update timer
            if (_updateTimer != null)
                _updateTimer.Enabled = false;

            // power off the sensor
            frmMain.ModulePowerOff();

            // play the back key sound effect
            frmMain.PlayBackSound();

            // show the previous form
            frmMain.FrmMeasurementSetup.ShowForm();
            this.Hide();
         }

        // "OK" button/label click event
        private void imgOK_Click(System.Object sender, System.EventArgs e)
        {
            // disable the update timer
            if (_updateTimer != null)
                _updateTimer.Enabled = false;

            // play the OK key sound effect
            frmMain.PlayOKSound();

            // show the next form
            frmMain.FrmMeasuringText.ShowForm();
            // Unlike Back, OK leaves the sensor powered on and hides this form.
            this.Hide();
        }

        // update timer event processor
        private void TimerEventProcessor(Object myObject, EventArgs myEventArgs)
        {
            // grab the latest position/displacement reading
            double latestPosition = frmMain.SensorInterface.GetSensorDisplacement();

            // add the new displacement reading to the moving average filter
            _movingAverageCalculator.AddDataPoint(latestPosition);

            // The filter needs the first AddDataPoint call before Average is read, so this must
            // run after AddDataPoint.
            double averagedPosition = 0.0;

            // get the averaged displacement reading from the moving average filter
            averagedPosition = _movingAverageCalculator.Average;

            // translate our millimetres value into something suitable for display
            // how big are our numbers?
            double translatedPos = clsHelpers.MillimetresToDisplacement(averagedPosition, true);

            // truncate to display less precision
            translatedPos = (int)translatedPos;

            // display the updated value on our gauge
            objGauge.Value =  (float)translatedPos;

            // now colour-code the bezel according to the position
            double dblVal = Math.Abs(translatedPos);

            // figure out what percentage this is from the max position
            double percent = dblVal / objGauge.MaxValue;

            // how close to the line are we?
            Color myColor;

            // translatedPos has been truncated toward zero, so 12.7 becomes 12 and -12.7 becomes
            // -12. Its magnitude is compared against MaxValue alone. With MaxValue 400, values up
            // to 60 are green, up to 240 yellow, and anything beyond that red, in either
            // direction.
            if (percent <= 0.15)
            {
                // Green shade for readings close to zero.
                myColor = Color.FromArgb(59, 175, 74);
            }
            else if (percent <= 0.6)
            {
                myColor = Color.Yellow;
            }
            else 
            {
                myColor = Color.Red;
            }
            
            // update the bezel colour of our gauge
            objGauge.BezelColor = myColor;
        }            
           
        // boring old dispose() method
        protected override void Dispose(bool disposing)
        {
            // Only the designer container is disposed here. The timer was created outside it.
            if (disposing && !(components == null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Required method for Designer support
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmPositionSensorDialGauge));
            this.imgOK = new PictureBox();
            this.imgBack = new PictureBox();
            this.objGauge = new OpenNETCF.Windows.Forms.RoundGauge();
            this.lblBatteryWarning = new Label();
            this.SuspendLayout();
            // 
            // imgOK
            // 
            this.imgOK.Image = ((Image)(resources.GetObject("imgOK.Image")));
            this.imgOK.Location = new Point(118, 245);
            this.imgOK.Name = "imgOK";
            this.imgOK.Size = new Size(120, 50);
            this.imgOK.Click += new EventHandler(this.imgOK_Click);
            // 
            // imgBack
            // 
            this.imgBack.Image = ((Image)(resources.GetObject("imgBack.Image")));
            this.imgBack.Location = new Point(0, 245);
            this.imgBack.Name = "imgBack";
            this.imgBack.Size = new Size(120, 50);
            this.imgBack.Click += new EventHandler(this.imgBack_Click);
            // 
            // objGauge
            // 
            this.objGauge.Location = new Point(3, 9);
            this.objGauge.Name = "objGauge";
            this.objGauge.Size = new Size(227, 208);
            // 
            // lblBatteryWarning
            // 
            this.lblBatteryWarning.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.lblBatteryWarning.Location = new Point(7, 222);
            this.lblBatteryWarning.Name = "lblBatteryWarning";
            this.lblBatteryWarning.Size = new Size(228, 20);
            this.lblBatteryWarning.Text = "Danger, Will Robinson...";
            this.lblBatteryWarning.TextAlign = ContentAlignment.TopCenter;
            // 
            // frmPositionSensorDialGauge
            // 
            this.AutoScaleMode = AutoScaleMode.None;
            this.AutoScroll = true;
            this.BackColor = SystemColors.Window;
            this.ClientSize = new Size(238, 295);
            this.ControlBox = false;
            this.Controls.Add(this.lblBatteryWarning);
            this.Controls.Add(this.objGauge);
            this.Controls.Add(this.imgOK);
            this.Controls.Add(this.imgBack);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmPositionSensorDialGauge";
            this.Text = "Position Sensor";
            this.ResumeLayout(false);
        }

    }
}
