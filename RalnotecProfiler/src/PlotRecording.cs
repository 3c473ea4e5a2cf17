using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using Ralnotec.Profiler.DAL;


namespace Ralnotec.Profiler
{
    /// <summary>
    /// Represents the totality of a complete 360 degree traverse across the device
    /// </summary>
    public class PlotRecording
    {

        /// <summary>
        /// Bar boundaries are derived from this recording once, in the constructor; changes to its
        /// samples later are not picked up by the bar list.
        /// </summary>
        private DeviceRecording _recording;
        private double _minPosition;
        private double _maxPosition;

        public DeviceRecording Recording
        {
            get { return _recording; }
        }

        public int BarCount
        {
            get { return _barList.Count; }
        }

        public List<Bar> BarList
        {
            get { return _barList; }
        }

        public Color PlotColor { get; set; }

        public double displayOffsetDegrees { get; set; }

        public double MinRecordingPosition
        {
            get { return _minPosition; }
        }

        public double MaxRecordingPosition
        {
            get { return _maxPosition; }
        }

        public double MinBarDisplacement
        {
            get
            {
                double min = double.MaxValue;

                foreach (Bar bar in _barList)
                {
                    if (bar.MaxDisplacement < min)
                        min = bar.MaxDisplacement;
                }
                return min;
            }
        }

        public double MaxBarDisplacement
        {
            get
            {
                double max = double.MinValue;
                foreach (Bar bar in _barList)
                {
                    if (bar.MaxDisplacement > max)
                        max = bar.MaxDisplacement;
                }
                return max;
            }
        }

        private List<Bar> _barList = new List<Bar>();
 

        /// <summary>
        /// Bar analysis runs here, so BarList and BarCount are final as soon as the object is
        /// built.
        /// </summary>
        public PlotRecording(DeviceRecording recording, Color plotColor)
        {
            displayOffsetDegrees = 0;
            PlotColor = plotColor;
            _recording = recording;
            _minPosition = MinPosition;
            _maxPosition = MaxPosition;

            PerformBarAnalysis();
            
        }

        public string RecordingDatetime
        {
            get
            {
                return this.Recording.RecordingDatetimeCreated.ToShortDateString() + " " + this.Recording.RecordingDatetimeCreated.ToString("h:mm tt");
            }
        }

        public override string ToString()
        {
            if (Recording == null)
                return "<No Recording>";

            return Recording.MachineName + " " + RecordingDatetime;
        }

        /// <summary>
        /// Takes a position and converts it to a value in degrees between 0 and 360 which are mapped to the width of the bar graph
        /// </summary>
        /// <param name="Position"></param>
        /// <returns></returns>
        public double PositionInMillimetresToDegrees(double Position)
        {
            double degree = (Position/MaxRecordingPosition)*360;

            if (degree < 0)
                degree = 360 + degree;
            else if (degree > 360)
                degree = degree - 360;

            return degree;
        }

        /// <summary>
        /// Takes a degree value and converts it to a value in millimetres which matches the recordin on the graph which is mapped to the width of the bar graph
        /// </summary>
        /// <param name="Degrees"></param>
        /// <returns></returns>
        public double DegreesToPositionInMillimetres(double Degrees)
        {
            double degrees = Degrees;

            if (degrees < 0)
                degrees = 360 + degrees;
            else if (degrees > 360)
                degrees = degrees - 360;

            double position = (degrees/360)*MaxRecordingPosition;
            return position ;
        }

        /// <summary>
        /// Returns an array of all the positions for this plotted recording
        /// </summary>
        /// <returns></returns>
        public double[] GetPositionArray()
        {
            double[] dblArray = new double[Recording.RecordingSamples.Count];
            for (int i = 0; i < Recording.RecordingSamples.Count; i++)
            {
                dblArray[i] = Recording.RecordingSamples[i].Position;
            }
            return dblArray;
        }

