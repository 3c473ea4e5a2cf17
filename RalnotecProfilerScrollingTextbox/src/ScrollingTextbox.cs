/*
 * Scrolls a text box's contents like a marquee when the text is too wide to fit. Setting Text
 * stops any running timer, stores the value and measures its pixel width. If it is wider than the
 * control outside design mode, a 200 ms timer rotates the shown text by one character per tick.
 * The getter keeps returning the unrotated value.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace Ralnotec.Profiler.ScrollingTextbox
{
    public class ScrollingTextbox : System.Windows.Forms.TextBox
    {
        private string _originalText;
        private string _currentText;
        private System.Windows.Forms.Timer _tmrUpdate = new Timer();

        public ScrollingTextbox() : base()
        {
        }

        public override string Text
        {
            get
            {
                return _originalText;
            }
            set
            {
                // Disabling first stops the earlier timer from rotating the new text.
                if (_tmrUpdate != null)
                    _tmrUpdate.Enabled = false;

                base.Text = value;
                _originalText = value;
                _currentText = value;

                Graphics g = this.CreateGraphics();
                Font f = new Font(this.Font.Name, this.Font.Size, this.Font.Style);

                //Yo are seriously gonna have to estimate this.
                float sz = g.MeasureString(_originalText, f).Width;
                f.Dispose();
                g.Dispose();
                if (sz > this.Size.Width)
                {
                    if (this.Site == null || !this.Site.DesignMode)
                    {
                        _tmrUpdate = new Timer { Interval = 200 };
                        _tmrUpdate.Tick += new EventHandler(tmrUpdate_Tick);
                        _tmrUpdate.Enabled = true;
                    }
                }
            }
        }

        private void tmrUpdate_Tick(object sender, EventArgs e)
        {
            string tmpStr = base.Text;
            // Moves the first character to the end, so "abcd" shows as "bcda" after one tick.
            tmpStr = tmpStr.Substring(1, tmpStr.Length - 1) + tmpStr.Substring(0, 1);
            base.Text = tmpStr;
        }
    }
}
