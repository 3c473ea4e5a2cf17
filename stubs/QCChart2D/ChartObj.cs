// Stand-in for the chart library com.quinncurtis.chart2dnetcf used by the program, with only the
// members the program calls. This file: the constants, line attributes and the base of every
// object a ChartView paints.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace com.quinncurtis.chart2dnetcf
{
    /// <summary>
    /// Root of the library's classes; holds the constants the program passes around.
    /// </summary>
    public class ChartObj
    {
        /// <summary>Axis kinds for LinearAxis.</summary>
        public const int X_AXIS = 0;
        public const int Y_AXIS = 1;

        /// <summary>Where a bar stands against its x value (FloatingBarPlot).</summary>
        public const int JUSTIFY_MIN = 0;
        public const int JUSTIFY_CENTER = 1;
        public const int JUSTIFY_MAX = 2;

        /// <summary>Bar orientation (FloatingBarPlot.SetBarOrient).</summary>
        public const int HORIZ_DIR = 0;
        public const int VERT_DIR = 1;

        /// <summary>The font of axis labels.</summary>
        internal static readonly Font LabelFont = new Font(FontFamily.GenericSansSerif, 7f);
    }

    /// <summary>
    /// Line colour, width and dash style, and the fill colour used when filling is on.
    /// </summary>
    public class ChartAttribute
    {
        internal Color LineColor;
        internal double LineWidth;
        internal DashStyle LineStyle;
        internal Color FillColor;
        internal bool FillFlag;

        public ChartAttribute(Color lineColor, double lineWidth, DashStyle lineStyle)
            : this(lineColor, lineWidth, lineStyle, lineColor)
        {
        }

        public ChartAttribute(Color lineColor, double lineWidth, DashStyle lineStyle, Color fillColor)
        {
            LineColor = lineColor;
            LineWidth = lineWidth;
            LineStyle = lineStyle;
            FillColor = fillColor;
            FillFlag = false;
        }

        public void SetFillFlag(bool fill)
        {
            FillFlag = fill;
        }

        internal Pen CreatePen()
        {
            Pen pen = new Pen(LineColor, (float)Math.Max(LineWidth, 1.0));
            pen.DashStyle = LineStyle;
            return pen;
        }
    }

    /// <summary>
    /// An object a ChartView keeps and paints. Layer sets the painting order: backgrounds first,
    /// then axes and their labels, grids, markers and last the plots; objects of one layer are
    /// painted in the order they were added.
    /// </summary>
    public abstract class GraphObj : ChartObj
    {
        internal const int LayerBackground = 0;
        internal const int LayerAxis = 1;
        internal const int LayerGrid = 2;
        internal const int LayerMarker = 3;
        internal const int LayerPlot = 4;

        internal int Layer;

        public ChartAttribute ChartObjAttributes { get; set; }

        protected GraphObj(int layer)
        {
            Layer = layer;
            ChartObjAttributes = new ChartAttribute(Color.Black, 1.0, DashStyle.Solid);
        }

        public Color LineColor
        {
            get { return ChartObjAttributes.LineColor; }
            set { ChartObjAttributes.LineColor = value; }
        }

        /// <summary>Sets the line colour and the fill colour.</summary>
        public void SetColor(Color color)
        {
            ChartObjAttributes.LineColor = color;
            ChartObjAttributes.FillColor = color;
        }

        public void SetLineStyle(DashStyle style)
        {
            ChartObjAttributes.LineStyle = style;
        }

        public void SetLineWidth(double width)
        {
            ChartObjAttributes.LineWidth = width;
        }

        /// <summary>Paints the object into the view rectangle.</summary>
        internal abstract void Draw(Graphics g, Rectangle view);

        /// <summary>Dash style for the grids' line pattern argument: 0 solid, 1 dash, 2 dot.</summary>
        internal static DashStyle PatternToDashStyle(int pattern)
        {
            switch (pattern)
            {
                case 1: return DashStyle.Dash;
                case 2: return DashStyle.Dot;
                default: return DashStyle.Solid;
            }
        }
    }

    /// <summary>
    /// Round tick spacings (1, 2 or 5 times a power of ten) and the tick values in a range.
    /// </summary>
    internal static class Ticks
    {
        /// <summary>A round step that cuts the range into about targetCount parts.</summary>
        internal static double NiceStep(double range, int targetCount)
        {
            if (!(range > 0) || double.IsInfinity(range))
                return 1.0;
            double raw = range / Math.Max(targetCount, 1);
            double magnitude = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double norm = raw / magnitude;
            double mantissa = norm < 1.5 ? 1 : norm < 3 ? 2 : norm < 7 ? 5 : 10;
            return mantissa * magnitude;
        }

        /// <summary>The multiples of step from min to max (both ends included when on a tick).</summary>
        internal static List<double> Values(double min, double max, double step)
        {
            List<double> values = new List<double>();
            if (min > max)
            {
                double t = min; min = max; max = t;
            }
            if (!(step > 0) || double.IsInfinity(min) || double.IsInfinity(max) || double.IsNaN(min) || double.IsNaN(max))
                return values;
            if ((max - min) / step > 1000)
                return values;
            double tolerance = step * 1e-6;
            double first = Math.Ceiling((min - tolerance) / step);
            for (double k = first; k * step <= max + tolerance; k++)
            {
                double v = k * step;
                if (Math.Abs(v) < tolerance)
                    v = 0;
                values.Add(v);
            }
            return values;
        }

        /// <summary>Decimals needed to print multiples of step.</summary>
        internal static int Decimals(double step)
        {
            if (!(step > 0))
                return 0;
            int decimals = (int)Math.Ceiling(-Math.Log10(step) - 1e-9);
            return Math.Max(0, Math.Min(decimals, 10));
        }

        /// <summary>
        /// Widens [min, max] for auto-scaling: mode 0 keeps the data's own ends, mode 1 rounds them
        /// outwards to a fine round step, mode 2 and above to a coarse round step. An empty span
        /// is opened around its value.
        /// </summary>
        internal static void Round(ref double min, ref double max, int mode)
        {
            if (max < min)
            {
                double t = min; min = max; max = t;
            }
            if (max == min)
            {
                double half = min == 0 ? 1.0 : Math.Abs(min) * 0.1;
                min -= half;
                max += half;
            }
            if (mode <= 0)
                return;
            double step = NiceStep(max - min, mode == 1 ? 10 : 4);
            min = Math.Floor(min / step + 1e-9) * step;
            max = Math.Ceiling(max / step - 1e-9) * step;
        }
    }
}
