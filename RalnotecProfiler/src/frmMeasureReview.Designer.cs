namespace Ralnotec.Profiler
{
    partial class frmMeasureReview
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMeasureReview));
            this.imgBack = new System.Windows.Forms.PictureBox();
            this.imgHome = new System.Windows.Forms.PictureBox();
            this.imgSave = new System.Windows.Forms.PictureBox();
            this.tmrFolderScroll = new System.Windows.Forms.Timer();
            this.tmrMachineScroll = new System.Windows.Forms.Timer();
            this.imgGraphOrText = new System.Windows.Forms.PictureBox();
            this.chartView = new com.quinncurtis.chart2dnetcf.ChartView();
            this.pnlBasicInfo = new Ralnotec.Profiler.pnlBasicRecordingInfo();
            this.pnlAdvancedInfo = new Ralnotec.Profiler.pnlAdvancedRecordingInfo();
            this.SuspendLayout();
            // 
            // imgBack
            // 
            this.imgBack.Image = ((System.Drawing.Image)(resources.GetObject("imgBack.Image")));
            this.imgBack.Location = new System.Drawing.Point(0, 245);
            this.imgBack.Name = "imgBack";
            this.imgBack.Size = new System.Drawing.Size(60, 50);
            this.imgBack.Click += new System.EventHandler(this.imgBack_Click);
            // 
            // imgHome
            // 
            this.imgHome.Image = ((System.Drawing.Image)(resources.GetObject("imgHome.Image")));
            this.imgHome.Location = new System.Drawing.Point(180, 245);
            this.imgHome.Name = "imgHome";
            this.imgHome.Size = new System.Drawing.Size(60, 50);
            this.imgHome.Click += new System.EventHandler(this.imgHome_Click);
            // 
            // imgSave
            // 
            this.imgSave.Image = ((System.Drawing.Image)(resources.GetObject("imgSave.Image")));
            this.imgSave.Location = new System.Drawing.Point(120, 245);
            this.imgSave.Name = "imgSave";
            this.imgSave.Size = new System.Drawing.Size(60, 50);
            this.imgSave.Click += new System.EventHandler(this.imSave_Click);
            // 
            // tmrFolderScroll
            // 
            this.tmrFolderScroll.Interval = 200;
            // 
            // tmrMachineScroll
            // 
            this.tmrMachineScroll.Interval = 200;
            this.tmrMachineScroll.Tick += new System.EventHandler(this.tmrMachineScroll_Tick);
            // 
            // imgGraphOrText
            // 
            this.imgGraphOrText.Image = ((System.Drawing.Image)(resources.GetObject("imgGraphOrText.Image")));
            this.imgGraphOrText.Location = new System.Drawing.Point(60, 245);
            this.imgGraphOrText.Name = "imgGraphOrText";
            this.imgGraphOrText.Size = new System.Drawing.Size(60, 50);
            this.imgGraphOrText.Click += new System.EventHandler(this.imgGraphOrText_Click);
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
            this.chartView.Size = new System.Drawing.Size(46, 27);
            this.chartView.TabIndex = 31;
            // 
            // pnlBasicInfo
            // 
            this.pnlBasicInfo.Location = new System.Drawing.Point(3, 33);
            this.pnlBasicInfo.Name = "pnlBasicInfo";
            this.pnlBasicInfo.Size = new System.Drawing.Size(232, 174);
            this.pnlBasicInfo.TabIndex = 37;
            // 
            // pnlAdvancedInfo
            // 
            this.pnlAdvancedInfo.Location = new System.Drawing.Point(21, 89);
            this.pnlAdvancedInfo.Name = "pnlAdvancedInfo";
            this.pnlAdvancedInfo.Size = new System.Drawing.Size(150, 150);
            this.pnlAdvancedInfo.TabIndex = 42;
            // 
            // frmMeasureReview
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.ControlBox = false;
            this.Controls.Add(this.pnlAdvancedInfo);
            this.Controls.Add(this.pnlBasicInfo);
            this.Controls.Add(this.chartView);
            this.Controls.Add(this.imgGraphOrText);
            this.Controls.Add(this.imgSave);
            this.Controls.Add(this.imgHome);
            this.Controls.Add(this.imgBack);
            this.KeyPreview = true;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMeasureReview";
            this.Text = "Measurement Complete";
            this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmMeasureReview_KeyUp);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox imgBack;
        private System.Windows.Forms.PictureBox imgHome;
        private System.Windows.Forms.PictureBox imgSave;
        private System.Windows.Forms.Timer tmrFolderScroll;
        private System.Windows.Forms.Timer tmrMachineScroll;
        private System.Windows.Forms.PictureBox imgGraphOrText;
        private com.quinncurtis.chart2dnetcf.ChartView chartView;
        private pnlBasicRecordingInfo pnlBasicInfo;
        private pnlAdvancedRecordingInfo pnlAdvancedInfo;
    }
}
