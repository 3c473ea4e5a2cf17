/*
 * Lets the user pick one file from one folder. The caller sets Filter and CurrentDirectory before
 * showing the form, and the Load handler lists the matching files. The list box holds the bare
 * names while _files holds the full paths at the same indexes, so the selected index maps straight
 * to a path. OK copies that path into SelectedFile and closes with DialogResult.OK; Cancel closes
 * with DialogResult.Cancel and leaves SelectedFile unchanged.
 */
namespace Ralnotec.Profiler.FileDialog
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.IO;
    using System.Text.RegularExpressions;
    using System.Windows.Forms;

    /// <summary>
    /// Modal file picker sized for the 240x320 screen: lists the files in CurrentDirectory whose
    /// names match Filter and hands back the chosen one in SelectedFile on OK.
    /// </summary>
    public class OpenFileDialog : Form
    {
        private System.ComponentModel.IContainer components;
        private Label lblFolder;
        private ListBox lstFiles;
        private Button btnOK;
        private Button btnCancel;
        private string _filter = "*";
        private string _currentDirectory = "";
        private string _selectedFile;
        // Full paths of the listed files, in list order.
        private List<string> _files = new List<string>();

        public OpenFileDialog()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// A bare file name pattern such as "*.hex"; '*' and '?' are wildcards and case is ignored,
        /// as on the Windows file systems.
        /// </summary>
        public string Filter
        {
            get
            {
                return this._filter;
            }
            set
            {
                this._filter = value;
            }
        }

        /// <summary>
        /// Read only by the Load handler, so a change after the form has first been shown does not
        /// refresh the list.
        /// </summary>
        public string CurrentDirectory
        {
            get
            {
                return this._currentDirectory;
            }
            set
            {
                this._currentDirectory = value;
            }
        }

        /// <summary>
        /// Full path of the file chosen with OK; null until then.
        /// </summary>
        public string SelectedFile
        {
            get
            {
                return this._selectedFile;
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

        private void OpenFileDialog_Load(object sender, EventArgs e)
        {
            this.lblFolder.Text = this._currentDirectory;
            this.lstFiles.Items.Clear();
            this._files.Clear();
            // A folder that does not exist lists nothing.
            if (Directory.Exists(this._currentDirectory))
            {
                // Escaping first makes every character literal, then the escaped \* and \? become
                // .* and . again; for example "*.hex" becomes ^.*\.hex$, which matches "A.HEX" but
                // not "a.hex.bak".
                Regex pattern = new Regex("^" + Regex.Escape(this._filter).Replace(@"\*", ".*").Replace(@"\?", ".") + "$", RegexOptions.IgnoreCase);
                string[] files = Directory.GetFiles(this._currentDirectory);
                // Ordered without regard to case, and _files and the list box are filled in this
                // one order so their indexes stay paired.
                Array.Sort(files, StringComparer.OrdinalIgnoreCase);
                foreach (string file in files)
                {
                    string name = Path.GetFileName(file);
                    if (pattern.IsMatch(name))
                    {
                        this._files.Add(Path.GetFullPath(file));
                        this.lstFiles.Items.Add(name);
                    }
                }
            }
            // Preselecting the first file lets OK work without a tap; OK stays disabled while
            // nothing is listed.
            if (this.lstFiles.Items.Count > 0)
            {
                this.lstFiles.SelectedIndex = 0;
            }
            this.btnOK.Enabled = this.lstFiles.Items.Count > 0;
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // A double-click on the list also lands here, so with no selection nothing happens
            // instead of reading _files at -1.
            if (this.lstFiles.SelectedIndex < 0)
            {
                return;
            }
            this._selectedFile = this._files[this.lstFiles.SelectedIndex];
            base.DialogResult = DialogResult.OK;
            base.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            base.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        private void InitializeComponent()
        {
            this.lblFolder = new Label();
            this.lstFiles = new ListBox();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            base.SuspendLayout();
            this.lblFolder.Font = new Font("Arial", 9f, FontStyle.Regular);
            this.lblFolder.Location = new Point(3, 3);
            this.lblFolder.Name = "lblFolder";
            this.lblFolder.Size = new Size(232, 18);
            this.lblFolder.Text = "Folder";
            this.lstFiles.Font = new Font("Arial", 10f, FontStyle.Bold);
            this.lstFiles.Location = new Point(3, 24);
            this.lstFiles.Name = "lstFiles";
            this.lstFiles.Size = new Size(232, 214);
            this.lstFiles.TabIndex = 0;
            this.lstFiles.DoubleClick += new EventHandler(this.btnOK_Click);
            this.btnCancel.BackColor = Color.OrangeRed;
            this.btnCancel.Font = new Font("Arial", 14f, FontStyle.Bold);
            this.btnCancel.ForeColor = Color.White;
            this.btnCancel.Location = new Point(0, 245);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(118, 50);
            this.btnCancel.TabIndex = 2;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.btnOK.BackColor = Color.OrangeRed;
            this.btnOK.Font = new Font("Arial", 14f, FontStyle.Bold);
            this.btnOK.ForeColor = Color.White;
            this.btnOK.Location = new Point(120, 245);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(118, 50);
            this.btnOK.TabIndex = 1;
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.BackColor = SystemColors.Window;
            base.ClientSize = new Size(238, 295);
            this.ControlBox = false;
            base.Controls.Add(this.lblFolder);
            base.Controls.Add(this.lstFiles);
            base.Controls.Add(this.btnOK);
            base.Controls.Add(this.btnCancel);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            base.Name = "OpenFileDialog";
            this.Text = "Open File";
            base.Load += new EventHandler(this.OpenFileDialog_Load);
            base.ResumeLayout(false);
        }
    }
}
