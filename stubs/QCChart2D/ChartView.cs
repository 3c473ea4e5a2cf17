// Stand-in for the chart library com.quinncurtis.chart2dnetcf used by the program, with only the
// members the program calls. This file: the ChartView control.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace com.quinncurtis.chart2dnetcf
{
    /// <summary>
    /// A control that keeps a list of chart objects and paints them: backgrounds first, then
    /// axes and labels, grids, markers and plots, each layer in the order its objects were added.
    /// </summary>
    public class ChartView : Control
    {
        private readonly List<GraphObj> _objects = new List<GraphObj>();

        public ChartView()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.ResizeRedraw, true);
            BackColor = SystemColors.Window;
        }

        /// <summary>Paints through an off-screen buffer, so that redraws do not flicker.</summary>
        public bool DoubleBufferEnable
        {
            get { return DoubleBuffered; }
            set { DoubleBuffered = value; }
        }

        /// <summary>Adds an object; the view repaints at its next paint message.</summary>
        public void AddChartObject(GraphObj obj)
        {
            lock (_objects)
                _objects.Add(obj);
            Invalidate();
        }

        /// <summary>Removes every object; the view repaints at its next paint message.</summary>
        public void ResetChartObjectList()
        {
            lock (_objects)
                _objects.Clear();
            Invalidate();
        }

        /// <summary>Repaints the view now from the objects it holds.</summary>
        public void UpdateDraw()
        {
            Invalidate();
            Update();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Rectangle view = ClientRectangle;
            if (view.Width <= 0 || view.Height <= 0)
                return;

            List<GraphObj> ordered;
            lock (_objects)
                ordered = _objects.OrderBy(o => o.Layer).ToList();   // a stable sort

            Graphics g = e.Graphics;
            foreach (GraphObj obj in ordered)
            {
                // each object starts with the view's own clip and drawing modes
                var state = g.Save();
                obj.Draw(g, view);
                g.Restore(state);
            }
        }
    }
}
