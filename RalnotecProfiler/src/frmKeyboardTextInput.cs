/*
 * Collects a line of text from on-screen keys. The constructor points every character key (the
 * rows built by AddKeyRow plus the space key) at txtValue, the shift key switches their case
 * together, and backspace trims the last character. OK copies the box into Value and closes with
 * DialogResult.OK; Cancel leaves Value at the initial text. The caller reads Value and
 * AddNoteChecked after the dialog closes, and frmMain supplies the key sounds.
 */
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
            // The space key is created directly in InitializeComponent rather than by AddKeyRow,
            // so it is added here to get the TextBox and shift updates too.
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
            // The box is read-only, so the text is cut here: "abc" becomes "ab" and an empty box
            // stays empty; the caret is then put back at the end.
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
            // Example: "zxcvbnm" from x 38 puts z at 38 and m at 38 + 6 * 23 = 176, ending at 198,
            // just left of backspace at 200.
            foreach (char key in keys)
            {
                OnscreenKeyboardButton button = new OnscreenKeyboardButton();
                button.Key = key;
                button.Location = new Point(x, y);
                button.Name = "btn" + key;
                button.Size = new Size(22, 30);
                button.TextBox = null;
                this.panel1.Controls.Add(button);
                this._keyboardButtons.Add(button);
                x += 23;
            }
        }

        /// <summary>
        /// The rows start at x 4, 4, 15 and 38, so each lower row is indented; the shift key fills
        /// x 4 to 36 of the bottom letter row.
        /// </summary>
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
            this.panel1.SuspendLayout();
            this.SuspendLayout();
            this.btnOK.BackColor = Color.OrangeRed;
            this.btnOK.Font = new Font("Arial", 14f, FontStyle.Bold);
            this.btnOK.ForeColor = Color.White;
            this.btnOK.Location = new Point(118, 245);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(120, 50);
            this.btnOK.Text = "OK";
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnBack.BackColor = Color.OrangeRed;
            this.btnBack.Font = new Font("Arial", 14f, FontStyle.Bold);
            this.btnBack.ForeColor = Color.White;
            this.btnBack.Location = new Point(0, 245);
            this.btnBack.Name = "btnBack";
            this.btnBack.Size = new Size(116, 50);
            this.btnBack.Text = "Cancel";
            this.btnBack.Click += new EventHandler(this.btnBack_Click);
            this.AddKeyRow("1234567890", 4, 3);
            this.AddKeyRow("qwertyuiop", 4, 36);
            this.AddKeyRow("asdfghjkl", 15, 69);
            this.AddKeyRow("zxcvbnm", 38, 102);
            this.panel1.Controls.Add(this.btnShift);
            this.panel1.Controls.Add(this.btnBackspace);
            this.panel1.Controls.Add(this.btnSpace);
            this.panel1.Location = new Point(0, 40);
            this.panel1.Name = "panel1";
            this.panel1.Size = new Size(238, 168);
            this.btnShift.Font = new Font("Arial", 10f, FontStyle.Bold);
            this.btnShift.Location = new Point(4, 102);
            this.btnShift.Name = "btnShift";
            this.btnShift.Size = new Size(33, 30);
            this.btnShift.Text = "Aa";
            this.btnShift.Click += new EventHandler(this.btnShift_Click);
            this.btnBackspace.Font = new Font("Arial", 12f, FontStyle.Bold);
            this.btnBackspace.Location = new Point(200, 102);
            this.btnBackspace.Name = "btnBackspace";
            this.btnBackspace.Size = new Size(33, 30);
            this.btnBackspace.Text = "<-";
            this.btnBackspace.Click += new EventHandler(this.btnBackspace_Click);
            this.btnSpace.Key = ' ';
            this.btnSpace.Location = new Point(38, 135);
            this.btnSpace.Name = "btnSpace";
            this.btnSpace.ShiftPressed = false;
            this.btnSpace.Size = new Size(160, 30);
            this.btnSpace.TextBox = null;
            this.chkAddNote.Font = new Font("Arial", 10f, FontStyle.Bold);
            this.chkAddNote.Location = new Point(6, 212);
            this.chkAddNote.Name = "chkAddNote";
            this.chkAddNote.Size = new Size(228, 24);
            this.chkAddNote.Text = "Add note to the notes list";
            this.txtValue.Font = new Font("Arial", 12f, FontStyle.Bold);
            this.txtValue.Location = new Point(3, 3);
            this.txtValue.Multiline = true;
            this.txtValue.Name = "txtValue";
            this.txtValue.ReadOnly = true;
            this.txtValue.Size = new Size(230, 31);
            this.txtValue.KeyPress += new KeyPressEventHandler(this.txtValue_KeyPress);
            this.AutoScaleDimensions = new SizeF(96f, 96f);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.AutoScroll = true;
            base.ClientSize = new Size(238, 295);
            this.ControlBox = false;
            this.Controls.Add(this.txtValue);
            this.Controls.Add(this.panel1);
            this.Controls.Add(this.chkAddNote);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnBack);
            this.Name = "frmKeyboardTextInput";
            this.Text = "Keyboard Input";
            this.panel1.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private void txtValue_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Marks Enter's carriage return as handled so the box does no further processing of
            // it; other keys pass through.
            if (e.KeyChar == '\r')
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// Initialised as a field, so the list already exists when the constructor first calls
        /// InitializeComponent and AddKeyRow fills it.
        /// </summary>
        private List<OnscreenKeyboardButton> _keyboardButtons = new List<OnscreenKeyboardButton>();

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
