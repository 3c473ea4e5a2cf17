using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// Abstract base class for all the various BarDetectors concrete classes that can be used to try and find a bar in the displacement data available from the sensor
    /// </summary>
    /// <see cref="BarDetectorMovingAverageDrop"/>
    public abstract class BarDetectorBase
    {
        #region Public Members


        #region Constants
        /// <summary>
        /// The indivisible resolution that the sensor can read on the rotor.
        /// </summary>
        /// <remarks>
        /// If the absolute best the sensors can potentially differentiate between values on the 2000mm rotor is 0.5mm
        /// </remarks>
        public const double KSensorPositionResolutionInMillimetres = 0.5;
        #endregion 


        #endregion


        #region Protected  Members

        #region Constants
        /// <summary>
        /// The maximum Diameter of the rotor in millmetres
        /// </summary>
        protected const double KMaxRotorDiamterInMillmetres = 2000;

        /// <summary>
        /// The maximum number of discrete positions that can be derived from the available diameter of the rotor divided by the resolution of the sensor
        /// </summary>
        protected const int KNumberOfDistinctPositionValues =
            (int)((KMaxRotorDiamterInMillmetres * Math.PI) / KSensorPositionResolutionInMillimetres);

        #endregion

        /// <summary>
        /// Holds one state per sample, in the order the samples were added; indexes into this list
        /// are what the detector passes around.
        /// </summary>
        protected List<BarDetectorSampleState> _sampleStateList;

        public List<BarDetectorSampleState> SampleStateList
        {
            get { return _sampleStateList; }
        } 


        /// <summary>
        /// Reset clears this flag, but nothing else in the base class reads or sets it.
        /// </summary>
        protected bool reachedEndOfFirstPartialBar = false;


        /// <summary>
        /// The starting position of the bar currently being measured
        /// </summary>
        protected double _barStartPosition = 0;

        #endregion



        /// <summary>
        /// Calls the virtual Reset so that the sample list is created with its capacity before any
        /// sample is added.
        /// </summary>
        public BarDetectorBase()
        {
            Reset();
        }


        /// <summary>
        /// The list of bars detected
        /// </summary>
        /// <see cref="Bar"/>
        protected List<Bar> _barList = new List<Bar>();
        public virtual List<Bar> BarList
        {
            get 
            {
                return _barList;
            }
        }



        /// <summary>
        /// The list of bars detected, excluding any partial bar still in progress
        /// </summary>
        /// <see cref="Bar"/>
        public virtual List<Bar> BarListCompletedOnly
        {
            get
            {
                // As in CompleteBarCount, the first and last bars are the partial ones.
                var barList = BarList;
                return barList.Count > 2 ? barList.GetRange(1, barList.Count - 2) : new List<Bar>();
            }
        }



        /// <summary>
        /// The current state of the bar state machine. 
        /// </summary>
        protected EBarState CurrentBarState 
        { 
            // Set by the detector as it moves between bars and gaps; Reset returns it to OnABar.
            get {  return _currentBarState; }
            set {  _currentBarState = value; }
        }
        private EBarState _currentBarState;

        public double GetMinimumBarHeight()
        {
            // If the list is empty, Min throws InvalidOperationException before the assert is
            // reached, so this starting value is overwritten on every path that returns.
            double minHeight = Double.MaxValue;
            minHeight = (from bar in BarList 
                         select bar.Displacement).Min<double>();

            if (minHeight == Double.MaxValue)
                System.Diagnostics.Debug.Assert(false, "Min Bar Height not set");


            return minHeight;
        }

        public double GetMaximumBarHeight()
        {
            // As with the minimum, Max throws on an empty list, so the MinValue check only catches
            // a bar whose displacement is exactly MinValue.
            double maxHeight = Double.MinValue;
            maxHeight = (from bar in BarList
                         select bar.Displacement).Max<double>();

            if (maxHeight == Double.MinValue)
                System.Diagnostics.Debug.Assert(false, "Max Bar Height not set");

            return maxHeight;
        }

        /// <summary>
        /// The current bar being addressed
        /// </summary>
        protected Bar CurrentBar
        {
            // Throws InvalidOperationException when no bar exists; callers need at least one bar.
            get { return BarList.Last(); }
        }


        protected Bar PreviousBar
        {
            get
            {
                // Needs two bars; with fewer it returns null rather than throwing.
                if (BarList.Count > 1)
                    return BarList[_barList.Count - 2];
                else
                    return null;
            }
        }

        /// <summary>
        /// The most recently added sample state
        /// </summary>
        protected BarDetectorSampleState PreviousSample
        {
            get { return _sampleStateList.Last(); }
        }

        /// <summary>
        /// The number of bars found
        /// </summary>
        /// <remarks>
        /// Includes only recognised bars
        /// </remarks>
        public virtual int BarCount
        {
            // Derived classes may override BarList to rebuild the list on each read, and this
            // count follows that override.
            get { return BarList.Count; }
        }

        /// <summary>
        /// The number of completed bars found
        /// </summary>
        /// <remarks>
        /// Excludes the first and last (partial) bars if the have been identified
        /// </remarks>
        public virtual int CompleteBarCount
        {
            // Both the first and the last bar count as partial, so two or fewer bars give no
            // complete bar; for example five bars give three.
            get
            {
                // subtract partial bars if the exist
                if (BarCount <= 2)
                    return 0;
                else
                    return BarCount - 2;
            }
        }


        public double CompleteBarWidthMean
        {
            get
            {
                // A copy of the list BarList returns, so the RemoveAt calls below leave the stored
                // bars alone.
                var barList = new List<Bar>(BarList);

                // chop off the first and last bars as they connected to "Zero" positions
                if (barList.Count > 0)
                    barList.RemoveAt(0);
                if (barList.Count > 0)
                    barList.RemoveAt(barList.Count - 1);

                double totWidth = 0;
                int count = 0;
                foreach (Bar bar in barList)
                {
                    totWidth += bar.Width;
                    count++;
                }

                // With no bars between the two end bars, the mean is 0 rather than NaN.
                if (count > 0)
                    return totWidth / count;
                else
                    return 0;
            }
        }

        #region Methods

        /// <summary>
        /// Reset the detector, ready to go again.
        /// </summary>
        public virtual void Reset()
        {
            // Capacity is the number of distinct positions around the rotor: 2000 * pi / 0.5 gives
            // about 12566, so one full turn of samples fits without the list growing.
            _sampleStateList = new List<BarDetectorSampleState>(KNumberOfDistinctPositionValues);
            _barList = new List<Bar>();
            _barStartPosition = 0;
            _currentBarState = EBarState.OnABar;

            reachedEndOfFirstPartialBar = false;
        }

        public abstract BarDetectorSampleState AddSample(Sample sample);


        #endregion
    }
}
