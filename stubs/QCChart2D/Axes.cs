// Stand-in for the chart library com.quinncurtis.chart2dnetcf used by the program, with only the
// members the program calls. This file: axes, axis labels and grids, cartesian and polar.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace com.quinncurtis.chart2dnetcf
{
    /// <summary>
    /// A linear axis along the bottom (X_AXIS, at the y scale's start) or the left side (Y_AXIS,
    /// at the x scale's start) of the plot area, with tick marks at round steps of the scale.
    /// </summary>
    public class LinearAxis : GraphObj
    {
        internal readonly PhysicalCoordinates Coords;
        internal readonly int AxisType;

        private const float MajorTickLength = 5f;
        private const float MinorTickLength = 2f;

        public LinearAxis(PhysicalCoordinates coords, int axisType)
            : base(LayerAxis)
        {
            Coords = coords;
            AxisType = axisType;
        }

        internal bool IsX
        {
            get { return AxisType == X_AXIS; }
        }

        /// <summary>The major (labelled) and minor tick values of the current scale.</summary>
        internal void GetTicks(RectangleF plot, out List<double> major, out List<double> minor, out int decimals)
        {
            double start = IsX ? Coords.XStart : Coords.YStart;
            double stop = IsX ? Coords.XStop : Coords.YStop;
            // about one labelled tick per 40 pixels across, per 30 pixels upwards
            int target = Math.Max(2, (int)(IsX ? plot.Width / 40f : plot.Height / 30f));
            double step = Ticks.NiceStep(Math.Abs(stop - start), target);
            major = Ticks.Values(start, stop, step);
            minor = Ticks.Values(start, stop, step / 5);
            decimals = Ticks.Decimals(step);
        }

        /// <summary>The screen point of a value on this axis.</summary>
        internal PointF Position(double value, RectangleF plot)
        {
            return IsX ? Coords.ToScreen(value, Coords.YStart, plot) : Coords.ToScreen(Coords.XStart, value, plot);
        }

        internal override void Draw(Graphics g, Rectangle view)
        {
            RectangleF plot = Coords.PlotArea(view);
            List<double> major, minor;
            int decimals;
            GetTicks(plot, out major, out minor, out decimals);

            using (Pen pen = ChartObjAttributes.CreatePen())
            {
                double start = IsX ? Coords.XStart : Coords.YStart;
                double stop = IsX ? Coords.XStop : Coords.YStop;
                g.DrawLine(pen, Position(start, plot), Position(stop, plot));
                DrawTicks(g, pen, minor, MinorTickLength, plot);
                DrawTicks(g, pen, major, MajorTickLength, plot);
            }
        }

        private void DrawTicks(Graphics g, Pen pen, List<double> values, float length, RectangleF plot)
        {
            foreach (double v in values)
            {
                PointF p = Position(v, plot);
                // ticks point out of the plot area: down from the x axis, left from the y axis
                PointF end = IsX ? new PointF(p.X, p.Y + length) : new PointF(p.X - length, p.Y);
                g.DrawLine(pen, p, end);
            }
        }
    }

    /// <summary>
    /// The numbers at the major ticks of a LinearAxis, below the x axis or left of the y axis.
    /// </summary>
    public class NumericAxisLabels : GraphObj
    {
        private readonly LinearAxis _axis;

        public NumericAxisLabels(LinearAxis axis)
            : base(LayerAxis)
        {
            _axis = axis;
        }

        internal override void Draw(Graphics g, Rectangle view)
        {
            RectangleF plot = _axis.Coords.PlotArea(view);
            List<double> major, minor;
            int decimals;
            _axis.GetTicks(plot, out major, out minor, out decimals);
            Font font = LabelFont;

            using (Brush brush = new SolidBrush(ChartObjAttributes.LineColor))
            {
                foreach (double v in major)
                {
                    string text = v.ToString("F" + decimals, CultureInfo.CurrentCulture);
                    SizeF size = g.MeasureString(text, font);
                    PointF p = _axis.Position(v, plot);
                    float x, y;
                    if (_axis.IsX)
                    {
                        x = p.X - size.Width / 2f;
                        y = p.Y + 6f;
                    }
                    else
                    {
                        x = p.X - 6f - size.Width;
                        y = p.Y - size.Height / 2f;
                    }
                    // keep the label inside the view
                    x = Math.Max(view.Left, Math.Min(x, view.Right - size.Width));
                    y = Math.Max(view.Top, Math.Min(y, view.Bottom - size.Height));
                    g.DrawString(text, font, brush, x, y);
                }
            }
        }
    }

    /// <summary>
    /// Grid lines across the plot area at the ticks of an x axis (vertical lines) and a y axis
    /// (horizontal lines). tickLevel 1 draws them at the major ticks, 0 at the minor ticks as
    /// well; linePattern 0 solid, 1 dashed, 2 dotted.
    /// </summary>
    public class Grid : GraphObj
    {
        private readonly LinearAxis _xAxis;
        private readonly LinearAxis _yAxis;
        private readonly int _tickLevel;

        public Grid(LinearAxis xAxis, LinearAxis yAxis, int tickLevel, int linePattern)
            : base(LayerGrid)
        {
            _xAxis = xAxis;
            _yAxis = yAxis;
            _tickLevel = tickLevel;
            ChartObjAttributes.LineStyle = PatternToDashStyle(linePattern);
        }

        internal override void Draw(Graphics g, Rectangle view)
        {
            RectangleF plot = _xAxis.Coords.PlotArea(view);
            g.SetClip(plot);
            using (Pen pen = ChartObjAttributes.CreatePen())
            {
                foreach (double x in Lines(_xAxis, plot))
                {
                    float px = _xAxis.Position(x, plot).X;
                    g.DrawLine(pen, px, plot.Top, px, plot.Bottom);
                }
                foreach (double y in Lines(_yAxis, plot))
                {
                    float py = _yAxis.Position(y, plot).Y;
                    g.DrawLine(pen, plot.Left, py, plot.Right, py);
                }
            }
        }

        private List<double> Lines(LinearAxis axis, RectangleF plot)
        {
            List<double> major, minor;
            int decimals;
            axis.GetTicks(plot, out major, out minor, out decimals);
            return _tickLevel == 0 ? minor : major;
        }
    }

    /// <summary>
    /// The axes of a polar (antenna) chart: the outer circle with angle ticks and angle labels
    /// round it, and the radius axis from the centre straight up with its ticks and labels.
    /// </summary>
    public class AntennaAxes : GraphObj
    {
        internal readonly AntennaCoordinates Coords;

        private double _radiusTickSpace = 0;     // 0: a round step picked from the radius scale
        private int _radiusTicksPerLabel = 5;
        private double _angleTickSpace = 10;
        private int _angleTicksPerLabel = 3;
        private double _minorTickLength = 3;
        private double _majorTickLength = 6;
        private int _tickDirection = 1;          // 1 ticks point out of the circle, 0 into it

        public AntennaAxes(AntennaCoordinates coords)
            : base(LayerAxis)
        {
            Coords = coords;
        }

        /// <summary>
        /// Sets the ticks. radiusTickSpace is the radius step between ticks, and every
        /// radiusTicksPerLabel-th tick gets a label; when that spacing gives no label or more
        /// than ten on the current radius scale, a round label step is taken from the scale.
        /// angleTickSpace is the step in degrees between ticks round the circle, every
        /// angleTicksPerLabel-th is labelled. Tick lengths are in pixels; tickDirection 1 puts
        /// the ticks outside the circle, 0 inside.
        /// </summary>
        public void SetAntennaAxesTicks(double radiusTickSpace, int radiusTicksPerLabel,
            double angleTickSpace, int angleTicksPerLabel,
            double minorTickLength, double majorTickLength, int tickDirection)
        {
            _radiusTickSpace = radiusTickSpace;
            _radiusTicksPerLabel = Math.Max(1, radiusTicksPerLabel);
            _angleTickSpace = angleTickSpace > 0 ? angleTickSpace : 10;
            _angleTicksPerLabel = Math.Max(1, angleTicksPerLabel);
            _minorTickLength = minorTickLength;
            _majorTickLength = majorTickLength;
            _tickDirection = tickDirection;
        }

        /// <summary>Radius tick values: all ticks and the labelled ones.</summary>
        internal void RadiusTicks(out List<double> all, out List<double> labelled, out int decimals)
        {
            double start = Coords.XStart, stop = Coords.XStop;
            double range = Math.Abs(stop - start);
            double labelStep = _radiusTickSpace * _radiusTicksPerLabel;
            double labels = labelStep > 0 ? range / labelStep : 0;
            if (labels < 1 || labels > 10)
                labelStep = Ticks.NiceStep(range, 4);
            labelled = Ticks.Values(start, stop, labelStep);
            all = Ticks.Values(start, stop, labelStep / _radiusTicksPerLabel);
            decimals = Ticks.Decimals(labelStep);
        }

        /// <summary>Angle tick values from 0 to below 360: all ticks and the labelled ones.</summary>
        internal void AngleTicks(out List<double> all, out List<double> labelled)
        {
            all = new List<double>();
            labelled = new List<double>();
            int count = (int)Math.Ceiling(360.0 / _angleTickSpace - 1e-9);
            for (int i = 0; i < count && i < 3600; i++)
            {
                double a = i * _angleTickSpace;
                all.Add(a);
                if (i % _angleTicksPerLabel == 0)
                    labelled.Add(a);
            }
        }

        internal override void Draw(Graphics g, Rectangle view)
        {
            RectangleF plot = Coords.PlotArea(view);
            PointF centre;
            float radius;
            Coords.Circle(plot, out centre, out radius);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            Font font = LabelFont;
            float outward = _tickDirection == 0 ? -1f : 1f;

            List<double> angles, labelledAngles;
            AngleTicks(out angles, out labelledAngles);
            List<double> radii, labelledRadii;
            int decimals;
            RadiusTicks(out radii, out labelledRadii, out decimals);

            using (Pen pen = ChartObjAttributes.CreatePen())
            using (Brush brush = new SolidBrush(ChartObjAttributes.LineColor))
            {
                g.DrawEllipse(pen, centre.X - radius, centre.Y - radius, 2 * radius, 2 * radius);

                // angle ticks and labels round the circle
                foreach (double a in angles)
                {
                    double length = labelledAngles.Contains(a) ? _majorTickLength : _minorTickLength;
                    g.DrawLine(pen, Coords.PolarPoint(centre, radius, a), Coords.PolarPoint(centre, radius + outward * length, a));
                }
                float labelRadius = radius + (float)Math.Max(0, outward * _majorTickLength) + 3f;
                foreach (double a in labelledAngles)
                {
                    string text = a.ToString("0", CultureInfo.CurrentCulture);
                    SizeF size = g.MeasureString(text, font);
                    double rad = a * Math.PI / 180.0;
                    // move the label's centre out until its box clears the circle
                    double extent = Math.Abs(Math.Sin(rad)) * size.Width / 2 + Math.Abs(Math.Cos(rad)) * size.Height / 2;
                    PointF p = Coords.PolarPoint(centre, labelRadius + extent, a);
                    float x = Math.Max(view.Left, Math.Min(p.X - size.Width / 2f, view.Right - size.Width));
                    float y = Math.Max(view.Top, Math.Min(p.Y - size.Height / 2f, view.Bottom - size.Height));
                    g.DrawString(text, font, brush, x, y);
                }

                // radius axis from the centre straight up (angle 0)
                g.DrawLine(pen, centre, Coords.PolarPoint(centre, radius, 0));
                // the unlabelled ticks only where they stand at least 4 pixels apart
                bool minorFits = radii.Count < 2 || radius * Math.Abs(
                    PhysicalCoordinates.Fraction(radii[1], Coords.XStart, Coords.XStop) -
                    PhysicalCoordinates.Fraction(radii[0], Coords.XStart, Coords.XStop)) >= 4.0;
                foreach (double r in minorFits ? radii : labelledRadii)
                {
                    float y = centre.Y - (float)(PhysicalCoordinates.Fraction(r, Coords.XStart, Coords.XStop) * radius);
                    float length = (float)(labelledRadii.Contains(r) ? _majorTickLength : _minorTickLength);
                    g.DrawLine(pen, centre.X - length, y, centre.X, y);
                }
                foreach (double r in labelledRadii)
                {
                    float y = centre.Y - (float)(PhysicalCoordinates.Fraction(r, Coords.XStart, Coords.XStop) * radius);
                    string text = r.ToString("F" + decimals, CultureInfo.CurrentCulture);
                    SizeF size = g.MeasureString(text, font);
                    g.DrawString(text, font, brush, centre.X + 2f, y - size.Height / 2f);
                }
            }
        }
    }

    /// <summary>
    /// The grid of a polar chart: a circle at each labelled radius and a spoke at each labelled
    /// angle of its AntennaAxes. linePattern 0 solid, 1 dashed, 2 dotted.
    /// </summary>
    public class AntennaGrid : GraphObj
    {
        private readonly AntennaAxes _axes;

        public AntennaGrid(AntennaAxes axes, int linePattern)
            : base(LayerGrid)
        {
            _axes = axes;
            ChartObjAttributes.LineStyle = PatternToDashStyle(linePattern);
        }

        internal override void Draw(Graphics g, Rectangle view)
        {
            AntennaCoordinates coords = _axes.Coords;
            RectangleF plot = coords.PlotArea(view);
            PointF centre;
            float radius;
            coords.Circle(plot, out centre, out radius);
            g.SmoothingMode = SmoothingMode.AntiAlias;

            List<double> angles, labelledAngles, radii, labelledRadii;
            int decimals;
            _axes.AngleTicks(out angles, out labelledAngles);
            _axes.RadiusTicks(out radii, out labelledRadii, out decimals);

            using (Pen pen = ChartObjAttributes.CreatePen())
            {
                foreach (double r in labelledRadii)
                {
                    float pixels = (float)(PhysicalCoordinates.Fraction(r, coords.XStart, coords.XStop) * radius);
                    // none at the centre, none over the axes' outer circle
                    if (pixels > 0.5f && pixels < radius - 0.5f)
                        g.DrawEllipse(pen, centre.X - pixels, centre.Y - pixels, 2 * pixels, 2 * pixels);
                }
                foreach (double a in labelledAngles)
                    g.DrawLine(pen, centre, coords.PolarPoint(centre, radius, a));
            }
        }
    }
}