        /// <summary>
        /// Return an array of all the angles for the plotted recording
        /// </summary>
        /// <returns></returns>
        public double[] GetAngleArray()
        {
            double[] dblArray = GetPositionArray();
            double maxPos = TotalDistanceTravelled;

            for (int i = 0; i < dblArray.Length; i++)
            {
                dblArray[i] = (dblArray[i]/maxPos) * 360;
            }
            return dblArray;
        }

        /// <summary>
        /// Return an array of all the runnout levels for the plotted recording
        /// </summary>
        /// <returns></returns>
        public double[] GetDisplacementArray()
        {
            double[] displacementArray = new double[Recording.RecordingSamples.Count];
            for (int i = 0; i < Recording.RecordingSamples.Count; i++)
            {
                displacementArray[i] = Recording.RecordingSamples[i].Displacement;
            }
            return displacementArray;
        }

        /// <summary>
        /// returns and array of Position,Runnout pairs which can be plotted onto the pitch view
        /// </summary>
        /// <returns></returns>
        public double[,] GetPositionDisplacementArray()
        {
            double[] positionArray = GetPositionArray();
            double[] displacementArray = GetDisplacementArray();

            double[,] positionDisplacementArray = new double[positionArray.Length,2];
            for (int i = 0; i < positionArray.Length; i++)
            {
                positionDisplacementArray[i,0] = positionArray[i];
                positionDisplacementArray[i,1] = displacementArray[i];
            }

            return positionDisplacementArray;
        }

        /// <summary>
        /// Returns and array of Angle,Runnout pairs which can be plotted onto the polar view
        /// </summary>
        /// <returns></returns>
        public double[,] GetAngleDisplacementArray()
        {
            double[] dblAngleArray = GetAngleArray();
            double[] displacementArray = GetDisplacementArray();

            double[,] dblAngleRunoutArray = new double[dblAngleArray.Length, 2];
            for (int i = 0; i < dblAngleArray.Length; i++)
            {
                dblAngleRunoutArray[i, 0] = dblAngleArray[i];
                dblAngleRunoutArray[i, 1] = displacementArray[i];
            }

            return dblAngleRunoutArray;
        }

        public double DegreesPerMillimetre
        {
            get
            {
                double maxPos = TotalDistanceTravelled;
                return 360/maxPos;
            }
        }

        public double MillimetrePerDegree
        {
            get
            {
                double maxPos = TotalDistanceTravelled;
                return maxPos / 360 ;
            }
        }
        /// <summary>
        /// Raw distance travelled on indexing instrument
        /// </summary>
        public double TotalDistanceTravelled
        {
            // With no samples, the Min and Max values stay at the double sentinels, and their
            // difference overflows to infinity.
            get { return System.Math.Abs(MaxPosition - MinPosition); }
        }

        /// <summary>
        /// What was the minimum position reported during this traverse
        /// </summary>
        public double MinPosition
        {
            get
            {
                double min = double.MaxValue;
                foreach (Sample sample in Recording.RecordingSamples)
                {
                    if (sample.Position < min)
                        min = sample.Position;
                }
                return min;
            }
        }

        /// <summary>
        /// What was the max position reported during this traverse
        /// </summary>
        public double MaxPosition
        {
            get
            {
                double max = double.MinValue;
                foreach (Sample sample in Recording.RecordingSamples)
                {
                    if (sample.Position > max)
                        max = sample.Position;
                }
                return max;
            }
        }

        /// <summary>
        /// Bar recordings take their extremes from the bar list; other recordings use every sample.
        /// </summary>
        public double TotalIndicatedRunout
        {
            get
            {
                double tir = 0;
                double min = MinDisplacement;
                double max = MaxDisplacement;

                if (Recording.RecordingType == eRecordingType.Bars)
                {
                    min = MinBarDisplacement;
                    max = MaxBarDisplacement;
                }
                else
                {
                    min = MinDisplacement;
                    max = MaxDisplacement;
                }

                tir = System.Math.Abs(min - max);
                return tir;
            }
        }

