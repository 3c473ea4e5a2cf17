// Stand-in for the chart library com.quinncurtis.chart2dnetcf used by the program, with only the
// members the program calls. This file: the coordinate systems that map data values to the screen.
using System;
using System.Drawing;

namespace com.quinncurtis.chart2dnetcf
{
    /// <summary>
    /// A scale for x and y and the plot area: the part of the view, given as fractions of its
    /// width and height, where the data is drawn. Objects read the scale when they are painted,
    /// so changes made after an object was added still show.
    /// </summary>
    public abstract class PhysicalCoordinates : ChartObj
    {
        // plot area insets as fractions of the view
        private double _left = 0.12, _top = 0.05, _right = 0.05, _bottom = 0.12;

        internal double XStart = 0, XStop = 1, YStart = 0, YStop = 1;

        /// <summary>The plot area from its top-left corner (x1, y1) to its bottom-right corner (x2, y2).</summary>
        public void SetGraphBorderDiagonal(double x1, double y1, double x2, double y2)
        {
            _left = x1;
            _top = y1;
            _right = 1.0 - x2;
            _bottom = 1.0 - y2;
        }

        /// <summary>The plot area by its distance from each edge of the view.</summary>
        public void SetGraphBorderInsets(double left, double top, double right, double bottom)
        {
            _left = left;
            _top = top;
            _right = right;
            _bottom = bottom;
        }

        public double GetScaleStartX() { return XStart; }
        public double GetScaleStopX() { return XStop; }
        public void SetScaleStartX(double value) { XStart = value; }
        public void SetScaleStopX(double value) { XStop = value; }
        public void SetScaleStartY(double value) { YStart = value; }
        public void SetScaleStopY(double value) { YStop = value; }

        internal RectangleF PlotArea(Rectangle view)
        {
            float x1 = view.Left + (float)(_left * view.Width);
            float y1 = view.Top + (float)(_top * view.Height);
            float x2 = view.Right - (float)(_right * view.Width);
            float y2 = view.Bottom - (float)(_bottom * view.Height);
            return new RectangleF(x1, y1, Math.Max(x2 - x1, 1f), Math.Max(y2 - y1, 1f));
        }

        /// <summary>The screen point of a data point (x, y) in the given plot area.</summary>
        internal virtual PointF ToScreen(double x, double y, RectangleF plot)
        {
            double fx = Fraction(x, XStart, XStop);
            double fy = Fraction(y, YStart, YStop);
            return new PointF(Clamp(plot.Left + fx * plot.Width), Clamp(plot.Bottom - fy * plot.Height));
        }

        internal static double Fraction(double value, double start, double stop)
        {
            double span = stop - start;
            if (span == 0 || double.IsNaN(span))
                return 0.5;
            return (value - start) / span;
        }

        // GDI+ misbehaves far outside the drawing surface.
        internal static float Clamp(double pixel)
        {
            if (double.IsNaN(pixel))
                return 0f;
            return (float)Math.Max(-100000.0, Math.Min(100000.0, pixel));
        }
    }

    /// <summary>
    /// Linear x and y scales.
    /// </summary>
    public class CartesianCoordinates : PhysicalCoordinates
    {
        /// <summary>
        /// Sets both scales to cover the dataset's values. The rounding of each scale's ends:
        /// 0 exactly the data's smallest and largest value, 1 outwards to a fine round step,
        /// 2 outwards to a coarse round step.
        /// </summary>
        public void AutoScale(ChartDataset dataset, int xRounding, int yRounding)
        {
            double xmin = dataset.GetDatasetMin(0), xmax = dataset.GetDatasetMax(0);
            double ymin = dataset.GetDatasetMin(1), ymax = dataset.GetDatasetMax(1);
            Ticks.Round(ref xmin, ref xmax, xRounding);
            Ticks.Round(ref ymin, ref ymax, yRounding);
            XStart = xmin;
            XStop = xmax;
            YStart = ymin;
            YStop = ymax;
        }
    }

    /// <summary>
    /// Polar coordinates: x is the radius value and y the angle in degrees, 0 at the top and
    /// growing clockwise. The radius scale runs from the centre (XStart) to the outer circle
    /// (XStop). The circle sits in the middle of the plot area with room around it for the
    /// angle labels.
    /// </summary>
    public class AntennaCoordinates : PhysicalCoordinates
    {
        public AntennaCoordinates()
        {
            YStart = 0;
            YStop = 360;
        }

        /// <summary>Sets the radius scale to round values covering the dataset's x values.</summary>
        public void AutoScale(ChartDataset dataset)
        {
            double rmin = dataset.GetDatasetMin(0), rmax = dataset.GetDatasetMax(0);
            Ticks.Round(ref rmin, ref rmax, 2);
            // end on the round step the axes label, so that the outer circle gets a label
            double step = Ticks.NiceStep(rmax - rmin, 4);
            rmin = Math.Floor(rmin / step + 1e-9) * step;
            rmax = Math.Ceiling(rmax / step - 1e-9) * step;
            XStart = rmin;
            XStop = rmax;
        }

        /// <summary>Centre and radius in pixels of the outer circle.</summary>
        internal void Circle(RectangleF plot, out PointF centre, out float radius)
        {
            centre = new PointF(plot.Left + plot.Width / 2f, plot.Top + plot.Height / 2f);
            float labelRoom = LabelFont.Height * 2f + 12f;
            radius = Math.Max(Math.Min(plot.Width, plot.Height) / 2f - labelRoom, 4f);
        }

        /// <summary>The screen point at a distance in pixels from the centre, at an angle in degrees.</summary>
        internal PointF PolarPoint(PointF centre, double pixels, double degrees)
        {
            double a = degrees * Math.PI / 180.0;
            return new PointF(Clamp(centre.X + pixels * Math.Sin(a)), Clamp(centre.Y - pixels * Math.Cos(a)));
        }

        internal override PointF ToScreen(double radiusValue, double degrees, RectangleF plot)
        {
            PointF centre;
            float radius;
            Circle(plot, out centre, out radius);
            double f = Math.Max(0.0, Fraction(radiusValue, XStart, XStop));
            return PolarPoint(centre, f * radius, degrees);
        }
    }
}
