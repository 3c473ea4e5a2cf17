namespace Ralnotec.Profiler
{
    using System;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;
    using Ralnotec.Profiler.OnscreenKeyboard;

    /// <summary>
    /// On-screen text keypad (digits, letters with a shift key, space and backspace), laid out
    /// like frmKeyboardNumericInput. With showAddNote it also offers the "add note" check box.
    /// </summary>
    public class frmKeyboardTextInput : Form
    {
        private System.ComponentModel.IContainer components;
        private Button btnOK;
        private Button btnBack;
        private Panel panel1;
        private Button btnBackspace;
        private Button btnShift;
        private OnscreenKeyboardButton btnSpace;
        private CheckBox chkAddNote;
        private TextBox txtValue;
        private bool _shiftPressed;
        private frmMain _frmMain;
        private string _value;

        public frmKeyboardTextInput(frmMain frmMain, string prompt, string initialValue, bool showAddNote)
        {
            this.InitializeComponent();
            this._frmMain = frmMain;
            this.Text = prompt;
            this._value = initialValue;
            this.txtValue.Text = this._value;
            // Puts the caret after the existing text so new letters follow it.
            this.txtValue.Select(this.txtValue.Text.Length, 0);
            this.chkAddNote.Visible = showAddNote;
            this._keyboardButtons.Add(this.btnSpace);
            // The keys write into txtValue; they start in lower case.
            foreach (OnscreenKeyboardButton button in this._keyboardButtons)
            {
                button.TextBox = this.txtValue;
                button.ShiftPressed = false;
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

        private void btnBackspace_Click(object sender, EventArgs e)
        {
            this._frmMain.PlayTapSound();
            // Backspace on an empty box does nothing except play the tap sound.
            if (this.txtValue.Text.Length > 0)
            {
                this.txtValue.Text = this.txtValue.Text.Remove(this.txtValue.Text.Length - 1, 1);
                this.txtValue.Select(this.txtValue.Text.Length, 0);
            }
        }

        private void btnShift_Click(object sender, EventArgs e)
        {
            this._frmMain.PlayTapSound();
            // Shift stays on until pressed again; the letter keys show the case they type.
            this._shiftPressed = !this._shiftPressed;
            foreach (OnscreenKeyboardButton button in this._keyboardButtons)
            {
                button.ShiftPressed = this._shiftPressed;
            }
        }

        private void btnBack_Click(object sender, EventArgs e)
        {
            this._frmMain.PlayBackSound();
            // Cancelling leaves Value at the initial value.
            base.DialogResult = DialogResult.Cancel;
            base.Close();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            this._frmMain.PlayOKSound();
            base.DialogResult = DialogResult.OK;
            // Value takes the box text only on OK.
            this.Value = this.txtValue.Text;
            base.Close();
        }

        // Adds one row of character keys to panel1, 23 pixels apart from x.
        private void AddKeyRow(string keys, int x, int y)
        {
            foreach (char key in keys)
            {
                OnscreenKeyboardButton button = new OnscreenKeyboardButton();
                button.Key = key;
                ((Control)button).Location = new Point(x, y);
                ((Control)button).Name = "btn" + key;
                ((Control)button).Size = new Size(22, 30);
                button.TextBox = null;
                ((Control)this.panel1).Controls.Add(button);
                this._keyboardButtons.Add(button);
                x += 23;
            }
        }

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnBack = new System.Windows.Forms.Button();
            this.panel1 = new System.Windows.Forms.Panel();
            this.btnBackspace = new System.Windows.Forms.Button();
            this.btnShift = new System.Windows.Forms.Button();
            this.btnSpace = new OnscreenKeyboardButton();
            this.chkAddNote = new System.Windows.Forms.CheckBox();
            this.txtValue = new System.Windows.Forms.TextBox();
            ((Control)this.panel1).SuspendLayout();
            ((Control)this).SuspendLayout();
            this.btnOK.BackColor = Color.OrangeRed;
            ((Control)this.btnOK).Font = new Font("Arial", 14f, FontStyle.Bold);
            this.btnOK.ForeColor = Color.White;
            ((Control)this.btnOK).Location = new Point(0x76, 0xf5);
            ((Control)this.btnOK).Name = "btnOK";
            ((Control)this.btnOK).Size = new Size(120, 50);
            ((Control)this.btnOK).Text = "OK";
            ((Control)this.btnOK).Click += new EventHandler(this.btnOK_Click);
            this.btnBack.BackColor = Color.OrangeRed;
            ((Control)this.btnBack).Font = new Font("Arial", 14f, FontStyle.Bold);
            this.btnBack.ForeColor = Color.White;
            ((Control)this.btnBack).Location = new Point(0, 0xf5);
            ((Control)this.btnBack).Name = "btnBack";
            ((Control)this.btnBack).Size = new Size(116, 50);
            ((Control)this.btnBack).Text = "Cancel";
            ((Control)this.btnBack).Click += new EventHandler(this.btnBack_Click);
            this.AddKeyRow("1234567890", 4, 3);
            this.AddKeyRow("qwertyuiop", 4, 36);
            this.AddKeyRow("asdfghjkl", 15, 69);
            this.AddKeyRow("zxcvbnm", 38, 102);
            ((Control)this.panel1).Controls.Add(this.btnShift);
            ((Control)this.panel1).Controls.Add(this.btnBackspace);
            ((Control)this.panel1).Controls.Add(this.btnSpace);
            ((Control)this.panel1).Location = new Point(0, 40);
            ((Control)this.panel1).Name = "panel1";
            ((Control)this.panel1).Size = new Size(0xee, 168);
            ((Control)this.btnShift).Font = new Font("Arial", 10f, FontStyle.Bold);
            ((Control)this.btnShift).Location = new Point(4, 102);
            ((Control)this.btnShift).Name = "btnShift";
            ((Control)this.btnShift).Size = new Size(33, 30);
            ((Control)this.btnShift).Text = "Aa";
            ((Control)this.btnShift).Click += new EventHandler(this.btnShift_Click);
            ((Control)this.btnBackspace).Font = new Font("Arial", 12f, FontStyle.Bold);
            ((Control)this.btnBackspace).Location = new Point(200, 102);
            ((Control)this.btnBackspace).Name = "btnBackspace";
            ((Control)this.btnBackspace).Size = new Size(33, 30);
            ((Control)this.btnBackspace).Text = "<-";
            ((Control)this.btnBackspace).Click += new EventHandler(this.btnBackspace_Click);
            this.btnSpace.Key = ' ';
            ((Control)this.btnSpace).Location = new Point(38, 135);
            ((Control)this.btnSpace).Name = "btnSpace";
            this.btnSpace.ShiftPressed = false;
            ((Control)this.btnSpace).Size = new Size(160, 30);
            this.btnSpace.TextBox = null;
            ((Control)this.chkAddNote).Font = new Font("Arial", 10f, FontStyle.Bold);
            ((Control)this.chkAddNote).Location = new Point(6, 212);
            ((Control)this.chkAddNote).Name = "chkAddNote";
            ((Control)this.chkAddNote).Size = new Size(228, 24);
            ((Control)this.chkAddNote).Text = "Add note to the notes list";
            ((Control)this.txtValue).Font = new Font("Arial", 12f, FontStyle.Bold);
            ((Control)this.txtValue).Location = new Point(3, 3);
            this.txtValue.Multiline = true;
            ((Control)this.txtValue).Name = "txtValue";
            this.txtValue.ReadOnly = true;
            ((Control)this.txtValue).Size = new Size(230, 0x1f);
            ((Control)this.txtValue).KeyPress += new KeyPressEventHandler(this.txtValue_KeyPress);
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            base.ClientSize = new Size(0xee, 0x127);
            this.ControlBox = false;
            ((Control)this).Controls.Add(this.txtValue);
            ((Control)this).Controls.Add(this.panel1);
            ((Control)this).Controls.Add(this.chkAddNote);
            ((Control)this).Controls.Add(this.btnOK);
            ((Control)this).Controls.Add(this.btnBack);
            this.Name = "frmKeyboardTextInput";
            this.Text = "Keyboard Input";
            ((Control)this.panel1).ResumeLayout(false);
            ((Control)this).ResumeLayout(false);
        }

        private void txtValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Swallows Enter so the multiline box never takes a line break into the value.
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
            }
        }

        private List<OnscreenKeyboardButton> _keyboardButtons = new List<OnscreenKeyboardButton>();

        /// <summary>
        /// Holds the initial value until OK copies the box text into it.
        /// </summary>
        public string Value
        {
            get
            {
                return this._value;
            }
            set
            {
                this._value = value;
            }
        }

        /// <summary>
        /// True when "add note" was ticked; never while the box is hidden.
        /// </summary>
        public bool AddNoteChecked
        {
            get
            {
                return this.chkAddNote.Checked;
            }
        }
    }
}