        /// <summary>
        /// Calculates the acceptability of the Roundness as compared to maximum tolerable RadialErrorAtSlideway errors
        /// </summary>
        public double Roundness
        {
            get
            {
                double distance = TotalDistanceTravelled;
                // Distance over 2π is the radius implied by one turn. For example, 628.3 mm gives
                // 100 mm.
                double pitch = distance / (2 * System.Math.PI);
                double AvgDisplacement = AverageDisplacement;

                double num = pitch - System.Math.Abs(AvgDisplacement - MinDisplacement);
                double den = pitch + System.Math.Abs(AvgDisplacement - MaxDisplacement);
                return num / den;
            }
        }

        public double GetOvality()
        {
            return 100;
        }

        public double Diameter
        {
            get
            {
                double distance = TotalDistanceTravelled;
                // Circumference over π. For example, a travelled span of 314.16 mm gives a
                // diameter of 100 mm.
                double dia = distance / System.Math.PI;
                
                return dia;
            }
        }

        public double AverageDisplacement
        {
            get
            {
                double tot = 0;
                foreach (Sample sample in Recording.RecordingSamples)
                {
                    tot += sample.Displacement;
                }

                // With no samples this is 0/0 and yields NaN; no exception is thrown.
                return tot / Recording.RecordingSamples.Count;
            }
        }

        public double MinDisplacement
        {
            get
            {
                double min = double.MaxValue;
                foreach (Sample sample in Recording.RecordingSamples)
                {
                    if (sample.Displacement < min)
                        min = sample.Displacement;
                }
                return min;
            }
        }

        public double MaxDisplacement
        {
            get
            {
                double max = double.MinValue;
                foreach (Sample sample in Recording.RecordingSamples)
                {
                    if (sample.Displacement > max)
                        max = sample.Displacement;
                }
                return max;
            }
        }

        public double GetAngleFromPosition(double position)
        {
            double maxPos = TotalDistanceTravelled;

            return (position/maxPos)*360;
        }

        public double GetPositionFromAngle(double angle,bool useClosestRecordedPosition)
        {
            double maxPos = TotalDistanceTravelled;

            // C# % keeps the sign, so -90 stays -90 and gives a negative position, while 450
            // becomes 90, a quarter of the span.
            double position = ((angle % 360) / 360) * maxPos;

            if (useClosestRecordedPosition)
            {
                double minDifference = double.MaxValue;
                double positionClosest = 0;

                foreach (Sample sample in Recording.RecordingSamples)
                {
                    // Strict less-than keeps the first sample at the closest distance when several
                    // tie.
                    if (System.Math.Abs(sample.Position - position) < minDifference)
                    {
                        minDifference = System.Math.Abs(sample.Position - position);
                        positionClosest = sample.Position;
                    }
                }

                position = positionClosest;
            }
            return position;
        }

        /// <summary>
        /// The lookup uses the snapped sample position, so an exact match exists whenever there are
        /// samples. If several samples share that position, the last one wins. With no match, the
        /// result stays double.MinValue.
        /// </summary>
        public double GetDisplacementFromAngle(double angle)
        {
            double displacement = double.MinValue;

            double position = GetPositionFromAngle(angle,true);

            double[,] positionDisplacementArray = GetPositionDisplacementArray();
            for (int i = 0; i < positionDisplacementArray.GetLength(0); i++)
            {
                if (positionDisplacementArray[i, 0] == position)
                    displacement = positionDisplacementArray[i, 1];
            }
            return displacement;
        }

        public double MaxBarToBarDisplacement
        {
            get
            {
                // Compares only adjacent pairs (a group size of 2). The bars involved are
                // discarded here.
                Bar startBar;
                Bar endBar;
                return GetMaxBarToBarDetails(2,out startBar,out endBar);
            }
        }

