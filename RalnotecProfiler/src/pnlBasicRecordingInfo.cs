/*
 * Shows a summary of one DeviceRecording in a panel of caption and value labels. A caller assigns
 * the DeviceRecording property and then calls UpdateDisplay. UpdateDisplay first calls
 * ResetDisplayFields to clear every value and pick the row layout, then fills the folder, machine,
 * size, TIR, bar statistics and notes. Continuous recordings show distance travelled and a
 * max-minus-min TIR. Every other recording type shows a bar count, and the bar figures come from
 * calculation methods on DeviceRecording. Any exception is logged along with the last progress
 * marker reached and reported to the user in a message box.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Linq;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.Exceptions;
using Ralnotec.Profiler.Messagebox;


using  Ralnotec.Profiler.HAL;

namespace Ralnotec.Profiler
{
    public class pnlBasicRecordingInfo : UserControl
    {
        // panel's controls
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Each txt-prefixed Label shows a value and the lbl-prefixed Label beside it shows its
        /// caption; txtNotes is a disabled, read-only multiline TextBox.
        /// </summary>
        private Label txtFolder;
        private Label lblFolder;
        private Label txtMachine;
        private Label lblMachine;
        private Label txtCircumference;
        private Label lblCircumference;
        private Label txtMBTB;
        private Label lblMBTB;
        private Label lblTIR;
        private Label txtTIR;
        private TextBox txtNotes;
        private Label txtMeanBTB;
        private Label lblMeanBTB;

        // reference to our main form
        public frmMain FrmMain { get; set; }

        public pnlBasicRecordingInfo()
        {
            // Required for Windows Form Designer support
            InitializeComponent();
        }

        // populate the fields below with data
        private DeviceRecording _deviceRecording;
        /// <summary>
        /// Setting this does not refresh the panel; UpdateDisplay must be called afterwards, and
        /// ResetDisplayFields also reads it to choose between the distance layout and the bar
        /// layout.
        /// </summary>
        public DeviceRecording DeviceRecording 
        {
            get { return _deviceRecording; }
            set { _deviceRecording = value; }
        }

        // Populate the recorded data into the UI fields
        public void UpdateDisplay()
        {
            // Progress marker written into the log entry if an exception occurs; it stays -1 if
            // the failure happens during the reset or the folder and machine fields, and the later
            // values (3, 4, 5, 6, 7, 10, 11, 12, 13) locate the failing step.
            int step = -1;
            try
            {
                //Reset all the fields to their default values
                ResetDisplayFields();

                //If no recording loaded, no more to do...
                if (null == _deviceRecording)
                    return;

                // Update folder and machine, using "<Not Saved>" as placeholders for empty fields
                if (string.IsNullOrEmpty(_deviceRecording.FolderName))
                {
                    // ControlLight greys the placeholder so it reads differently from a real
                    // folder name; the else branch sets the normal colour back, because
                    // ResetDisplayFields does not reset these foreground colours.
                    txtFolder.ForeColor = SystemColors.ControlLight;
                    txtFolder.Text = "<Not Saved>";
                }
                else
                {
                    txtFolder.ForeColor = SystemColors.ControlText;
                    txtFolder.Text = _deviceRecording.FolderName;             
                }

                if (string.IsNullOrEmpty(_deviceRecording.MachineName))
                {
                    txtMachine.ForeColor = SystemColors.ControlLight;
                    txtMachine.Text = "<Not Saved>";
                }
                else
                {
                    txtMachine.ForeColor = SystemColors.ControlText;
                    txtMachine.Text = _deviceRecording.MachineName;
                }

                //Circumference / Total Length
                step = 3;
                // Only Continuous recordings take the distance path; every other recording type is
                // handled as a bar recording.
                if (_deviceRecording.RecordingType == eRecordingType.Continuous)
                {
                    // ContVib recordings display "Distance", not "Bars"
                    lblCircumference.Text = "Distance:";

                    // Display the total distance travelled
                    double total_travel = _deviceRecording.TotalDistanceTravelled;
                    txtCircumference.Text = clsHelpers.MillimetresToPositionString(total_travel);
                    step = 4;

                    // for ContVib recordings, TIR is max - min displacement
                    double tir = _deviceRecording.MaxDisplacement - _deviceRecording.MinDisplacement;
                    // TIR here is the total spread of displacement, e.g. MaxDisplacement 1.50 and
                    // MinDisplacement -0.69 give tir 2.19 mm before formatting by the helper.
                    txtTIR.Text = clsHelpers.MillimetresToDisplacementString(tir);
                }
                else
                {
                    step = 5;
                    // BarVib recordings, display the "bar" count
                    lblCircumference.Text = "Bars:";
                    step = 6;
                    // The bar count is shown even when it is zero, in which case the branch below
                    // fills the statistics with "N/A".
                    int barCount = _deviceRecording.Bars.Count();
                    step = 7;
                    txtCircumference.Text = barCount.ToString();

                    // if we have bars...
                    if (_deviceRecording.Bars.Count > 0)
                    {
                        // Bar statistics are computed only when at least one bar exists;
                        // DeviceRecording returns the bar positions through out parameters.
                        step = 10;
                        // calculate and update the MBTB and TIR details
                        // the calculations for these are in the DeviceRecording class as they're also used for the recording export function

                        DAL.Bar startBar, stopBar;   // used in TIR/MBTB calculations
                       
                        // Calculate MaxBar-to-Bar
                        Int32 barA, barB;   // used for MBTB calculations

                        // calculate max BTB
                        double mbtb = _deviceRecording.GetMaxBarToBarDetails(out barA, out barB);

                        // update panel text
                        if (mbtb > 0)
                        {
                            // barA and barB are zero-based bar indices shown one-based, so a 0.91
                            // mm result between indices 4 and 5 displays as the formatted value
                            // followed by "@5-6"; a non-positive result leaves the field blank.
                            txtMBTB.Text = clsHelpers.MillimetresToDisplacementString(mbtb) +
                                        "@" +
                                        (barA + 1) +
                                        "-" +
                                        (barB + 1);
                        }
                        else
                        {
                            txtMBTB.Text = "";
                        }
                      
                        // calculate TIR for bar recording
                        // start & end bar returned as "out" params
                        step = 11;
                        // The returned bars' Sequence values are also zero-based and are shown as
                        // a one-based range after "@", in the same way as MaxBTB.
                        double tir = _deviceRecording.GetTIRDetailsForBarRecording(out startBar, out stopBar);

                        // update panel text
                        if (tir > 0)
                        {
                            txtTIR.Text = clsHelpers.MillimetresToDisplacementString(tir) +
                                        "@" +
                                        (startBar.Sequence + 1) +
                                        "-" +
                                        (stopBar.Sequence + 1);
                        }
                        else
                        {
                            txtTIR.Text = "";
                        }
                      
                        // mean BTB
                        step = 12;
                        // A mean of zero or less leaves the field blank rather than showing a
                        // formatted zero.
                        double meanBTB = _deviceRecording.MeanBarToBar;

                        // update panel text
                        if (meanBTB > 0)
                        {
                            txtMeanBTB.Text = clsHelpers.MillimetresToDisplacementString(meanBTB);
                        }
                        else
                        {
                            txtMeanBTB.Text = "";
                        }
                    }
                    else  // no bars in this recording??
                    {
                        // A bar recording with no bars gets "N/A" in every bar statistic,
                        // replacing the zero values set by ResetDisplayFields.
                        txtMBTB.Text = "N/A";
                        txtTIR.Text = "N/A";
                        txtMeanBTB.Text = "N/A";
                    }
                }

                // notes...
                step = 13;
                // The notes box was already hidden by ResetDisplayFields; it is shown only when
                // the notes text is not equal to an empty string.
                if (_deviceRecording.RecordingNotes == "")
                {
                    txtNotes.Visible = false;
                }
                else
                {
                    txtNotes.Visible = true;
                    txtNotes.Text = _deviceRecording.RecordingNotes;
                }
            }
            catch (Exception ex)
            {
                // Restores the default cursor before the error dialog opens; the finally block
                // does the same on every exit path, including the early return when no recording
                // is loaded.
                Cursor.Current = Cursors.Default;
                Cursor.Show();
                ErrorLogger.ErrorLogger.Instance.WriteLogEntry("UpdateDisplay() - exception at location " + step, ex);
                Messagebox.Messagebox.Show("An unexpected error occurred:\r\n" + ex.Message, "Error", MessageBoxButtons.OK, true);
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                Cursor.Show();           
            }
        }

        // Reset all the display fields to their default values
        public void ResetDisplayFields()
        {
            // Puts placeholders and formatted zero values in every field, so stale data from a
            // previously shown recording never remains; folder and machine colours are left for
            // UpdateDisplay to set.
            txtFolder.Text = "<Not Saved>";
            txtMachine.Text = "<Not Saved>";
            txtCircumference.Text = clsHelpers.MillimetresToPositionString(0);
            txtTIR.Text = clsHelpers.MillimetresToDisplacementString(0);
            txtMBTB.Text = clsHelpers.MillimetresToDisplacementString(0);
            txtMeanBTB.Text = clsHelpers.MillimetresToDisplacementString(0);
            lblTIR.Visible = true;
            txtTIR.Visible = true;
            txtNotes.Visible = false;

            // shown/hidden bar recording fields according to recording type
            if (_deviceRecording != null && _deviceRecording.RecordingType == eRecordingType.Continuous)
            {
                // Continuous recordings hide the MaxBTB and MeanBTB rows; a null recording or any
                // other type shows them with the "Bars:" caption.
                lblCircumference.Text = "Distance:";
                lblMBTB.Visible = false;
                txtMBTB.Visible = false;
                lblMeanBTB.Visible = false;
                txtMeanBTB.Visible = false;
            }
            else
            {
                lblCircumference.Text = "Bars:";
                lblMBTB.Visible = true;
                txtMBTB.Visible = true;
                lblMeanBTB.Visible = true;
                txtMeanBTB.Visible = true;
            }

            // reset value colours to defaults
            txtTIR.BackColor = System.Drawing.SystemColors.Window;
            // Resets the statistic fields to the default system colours.
            txtTIR.ForeColor = System.Drawing.SystemColors.ControlText;
            txtMBTB.BackColor = System.Drawing.SystemColors.Window;
            txtMBTB.ForeColor = System.Drawing.SystemColors.ControlText;
            txtMeanBTB.BackColor = System.Drawing.SystemColors.Window;
            txtMeanBTB.ForeColor = System.Drawing.SystemColors.ControlText;
        }

        // clean up any resources being used
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                // Disposes the designer components container only during explicit disposal, not
                // during finalization.
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        // Required method for Designer support
        private void InitializeComponent()
        {
            this.txtFolder = new Label();
            this.lblFolder = new Label();
            this.txtMachine = new Label();
            this.lblMachine = new Label();
            this.txtCircumference = new Label();
            this.lblCircumference = new Label();
            this.txtMBTB = new Label();
            this.lblMBTB = new Label();
            this.lblTIR = new Label();
            this.txtTIR = new Label();
            this.txtNotes = new TextBox();
            this.txtMeanBTB = new Label();
            this.lblMeanBTB = new Label();
            this.SuspendLayout();
            // 
            // txtFolder
            // 
            this.txtFolder.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txtFolder.Font = new Font("Arial", 14F, FontStyle.Bold);
            this.txtFolder.Location = new Point(88, 1);
            this.txtFolder.Name = "txtFolder";
            this.txtFolder.Size = new Size(150, 25);
            this.txtFolder.Text = "<Not Saved>";
            // 
            // lblFolder
            // 
            this.lblFolder.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblFolder.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.lblFolder.ForeColor = SystemColors.ControlDark;
            this.lblFolder.Location = new Point(-10, 1);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new Size(100, 25);
            this.lblFolder.Text = "Folder:";
            this.lblFolder.TextAlign = ContentAlignment.TopRight;
            // 
            // txtMachine
            // 
            this.txtMachine.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txtMachine.Font = new Font("Arial", 14F, FontStyle.Bold);
            this.txtMachine.Location = new Point(88, 30);
            this.txtMachine.Name = "txtMachine";
            this.txtMachine.Size = new Size(150, 25);
            this.txtMachine.Text = "<Not Saved>";
            // 
            // lblMachine
            // 
            this.lblMachine.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblMachine.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.lblMachine.ForeColor = SystemColors.ControlDark;
            this.lblMachine.Location = new Point(-10, 30);
            this.lblMachine.Name = "lblMachine";
            this.lblMachine.Size = new Size(100, 25);
            this.lblMachine.Text = "Machine:";
            this.lblMachine.TextAlign = ContentAlignment.TopRight;
            // 
            // txtCircumference
            // 
            this.txtCircumference.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txtCircumference.Font = new Font("Arial", 14F, FontStyle.Bold);
            this.txtCircumference.Location = new Point(88, 59);
            this.txtCircumference.Name = "txtCircumference";
            this.txtCircumference.Size = new Size(150, 25);
            this.txtCircumference.Text = "377.5mm";
            // 
            // lblCircumference
            // 
            this.lblCircumference.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblCircumference.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.lblCircumference.ForeColor = SystemColors.ControlDark;
            this.lblCircumference.Location = new Point(-10, 59);
            this.lblCircumference.Name = "lblCircumference";
            this.lblCircumference.Size = new Size(100, 25);
            this.lblCircumference.Text = "Distance:";
            this.lblCircumference.TextAlign = ContentAlignment.TopRight;
            // 
            // txtMBTB
            // 
            this.txtMBTB.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txtMBTB.Font = new Font("Arial", 14F, FontStyle.Bold);
            this.txtMBTB.Location = new Point(88, 115);
            this.txtMBTB.Name = "txtMBTB";
            this.txtMBTB.Size = new Size(161, 25);
            this.txtMBTB.Text = "0.91mm";
            // 
            // lblMBTB
            // 
            this.lblMBTB.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblMBTB.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.lblMBTB.ForeColor = SystemColors.ControlDark;
            this.lblMBTB.Location = new Point(-10, 115);
            this.lblMBTB.Name = "lblMBTB";
            this.lblMBTB.Size = new Size(100, 25);
            this.lblMBTB.Text = "MaxBTB:";
            this.lblMBTB.TextAlign = ContentAlignment.TopRight;
            // 
            // lblTIR
            // 
            this.lblTIR.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblTIR.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.lblTIR.ForeColor = SystemColors.ControlDark;
            this.lblTIR.Location = new Point(-10, 86);
            this.lblTIR.Name = "lblTIR";
            this.lblTIR.Size = new Size(100, 25);
            this.lblTIR.Text = "TIR:";
            this.lblTIR.TextAlign = ContentAlignment.TopRight;
            // 
            // txtTIR
            // 
            this.txtTIR.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txtTIR.Font = new Font("Arial", 14F, FontStyle.Bold);
            this.txtTIR.Location = new Point(88, 86);
            this.txtTIR.Name = "txtTIR";
            this.txtTIR.Size = new Size(161, 25);
            this.txtTIR.Text = "2.19mm";
            // 
            // txtNotes
            // 
            this.txtNotes.AcceptsReturn = true;
            this.txtNotes.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txtNotes.Enabled = false;
            this.txtNotes.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.txtNotes.Location = new Point(4, 203);
            this.txtNotes.Multiline = true;
            this.txtNotes.Name = "txtNotes";
            this.txtNotes.ReadOnly = true;
            this.txtNotes.Size = new Size(232, 40);
            this.txtNotes.TabIndex = 28;
            this.txtNotes.Text = "Recording Notes";
            // 
            // txtMeanBTB
            // 
            this.txtMeanBTB.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.txtMeanBTB.Font = new Font("Arial", 14F, FontStyle.Bold);
            this.txtMeanBTB.Location = new Point(88, 144);
            this.txtMeanBTB.Name = "txtMeanBTB";
            this.txtMeanBTB.Size = new Size(161, 25);
            this.txtMeanBTB.Text = "0.11mm";
            // 
            // lblMeanBTB
            // 
            this.lblMeanBTB.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.lblMeanBTB.Font = new Font("Arial", 12F, FontStyle.Bold);
            this.lblMeanBTB.ForeColor = SystemColors.ControlDark;
            this.lblMeanBTB.Location = new Point(-10, 144);
            this.lblMeanBTB.Name = "lblMeanBTB";
            this.lblMeanBTB.Size = new Size(100, 25);
            this.lblMeanBTB.Text = "MeanBTB:";
            this.lblMeanBTB.TextAlign = ContentAlignment.TopRight;
            // 
            // pnlBasicRecordingInfo
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Window;
            this.Controls.Add(this.txtMeanBTB);
            this.Controls.Add(this.lblMeanBTB);
            this.Controls.Add(this.txtNotes);
            this.Controls.Add(this.txtFolder);
            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.txtMachine);
            this.Controls.Add(this.lblMachine);
            this.Controls.Add(this.txtCircumference);
            this.Controls.Add(this.lblCircumference);
            this.Controls.Add(this.txtMBTB);
            this.Controls.Add(this.lblMBTB);
            this.Controls.Add(this.lblTIR);
            this.Controls.Add(this.txtTIR);
            this.Name = "pnlBasicRecordingInfo";
            this.Size = new Size(240, 245);
            this.ResumeLayout(false);
        }
    }
}
