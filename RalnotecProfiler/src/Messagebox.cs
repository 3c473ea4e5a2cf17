/*
 * Shows a modal text dialog through the static Show overloads, which all end in the four-argument
 * one. That overload builds the form, whose constructor fills in the caption and text and picks
 * the button set, then runs ShowDialog and disposes the form when it returns. Each button carries
 * its own DialogResult, so pressing it closes the dialog with that value without any click
 * handler.
 */
namespace Ralnotec.Profiler.Messagebox
{
    using System.Drawing;
    using System.Windows.Forms;

    /// <summary>
    /// Modal message box sized for the 240x320 screen: the caption in a coloured bar (red for
    /// errors), the text, and OK or Yes and No. The program passes only OK and YesNo; any other
    /// MessageBoxButtons value shows OK.
    /// </summary>
    public class Messagebox : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lblCaption;
        private Label lblMessage;
        private Button btnOK;
        private Button btnYes;
        private Button btnNo;

        public Messagebox(string text, string caption, MessageBoxButtons buttons, bool isError)
        {
            this.InitializeComponent();
            this.Text = caption;
            this.lblCaption.Text = caption;
            this.lblMessage.Text = text;
            // Errors get a red caption bar, everything else a navy one.
            this.lblCaption.BackColor = isError ? Color.Red : Color.Navy;
            // With YesNo, Enter answers Yes and Escape answers No; any other value keeps the
            // single OK button, which both keys press.
            if (buttons == MessageBoxButtons.YesNo)
            {
                this.btnOK.Visible = false;
                this.AcceptButton = this.btnYes;
                this.CancelButton = this.btnNo;
            }
            else
            {
                this.btnYes.Visible = false;
                this.btnNo.Visible = false;
                this.AcceptButton = this.btnOK;
                this.CancelButton = this.btnOK;
            }
        }

        /// <summary>
        /// Both shorter overloads show the navy caption bar; only the four-argument one can ask for
        /// the red error bar.
        /// </summary>
        public static DialogResult Show(string text, string caption)
        {
            return Show(text, caption, MessageBoxButtons.OK, false);
        }

        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons)
        {
            return Show(text, caption, buttons, false);
        }

        /// <summary>
        /// Shows the box and waits; returns OK, Yes or No as pressed (Cancel if it is closed
        /// some other way).
        /// </summary>
        public static DialogResult Show(string text, string caption, MessageBoxButtons buttons, bool isError)
        {
            using (Messagebox box = new Messagebox(text, caption, buttons, isError))
            {
                return box.ShowDialog();
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (this.components != null))
            {
                this.components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// OK is centred at x 62, while Yes and No share the same row at x 10 and 115, so the
        /// constructor must hide one set or they would overlap.
        /// </summary>
        private void InitializeComponent()
        {
            this.lblCaption = new Label();
            this.lblMessage = new Label();
            this.btnOK = new Button();
            this.btnYes = new Button();
            this.btnNo = new Button();
            base.SuspendLayout();
            this.lblCaption.BackColor = Color.Navy;
            this.lblCaption.Font = new Font("Arial", 12f, FontStyle.Bold);
            this.lblCaption.ForeColor = Color.White;
            this.lblCaption.Location = new Point(0, 0);
            this.lblCaption.Name = "lblCaption";
            this.lblCaption.Size = new Size(218, 24);
            this.lblCaption.Text = "Caption";
            this.lblCaption.TextAlign = ContentAlignment.MiddleCenter;
            this.lblMessage.Font = new Font("Arial", 10f, FontStyle.Bold);
            this.lblMessage.Location = new Point(6, 30);
            this.lblMessage.Name = "lblMessage";
            this.lblMessage.Size = new Size(206, 98);
            this.lblMessage.Text = "Message";
            this.lblMessage.TextAlign = ContentAlignment.MiddleCenter;
            this.btnOK.BackColor = Color.OrangeRed;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Font = new Font("Arial", 14f, FontStyle.Bold);
            this.btnOK.ForeColor = Color.White;
            this.btnOK.Location = new Point(62, 134);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(93, 31);
            this.btnOK.TabIndex = 0;
            this.btnOK.Text = "OK";
            this.btnYes.BackColor = Color.OrangeRed;
            this.btnYes.DialogResult = DialogResult.Yes;
            this.btnYes.Font = new Font("Arial", 14f, FontStyle.Bold);
            this.btnYes.ForeColor = Color.White;
            this.btnYes.Location = new Point(10, 134);
            this.btnYes.Name = "btnYes";
            this.btnYes.Size = new Size(93, 31);
            this.btnYes.TabIndex = 1;
            this.btnYes.Text = "Yes";
            this.btnNo.BackColor = Color.OrangeRed;
            this.btnNo.DialogResult = DialogResult.No;
            this.btnNo.Font = new Font("Arial", 14f, FontStyle.Bold);
            this.btnNo.ForeColor = Color.White;
            this.btnNo.Location = new Point(115, 134);
            this.btnNo.Name = "btnNo";
            this.btnNo.Size = new Size(93, 31);
            this.btnNo.TabIndex = 2;
            this.btnNo.Text = "No";
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Window;
            base.ClientSize = new Size(218, 170);
            this.ControlBox = false;
            base.Controls.Add(this.lblCaption);
            base.Controls.Add(this.lblMessage);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnYes);
            base.Controls.Add(this.btnNo);
            // Placed over the middle of the 240x320 screen, like frmFirmwareUpdateProgress, and
            // kept on top so it also shows over that (top-most) dialog.
            base.StartPosition = FormStartPosition.Manual;
            base.Location = new Point(10, 60);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            base.Name = "Messagebox";
            this.Text = "Message";
            this.TopMost = true;
            base.ResumeLayout(false);
        }
    }
}
