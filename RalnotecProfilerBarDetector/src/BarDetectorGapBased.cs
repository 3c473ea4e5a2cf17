using System.Diagnostics;
using System.Collections.Generic;
using System.Linq;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// Gap-based bar detector
    /// </summary>
    public class BarDetectorGapBased : BarDetectorBase, IBarDetector
    {
        /// <summary>
        /// A gap at the start of a new bar always starts with a drop
        /// in downward vertical displacement, and this drop may be
        /// quickly followed by another drop. We need to be certain we're
        /// no longer in the steep part of the current drop before 
        /// accepting we're at the start of a new bar.
        /// </summary>
        /// <remarks>
        /// Prior to the bar-end detection logic being implemented we used
        /// a slope of zero (so, flat).
        /// Here we're using a slight downward slope because a) this deals
        /// with the situation we described above and b) sometimes there is
        /// a small and short downwards slope between the target bar and
        /// the surrounding gaps. This value seems to have worked consistently.
        /// </remarks>
        private const double KBarEndDownSlopeThreshold = -0.01;

        private IErrorLogger _iErrorLogger;

        public double AllBarWidthAverage
        {
            get
            {
                // Widths follow BarList order, and the first entry is the leading partial bar.
                var l = BarList.Select(bar => bar.Width).ToList();

                // With more than five bars the partial first width is dropped; with two to five it
                // is replaced by the second bar's width so the list length stays the same.
                if (l.Count > 5)
                {
                    l.RemoveAt(0);
                }
                else if (l.Count >= 2)
                {
                    l[0] = l[1];
                }
                else
                {
                    // With a single bar its width is doubled. An empty list makes l[0] throw, so
                    // this needs at least one bar, which Reset always provides.
                    l[0] = l[0] * 2;
                }

                if (l.Count > 1)
                {
                    // Get rid of last count - it's always wrong!
                    l.RemoveAt(l.Count - 1);
                }

                // Never reached after the steps above, since at least one width always remains.
                if (l.Count == 0)
                    return double.NaN;
                return StatisticsHelpers.Mean(l);
            }
        }


        public double AllBarWidthStandardDeviation
        {
            get
            {
                var l = (from bar in BarList
                         select bar.Width).ToList();

                return StatisticsHelpers.StandardDeviation(l);
            }
        }


        public double AllBarAverageBarFaceDisplacementStandardDeviation
        {
            get
            {
                var l = (from bar in BarList
                         select bar.BarFaceDisplacementStandardDeviation).ToList();

                return StatisticsHelpers.Mean(l);

            }
        }


        public BarDetectorGapBased(IErrorLogger iErrorLogger)
        {
            _iErrorLogger = iErrorLogger;
            Reset();
        }

        public void FinaliseRecording()
        {

        }

        public override void Reset()
        {
            // Reset always leaves one empty bar in the list, so BarList.Count == 1 means no full
            // bar has been started yet.
            base.Reset();

            // First bar is always empty
            _barList.Add(new Bar() { ID = 0 });
            reachedEndOfFirstPartialBar = false;
        }


        /// <summary>
        /// This algorithm uses the change in slope to establish where gaps
        /// and bars are. It applies whether or not gaps are the same length,
        /// and whether or not the gaps and bars are even or not. And the recording
        /// sample rate can change during the recordings.
        /// </summary>
        public override BarDetectorSampleState AddSample(Sample sample)
        {
            bool debug = false;
            try
            {
                EBarState currentBarState = CurrentBarState;

                var state = new BarDetectorSampleState(sample);
                BarDetectorSampleState prevState = null;
                // The first sample has no neighbour, so its change and slope are zero and it falls
                // into the upward branch.
                if (_sampleStateList.Count > 0)
                {
                    prevState = _sampleStateList.Last();
                    state.DisplacementChange = state.Sample.Displacement - prevState.Sample.Displacement;
                    state.Slope = Ralnotec.Profiler.DAL.Sample.CalculateSlope(prevState.Sample, state.Sample);
                }
                else
                {
                    state.DisplacementChange = 0;
                    state.Slope = 0;
                }

                if (state.Slope >= 0)
                {
                    // We're on some sort of upwards slope.
                    if (prevState != null && prevState.Slope < 0)
                    {
                        if (BarList.Count == 1)
                        {
                            // First bar. We don't know bar displacement or slopes, so just
                            // test for starting to go uphill
                            double slopeMean, slopeStdDev;
                            // No bar statistics exist yet, so the first bar is found from the
                            // steepest falling segment seen so far. First() throws if that segment
                            // list is empty.
                            var slopeSegments = CurrentBar.GetSlopeSegmentList(CurrentBar.SampleList, out slopeMean, out slopeStdDev);
                            slopeSegments = (from s in slopeSegments
                                             orderby s.Slope
                                             select s).ToList();
                            var steepest = slopeSegments.First();

                            // kBarEndDownSlopeThreshold - this parameter was needed for some
                            // recordings to get the first bar aligned correctly. Without this the start of the
                            // first bar was way too high.
                            if (((prevState.Slope < KBarEndDownSlopeThreshold) || (steepest.Slope < KBarEndDownSlopeThreshold)))
                            {
                                if (debug) Debug.WriteLine("AddSample(): Start of new bar detected");
                                StartNewBar(prevState.Sample);
                                state.Explanation = "Start of first full Bar (prev sample = " + prevState.Sample.Displacement
                                    + ", Slope = " + prevState.Slope
                                    + ", Steepest Falling Slope = " + steepest.Slope
                                    + ", start " + steepest.Start
                                    + ", end " + steepest.End
                                    + ", Slope Trigger point = " + KBarEndDownSlopeThreshold;
                            }
                            else
                            {
                                state.Explanation = "Slope not steep enough to be a gap (prev sample = " + prevState.Sample.Displacement
                                    + ", Slope = " + prevState.Slope
                                    + ", Steepest Falling Slope = " + steepest.Slope
                                    + ", start " + steepest.Start
                                    + ", end " + steepest.End
                                    + ", Slope Trigger point = " + KBarEndDownSlopeThreshold;
                            }
                        }
                        else
                        {
                            var avg = this.AllBarWidthAverage;
                            double thresholdDrop = 0.0;

                            // A bar 20% or less of the average width is treated as a false start.
                            // If the new low is below its first sample, the start is moved to it
                            // instead of creating a new bar.
                            if (CurrentBar.Width <= avg * 0.2)
                            {
                                // Reset really short bar start to the provisional start
                                if ((CurrentBar.ID >= 1)
                                    && (prevState.Sample.Position >= CurrentBar.BarFaceStarPosition)
                                    && (prevState.Sample.Displacement < CurrentBar.SampleList[0].Displacement))
                                {
                                    MoveCurrentBarStart(prevState.Sample);
                                    state.Explanation = "Deep drop early in bar, reset bar start (prev sample = " + prevState.Sample.Displacement + ", Bar Start = " + CurrentBar.SampleList[0].Displacement;
                                }
                            }
                            else
                            {
                                var drops = new List<double>();

                                if (debug) Debug.WriteLine("AddSample(): Getting Prev Bar Drops:");

                                // Only bars ending at or before the current bar's start are used,
                                // so the current bar is left out of the average drop.
                                foreach (var l in (from b in BarList where b.EndPosition <= CurrentBar.StartPosition orderby b.StartPosition select b))
                                {
                                    drops.Add(l.EndingGapDropDisplacement);
                                }

                                var avgbarDrop = StatisticsHelpers.Mean(drops);
                                if (debug) Debug.WriteLine("AddSample(): All bar Avg Drop: " + avgbarDrop);

                                var currentBarFaces = CurrentBar.GetBarFaceDisplacementsList();
                                var avgBarFace = StatisticsHelpers.Mean(currentBarFaces);
                                // The drop is measured from the current bar face average down to
                                // the low point, so a positive value means prevState is below the
                                // face.
                                var thisdrop = avgBarFace - prevState.Sample.Displacement;

                                // Shorter bars need a large drop to end (half the average).
                                // Near-average bars need the smaller of 20% of the average drop
                                // and the face's own spread. For example, an average drop of 2.0
                                // with a face range of 0.3 gives a threshold of min(0.4, 0.3) =
                                // 0.3. Bars of 1.1 times the average or wider keep a threshold of
                                // 0, so any drop at all ends them.
                                if (CurrentBar.Width <= (avg * 0.85))
                                {
                                    thresholdDrop = avgbarDrop * 0.5;
                                }
                                else if (CurrentBar.Width < (avg * 1.1))
                                {
                                    double a = avgbarDrop * 0.2;
                                    var b = currentBarFaces.Max() - currentBarFaces.Min();
                                    thresholdDrop = a < b ? a : b;
                                }

                                if (debug) Debug.WriteLine("Prev Displacement: " + prevState.Sample.Displacement
                                                            +", Bar Face Avg = " + avgBarFace + ", Drop = " + thisdrop);

                                if (thisdrop >= thresholdDrop)
                                {
                                    if (debug) Debug.WriteLine("AddSample(): Start of new bar detected");
                                    StartNewBar(prevState.Sample);
                                    state.Explanation = "Start of new Bar (prev sample = " + prevState.Sample.Displacement
                                        + ", this drop  = " + thisdrop
                                        + ", Curr Bar Width = " + CurrentBar.Width
                                        + ", Avg Bar Width = " + avg
                                        + ", Width Ratio = " + (CurrentBar.Width / avg).ToString()
                                        + ", All bar Avg Drop = " + avgbarDrop + ": = Gap threshold = " + thresholdDrop;
                                }
                                else
                                {
                                    state.Explanation = "Slight drop only (prev sample = " + prevState.Sample.Displacement
                                        + ", this drop  = " + thisdrop
                                        + ", Curr Bar Width = " + CurrentBar.Width
                                        + ", Avg Bar Width = " + avg
                                        + ", Width Ratio = " + (CurrentBar.Width / avg).ToString()
                                        + ", All bar Avg Drop = " + avgbarDrop + ": = Gap threshold = " + thresholdDrop;
                                }
                            }
                        }
                    }
                    else
                    {
                        //  On first and second bars, there shouldn't have been a previous upward slope.
                        //  On other bars, there is.
                        state.Explanation = "Previous upwards Slope";
                        // widthTolerance is a fraction of the average width. A bar more than
                        // 130% of the average is split at its lowest
                        // sample between 70% and 130% of the average from its start.
                        var avg = this.AllBarWidthAverage;
                        double widthTolerance = 0.3;
                        if (CurrentBar.Width > (avg * (1 + widthTolerance)))
                        {
                            //  This bar is too long. Separate it.
                            double start = CurrentBar.StartPosition;
                            double end = CurrentBar.EndPosition;

                            double searchStart = CurrentBar.StartPosition + (avg * (1 - widthTolerance));
                            double searchEnd = CurrentBar.StartPosition + (avg * (1 + widthTolerance));
                            var searchableSamples = CurrentBar.SampleList.Where(s => s.Position >= searchStart && s.Position <= searchEnd);
                            // If no samples fall in the search window, this placeholder stays and
                            // the bar is not split.
                            var minSample = new Sample() { Displacement = double.MaxValue, Position = 0 };
                            foreach (var s in searchableSamples)
                            {
                                if (s.Displacement < minSample.Displacement)
                                    minSample = s;
                            }

                            if (minSample.Displacement < double.MaxValue)
                            {
                                var bar = CurrentBar;
                                _barList.Add(new Bar() { ID = _barList.Count });
                                // The split sample goes into both bars: it stays in the old bar and is
                                // also added to the new one. The trailing samples are moved over in
                                // reverse order and then re-sorted by position.
                                CurrentBar.SampleList.Add(minSample);
                                while(bar.SampleList.Last().Position > minSample.Position)
                                {
                                    CurrentBar.SampleList.Add(bar.SampleList.Last());
                                    bar.SampleList.RemoveAt(bar.SampleList.Count - 1);
                                }
                                CurrentBar.SampleList.Sort((s1, s2) => s1.Position.CompareTo(s2.Position));
                            }
                        }
                    }
                }
                else
                {
                    state.Explanation = "Downwards Slope";
                }

                if (debug) Debug.WriteLine(state.Sample.Position + "mm - " +  state.Sample.Displacement + ": " + state.Explanation);
                // Each sample is appended to whichever bar is current after any new bar was
                // started or split above.
                CurrentBar.SampleList.Add(state.Sample);
                _sampleStateList.Add(state);
                return state;
            }
            catch (System.Exception ex)
            {
                // The log source name differs from this class name, so log searches must use this
                // string.
                _iErrorLogger.WriteLogEntry("BarDetectorSlopeBasedExperimental.AddSample", ex);
                throw new System.ApplicationException("An internal error occurred when processing the recording.\r\n" + ex.Message
                                                      + "\r\nSample Count = " + _sampleStateList.Count
                                                      + ", new position = " + sample.Position
                                                      + ", new displacement = " + sample.Displacement
                                                      + ", Curr Bar Count = " + BarList.Count
                                                     );
            }
        }

        private void MoveCurrentBarStart(Sample barStartSample)
        {
            var prevbar = PreviousBar;
            if (prevbar != null)
            {
                // Samples before the new start move to the previous bar. The start sample is then
                // appended to that bar as well, so it can appear twice there: once if it was moved
                // and again here.
                while(this.CurrentBar.SampleList.First().Position < barStartSample.Position)
                {
                    prevbar.SampleList.Add(CurrentBar.SampleList.First());
                    CurrentBar.SampleList.RemoveAt(0);
                }
                prevbar.SampleList.Add(barStartSample);
            }
        }

        private void StartNewBar(Sample startingSample)
        {
            if (!reachedEndOfFirstPartialBar)
            {
                // The flag is set by the first call and never cleared here; only Reset clears it.
                reachedEndOfFirstPartialBar = true;
            }
            var newBar = new Bar { ID = _barList.Count };
            _barList.Add(newBar);
            newBar.SampleList.Add(startingSample);
        }
        private void AddSampleToCurrentBar(BarDetectorSampleState newSample)
        {
                CurrentBar.SampleList.Add(newSample.Sample);
        }
    }
}
