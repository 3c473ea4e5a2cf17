namespace Ralnotec.Profiler
{
	partial class frmMeasurementSetup
	{
		private System.ComponentModel.IContainer components = null;

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMeasurementSetup));
			this.imgBack = new System.Windows.Forms.PictureBox();
			this.imgNext = new System.Windows.Forms.PictureBox();
			this.pnlMachineType = new System.Windows.Forms.Panel();
			this.rdoContinuous = new System.Windows.Forms.RadioButton();
			this.rdoBarsSegments = new System.Windows.Forms.RadioButton();
			this.lblMachineType = new System.Windows.Forms.Label();
			this.pnlAutostop = new System.Windows.Forms.Panel();
			this.chkMeasuringOneRevolution = new System.Windows.Forms.CheckBox();
			this.btnAutostopAfter = new System.Windows.Forms.Button();
			this.lblDistance = new System.Windows.Forms.Label();
			this.rdoAutoStop = new System.Windows.Forms.RadioButton();
			this.rdoManualStop = new System.Windows.Forms.RadioButton();
			this.lblStopMode = new System.Windows.Forms.Label();
			this.lblRecordingInputSource = new System.Windows.Forms.Label();
			this.pnlMachineType.SuspendLayout();
			this.pnlAutostop.SuspendLayout();
			this.SuspendLayout();
			// 
			// imgBack
			// 
			this.imgBack.Image = ((System.Drawing.Image)(resources.GetObject("imgBack.Image")));
			this.imgBack.Location = new System.Drawing.Point(0, 245);
			this.imgBack.Name = "imgBack";
			this.imgBack.Size = new System.Drawing.Size(120, 50);
			this.imgBack.Click += new System.EventHandler(this.imgBack_Click);
			// 
			// imgNext
			// 
			this.imgNext.Image = ((System.Drawing.Image)(resources.GetObject("imgNext.Image")));
			this.imgNext.Location = new System.Drawing.Point(118, 245);
			this.imgNext.Name = "imgNext";
			this.imgNext.Size = new System.Drawing.Size(120, 50);
			this.imgNext.Click += new System.EventHandler(this.imgNext_Click);
			// 
			// pnlMachineType
			// 
			this.pnlMachineType.BackColor = System.Drawing.Color.White;
			this.pnlMachineType.Controls.Add(this.rdoContinuous);
			this.pnlMachineType.Controls.Add(this.rdoBarsSegments);
			this.pnlMachineType.Controls.Add(this.lblMachineType);
			this.pnlMachineType.Location = new System.Drawing.Point(0, 0);
			this.pnlMachineType.Name = "pnlMachineType";
			this.pnlMachineType.Size = new System.Drawing.Size(238, 85);
			// 
			// rdoContinuous
			// 
			this.rdoContinuous.Checked = true;
			this.rdoContinuous.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.rdoContinuous.Location = new System.Drawing.Point(7, 38);
			this.rdoContinuous.Name = "rdoContinuous";
			this.rdoContinuous.Size = new System.Drawing.Size(221, 20);
			this.rdoContinuous.TabIndex = 20;
			this.rdoContinuous.Text = "Continuous";
			this.rdoContinuous.CheckedChanged += new System.EventHandler(this.rdoContinuous_CheckedChanged);
			// 
			// rdoBarsSegments
			// 
			this.rdoBarsSegments.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.rdoBarsSegments.Location = new System.Drawing.Point(7, 63);
			this.rdoBarsSegments.Name = "rdoBarsSegments";
			this.rdoBarsSegments.Size = new System.Drawing.Size(143, 20);
			this.rdoBarsSegments.TabIndex = 19;
			this.rdoBarsSegments.TabStop = false;
			this.rdoBarsSegments.Text = "Bars/Segments";
			this.rdoBarsSegments.CheckedChanged += new System.EventHandler(this.rdoBarsSegments_CheckedChanged);
			// 
			// lblMachineType
			// 
			this.lblMachineType.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.lblMachineType.Location = new System.Drawing.Point(4, 11);
			this.lblMachineType.Name = "lblMachineType";
			this.lblMachineType.Size = new System.Drawing.Size(231, 20);
			this.lblMachineType.Text = "Machine Type";
			// 
			// pnlAutostop
			// 
			this.pnlAutostop.BackColor = System.Drawing.Color.White;
			this.pnlAutostop.Controls.Add(this.chkMeasuringOneRevolution);
			this.pnlAutostop.Controls.Add(this.btnAutostopAfter);
			this.pnlAutostop.Controls.Add(this.lblDistance);
			this.pnlAutostop.Controls.Add(this.rdoAutoStop);
			this.pnlAutostop.Controls.Add(this.rdoManualStop);
			this.pnlAutostop.Controls.Add(this.lblStopMode);
			this.pnlAutostop.Location = new System.Drawing.Point(0, 91);
			this.pnlAutostop.Name = "pnlAutostop";
			this.pnlAutostop.Size = new System.Drawing.Size(238, 119);
			// 
			// chkMeasuringOneRevolution
			// 
			this.chkMeasuringOneRevolution.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.chkMeasuringOneRevolution.Location = new System.Drawing.Point(7, 83);
			this.chkMeasuringOneRevolution.Name = "chkMeasuringOneRevolution";
			this.chkMeasuringOneRevolution.Size = new System.Drawing.Size(231, 20);
			this.chkMeasuringOneRevolution.TabIndex = 20;
			this.chkMeasuringOneRevolution.Text = "Measuring exactly 1 revolution";
			// 
			// btnAutostopAfter
			// 
			this.btnAutostopAfter.BackColor = System.Drawing.Color.OrangeRed;
			this.btnAutostopAfter.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
			this.btnAutostopAfter.ForeColor = System.Drawing.Color.White;
			this.btnAutostopAfter.Location = new System.Drawing.Point(130, 49);
			this.btnAutostopAfter.Name = "btnAutostopAfter";
			this.btnAutostopAfter.Size = new System.Drawing.Size(75, 31);
			this.btnAutostopAfter.TabIndex = 17;
			this.btnAutostopAfter.Text = "0";
			this.btnAutostopAfter.Click += new System.EventHandler(this.btnAutoStopAfter_Click);
			// 
			// lblDistance
			// 
			this.lblDistance.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.lblDistance.Location = new System.Drawing.Point(208, 56);
			this.lblDistance.Name = "lblDistance";
			this.lblDistance.Size = new System.Drawing.Size(40, 20);
			this.lblDistance.Text = "mm";
			// 
			// rdoAutoStop
			// 
			this.rdoAutoStop.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.rdoAutoStop.Location = new System.Drawing.Point(6, 56);
			this.rdoAutoStop.Name = "rdoAutoStop";
			this.rdoAutoStop.Size = new System.Drawing.Size(143, 20);
			this.rdoAutoStop.TabIndex = 16;
			this.rdoAutoStop.TabStop = false;
			this.rdoAutoStop.Text = "Auto Stop after";
			this.rdoAutoStop.CheckedChanged += new System.EventHandler(this.rdoStopAfter_CheckedChanged);
			// 
			// rdoManualStop
			// 
			this.rdoManualStop.Checked = true;
			this.rdoManualStop.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.rdoManualStop.Location = new System.Drawing.Point(6, 31);
			this.rdoManualStop.Name = "rdoManualStop";
			this.rdoManualStop.Size = new System.Drawing.Size(128, 20);
			this.rdoManualStop.TabIndex = 15;
			this.rdoManualStop.Text = "Manual Stop";
			this.rdoManualStop.CheckedChanged += new System.EventHandler(this.rdoManualStop_CheckedChanged);
			// 
			// lblStopMode
			// 
			this.lblStopMode.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
			this.lblStopMode.Location = new System.Drawing.Point(3, 7);
			this.lblStopMode.Name = "lblStopMode";
			this.lblStopMode.Size = new System.Drawing.Size(231, 20);
			this.lblStopMode.Text = "Recording Stop";
			// 
			// lblRecordingInputSource
			// 
			this.lblRecordingInputSource.Font = new System.Drawing.Font("Arial", 10F, System.Drawing.FontStyle.Bold);
			this.lblRecordingInputSource.Location = new System.Drawing.Point(4, 213);
			this.lblRecordingInputSource.Name = "lblRecordingInputSource";
			this.lblRecordingInputSource.Size = new System.Drawing.Size(230, 20);
			this.lblRecordingInputSource.Text = "Reading Recording from File";
			// 
			// frmMeasurementSetup
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.ClientSize = new System.Drawing.Size(238, 295);
			this.ControlBox = false;
			this.Controls.Add(this.lblRecordingInputSource);
			this.Controls.Add(this.pnlAutostop);
			this.Controls.Add(this.pnlMachineType);
			this.Controls.Add(this.imgNext);
			this.Controls.Add(this.imgBack);
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "frmMeasurementSetup";
			this.Text = "Measurement Setup";
			this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
			this.pnlMachineType.ResumeLayout(false);
			this.pnlAutostop.ResumeLayout(false);
			this.ResumeLayout(false);
		}

		private System.Windows.Forms.PictureBox imgBack;
		private System.Windows.Forms.PictureBox imgNext;
		private System.Windows.Forms.Panel pnlMachineType;
		private System.Windows.Forms.RadioButton rdoContinuous;
		private System.Windows.Forms.RadioButton rdoBarsSegments;
		private System.Windows.Forms.Label lblMachineType;
		private System.Windows.Forms.Panel pnlAutostop;
		private System.Windows.Forms.Button btnAutostopAfter;
		private System.Windows.Forms.Label lblDistance;
		private System.Windows.Forms.RadioButton rdoAutoStop;
		private System.Windows.Forms.RadioButton rdoManualStop;
		private System.Windows.Forms.Label lblStopMode;
		private System.Windows.Forms.CheckBox chkMeasuringOneRevolution;
		private System.Windows.Forms.Label lblRecordingInputSource;
	}
}
