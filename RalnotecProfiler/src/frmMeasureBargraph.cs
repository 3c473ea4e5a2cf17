/*
 * Review form for one DeviceRecording. The caller builds it with the main form, then calls
 * ShowRecording with the recording and the form to return to. ShowRecording stores both, runs
 * PopulateTextFields and then PopulateChart, and only then shows the form, so both helpers can
 * read _deviceRecording. The back image drops the stored recording and shows the originating form
 * again.
 */
#region

using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using com.quinncurtis.chart2dnetcf;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.HAL;
using Ralnotec.Profiler.Sound;

#endregion

namespace Ralnotec.Profiler
{
    public class frmMeasureBargraph : Form
    {
        private IContainer components = null;
        private Panel pnlGraph;
        private Label lblDate;
        private Label lblName;
        private PictureBox imgBack;
        private Label lblTIR;
        private Label lblMBTB;
        private Label txtTIR;
        private Label txtMBTB;
        private ChartView chartView;

        /// <summary>
        /// Kept from the constructor; nothing in this form reads it.
        /// </summary>
        private frmMain frmMain;
        private Form originatingForm;
        private DeviceRecording _deviceRecording;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmMeasureBargraph));
            this.pnlGraph = new System.Windows.Forms.Panel();
            this.chartView = new com.quinncurtis.chart2dnetcf.ChartView();
            this.lblDate = new System.Windows.Forms.Label();
            this.lblName = new System.Windows.Forms.Label();
            this.imgBack = new System.Windows.Forms.PictureBox();
            this.lblTIR = new System.Windows.Forms.Label();
            this.lblMBTB = new System.Windows.Forms.Label();
            this.txtTIR = new System.Windows.Forms.Label();
            this.txtMBTB = new System.Windows.Forms.Label();
            this.pnlGraph.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlGraph
            // 
            this.pnlGraph.Controls.Add(this.chartView);
            this.pnlGraph.Location = new System.Drawing.Point(0, 68);
            this.pnlGraph.Name = "pnlGraph";
            this.pnlGraph.Size = new System.Drawing.Size(237, 177);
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
            this.chartView.Size = new System.Drawing.Size(237, 177);
            this.chartView.TabIndex = 1;
            // 
            // lblDate
            // 
            this.lblDate.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
            this.lblDate.Location = new System.Drawing.Point(131, 0);
            this.lblDate.Name = "lblDate";
            this.lblDate.Size = new System.Drawing.Size(104, 23);
            this.lblDate.Text = "4/9/14 15:20";
            this.lblDate.TextAlign = System.Drawing.ContentAlignment.TopRight;
            // 
            // lblName
            // 
            this.lblName.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
            this.lblName.Location = new System.Drawing.Point(0, 0);
            this.lblName.Name = "lblName";
            this.lblName.Size = new System.Drawing.Size(160, 23);
            this.lblName.Text = "DeviceMachine 123";
            // 
            // imgBack
            // 
            this.imgBack.Image = ((System.Drawing.Image)(resources.GetObject("imgBack.Image")));
            this.imgBack.Location = new System.Drawing.Point(0, 245);
            this.imgBack.Name = "imgBack";
            this.imgBack.Size = new System.Drawing.Size(120, 50);
            this.imgBack.Click += new System.EventHandler(this.imgBack_Click);
            // 
            // lblTIR
            // 
            this.lblTIR.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
            this.lblTIR.Location = new System.Drawing.Point(21, 22);
            this.lblTIR.Name = "lblTIR";
            this.lblTIR.Size = new System.Drawing.Size(57, 20);
            this.lblTIR.Text = "TIR";
            this.lblTIR.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // lblMBTB
            // 
            this.lblMBTB.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Bold);
            this.lblMBTB.Location = new System.Drawing.Point(131, 22);
            this.lblMBTB.Name = "lblMBTB";
            this.lblMBTB.Size = new System.Drawing.Size(76, 20);
            this.lblMBTB.Text = "MBTB";
            this.lblMBTB.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // txtTIR
            // 
            this.txtTIR.BackColor = System.Drawing.Color.Lime;
            this.txtTIR.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Regular);
            this.txtTIR.Location = new System.Drawing.Point(11, 43);
            this.txtTIR.Name = "txtTIR";
            this.txtTIR.Size = new System.Drawing.Size(76, 22);
            this.txtTIR.Text = "2.19mm";
            this.txtTIR.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // txtMBTB
            // 
            this.txtMBTB.BackColor = System.Drawing.Color.Lime;
            this.txtMBTB.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Regular);
            this.txtMBTB.Location = new System.Drawing.Point(111, 43);
            this.txtMBTB.Name = "txtMBTB";
            this.txtMBTB.Size = new System.Drawing.Size(117, 22);
            this.txtMBTB.Text = "2.19mm";
            this.txtMBTB.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // frmMeasureBargraph
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.ControlBox = false;
            this.Controls.Add(this.txtMBTB);
            this.Controls.Add(this.txtTIR);
            this.Controls.Add(this.lblMBTB);
            this.Controls.Add(this.lblTIR);
            this.Controls.Add(this.imgBack);
            this.Controls.Add(this.lblDate);
            this.Controls.Add(this.lblName);
            this.Controls.Add(this.pnlGraph);
            this.Font = new System.Drawing.Font("Arial Black", 12F, System.Drawing.FontStyle.Regular);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmMeasureBargraph";
            this.Text = "Review Measurment";
            this.pnlGraph.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// InitializeComponent must run first, because every label, panel and chart field is null
        /// until it creates them.
        /// </summary>
        public frmMeasureBargraph(frmMain FrmMain)
        {
            InitializeComponent();
            frmMain = FrmMain;
        }

        /// <summary>
        /// OriginatingForm is stored here and later used by the back click, so ShowRecording must
        /// be called before that image can be clicked. A null OriginatingForm makes the later Show
        /// call in imgBack_Click throw.
        /// </summary>
        public void ShowRecording(DeviceRecording deviceRecording, Form OriginatingForm)
        {
            #region Stage 1 View

            originatingForm = OriginatingForm;
            _deviceRecording = deviceRecording;

                    PopulateTextFields();

                    PopulateChart();

            Show();

            #endregion
        }

        private void PopulateChart()
        {
            
        }

        private void PopulateTextFields()
        {

        }


        /// <summary>
        /// Replaces the designer's sample text and lime highlight with zero values and the system
        /// window and text colours.
        /// </summary>
        private void ResetDisplayFields()
        {
            lblName.Text = "";
            lblDate.Text = "";
            txtTIR.Text = "0.0";
            txtMBTB.Text = "0.0";

            txtTIR.BackColor = System.Drawing.SystemColors.Window;
            txtTIR.ForeColor = System.Drawing.SystemColors.ControlText;

            txtMBTB.BackColor = System.Drawing.SystemColors.Window;
            txtMBTB.ForeColor = System.Drawing.SystemColors.ControlText;
        }

        /// <summary>
        /// Only the originating form is shown here. This form is not closed or hidden, and its
        /// labels keep their current values until they are reset or filled again.
        /// </summary>
        private void imgBack_Click(object sender, EventArgs e)
        {
            _deviceRecording = null;
            originatingForm.Show();
        }
    }
}
