namespace Ralnotec.Profiler
{
    using Ralnotec.Profiler.Exceptions;
    using Ralnotec.Profiler.Messagebox;
    using System;
    using System.Drawing;
    using System.IO;
    using System.Windows.Forms;

    public class frmFirmwareUpdateProgress : Form
    {
        private frmMain _frmMain;
        private FileInfo _firmwareFile;
        private bool _emergencyFirmwareRepair;
        private System.ComponentModel.IContainer components;
        private Button btnOK;
        private Timer tmrDisplayTimer;
        private ProgressBar prgProgressBar;
        private Label lblCurrentStatus;
        /// <summary>
        /// Outcome handed back on completion and through btnOK. It stays No unless an update completes without error.
        /// </summary>
        private DialogResult result = DialogResult.No;

        public frmFirmwareUpdateProgress(frmMain frmMain, FileInfo firmwareFile)
        {
            this.InitializeComponent();
            this._frmMain = frmMain;
            this._firmwareFile = firmwareFile;
            this.btnOK.Enabled = false;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            base.DialogResult = this.result;
            base.Close();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void frmFirmwareUpdateProgress_Load(object sender, EventArgs e)
        {
            // The update starts on the first timer tick, not in Load, so the dialog can show
            // before the update runs.
            this.tmrDisplayTimer.Enabled = true;
        }

        private void InitializeComponent()
        {
            this.btnOK = new Button();
            this.tmrDisplayTimer = new Timer();
            this.prgProgressBar = new ProgressBar();
            this.lblCurrentStatus = new Label();
            base.SuspendLayout();
            this.btnOK.BackColor = Color.OrangeRed;
            this.btnOK.Enabled = false;
            this.btnOK.Font = new Font("Arial", 14f, FontStyle.Bold);
            this.btnOK.ForeColor = Color.White;
            this.btnOK.Location = new Point(62, 64);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(93, 31);
            this.btnOK.TabIndex = 45;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.tmrDisplayTimer.Tick += new EventHandler(this.tmrDisplayTimer_Tick);
            this.prgProgressBar.Location = new Point(3, 30);
            this.prgProgressBar.Name = "prgProgressBar";
            this.prgProgressBar.Size = new Size(212, 28);
            this.lblCurrentStatus.Font = new Font("Arial", 12f, FontStyle.Bold);
            this.lblCurrentStatus.Location = new Point(6, 5);
            this.lblCurrentStatus.Name = "lblCurrentStatus";
            this.lblCurrentStatus.Size = new Size(209, 22);
            this.lblCurrentStatus.Text = "Current Update stage...";
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Window;
            base.ClientSize = new Size(218, 103);
            this.ControlBox = false;
            base.Controls.Add(this.prgProgressBar);
            base.Controls.Add(this.lblCurrentStatus);
            base.Controls.Add(this.btnOK);
            base.Location = new Point(10, 80);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            base.Name = "frmFirmwareUpdateProgress";
            this.Text = "Updating Firmware...";
            this.TopMost = true;
            base.Load += new EventHandler(this.frmFirmwareUpdateProgress_Load);
            base.ResumeLayout(false);
        }

        private void tmrDisplayTimer_Tick(object sender, EventArgs e)
        {
            // Stops the timer first so the update starts only once.
            this.tmrDisplayTimer.Enabled = false;
            FirmwareProgressUpdaterPointer updaterPointer = new FirmwareProgressUpdaterPointer(this.UpdateProgress);
            this._frmMain.HardwareInterface.DoFirmwareUpdate(this._firmwareFile, updaterPointer);
        }

        private void UpdateProgress(FirmwareUpdateProgress progress)
        {
            // The progress bar takes only 0 to 100, so out-of-range values are clamped: 120 shows
            // as 100 and -5 as 0.
            int val = progress.ProgressPercent;
            if (val < 0)
            {
                val = 0;
            }
            if (val > 100)
            {
                val = 100;
            }
            this.prgProgressBar.Value = val;
            this.lblCurrentStatus.Text = progress.Stage;
            // On completion the outcome is reported, recorded in result (Yes on success, No on
            // error), handed back as the dialog result, and the form closes.
            if (progress.UpdateComplete)
            {
                if (progress.Error != null)
                {
                    Messagebox.Messagebox box = new Messagebox.Messagebox("Firmware Update Failed", "Error", MessageBoxButtons.OK, true);
                    box.ShowDialog();
                    box.BringToFront();
                    this.result = DialogResult.No;
                }
                else
                {
                    Messagebox.Messagebox.Show("Firmware Updated OK", "Updated Completed", MessageBoxButtons.OK);

                    this.result = DialogResult.Yes;
                }
                base.DialogResult = this.result;
                base.Close();
            }
            // Lets the new stage text and bar value paint between progress callbacks.
            Application.DoEvents();
        }
    }
}
