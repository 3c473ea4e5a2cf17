namespace Ralnotec.Profiler
{
    partial class frmMeasuringText
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMeasuringText));
            this.imgStartStop = new System.Windows.Forms.PictureBox();
            this.imgGraphOrText = new System.Windows.Forms.PictureBox();
            this.txtMin = new System.Windows.Forms.Label();
            this.lblMin = new System.Windows.Forms.Label();
            this.txtMax = new System.Windows.Forms.Label();
            this.lblMax = new System.Windows.Forms.Label();
            this.imgBack = new System.Windows.Forms.PictureBox();
            this.txtPos = new System.Windows.Forms.Label();
            this.lblPos = new System.Windows.Forms.Label();
            this.txtSegments = new System.Windows.Forms.Label();
            this.lblSegments = new System.Windows.Forms.Label();
            this.txtBarCount = new System.Windows.Forms.Label();
            this.lblBarCount = new System.Windows.Forms.Label();
            this.lblDisplacement = new System.Windows.Forms.Label();
            this.txtCurrent = new System.Windows.Forms.Label();
            this.chartView = new com.quinncurtis.chart2dnetcf.ChartView();
            this.lblSpeed = new System.Windows.Forms.Label();
            this.txtSpeed = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // imgStartStop
            // 
            this.imgStartStop.Image = ((System.Drawing.Image)(resources.GetObject("imgStartStop.Image")));
            this.imgStartStop.Location = new System.Drawing.Point(120, 245);
            this.imgStartStop.Name = "imgStartStop";
            this.imgStartStop.Size = new System.Drawing.Size(120, 50);
            this.imgStartStop.Click += new System.EventHandler(this.imgStartStop_Click);
            // 
            // imgGraphOrText
            // 
            this.imgGraphOrText.Image = ((System.Drawing.Image)(resources.GetObject("imgGraphOrText.Image")));
            this.imgGraphOrText.Location = new System.Drawing.Point(60, 245);
            this.imgGraphOrText.Name = "imgGraphOrText";
            this.imgGraphOrText.Size = new System.Drawing.Size(60, 50);
            this.imgGraphOrText.Click += new System.EventHandler(this.imgGraphOrText_Click);
            // 
            // txtMin
            // 
            this.txtMin.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold);
            this.txtMin.ForeColor = System.Drawing.Color.FromArgb(0, 128, 255);
            this.txtMin.Location = new System.Drawing.Point(104, 182);
            this.txtMin.Name = "txtMin";
            this.txtMin.Size = new System.Drawing.Size(136, 35);
            this.txtMin.Text = " -0.98mm";
            this.txtMin.Visible = false;
            // 
            // lblMin
            // 
            this.lblMin.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblMin.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblMin.Location = new System.Drawing.Point(3, 182);
            this.lblMin.Name = "lblMin";
            this.lblMin.Size = new System.Drawing.Size(100, 25);
            this.lblMin.Text = "Min:";
            this.lblMin.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblMin.Visible = false;
            // 
            // txtMax
            // 
            this.txtMax.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold);
            this.txtMax.ForeColor = System.Drawing.Color.FromArgb(0, 128, 255);
            this.txtMax.Location = new System.Drawing.Point(104, 209);
            this.txtMax.Name = "txtMax";
            this.txtMax.Size = new System.Drawing.Size(136, 35);
            this.txtMax.Text = " +0.37mm";
            this.txtMax.Visible = false;
            // 
            // lblMax
            // 
            this.lblMax.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblMax.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblMax.Location = new System.Drawing.Point(3, 209);
            this.lblMax.Name = "lblMax";
            this.lblMax.Size = new System.Drawing.Size(100, 25);
            this.lblMax.Text = "Max:";
            this.lblMax.TextAlign = System.Drawing.ContentAlignment.TopRight;
            this.lblMax.Visible = false;
            // 
            // imgBack
            // 
            this.imgBack.Image = ((System.Drawing.Image)(resources.GetObject("imgBack.Image")));
            this.imgBack.Location = new System.Drawing.Point(0, 245);
            this.imgBack.Name = "imgBack";
            this.imgBack.Size = new System.Drawing.Size(60, 50);
            this.imgBack.Click += new System.EventHandler(this.imgBack_Click);
            // 
            // txtPos
            // 
            this.txtPos.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold);
            this.txtPos.Location = new System.Drawing.Point(104, 38);
            this.txtPos.Name = "txtPos";
            this.txtPos.Size = new System.Drawing.Size(136, 35);
            this.txtPos.Text = "19.3mm";
            // 
            // lblPos
            // 
            this.lblPos.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblPos.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblPos.Location = new System.Drawing.Point(3, 38);
            this.lblPos.Name = "lblPos";
            this.lblPos.Size = new System.Drawing.Size(100, 25);
            this.lblPos.Text = "Distance:";
            this.lblPos.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtSegments
            // 
            this.txtSegments.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold);
            this.txtSegments.Location = new System.Drawing.Point(104, 3);
            this.txtSegments.Name = "txtSegments";
            this.txtSegments.Size = new System.Drawing.Size(136, 35);
            this.txtSegments.Text = "34";
            // 
            // lblSegments
            // 
            this.lblSegments.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblSegments.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblSegments.Location = new System.Drawing.Point(-2, 3);
            this.lblSegments.Name = "lblSegments";
            this.lblSegments.Size = new System.Drawing.Size(105, 25);
            this.lblSegments.Text = "Segments:";
            this.lblSegments.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtBarCount
            // 
            this.txtBarCount.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold);
            this.txtBarCount.Location = new System.Drawing.Point(104, 143);
            this.txtBarCount.Name = "txtBarCount";
            this.txtBarCount.Size = new System.Drawing.Size(136, 35);
            this.txtBarCount.Text = "0";
            // 
            // lblBarCount
            // 
            this.lblBarCount.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblBarCount.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblBarCount.Location = new System.Drawing.Point(3, 143);
            this.lblBarCount.Name = "lblBarCount";
            this.lblBarCount.Size = new System.Drawing.Size(100, 25);
            this.lblBarCount.Text = "Bars:";
            this.lblBarCount.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblDisplacement
            // 
            this.lblDisplacement.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblDisplacement.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblDisplacement.Location = new System.Drawing.Point(3, 108);
            this.lblDisplacement.Name = "lblDisplacement";
            this.lblDisplacement.Size = new System.Drawing.Size(100, 25);
            this.lblDisplacement.Text = "Current:";
            this.lblDisplacement.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtCurrent
            // 
            this.txtCurrent.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold);
            this.txtCurrent.Location = new System.Drawing.Point(104, 108);
            this.txtCurrent.Name = "txtCurrent";
            this.txtCurrent.Size = new System.Drawing.Size(136, 35);
            this.txtCurrent.Text = "0.3mm";
            // 
            // chartView
            // 
            this.chartView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.chartView.BackColor = System.Drawing.SystemColors.Window;
            this.chartView.DoubleBufferEnable = true;
            this.chartView.Location = new System.Drawing.Point(0, 0);
            this.chartView.Name = "chartView";
            this.chartView.Size = new System.Drawing.Size(446, 187);
            this.chartView.TabIndex = 15;
            // 
            // lblSpeed
            // 
            this.lblSpeed.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblSpeed.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblSpeed.Location = new System.Drawing.Point(1, 73);
            this.lblSpeed.Name = "lblSpeed";
            this.lblSpeed.Size = new System.Drawing.Size(100, 25);
            this.lblSpeed.Text = "Speed:";
            this.lblSpeed.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // txtSpeed
            // 
            this.txtSpeed.Font = new System.Drawing.Font("Arial", 20F, System.Drawing.FontStyle.Bold);
            this.txtSpeed.Location = new System.Drawing.Point(102, 73);
            this.txtSpeed.Name = "txtSpeed";
            this.txtSpeed.Size = new System.Drawing.Size(136, 35);
            this.txtSpeed.Text = "0 mm/s";
            // 
            // frmMeasuringText
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(638, 455);
            this.ControlBox = false;
            this.Controls.Add(this.lblSpeed);
            this.Controls.Add(this.txtSpeed);
            this.Controls.Add(this.chartView);
            this.Controls.Add(this.txtCurrent);
            this.Controls.Add(this.lblDisplacement);
            this.Controls.Add(this.lblBarCount);
            this.Controls.Add(this.lblSegments);
            this.Controls.Add(this.lblPos);
            this.Controls.Add(this.lblMax);
            this.Controls.Add(this.lblMin);
            this.Controls.Add(this.txtBarCount);
            this.Controls.Add(this.txtSegments);
            this.Controls.Add(this.txtPos);
            this.Controls.Add(this.imgBack);
            this.Controls.Add(this.txtMax);
            this.Controls.Add(this.txtMin);
            this.Controls.Add(this.imgStartStop);
            this.Controls.Add(this.imgGraphOrText);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMeasuringText";
            this.Text = "Measuring...";
            this.WindowState = System.Windows.Forms.FormWindowState.Maximized;
            this.Deactivate += new System.EventHandler(this.frmMeasuringText_Deactivate);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox imgStartStop;
        private System.Windows.Forms.PictureBox imgGraphOrText;
        private System.Windows.Forms.Label txtMin;
        private System.Windows.Forms.Label lblMin;
        private System.Windows.Forms.Label txtMax;
        private System.Windows.Forms.Label lblMax;
        private System.Windows.Forms.PictureBox imgBack;
        private System.Windows.Forms.Label txtPos;
        private System.Windows.Forms.Label lblPos;
        private System.Windows.Forms.Label txtSegments;
        private System.Windows.Forms.Label lblSegments;
        private System.Windows.Forms.Label txtBarCount;
        private System.Windows.Forms.Label lblBarCount;
        private System.Windows.Forms.Label lblDisplacement;
        private System.Windows.Forms.Label txtCurrent;
        private com.quinncurtis.chart2dnetcf.ChartView chartView;
        private System.Windows.Forms.Label lblSpeed;
        private System.Windows.Forms.Label txtSpeed;
    }
}