        /// <summary>
        /// Only bar recordings produce a mean. Other recordings, and a bar recording with no bars,
        /// return 0.
        /// </summary>
        public double MeanBarToBarDisplacement
        {
            get
            {
                double mean = 0;
                if (_recording.RecordingType == eRecordingType.Bars)
                {
                    double tot = 0;
                    int divisor = 0;
                    foreach (Bar bar in BarList)
                    {
                       tot += bar.Displacement;
                       divisor++;
                    }

                    mean = divisor > 0 ? tot/divisor : 0;
                }
                return mean;
            }
        }
        /// <summary>
        /// Finds the combination of consecutive bars which have the greatest difference in displacement between them.
        /// </summary>
        /// <param name="NumConsecutiveBars">The number of bars to check for.  (eg two consecutive bars to compare)</param>
        /// <param name="StartBar">The first bar in combination which returns the largest difference</param>
        /// <param name="EndBar">The last bar in combination which returns the largest difference</param>
        /// <returns>Largest displacement difference between the bars</returns>
        public double GetMaxBarToBarDetails(int NumConsecutiveBars,out Bar StartBar, out Bar EndBar)
        {
            double distance = 0;
            
            Bar startBar = null;
            Bar endBar = null;

            double[] barStartArray;
            double[] barDisplacementArray;
            double[] barWidthArray;

            GetBarData(out barStartArray, out barDisplacementArray, out barWidthArray);

            int barCount = barStartArray.Count();
            for (int i = 0; i < barCount; i++)
            {
                for (int i2 = i + 1; i2 < i + NumConsecutiveBars; i2++)
                {
                    // With a single bar, 1 % 1 is 0, so the bar is compared with itself and the
                    // result is 0.
                    if (System.Math.Abs(barDisplacementArray[i] - barDisplacementArray[(i2 % barCount)]) > distance)
                    {
                        distance = System.Math.Abs(barDisplacementArray[i] - barDisplacementArray[(i2 % barCount)]);
                        startBar = BarList[i];
                        endBar = BarList[(i2 % barCount)];
                    }
                }
            }

            StartBar = startBar;
            EndBar = endBar;
            return distance;
        }

        /// <summary>
        /// Takes a measurment in millimetres and returns the value in the currently selected display unit setting (imperial or metric(
        /// </summary>
        /// <param name="Value"></param>
        /// <returns></returns>
        public static double MmToDisplacementUnits(double Value)
        {
            switch (ConfigurationSettings.MeasurementUnitType)
            {
                case ConfigurationSettings.eMeasurementUnitType.Metric:
                    return Value;
                case ConfigurationSettings.eMeasurementUnitType.Imperial:
                    return Value * 39.3701;
                default:
                    // An unknown unit setting throws instead of returning a value in unlabelled
                    // units.
                    throw new System.ApplicationException("Unexpected error: Displacement Unit setting = " + (int)ConfigurationSettings.MeasurementUnitType);
            }
        }

        public static string DisplacementUnits
        {
            get
            {
                switch (ConfigurationSettings.MeasurementUnitType)
                {
                    case ConfigurationSettings.eMeasurementUnitType.Metric:
                        return "mm";
                    case ConfigurationSettings.eMeasurementUnitType.Imperial:
                        return "mils";
                    default:
                        throw new System.ApplicationException("Unexpected error: Displacement Unit setting = " + (int)ConfigurationSettings.MeasurementUnitType + "[DisplacementUnits]");
                }
            }
        }

        /// <summary>
        /// The three arrays are index-aligned with BarList. For non-bar recordings they are all
        /// zeros of length BarCount.
        /// </summary>
        public void GetBarData(out double[] BarStart, out double[] BarDisplacement, out double[] BarWidth)
        {
            double[] barStartArray = new double[BarCount];
            double[] barDisplacementArray = new double[BarCount];
            double[] barWidthArray = new double[BarCount];

            if (_recording.RecordingType == eRecordingType.Bars)
            {
                for (int i = 0; i < BarCount; i++)
                {
                    Bar bar = BarList[i];

                    if (bar.StartPosition < bar.EndPosition)
                        barStartArray[i] = bar.StartPosition;
                    else
                    {
                        //The last bar has a gap between the end of the sample data and the beginning of the first bar
                        barStartArray[i] = bar.StartPosition - this.MaxRecordingPosition;
                    }

                    barWidthArray[i] = bar.EndPosition - barStartArray[i];
                    // A bar's plotted height is its largest sample displacement.
                    barDisplacementArray[i] = bar.MaxDisplacement;
                }
            }

            BarStart = barStartArray;
            BarDisplacement = barDisplacementArray;
            BarWidth = barWidthArray;
        }

