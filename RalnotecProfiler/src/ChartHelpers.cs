/*
 * Builds polar ("antenna") charts of a recording with the QuinnCurtis chart library.
 * InitRadialChartLayout clears a ChartView, adds a background, axes and grid, and returns the
 * AntennaCoordinates transform they share. GetRadialChartDataset turns a Recorder's raw points, or
 * its completed bars, into displacement values against angles from 0 to just under 360 degrees.
 * DrawRadialChart then plots that dataset on the returned transform, autoscales the transform to
 * the data and redraws. The two chart methods show a wait cursor while they run. DrawHLine and
 * DrawVLine add single line markers, which appear only on the view's next redraw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using com.quinncurtis.chart2dnetcf;
using Ralnotec.Profiler.BarDetector;
using Ralnotec.Profiler.ErrorLogger;
using System.Windows.Forms;

namespace Ralnotec.Profiler
{

    /// <summary>
    /// Every member except DrawVLine is static and keeps no state, so each call works only on the
    /// view, transform and recorder it is given.
    /// </summary>
    public class ChartHelpers
    {


        /// <summary>
        /// Adds a width-3 horizontal line marker at YPos, anchored at a fixed x of 180 in the
        /// transform's own units. The marker type code 2 and the trailing 0.0 and 1 are passed to
        /// the library's Marker unchanged. UpdateDraw is not called here.
        /// </summary>
        public static void DrawHLine(ChartView view, CartesianCoordinates coords, double YPos, Color color, System.Drawing.Drawing2D.DashStyle dashstyle)
        {
            //horizontal line at y position YPos in axes screen space
            double XPos1 = 180.0;
            double YPos1 = YPos;
            Marker marker = new Marker(coords, 2, XPos1, YPos1, 0.0, 1);
            marker.SetColor(color);
            marker.SetLineStyle(dashstyle);
            marker.SetLineWidth(3);
            view.AddChartObject(marker);
        }

        /// <summary>
        /// The vertical counterpart of DrawHLine: marker type 1, anchored at XPos with y fixed at
        /// 0, drawn 5 wide. Unlike DrawHLine it is an instance method, so it can only be called on
        /// a ChartHelpers object.
        /// </summary>
        private void DrawVLine(ChartView view, CartesianCoordinates coords, double XPos, Color color, System.Drawing.Drawing2D.DashStyle dashstyle)
        {
            //vertical line at x position XPos in axes screen space
            double XPos1 = XPos;
            double YPos1 = 000.0;
            Marker marker = new Marker(coords, 1, XPos1, YPos1, 0.0, 1);
            marker.SetColor(color);
            marker.SetLineStyle(dashstyle);
            marker.SetLineWidth(5);
            view.AddChartObject(marker);
        }



        /// <summary>
        /// Initialise a set of charting coordinates
        /// </summary>
        /// <param name="chartView"></param>
        public static AntennaCoordinates InitRadialChartLayout(ChartView chartView)
        {
            // DrawRadialChart later plots onto this transform and autoscales it to its dataset, so
            // callers keep the transform this method returns.
            AntennaCoordinates antennaTransform = new AntennaCoordinates();
            try
            {
                // The finally block below puts the default cursor back even if one of the chart
                // calls throws.
                Cursor.Current = Cursors.WaitCursor;
                Cursor.Show();

                // set up the chart X and Y coordinates
                chartView.ResetChartObjectList();

                // The plot area runs from 0.12 to 0.88 of the view in each direction, which leaves
                // a margin on all four sides for the axis labels.
                antennaTransform.SetGraphBorderDiagonal(0.12, 0.12, 0.88, 0.88);

                // Added first, after the object list is cleared, so the layout always starts from
                // an empty view with this background at its base.
                Background background = new Background(antennaTransform, 0, SystemColors.Window);
                chartView.AddChartObject(background);

                // The axes are built on the shared transform, so they follow the scale that
                // DrawRadialChart's AutoScale later sets.
                AntennaAxes antennaAxes = new AntennaAxes(antennaTransform);
                antennaAxes.LineColor = Color.Black;
                double majorTickDeltaRadialAngle = 1.0;
                int minorTickDeltaRadialAngle = 5;
                double majorTickDelta = 10.0;
                int majorTickLength = 2;
                double minorTickDelta = 5.0, minorTickLength = 10.0;
                int minorTickCount = 1;

                antennaAxes.SetAntennaAxesTicks(majorTickDeltaRadialAngle, minorTickDeltaRadialAngle,
                   majorTickDelta, majorTickLength, minorTickDelta, minorTickLength, minorTickCount);
                chartView.AddChartObject(antennaAxes);

                //Add the grid
                AntennaGrid antennaGrid = new AntennaGrid(antennaAxes, 2);
                // The grid is built from the axes rather than from the transform directly, and is
                // drawn as solid light-blue lines of width 1.
                antennaGrid.ChartObjAttributes = new ChartAttribute(Color.LightBlue, 1.0, System.Drawing.Drawing2D.DashStyle.Solid);
                chartView.AddChartObject(antennaGrid);

            }
            finally
            {
                Cursor.Current = Cursors.Default;
                Cursor.Show();
            }

            // The transform has not been scaled to any data yet.
            return antennaTransform;
        }

        /// <summary>
        /// Expects a transform from InitRadialChartLayout and a dataset from GetRadialChartDataset.
        /// Because GetRadialChartDataset can return null, callers check its result before calling
        /// this method.
        /// </summary>
        public static void DrawRadialChart(ChartView chartView, AntennaCoordinates antennaTransform, SimpleDataset ds)
        {
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                Cursor.Show();

                // Zero insets make this background fill the whole view area; they are set on a
                // transform of its own, so the layout's margins stay for the axes, grid and plot.
                AntennaCoordinates backgroundTransform = new AntennaCoordinates();
                backgroundTransform.SetGraphBorderInsets(0f, 0f, 0f, 0f);
                Background background = new Background(backgroundTransform, 0, SystemColors.Window);
                chartView.AddChartObject(background);

                // One attribute, blue, width 3 and solid, is used for both the line and the
                // markers of the plot.
                var chartLineProperties = new ChartAttribute(Color.Blue, 3,
                    System.Drawing.Drawing2D.DashStyle.Solid);
                // The plot is bound to the same transform as the axes and grid, so the AutoScale
                // below rescales all of them together.
                var lineMarkerPlot = new AntennaLineMarkerPlot(antennaTransform, ds, 0, chartLineProperties, chartLineProperties);
                chartView.AddChartObject(lineMarkerPlot);

                // set the min/max coordinates to the values of the data to be plotted
                antennaTransform.AutoScale(ds);

                // Redraws only after the plot has been added and the transform scaled, so the
                // first frame already uses the data's range.
                chartView.UpdateDraw();
            }
            finally
            {
                Cursor.Current = Cursors.Default;
                Cursor.Show();
            }
        }

        /// <summary>
        /// Returns null when the recorder has no points, or when a bar recording has no completed
        /// bars yet. Any recording type other than Continuous or Bars throws ApplicationException.
        /// Positions are turned into angles by dividing them by one revolution's length.
        /// </summary>
        public static SimpleDataset GetRadialChartDataset(Recorder recorder)
        {
            SimpleDataset ds = null;

            var points = recorder.PointList;

            if (points.Count == 0)
                return null;

            // Continuous recordings take one revolution to be AutostopCircumference, so that value
            // must be set.
            if (recorder.RecordingArgs.RecordingType == DAL.eRecordingType.Continuous)
            {
                // convert from mm to radial angle
                double[] radialPositions = new double[points.Count];
                double[] displacements = new double[points.Count];

                for (int i = 0; i < points.Count; i++)
                {
                    radialPositions[i] = points[i].position;
                    displacements[i] = points[i].displacement;
                }

                // Reading .Value on an empty nullable throws InvalidOperationException, so a
                // continuous recording without an autostop circumference fails here.
                var autostopCircumference = recorder.RecordingArgs.AutostopCircumference.Value;
                for (int i = 0; i < points.Count; i++)
                {
                    var distance = radialPositions[i];
                    // Example: with a circumference of 500 and a distance of 1250, the angle is
                    // 900; the loop takes off 360 twice, giving 180.
                    var angle = distance / autostopCircumference * 360;
                    if (angle > 360)
                    {
                        while (angle > 360)
                            angle -= 360.0;
                    }
                    // An angle of exactly 360 occurs when the distance is a whole number of
                    // revolutions; for example, 1000 of 500 gives 720, which drops to 360. It is
                    // pulled just below 360 so that such points do not land on the 360 mark.
                    if (angle == 360)
                    {
                        angle = 359.99;
                    }
                    radialPositions[i] = angle;
                }
                ds = new SimpleDataset("Recording", displacements, radialPositions);
            }
            else if (recorder.RecordingArgs.RecordingType == DAL.eRecordingType.Bars)
            {
                // For bars, the revolution length is estimated from the detected bars, because no
                // measured circumference is used on this path.
                double circumference = 0;
                int barCount = recorder.RecordingArgs.AutostopBarCount.Value;
                
                if (recorder.CompleteBarCount > 0)
                {
                    var avgBarWidth = recorder.BarWidthMean;
                    // Example: an autostop count of 20 bars with a mean bar width of 15 gives a
                    // circumference of 300.
                    circumference = barCount * avgBarWidth;
                }
                else
                    return null;

                var barList = recorder.BarList;
                List<double> positions = new System.Collections.Generic.List<double>();
                List<double> displacements = new System.Collections.Generic.List<double>();
                // Each bar becomes four points: its start edge 0.01 below the peak, then start and
                // end at the peak, then its end edge 0.01 below. This draws a flat top with short
                // drops at both edges, and each bar adds four points in this order.
                foreach (Bar bar in barList)
                {
                    // don't use bar.DataPointsForBar as this includes the beginning transition part of the next bar
                    positions.Add(bar.StartPosition);
                    displacements.Add(bar.MaxDisplacement - 0.01);

                    positions.Add(bar.StartPosition);
                    displacements.Add(bar.MaxDisplacement);

                    positions.Add(bar.EndPosition);
                    displacements.Add(bar.MaxDisplacement);

                    positions.Add(bar.EndPosition);
                    displacements.Add(bar.MaxDisplacement - 0.01);


                }

                double[] barPositions = positions.ToArray();
                double[] barDisplacements = displacements.ToArray();

                // Angles are mapped exactly as in the continuous branch, using the estimated
                // circumference.
                for (int i = 0; i < barPositions.Count(); i++)
                {
                    var distance = barPositions[i];
                    var angle = distance / circumference * 360;
                    if (angle > 360)
                    {
                        while (angle > 360)
                            angle -= 360.0;
                    }
                    if (angle == 360)
                    {
                        angle = 359.99;
                    }
                    barPositions[i] = angle;
                }

                ds = new SimpleDataset("Recording", barDisplacements, barPositions);
            }
            else
                throw new ApplicationException("Recording has unknown Recording Type '" + (int)recorder.RecordingArgs.RecordingType + "'");

            // Null only if neither branch ran, and the else branch throws instead, so a non-null
            // dataset is returned here.
            return ds;
        }

    }
	
}
