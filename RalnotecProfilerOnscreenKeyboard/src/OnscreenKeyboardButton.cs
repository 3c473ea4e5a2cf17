using System;
using System.Windows.Forms;
using System.Drawing;
using Ralnotec.Profiler.Sound;

namespace Ralnotec.Profiler.OnscreenKeyboard
{
    public class OnscreenKeyboardButton : Button
    {

        char _key = '?';
        TextBox _textBox = null;
        bool _shiftPressed = false;

        public char Key
        {
            get { return ShiftPressed ? _key.ToString().ToUpper()[0] : _key; }
            set
            {
                _key = value;

                // Only ASCII 'A'–'Z' (65–90) are folded to lower case by adding 32, so the stored
                // key is lower-case and Key adds case back from ShiftPressed. Wider chars are
                // checked whole, so they are kept as they are.
                if (_key >= 65 && _key <= 90)
                {
                    _key = (char)(_key + 32);
                }
                SetButtonText();
            }
        }

        public TextBox TextBox
        {
            get { return _textBox; }
            set { _textBox = value; }
        }

        public bool ShiftPressed
        {
            get { return _shiftPressed; }
            set
            { 
                _shiftPressed = value;
                SetButtonText();
            }
        }

        private void SetButtonText()
        {
            this.Text = this.Key.ToString();
        }

        public OnscreenKeyboardButton()
        {
            Size = new Size(20,30);
            Font = new Font("Arial", 14, FontStyle.Bold);
        }

        protected override void OnClick(EventArgs e)
        {
            Sound.Sound.PlayTapSound();
            // Assumes TextBox is set; it starts null.
            TextBox.Text += Key;        

            // Caret goes to the end so the appended letter stays visible.
            TextBox.SelectionStart = TextBox.Text.Length;
            TextBox.ScrollToCaret();
            TextBox.Refresh();
            base.OnClick(e);
        }

    }
}