        /// <summary>
        /// Goes through the samples and breaks them into distinct "bars".
        /// </summary>
        private void PerformBarAnalysis()
        {
            if (Recording.RecordingSamples.Count == 0)
                return;
            if (_recording.RecordingType != eRecordingType.Bars)
                return;

            int id = 0;
            int index = 0;
            Sample currentSample;

            double prev = 0;
            double curr = 0;
            double next = 0;

            // Analysis starts as if already on a bar, so the first run of samples forms bar 0
            // whether or not it begins at a bar edge.
            ESampleState sampleState = ESampleState.OnABar;
            Bar currentBar = new Bar();
            currentBar.ID = id++;
            while (index < Recording.RecordingSamples.Count)
            {
                currentSample = Recording.RecordingSamples[index];

                curr = currentSample.Displacement;
                
                // The first and last samples use themselves as the missing neighbour, so at the
                // ends they count as level on that side.
                if (index == 0)
                    prev = curr;
                else
                    prev = Recording.RecordingSamples[index - 1].Displacement;


                if (index == Recording.RecordingSamples.Count - 1)
                    next = curr;
                else
                    next = Recording.RecordingSamples[index + 1].Displacement;


                if (sampleState==ESampleState.OnABar)
                {
                    currentBar.SampleList.Add(currentSample);

                    bool leavingBar = false;
                    // Level on both sides means the sample is in the middle of a bar, and the
                    // state does not change.
                    if ((System.Math.Abs(prev - curr) < ConfigurationSettings.BarHeightSampleMaxDiff) && (System.Math.Abs(next - curr) < ConfigurationSettings.BarHeightSampleMaxDiff))
                    {
                        //Its staying the same- no sample action
                    }
                    else
                        if ((System.Math.Abs(prev - curr) < ConfigurationSettings.BarHeightSampleMaxDiff) && (curr - next) > ConfigurationSettings.BarHeightSampleMaxDiff)
                    {
                        //We are completing a successful bar sequence
                        leavingBar = true;
                    }
                    if (leavingBar)
                    {
                        _barList.Add(currentBar);
                        sampleState = ESampleState.OnAGap ;
                    }

                }
                else
                {
                    // Only a rise counts here, and only if the following sample is level. A single
                    // spike therefore does not open a bar.
                    if ((curr - prev) > ConfigurationSettings.BarHeightSampleMaxDiff)
                    {
                        if (System.Math.Abs(next - curr) < ConfigurationSettings.BarHeightSampleMaxDiff)
                        {
                            //We are back onto a new bar
                            sampleState = ESampleState.OnABar;


                            // The rising edge sample is the first sample of the new bar.
                            currentBar = new Bar();
                            currentBar.SampleList.Add(currentSample);
                            currentBar.ID = id++;
                        }
                    }

                }

                index++;
            }

            // A bar still open at the end is the same physical bar as bar 0, continued past the
            // end of the turn. Its samples are put in front of bar 0's samples so that the order
            // follows the rotation across the wrap point. With no bar closed there is no bar 0,
            // and the open bar is not counted.
            if (sampleState == ESampleState.OnABar && _barList.Count > 0)
            {
                //We were on a bar before the end of the recording, add it to the first bar which will be completing the circle
                List<Sample> lstCombined = new List<Sample>();
                foreach (Sample s in currentBar.SampleList)
                {
                    lstCombined.Add(s);
                }

                foreach (Sample s in _barList[0].SampleList)
                {
                    lstCombined.Add(s);
                }

                _barList[0].SampleList = lstCombined;

                currentBar = null;
            }

        }

        /// <summary>
        /// Describes whether the next recording sample falls within a bar or between two bars in the recording
        /// </summary>
        private enum ESampleState
        {
            OnABar,
            OnAGap
        }
    }
    
}
