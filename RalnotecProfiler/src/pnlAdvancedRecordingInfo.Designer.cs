namespace Ralnotec.Profiler
{
    partial class pnlAdvancedRecordingInfo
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
            this.txtMeanBTBAverage = new System.Windows.Forms.Label();
            this.lblMeanBTB4 = new System.Windows.Forms.Label();
            this.txtRunoutMax = new System.Windows.Forms.Label();
            this.lblBarGroup4 = new System.Windows.Forms.Label();
            this.btnBarGroupSize = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.lblMeanBTBAverage = new System.Windows.Forms.Label();
            this.txtMeanBTBMax = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.txtRunoutAverage = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // txtMeanBTBAverage
            // 
            this.txtMeanBTBAverage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtMeanBTBAverage.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.txtMeanBTBAverage.Location = new System.Drawing.Point(4, 116);
            this.txtMeanBTBAverage.Name = "txtMeanBTBAverage";
            this.txtMeanBTBAverage.Size = new System.Drawing.Size(150, 25);
            this.txtMeanBTBAverage.Text = "<Not Saved>";
            // 
            // lblMeanBTB4
            // 
            this.lblMeanBTB4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblMeanBTB4.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblMeanBTB4.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblMeanBTB4.Location = new System.Drawing.Point(4, 41);
            this.lblMeanBTB4.Name = "lblMeanBTB4";
            this.lblMeanBTB4.Size = new System.Drawing.Size(233, 25);
            this.lblMeanBTB4.Text = "Largest Mean BTB:";
            // 
            // txtRunoutMax
            // 
            this.txtRunoutMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtRunoutMax.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.txtRunoutMax.Location = new System.Drawing.Point(4, 166);
            this.txtRunoutMax.Name = "txtRunoutMax";
            this.txtRunoutMax.Size = new System.Drawing.Size(150, 25);
            this.txtRunoutMax.Text = "<Not Saved>";
            // 
            // lblBarGroup4
            // 
            this.lblBarGroup4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblBarGroup4.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblBarGroup4.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblBarGroup4.Location = new System.Drawing.Point(4, 6);
            this.lblBarGroup4.Name = "lblBarGroup4";
            this.lblBarGroup4.Size = new System.Drawing.Size(237, 25);
            this.lblBarGroup4.Text = "Bar Group Size:";
            // 
            // btnBarGroupSize
            // 
            this.btnBarGroupSize.BackColor = System.Drawing.Color.OrangeRed;
            this.btnBarGroupSize.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.btnBarGroupSize.ForeColor = System.Drawing.Color.White;
            this.btnBarGroupSize.Location = new System.Drawing.Point(162, 3);
            this.btnBarGroupSize.Name = "btnBarGroupSize";
            this.btnBarGroupSize.Size = new System.Drawing.Size(75, 31);
            this.btnBarGroupSize.TabIndex = 49;
            this.btnBarGroupSize.Text = "0";
            this.btnBarGroupSize.Click += new System.EventHandler(this.btnBarGroupSize_Click);
            // 
            // label1
            // 
            this.label1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label1.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.label1.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label1.Location = new System.Drawing.Point(4, 141);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(210, 25);
            this.label1.Text = "Largest TIR:";
            // 
            // lblMeanBTBAverage
            // 
            this.lblMeanBTBAverage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblMeanBTBAverage.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblMeanBTBAverage.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.lblMeanBTBAverage.Location = new System.Drawing.Point(4, 92);
            this.lblMeanBTBAverage.Name = "lblMeanBTBAverage";
            this.lblMeanBTBAverage.Size = new System.Drawing.Size(244, 25);
            this.lblMeanBTBAverage.Text = "Average for all groups:";
            // 
            // txtMeanBTBMax
            // 
            this.txtMeanBTBMax.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtMeanBTBMax.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.txtMeanBTBMax.Location = new System.Drawing.Point(4, 66);
            this.txtMeanBTBMax.Name = "txtMeanBTBMax";
            this.txtMeanBTBMax.Size = new System.Drawing.Size(150, 25);
            this.txtMeanBTBMax.Text = "<Not Saved>";
            // 
            // label3
            // 
            this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.label3.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.label3.ForeColor = System.Drawing.SystemColors.ControlDark;
            this.label3.Location = new System.Drawing.Point(4, 193);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(237, 25);
            this.label3.Text = "Average for all groups:";
            // 
            // txtRunoutAverage
            // 
            this.txtRunoutAverage.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtRunoutAverage.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.txtRunoutAverage.Location = new System.Drawing.Point(4, 218);
            this.txtRunoutAverage.Name = "txtRunoutAverage";
            this.txtRunoutAverage.Size = new System.Drawing.Size(150, 25);
            this.txtRunoutAverage.Text = "<Not Saved>";
            // 
            // pnlAdvancedRecordingInfo
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.Controls.Add(this.txtMeanBTBMax);
            this.Controls.Add(this.txtMeanBTBAverage);
            this.Controls.Add(this.txtRunoutAverage);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.lblMeanBTBAverage);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.btnBarGroupSize);
            this.Controls.Add(this.lblMeanBTB4);
            this.Controls.Add(this.txtRunoutMax);
            this.Controls.Add(this.lblBarGroup4);
            this.Name = "pnlAdvancedRecordingInfo";
            this.Size = new System.Drawing.Size(240, 245);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.Label txtMeanBTBAverage;
        private System.Windows.Forms.Label lblMeanBTB4;
        private System.Windows.Forms.Label txtRunoutMax;
        private System.Windows.Forms.Label lblBarGroup4;
        private System.Windows.Forms.Button btnBarGroupSize;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label lblMeanBTBAverage;
        private System.Windows.Forms.Label txtMeanBTBMax;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label txtRunoutAverage;
    }
}
