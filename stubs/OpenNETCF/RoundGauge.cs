// Stand-in for OpenNETCF.Windows.Forms.RoundGauge, the dial control of the OpenNETCF libraries, with
// only the members this program calls: it paints the bezel, the warn zones, the ticks, the needle
// and (when ValueDigits is 0 or more) the value from the properties the program sets.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace OpenNETCF.Windows.Forms
{
    /// <summary>
    /// A round dial. The scale sweeps 270 degrees clockwise from bottom left (MinValue) over the
    /// top to bottom right (MaxValue); a needle outside the scale stops at its end.
    /// </summary>
    public class RoundGauge : Control
    {
        private const float kStartAngle = 135f;
        private const float kSweepAngle = 270f;

        private float _minValue = 0f;
        private float _maxValue = 100f;
        private float _value = 0f;
        private float _tickInterval = 10f;
        private float _lowWarnValue = 0f;
        private float _highWarnValue = 100f;
        private Color _lowWarnColor = Color.Red;
        private Color _highWarnColor = Color.Red;
        private Color _bezelColor = Color.Gray;
        private short _bezelWidth = 10;
        private int _needleWidth = 6;
        private int _valueDigits = 0;
        private bool _showTickLabels = true;

        public RoundGauge()
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
        }

        #region Properties

        public float MinValue
        {
            get { return _minValue; }
            set { _minValue = value; Invalidate(); }
        }

        public float MaxValue
        {
            get { return _maxValue; }
            set { _maxValue = value; Invalidate(); }
        }

        public float Value
        {
            get { return _value; }
            set { _value = value; Invalidate(); }
        }

        /// <summary>
        /// Distance between ticks, from MinValue; 0 or less paints no ticks.
        /// </summary>
        public float TickInterval
        {
            get { return _tickInterval; }
            set { _tickInterval = value; Invalidate(); }
        }

        /// <summary>
        /// The low warn zone runs from MinValue to this value.
        /// </summary>
        public float LowWarnValue
        {
            get { return _lowWarnValue; }
            set { _lowWarnValue = value; Invalidate(); }
        }

        /// <summary>
        /// The high warn zone runs from this value to MaxValue.
        /// </summary>
        public float HighWarnValue
        {
            get { return _highWarnValue; }
            set { _highWarnValue = value; Invalidate(); }
        }

        public Color LowWarnColor
        {
            get { return _lowWarnColor; }
            set { _lowWarnColor = value; Invalidate(); }
        }

        public Color HighWarnColor
        {
            get { return _highWarnColor; }
            set { _highWarnColor = value; Invalidate(); }
        }

        public Color BezelColor
        {
            get { return _bezelColor; }
            set { _bezelColor = value; Invalidate(); }
        }

        public short BezelWidth
        {
            get { return _bezelWidth; }
            set { _bezelWidth = value; Invalidate(); }
        }

        /// <summary>
        /// Width of the needle at the hub; it tapers to a point.
        /// </summary>
        public int NeedleWidth
        {
            get { return _needleWidth; }
            set { _needleWidth = value; Invalidate(); }
        }

        /// <summary>
        /// Decimal places of the value written under the hub; less than 0 writes no value.
        /// </summary>
        public int ValueDigits
        {
            get { return _valueDigits; }
            set { _valueDigits = value; Invalidate(); }
        }

        public bool ShowTickLabels
        {
            get { return _showTickLabels; }
            set { _showTickLabels = value; Invalidate(); }
        }

        #endregion

        #region Painting

        protected override void OnPaint(PaintEventArgs e)
        {
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;
            g.Clear(BackColor);

            float radius = Math.Min(ClientSize.Width, ClientSize.Height) / 2f - 1f;
            if (radius <= 0)
            {
                return;
            }
            PointF centre = new PointF(ClientSize.Width / 2f, ClientSize.Height / 2f);
            float bezel = Math.Max(0, Math.Min((float)_bezelWidth, radius / 2f));

            // bezel: a ring of BezelColor around the face
            using (SolidBrush bezelBrush = new SolidBrush(_bezelColor))
            {
                g.FillEllipse(bezelBrush, centre.X - radius, centre.Y - radius, radius * 2, radius * 2);
            }
            float faceRadius = radius - bezel;
            using (SolidBrush faceBrush = new SolidBrush(BackColor))
            {
                g.FillEllipse(faceBrush, centre.X - faceRadius, centre.Y - faceRadius, faceRadius * 2, faceRadius * 2);
            }
            using (Pen edgePen = new Pen(ForeColor))
            {
                g.DrawEllipse(edgePen, centre.X - radius, centre.Y - radius, radius * 2, radius * 2);
                g.DrawEllipse(edgePen, centre.X - faceRadius, centre.Y - faceRadius, faceRadius * 2, faceRadius * 2);
            }

            // warn zones: bands just inside the face edge
            float bandWidth = Math.Max(3f, faceRadius / 10f);
            float bandRadius = faceRadius - 2f - bandWidth / 2f;
            DrawBand(g, centre, bandRadius, bandWidth, _minValue, _lowWarnValue, _lowWarnColor);
            DrawBand(g, centre, bandRadius, bandWidth, _highWarnValue, _maxValue, _highWarnColor);

            // ticks, with their labels inside them
            float tickOuter = faceRadius - 2f;
            float tickInner = tickOuter - bandWidth - 4f;
            if (_tickInterval > 0 && _maxValue > _minValue)
            {
                using (Pen tickPen = new Pen(ForeColor, 2f))
                using (SolidBrush textBrush = new SolidBrush(ForeColor))
                {
                    int tickCount = (int)Math.Floor((_maxValue - _minValue) / _tickInterval + 0.0001);
                    for (int i = 0; i <= tickCount; i++)
                    {
                        float tickValue = _minValue + i * _tickInterval;
                        double angle = ValueToAngle(tickValue) * Math.PI / 180.0;
                        g.DrawLine(tickPen, PointAt(centre, tickInner, angle), PointAt(centre, tickOuter, angle));
                        if (_showTickLabels)
                        {
                            string label = tickValue.ToString();
                            SizeF labelSize = g.MeasureString(label, Font);
                            // keeps the label's box just inside the tick, whatever the angle
                            float inset = (float)(Math.Abs(Math.Cos(angle)) * labelSize.Width / 2 + Math.Abs(Math.Sin(angle)) * labelSize.Height / 2);
                            PointF labelCentre = PointAt(centre, tickInner - 2f - inset, angle);
                            g.DrawString(label, Font, textBrush, labelCentre.X - labelSize.Width / 2f, labelCentre.Y - labelSize.Height / 2f);
                        }
                    }
                }
            }

            // value under the hub
            if (_valueDigits >= 0)
            {
                string text = _value.ToString("F" + _valueDigits);
                SizeF textSize = g.MeasureString(text, Font);
                using (SolidBrush textBrush = new SolidBrush(ForeColor))
                {
                    g.DrawString(text, Font, textBrush, centre.X - textSize.Width / 2f, centre.Y + faceRadius / 2f - textSize.Height / 2f);
                }
            }

            // needle: tapers from NeedleWidth at the hub to a point at the ticks
            double needleAngle = ValueToAngle(_value) * Math.PI / 180.0;
            float halfWidth = Math.Max(1f, _needleWidth / 2f);
            PointF[] needle = new PointF[]
            {
                PointAt(centre, tickInner, needleAngle),
                PointAt(centre, halfWidth, needleAngle + Math.PI / 2),
                PointAt(centre, halfWidth / 2f, needleAngle + Math.PI),
                PointAt(centre, halfWidth, needleAngle - Math.PI / 2)
            };
            using (SolidBrush needleBrush = new SolidBrush(ForeColor))
            {
                g.FillPolygon(needleBrush, needle);
                g.FillEllipse(needleBrush, centre.X - halfWidth, centre.Y - halfWidth, halfWidth * 2, halfWidth * 2);
            }
        }

        // Paints the scale from fromValue to toValue as an arc band.
        private void DrawBand(Graphics g, PointF centre, float radius, float width, float fromValue, float toValue, Color color)
        {
            if (toValue <= fromValue || radius <= 0)
            {
                return;
            }
            float startAngle = ValueToAngle(fromValue);
            float sweep = ValueToAngle(toValue) - startAngle;
            if (sweep <= 0)
            {
                return;
            }
            using (Pen bandPen = new Pen(color, width))
            {
                g.DrawArc(bandPen, centre.X - radius, centre.Y - radius, radius * 2, radius * 2, startAngle, sweep);
            }
        }

        // Angle in degrees, clockwise from 3 o'clock, of a value on the scale.
        private float ValueToAngle(float value)
        {
            float fraction = 0f;
            if (_maxValue > _minValue)
            {
                fraction = (value - _minValue) / (_maxValue - _minValue);
            }
            fraction = Math.Max(0f, Math.Min(1f, fraction));
            return kStartAngle + fraction * kSweepAngle;
        }

        private static PointF PointAt(PointF centre, float distance, double angleRadians)
        {
            return new PointF(centre.X + (float)(distance * Math.Cos(angleRadians)),
                              centre.Y + (float)(distance * Math.Sin(angleRadians)));
        }

        #endregion
    }
}
