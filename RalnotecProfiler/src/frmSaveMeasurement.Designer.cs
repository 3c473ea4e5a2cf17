namespace Ralnotec.Profiler
{
    public partial class frmSaveMeasurement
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
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(frmSaveMeasurement));
            this.imgBack = new System.Windows.Forms.PictureBox();
            this.lblFolder = new System.Windows.Forms.Label();
            this.txtNotes = new System.Windows.Forms.TextBox();
            this.lblNotes = new System.Windows.Forms.Label();
            this.cboFolder = new System.Windows.Forms.ComboBox();
            this.cboMachine = new System.Windows.Forms.ComboBox();
            this.lblMachine = new System.Windows.Forms.Label();
            this.imSave = new System.Windows.Forms.PictureBox();
            this.cboNotes = new System.Windows.Forms.ComboBox();
            this.cboUser = new System.Windows.Forms.ComboBox();
            this.label1 = new System.Windows.Forms.Label();
            this.imgKeyboard = new System.Windows.Forms.PictureBox();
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
            // lblFolder
            // 
            this.lblFolder.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblFolder.Location = new System.Drawing.Point(0, 52);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new System.Drawing.Size(93, 20);
            this.lblFolder.Text = "Folder";
            // 
            // txtNotes
            // 
            this.txtNotes.AcceptsReturn = true;
            this.txtNotes.Font = new System.Drawing.Font("Arial", 12F, System.Drawing.FontStyle.Bold);
            this.txtNotes.Location = new System.Drawing.Point(3, 173);
            this.txtNotes.Multiline = true;
            this.txtNotes.Name = "txtNotes";
            this.txtNotes.ReadOnly = true;
            this.txtNotes.Size = new System.Drawing.Size(228, 69);
            this.txtNotes.TabIndex = 4;
            this.txtNotes.Text = "TEST TEXT OVER A VERY LONG LINE INDEED SO IT WRAPS";
            // 
            // lblNotes
            // 
            this.lblNotes.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblNotes.Location = new System.Drawing.Point(0, 140);
            this.lblNotes.Name = "lblNotes";
            this.lblNotes.Size = new System.Drawing.Size(231, 20);
            this.lblNotes.Text = "Notes";
            // 
            // cboFolder
            // 
            this.cboFolder.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular);
            this.cboFolder.Location = new System.Drawing.Point(82, 48);
            this.cboFolder.Name = "cboFolder";
            this.cboFolder.Size = new System.Drawing.Size(153, 28);
            this.cboFolder.TabIndex = 1;
            this.cboFolder.SelectedIndexChanged += new System.EventHandler(this.cboFolder_SelectedIndexChanged);
            // 
            // cboMachine
            // 
            this.cboMachine.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular);
            this.cboMachine.Location = new System.Drawing.Point(82, 92);
            this.cboMachine.Name = "cboMachine";
            this.cboMachine.Size = new System.Drawing.Size(153, 28);
            this.cboMachine.TabIndex = 2;
            this.cboMachine.SelectedIndexChanged += new System.EventHandler(this.cboMachine_SelectedIndexChanged);
            // 
            // lblMachine
            // 
            this.lblMachine.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.lblMachine.Location = new System.Drawing.Point(0, 96);
            this.lblMachine.Name = "lblMachine";
            this.lblMachine.Size = new System.Drawing.Size(231, 20);
            this.lblMachine.Text = "Machine";
            // 
            // imSave
            // 
            this.imSave.Image = ((System.Drawing.Image)(resources.GetObject("imSave.Image")));
            this.imSave.Location = new System.Drawing.Point(120, 245);
            this.imSave.Name = "imSave";
            this.imSave.Size = new System.Drawing.Size(120, 50);
            this.imSave.Click += new System.EventHandler(this.imgOK_Click);
            // 
            // cboNotes
            // 
            this.cboNotes.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular);
            this.cboNotes.Location = new System.Drawing.Point(82, 136);
            this.cboNotes.Name = "cboNotes";
            this.cboNotes.Size = new System.Drawing.Size(153, 28);
            this.cboNotes.TabIndex = 3;
            this.cboNotes.SelectedIndexChanged += new System.EventHandler(this.cboNotes_SelectedIndexChanged);
            // 
            // cboUser
            // 
            this.cboUser.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Regular);
            this.cboUser.Location = new System.Drawing.Point(82, 4);
            this.cboUser.Name = "cboUser";
            this.cboUser.Size = new System.Drawing.Size(153, 28);
            this.cboUser.TabIndex = 0;
            this.cboUser.SelectedIndexChanged += new System.EventHandler(this.cboUser_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.Font = new System.Drawing.Font("Arial", 14F, System.Drawing.FontStyle.Bold);
            this.label1.Location = new System.Drawing.Point(3, 8);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(74, 20);
            this.label1.Text = "User";
            // 
            // imgKeyboard
            // 
            this.imgKeyboard.Image = ((System.Drawing.Image)(resources.GetObject("imgKeyboard.Image")));
            this.imgKeyboard.Location = new System.Drawing.Point(60, 245);
            this.imgKeyboard.Name = "imgKeyboard";
            this.imgKeyboard.Size = new System.Drawing.Size(60, 50);
            this.imgKeyboard.Click += new System.EventHandler(this.imgKeyboard_Click);
            // 
            // frmSaveMeasurement
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.SystemColors.Window;
            this.ClientSize = new System.Drawing.Size(238, 295);
            this.ControlBox = false;
            this.Controls.Add(this.imgKeyboard);
            this.Controls.Add(this.cboUser);
            this.Controls.Add(this.label1);
            this.Controls.Add(this.cboNotes);
            this.Controls.Add(this.imSave);
            this.Controls.Add(this.cboMachine);
            this.Controls.Add(this.lblMachine);
            this.Controls.Add(this.cboFolder);
            this.Controls.Add(this.lblNotes);
            this.Controls.Add(this.txtNotes);
            this.Controls.Add(this.lblFolder);
            this.Controls.Add(this.imgBack);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "frmSaveMeasurement";
            this.Text = "Save Recording";
            this.Load += new System.EventHandler(this.frmSaveMeasurement_Load);
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.PictureBox imgBack;
        private System.Windows.Forms.Label lblFolder;
        private System.Windows.Forms.TextBox txtNotes;
        private System.Windows.Forms.Label lblNotes;
        private System.Windows.Forms.ComboBox cboFolder;
        private System.Windows.Forms.ComboBox cboMachine;
        private System.Windows.Forms.Label lblMachine;
        private System.Windows.Forms.PictureBox imSave;
        private System.Windows.Forms.ComboBox cboNotes;
        private System.Windows.Forms.ComboBox cboUser;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.PictureBox imgKeyboard;
    }
}
