// Stand-in for the chart library com.quinncurtis.chart2dnetcf used by the program, with only the
// members the program calls. This file: background, marker lines and the data plots.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.quinncurtis.chart2dnetcf
{
    /// <summary>
    /// A filled background: kind 0 fills the plot area of the coordinates, any other kind the
    /// whole view.
    /// </summary>
    public class Background : GraphObj
    {
        private readonly PhysicalCoordinates _coords;
        private readonly int _kind;

        public Background(PhysicalCoordinates coords, int kind, Color color)
            : base(LayerBackground)
        {
            _coords = coords;
            _kind = kind;
            SetColor(color);
        }

        internal override void Draw(Graphics g, Rectangle view)
        {
            RectangleF area = _kind == 0 ? _coords.PlotArea(view) : view;
            using (Brush brush = new SolidBrush(ChartObjAttributes.FillColor))
                g.FillRectangle(brush, area);
        }
    }

    /// <summary>
    /// A marker at the data point (x, y). Kind 1 is a vertical line through x and kind 2 a
    /// horizontal line through y, each across the whole plot area; kind 3 is both. Any other
    /// kind is a cross at the point, size pixels wide (sizeMode picks the library's other size
    /// units, which the program does not use: this stand-in always takes pixels).
    /// </summary>
    public class Marker : GraphObj
    {
        private readonly PhysicalCoordinates _coords;
        private readonly int _kind;
        private readonly double _x, _y, _size;

        public Marker(PhysicalCoordinates coords, int kind, double x, double y, double size, int sizeMode)
            : base(LayerMarker)
        {
            _coords = coords;
            _kind = kind;
            _x = x;
            _y = y;
            _size = size;
        }

        internal override void Draw(Graphics g, Rectangle view)
        {
            RectangleF plot = _coords.PlotArea(view);
            PointF p = _coords.ToScreen(_x, _y, plot);
            g.SetClip(plot);
            using (Pen pen = ChartObjAttributes.CreatePen())
            {
                if (_kind == 1 || _kind == 3)
                    g.DrawLine(pen, p.X, plot.Top, p.X, plot.Bottom);
                if (_kind == 2 || _kind == 3)
                    g.DrawLine(pen, plot.Left, p.Y, plot.Right, p.Y);
                if (_kind < 1 || _kind > 3)
                {
                    float half = (float)Math.Max(_size, 5.0) / 2f;
                    g.DrawLine(pen, p.X - half, p.Y, p.X + half, p.Y);
                    g.DrawLine(pen, p.X, p.Y - half, p.X, p.Y + half);
                }
            }
        }
    }

    /// <summary>
    /// A line through the points of a dataset, in dataset order, clipped to the plot area. A
    /// plot given no dataset draws nothing.
    /// </summary>
    public class SimpleLinePlot : GraphObj
    {
        private readonly PhysicalCoordinates _coords;
        private readonly SimpleDataset _dataset;

        public SimpleLinePlot(PhysicalCoordinates coords, SimpleDataset dataset, ChartAttribute attribute)
            : base(LayerPlot)
        {
            _coords = coords;
            _dataset = dataset;
            ChartObjAttributes = attribute;
        }

        internal override void Draw(Graphics g, Rectangle view)
        {
            RectangleF plot = _coords.PlotArea(view);
            g.SetClip(plot);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = ChartObjAttributes.CreatePen())
                DrawPolyline(g, pen, _coords, _dataset, plot);
        }

        /// <summary>Draws the dataset as connected lines; a missing (NaN) value breaks the line.</summary>
        internal static void DrawPolyline(Graphics g, Pen pen, PhysicalCoordinates coords, SimpleDataset dataset, RectangleF plot)
        {
            if (dataset == null)
                return;
            List<PointF> run = new List<PointF>();
            for (int i = 0; i <= dataset.Count; i++)
            {
                bool valid = i < dataset.Count && !double.IsNaN(dataset.X[i]) && !double.IsNaN(dataset.Y[i]);
                if (valid)
                {
                    run.Add(coords.ToScreen(dataset.X[i], dataset.Y[i], plot));
                    continue;
                }
                if (run.Count == 1)
                    g.DrawLine(pen, run[0].X - 0.5f, run[0].Y, run[0].X + 0.5f, run[0].Y);
                else if (run.Count > 1)
                    g.DrawLines(pen, run.ToArray());
                run.Clear();
            }
        }
    }

    /// <summary>
    /// Bars that float between the two values of a GroupDataset at each x value (groups 0 and 1;
    /// with a single group the bar starts at 0). barWidth is in x units; justification
    /// JUSTIFY_CENTER centres the bar on its x value, JUSTIFY_MIN starts it there and JUSTIFY_MAX
    /// ends it there. With VERT_DIR the bars stand upright, with HORIZ_DIR they lie along x.
    /// The attribute's fill colour fills them when its fill flag is on; the line draws their edge.
    /// </summary>
    public class FloatingBarPlot : GraphObj
    {
        private readonly PhysicalCoordinates _coords;
        private readonly GroupDataset _dataset;
        private readonly double _barWidth;
        private readonly int _justification;
        private int _orientation = VERT_DIR;

        public FloatingBarPlot(PhysicalCoordinates coords, GroupDataset dataset, double barWidth, ChartAttribute attribute, int justification)
            : base(LayerPlot)
        {
            _coords = coords;
            _dataset = dataset;
            _barWidth = barWidth;
            _justification = justification;
            ChartObjAttributes = attribute;
        }

        public void SetBarOrient(int orientation)
        {
            _orientation = orientation;
        }

        internal override void Draw(Graphics g, Rectangle view)
        {
            if (_dataset == null)
                return;
            RectangleF plot = _coords.PlotArea(view);
            g.SetClip(plot);
            ChartAttribute attr = ChartObjAttributes;
            using (Pen pen = attr.CreatePen())
            using (Brush brush = new SolidBrush(attr.FillColor))
            {
                for (int i = 0; i < _dataset.Count; i++)
                {
                    double x = _dataset.X[i];
                    double a = _dataset.Y[0, i];
                    double b = _dataset.GroupCount > 1 ? _dataset.Y[1, i] : 0.0;
                    if (double.IsNaN(x) || double.IsNaN(a) || double.IsNaN(b))
                        continue;

                    double from = _justification == JUSTIFY_MIN ? x : _justification == JUSTIFY_MAX ? x - _barWidth : x - _barWidth / 2;
                    double to = from + _barWidth;
                    PointF p1, p2;
                    if (_orientation == HORIZ_DIR)
                    {
                        p1 = _coords.ToScreen(a, from, plot);
                        p2 = _coords.ToScreen(b, to, plot);
                    }
                    else
                    {
                        p1 = _coords.ToScreen(from, a, plot);
                        p2 = _coords.ToScreen(to, b, plot);
                    }
                    float left = Math.Min(p1.X, p2.X), top = Math.Min(p1.Y, p2.Y);
                    float width = Math.Abs(p2.X - p1.X), height = Math.Abs(p2.Y - p1.Y);

                    if (attr.FillFlag)
                        g.FillRectangle(brush, left, top, Math.Max(width, 1f), Math.Max(height, 1f));
                    g.DrawRectangle(pen, left, top, width, height);
                }
            }
        }
    }

    /// <summary>
    /// A line through the points of a dataset on polar coordinates, x being the radius value and
    /// y the angle in degrees. markerType 0 draws the line only; any other value also draws a
    /// small square at each point in the marker attribute's colour.
    /// </summary>
    public class AntennaLineMarkerPlot : GraphObj
    {
        private readonly AntennaCoordinates _coords;
        private readonly SimpleDataset _dataset;
        private readonly int _markerType;
        private readonly ChartAttribute _markerAttribute;

        public AntennaLineMarkerPlot(AntennaCoordinates coords, SimpleDataset dataset, int markerType,
            ChartAttribute lineAttribute, ChartAttribute markerAttribute)
            : base(LayerPlot)
        {
            _coords = coords;
            _dataset = dataset;
            _markerType = markerType;
            ChartObjAttributes = lineAttribute;
            _markerAttribute = markerAttribute;
        }

        internal override void Draw(Graphics g, Rectangle view)
        {
            RectangleF plot = _coords.PlotArea(view);
            g.SetClip(plot);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            using (Pen pen = ChartObjAttributes.CreatePen())
                SimpleLinePlot.DrawPolyline(g, pen, _coords, _dataset, plot);

            if (_markerType == 0 || _dataset == null)
                return;
            using (Brush brush = new SolidBrush(_markerAttribute.FillColor))
            {
                for (int i = 0; i < _dataset.Count; i++)
                {
                    PointF p = _coords.ToScreen(_dataset.X[i], _dataset.Y[i], plot);
                    g.FillRectangle(brush, p.X - 2f, p.Y - 2f, 4f, 4f);
                }
            }
        }
    }
}
