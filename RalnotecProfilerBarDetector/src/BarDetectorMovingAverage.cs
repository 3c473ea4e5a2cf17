/*
 * Finds the gaps between bars in a stream of profiler samples by setting IsPeak on the sample at
 * the bottom of each displacement dip. AddSample appends each sample to the inherited sample state
 * list and calls FindGap, which judges the sample half a window behind the newest. That sample
 * must be a local minimum, be no higher than its leading and trailing ranges, and sit below each
 * range's mean by a depth based on the standard deviation. With three or more gaps, that depth is
 * scaled by the distance since the previous gap relative to the average spacing; beyond 1.2
 * spacings, FindMissingBarGap flags skipped gaps. BarCount, CompleteBarCount and BarList all read
 * back the IsPeak flags.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler
{
    public class BarDetectorMovingAverage : BarDetectorBase, IBarDetector
    {
        /// <summary>
        /// Number of recent samples each FindGap call looks at. The candidate is Count − 1 −
        /// _sampleWindow/2 (integer division), so with 15 a sample is judged only once seven newer
        /// samples exist.
        /// </summary>
        private  int _sampleWindow = 15;
        /// <summary>
        /// Multiplier on a range's standard deviation that sets how far below the range mean the
        /// candidate must fall; with std dev 0.01 and factor 2 the depth is 0.02.
        /// </summary>
        private double _defaultPeakStdDevThresholdFactor = 2;
        /// <summary>
        /// Below this many flagged gaps FindGap uses the unscaled depths; from this count on it
        /// compares the current distance with the average spacing.
        /// </summary>
        private int _minBarsRequiredToUseAverageWidths = 3;


        /// <summary>
        /// Floor for each side's depth, used when the range is empty (NaN) or its scaled std dev is
        /// smaller, so an almost flat range can't make a tiny dip a gap. The floor is applied
        /// before the bar-width factor, so the final depth can still go below it, e.g. 0.005 × 0.1
        /// = 0.0005.
        /// </summary>
        private double _startingBarMinGapDepth = 0.005;
        
        //--------------------------------------------
        #region Contructors

        public BarDetectorMovingAverage(IErrorLogger iErrorLogger)
        {
            // BarList, AddSample and FindGap log through this logger before wrapping the exception
            // in an ApplicationException.
            _iErrorLogger = iErrorLogger;

        }

        /// <summary>
        /// Chains to the single-argument constructor so the logger is set, then overrides the
        /// window size and std-dev factor; the other tuning fields keep their defaults.
        /// </summary>
        public BarDetectorMovingAverage(IErrorLogger iErrorLogger, int sampleWindow, double defaultPeakStdDevThresholdFactor) : this(iErrorLogger)
        {
            _sampleWindow = sampleWindow;
            _defaultPeakStdDevThresholdFactor = defaultPeakStdDevThresholdFactor;
        }

        #endregion 

        //-----------------------------------

        #region Public Methods
        public void FinaliseRecording()
        {
            
        }

        /// <summary>
        /// Counts flagged samples across the whole list on every read. FindGap and
        /// FindMissingBarGap can flag or clear earlier samples, so the count can change by more
        /// than one per added sample.
        /// </summary>
        public override int BarCount
        {
            get
            {
                return _sampleStateList.Where(s => s.IsPeak == true).Count();
            }
        }

        public override int CompleteBarCount
        {
            get
            {
                int iPeakCount = BarCount;

                // For example, 5 flagged gaps give 3 complete bars, while 2 or fewer give 0.
                if (iPeakCount <= 2)
                {
                    return 0;
                }
                else
                {
                    return iPeakCount - 2 ;  // minus 2 for the first and last entries in _barSpacingList which represent the space at the end before the button press
                }
            }
        }

        /// <summary>
        /// Cuts the recording at each flagged sample in list order. Each bar runs from the previous
        /// gap position (0 for the first) to this gap inclusive, and the samples after the last gap
        /// form one more bar. With gaps at 10 and 25 and samples up to 40, the bars cover 0–10,
        /// 10–25 and 25–40, so each boundary sample belongs to two bars. IDs count up from 1.
        /// </summary>
        public override List<Bar> BarList
        {
            get
            {
                List<Bar> barList = new List<Bar>();

                try
                {
                    double lastPeakStartPosition = 0;

                    var peakStateList = _sampleStateList.Where(s => s.IsPeak == true);

                    int barId = 1;

                    foreach (var peakState in peakStateList)
                    {
                        double endPosition = peakState.Sample.Position;
                        double startPosition = lastPeakStartPosition;

                        // Both bounds are inclusive, and the whole list is rescanned for every
                        // gap, so the work grows with gaps × samples.
                        var barSampleStateList = SampleStateList.Where(s => s.Sample.Position >= startPosition && s.Sample.Position <= endPosition).ToList();

                        Bar bar = new Bar();
                        bar.ID = barId++;

                        foreach (var barSampleState in barSampleStateList)
                        {
                            bar.SampleList.Add(barSampleState.Sample);
                        }

                        barList.Add(bar);

                        lastPeakStartPosition = endPosition;
                    }

                    // With no flagged gaps lastPeakStartPosition is still 0, so this takes every
                    // sample at position 0 or beyond as a single bar.
                    var lastBarSampleStateList = SampleStateList.Where(s => s.Sample.Position >= lastPeakStartPosition).ToList();

                    // When gaps exist, the last gap sample itself matches the filter above, so
                    // more than one entry means at least one sample follows it; with no gaps, at
                    // least two samples are needed.
                    if (lastBarSampleStateList.Count > 1)
                    {
                        Bar bar = new Bar();
                        bar.ID = barId++;

                        foreach (var barSampleState in lastBarSampleStateList)
                        {
                            bar.SampleList.Add(barSampleState.Sample);
                        }

                        barList.Add(bar);
                    }
                }
                catch (Exception ex)
                {
                    _iErrorLogger.WriteLogEntry("BarDetectorMovingAverage.BarList.Get", ex);
                    // Logs the original exception, then rethrows with the sample count and the
                    // number of bars built before the failure.
                    throw new ApplicationException(
                        "An internal error occurred when processing the recording.\r\n" + ex.Message + "\r\n" +
                        "Sample Count = " + _sampleStateList.Count + ", " +
                        "Bar List Count = " + barList.Count);
                }

                return barList;
            }
        }


        /// <summary>
        /// Appends the sample unflagged and runs one FindGap pass, which judges an older sample,
        /// not this one. The returned state's IsPeak is decided by later calls, once this sample
        /// becomes the candidate.
        /// </summary>
        public override BarDetectorSampleState AddSample(Sample sample)
        {
            bool bDebug = false;

            try
            {
                BarDetectorSampleState barDetectorSampleState = new BarDetectorSampleState(sample) { IsPeak = false };

                _sampleStateList.Add(barDetectorSampleState);

                if (bDebug)
                {
                    Debug.WriteLine("AddSample() Adding Sample: Pos: " + sample.Position + ", Disp: " + sample.Displacement);
                }

                FindGap();

                

                return barDetectorSampleState;
            }
            catch (Exception ex)
            {
                _iErrorLogger.WriteLogEntry("BarDetectorMovingAverage.AddSample", ex);
                // Wraps any failure, including one FindGap has already logged and wrapped, and
                // adds the new sample's position and displacement; building the message reads
                // BarList.
                throw new ApplicationException(
                    "An internal error occurred when processing the recording.\r\n" + ex.Message + "\r\n" +
                    "Sample Count = " + _sampleStateList.Count + ", " +
                    "new position = " + sample.Position + ", " +
                    "new displacement = " + sample.Displacement + ", " +
                    "Curr Bar Count = " + BarList.Count);

            }
        }

        /// <summary>
        /// Runs one decision step. It picks the candidate half a window back and checks that it is
        /// a local minimum and the lowest point of its leading and trailing ranges. It then
        /// compares it with each range's mean minus a depth. Only the candidate's IsPeak and
        /// Explanation change, unless a late gap (over 1.2 average spacings) triggers
        /// FindMissingBarGap, which can flag other samples.
        /// </summary>
        private void FindGap()
        {
            // Waits for _sampleWindow/2 + 2 samples (real division): with 15 that is 9.5, so the
            // first run is at 10 samples, where the candidate is index 9 − 7 = 2 and has a
            // neighbour on each side.
            if (_sampleStateList.Count < _sampleWindow / 2.0 + 2) return;

            bool bDebug = false;

            double leadingSamplesDropThreshold = 0;
            double trailingSamplesDropThreshold = double.NaN;

            double gapDepthThresholdMultiplier = 0;
            double leadingSampleDisplacementThreshold = double.NaN;
            double trailingSampleDisplacementThreshold = 0;

            double leadingSamplesMinDisplacement = 0;

            double leadingSampleAverage; double leadingSampleStdDev;
            double trailingSampleAverage = 0; double trailingSampleStdDev=double.NaN; 

            double trailingSampleMin = double.NaN;

            double percentageOfAverageBarWidth;

            //  there must be peaks at each side of the local peak being tested

            int thisSampleIndex = _sampleStateList.Count - 1;
            int localPeakIndex = thisSampleIndex - _sampleWindow/2;

            // Worked example with window 15 and 30 samples: the candidate is 22, leading stats
            // cover 15–20, and trailing stats cover 24–28 (23 is the right neighbour, and the
            // exclusive end leaves out the newest sample 29). Early on the leading start is
            // clamped to 0.
            int leadingSamplesStartIndex = _sampleStateList.Count - _sampleWindow;
            if (leadingSamplesStartIndex < 0) leadingSamplesStartIndex = 0;

            int leadingSamplesEndIndex;

            int trailingSamplesStartIndex;
            int trailingSamplesEndIndex = _sampleStateList.Count-1;
       
            try
            {

                // additional condition to see if local peak has local max either side, no matter how close they are

                leadingSamplesEndIndex = localPeakIndex > 0 ? localPeakIndex-1 : 0;
                // The clamps keep the neighbour indices inside the list, which matters for very
                // small windows where the candidate can be the newest sample.
                trailingSamplesStartIndex = localPeakIndex < _sampleStateList.Count - 1 ? localPeakIndex+1 : localPeakIndex;



                // Local-minimum test: the left neighbour must be at or above the candidate, and
                // the right neighbour strictly above it. For a flat bottom such as 5, 3, 3, 3, 6
                // only the last 3 passes, so one sample per flat dip is considered.
                if (_sampleStateList[leadingSamplesEndIndex].Sample.Displacement >= _sampleStateList[localPeakIndex].Sample.Displacement &&
                    _sampleStateList[trailingSamplesStartIndex].Sample.Displacement > _sampleStateList[localPeakIndex].Sample.Displacement)
                {
                    if (bDebug)
                    {
                        Debug.WriteLine("FindGap(): checking peak at Index: " + localPeakIndex + ", Position: "+ _sampleStateList[localPeakIndex].Sample.Position + ", Displacement: " + _sampleStateList[localPeakIndex].Sample.Displacement);
                    }
                    try
                    {
                        // The end index is exclusive, so the sample just before the candidate,
                        // tested above, is left out of the leading statistics.
                        var leadingSampleCount = GetSampleRangeStats(leadingSamplesStartIndex, leadingSamplesEndIndex, out leadingSampleAverage,
                            out leadingSampleStdDev, out leadingSamplesMinDisplacement);

                        // The +1 skips the right neighbour already compared above.
                        var trailingSampleCount = GetSampleRangeStats(trailingSamplesStartIndex + 1, trailingSamplesEndIndex, out trailingSampleAverage,
                            out trailingSampleStdDev, out trailingSampleMin);

                        // The candidate must be no higher than any sample in either range; an
                        // empty range passes, which avoids reading its NaN minimum.
                        if ((leadingSampleCount == 0 || leadingSamplesMinDisplacement >= _sampleStateList[localPeakIndex].Sample.Displacement) && 
                            (trailingSampleCount==0 || trailingSampleMin >= _sampleStateList[localPeakIndex].Sample.Displacement)) 
                        {
                            gapDepthThresholdMultiplier = _defaultPeakStdDevThresholdFactor;

                            // Depth per side is factor × that side's std dev, NaN when the side
                            // has no samples; the floor on the next lines replaces NaN and
                            // too-small values.
                            leadingSampleDisplacementThreshold = leadingSampleCount > 0
                                ? gapDepthThresholdMultiplier * leadingSampleStdDev
                                : double.NaN;
                            trailingSampleDisplacementThreshold = trailingSampleCount > 0
                                ? gapDepthThresholdMultiplier * trailingSampleStdDev
                                : double.NaN;


                            if (double.IsNaN(leadingSampleDisplacementThreshold) || leadingSampleDisplacementThreshold < _startingBarMinGapDepth) leadingSampleDisplacementThreshold = _startingBarMinGapDepth;
                            if (double.IsNaN(trailingSampleDisplacementThreshold) || trailingSampleDisplacementThreshold < _startingBarMinGapDepth) trailingSampleDisplacementThreshold = _startingBarMinGapDepth;

                            var barCount = BarCount;

                            bool bMissingBar = false;
                            percentageOfAverageBarWidth = 0;

                            if (barCount < _minBarsRequiredToUseAverageWidths)
                            {
                                if (bDebug) Debug.WriteLine("FindGap(): No Bar History, using default");
                            }
                            else
                            {


                                // A ratio of the distance since the previous flagged gap to the
                                // average spacing: previous gap at 100, candidate at 150 and
                                // average 50 give 1.0.
                                percentageOfAverageBarWidth = GetProportionOfAverageBarWidth(localPeakIndex);

                                double windowFactor = 1; 

                                // Later than 1.2 spacings: the depth is cut to a tenth so the
                                // candidate passes easily, and the missing-gap search runs after
                                // the verdict.
                                if (percentageOfAverageBarWidth > 1.2)
                                {
                                    bMissingBar = true;
                                    windowFactor = 0.1;
                                }
                                else if ( percentageOfAverageBarWidth >= 0.8 && percentageOfAverageBarWidth <= 1.2)
                                {
                                     var numerator = percentageOfAverageBarWidth - 0.8;
                                     var denominator = 1.2-0.8;
                                     var factor = numerator / denominator;

                                    // Between 0.8 and 1.2 the factor rises linearly from 0.1 to
                                    // 0.5; a ratio of 1.0 gives 0.1 + 0.5 × 0.4 = 0.3.
                                    windowFactor = 0.1 + ((factor) * (0.4)); 

                                }
                                else
                                {
                                    // A ratio earlier than 0.8 spacings, or a NaN ratio (every
                                    // comparison above is false for NaN), makes the depth 1.5
                                    // times larger, so the dip must be deeper.
                                    windowFactor = 1.5;
                                }

                                
                                if (bDebug)
                                {
                                    Debug.WriteLine("FindGap(): Got Bar History , variation from average = " + percentageOfAverageBarWidth);
                                }

                                leadingSampleDisplacementThreshold *= windowFactor;
                                trailingSampleDisplacementThreshold *= windowFactor;

                                
                            }

                            // Worked example: leading mean 0.20, std dev 0.01 and factor 2 give
                            // depth 0.02; at ratio 1.0 that becomes 0.006, so the candidate must
                            // be below 0.194. An empty side gives NaN, which the test below treats
                            // as passing.
                            leadingSamplesDropThreshold = leadingSampleCount > 0
                                ? leadingSampleAverage - leadingSampleDisplacementThreshold
                                : double.NaN; 
                            trailingSamplesDropThreshold = trailingSampleCount > 0
                                ? trailingSampleAverage - trailingSampleDisplacementThreshold
                                : double.NaN; // don't look  for trailing samples, there are none

                            if (bDebug)
                            {
                                Debug.WriteLine("FindGap(): , Leading Sample Drop Threshold = " + leadingSamplesDropThreshold + ", Trailing Sample Drop Threshold = " + trailingSamplesDropThreshold + ", Sample Displacement = " + _sampleStateList[localPeakIndex].Sample.Displacement);
                            }

                            // Both sides must pass with strict less-than, so a candidate exactly
                            // on a threshold becomes a minor peak.
                            if ((double.IsNaN(leadingSamplesDropThreshold) ||_sampleStateList[localPeakIndex].Sample.Displacement < leadingSamplesDropThreshold) &&
                                (double.IsNaN(trailingSamplesDropThreshold) || _sampleStateList[localPeakIndex].Sample.Displacement < trailingSamplesDropThreshold))
                            {

                                _sampleStateList[localPeakIndex].IsPeak = true;
                                _sampleStateList[localPeakIndex].Explanation = "Gap Found: Leading Samples " + leadingSamplesDropThreshold + ", Trailing Samples " + trailingSamplesDropThreshold;

                            }
                            else
                            {
                                // This overwrites any flag already on the sample, including one
                                // set by FindMissingBarGap, whose search range can reach samples
                                // newer than its own candidate.
                                _sampleStateList[localPeakIndex].IsPeak = false;
                                _sampleStateList[localPeakIndex].Explanation = "Minor Peak";
                            }

                            if (bDebug) Debug.WriteLine("FindGap(): " + _sampleStateList[localPeakIndex].Explanation );

                            // Runs after the verdict whichever way it went, because
                            // FindMissingBarGap branches on the IsPeak just set.
                            if (bMissingBar)
                            {
                                FindMissingBarGap(localPeakIndex);
                            }
                        }
                        else
                        {
                            _sampleStateList[localPeakIndex].IsPeak = false;
                            _sampleStateList[localPeakIndex].Explanation = "Leading or trailing samples include lower point";
                            if (bDebug) Debug.WriteLine("FindGap(): " + _sampleStateList[localPeakIndex].Explanation);
                        }
                    }
                    catch (Exception ex)
                    {
                        Debug.WriteLine(
                            "FindGap(): Checking Local Peak : " + ex + "\r\n" +
                            "sample Displacement = " + _sampleStateList[localPeakIndex].Sample.Displacement + ", sample Position = " + _sampleStateList[localPeakIndex].Sample.Position + ", sample Index  = " + localPeakIndex );

                        // Rethrows so the outer catch logs and wraps it.
                        throw;
                    }
                }
                else
                {
                    // IsPeak is left as it was, so a flag set earlier by FindMissingBarGap
                    // survives a failed local-minimum test.
                    _sampleStateList[localPeakIndex].Explanation = "Not a Peak at Index: " + localPeakIndex + ", Position: " + _sampleStateList[localPeakIndex].Sample.Position;
                    if (bDebug) Debug.WriteLine("FindGap(): " + _sampleStateList[localPeakIndex].Explanation );

                }
            }
            catch (Exception ex)
            {
                _iErrorLogger.WriteLogEntry("BarDetectorMovingAverage.FindGap", ex);
                throw new ApplicationException(
                    "An internal error occurred when processing the recording.\r\n" + ex.Message + "\r\n" +
                    "Sample Count = " + _sampleStateList.Count + ", " +
                    "new position = " + _sampleStateList.Last().Sample.Position + ", " +
                    "new displacement = " + _sampleStateList.Last().Sample.Displacement + ", " +
                    "Curr Bar Count = " + BarList.Count);
            }

        }


        /// <summary>
        /// Called when the candidate came more than 1.2 average spacings after the previous flagged
        /// gap. If the candidate was accepted, it splits the distance into whole spacings and flags
        /// the lowest sample near each inner division. If it was rejected, it flags the lowest
        /// sample near one average spacing after the previous gap instead.
        /// </summary>
        private void FindMissingBarGap(int thisSampleIndex)
        {
            bool bDebug = false;

            try
            {
                double averageBarWidth;
                double standardDeviation;
                double previousGapPosition;
                double distanceSincePreviousGap;
                double numberOfBarSpaces;

                if (_sampleStateList[thisSampleIndex].IsPeak)
                {

                    // Leaves out the last spacing: when the candidate is the newest flagged
                    // sample, that spacing is the long one being split and would inflate the
                    // average.
                    averageBarWidth = GetAverageBarWidth(out standardDeviation,true);

                    previousGapPosition = GetPreviousGapPosition(thisSampleIndex);

                    distanceSincePreviousGap = _sampleStateList[thisSampleIndex].Sample.Position - previousGapPosition;


                    numberOfBarSpaces = distanceSincePreviousGap / averageBarWidth;

                    var split = numberOfBarSpaces - Math.Floor(numberOfBarSpaces);

                    // Acts only when the distance is within 0.1 of a whole number of spacings: 150
                    // over an average of 50 is 3.0 and is split, while 125 gives 2.5 and nothing
                    // is flagged.
                    if (split < 0.1 || split > 0.9)
                    {
                        var nextPos = previousGapPosition;



                        // Rounds to the nearest whole count: 2.95 becomes 3, giving guesses at one
                        // and two thirds of the distance, while a count of 1 gives no guesses.
                        var missedWholePeaks = (Int32)Math.Floor(numberOfBarSpaces + 0.5);
                        _sampleStateList[thisSampleIndex].Explanation = "Missed previous peak at ";
                        for (int i = 1; i < missedWholePeaks; i++)
                        {
                            // Guesses are spaced evenly over the actual distance rather than
                            // stepped by the average width, so they stay between the previous gap
                            // and the candidate.
                            var nextGuessStartPosition = nextPos + (((double)i / (double)missedWholePeaks) * distanceSincePreviousGap);

                            // Picks the lowest-displacement sample around the guess and maps its
                            // position back to an index; GetPositionIndex returns the first sample
                            // with exactly that position.
                            var closestPeak = GetClosestPeakPosition(nextGuessStartPosition);

                            var closestPeakIndex = GetPositionIndex(closestPeak);

                            // The sample is flagged without the local-minimum or depth tests that
                            // FindGap applies.
                            _sampleStateList[closestPeakIndex].IsPeak = true ;
                            _sampleStateList[thisSampleIndex].Explanation += closestPeak +" ";

                        }

                        if (bDebug) Debug.WriteLine("FindGap(): " + _sampleStateList[thisSampleIndex].Explanation);



                    }


                }
                else
                {
                    // Rejected candidate: one gap is taken to lie one average spacing after the
                    // previous gap. The lowest sample near there is flagged, and the candidate
                    // stays unflagged with an explanation naming that position.
                    previousGapPosition = GetPreviousGapPosition(thisSampleIndex);

                    averageBarWidth = GetAverageBarWidth(out standardDeviation);

                    var nextGuessPosition = previousGapPosition + averageBarWidth;

                    var closestPeak = GetClosestPeakPosition(nextGuessPosition);

                    var closestPeakIndex = GetPositionIndex(closestPeak);

                    _sampleStateList[closestPeakIndex].IsPeak = true;
                    _sampleStateList[thisSampleIndex].IsPeak = false;
                    _sampleStateList[thisSampleIndex].Explanation = "Missed previous peak at " + closestPeak;
                    if (bDebug) Debug.WriteLine("FindGap(): " + _sampleStateList[thisSampleIndex].Explanation);

                }

                
            }
            catch (Exception ex )
            {
                // Writes to the console rather than the logger and rethrows; FindGap's outer catch
                // then logs and wraps it.
                Console.WriteLine(ex);
                throw;
            }

        }


        /// <summary>
        /// Returns the distance since the previous flagged gap divided by the average spacing of
        /// all flagged gaps, as a ratio where 1.0 means exactly one spacing. It is NaN if no
        /// flagged gap comes before the index.
        /// </summary>
        private double GetProportionOfAverageBarWidth(int thisSampleIndex)
        {
            double averageBarWidth;
            double standardDeviation;
            double previousGapPosition;
            double distanceSincePreviousGap;
            double numberOfBarSpaces;

            averageBarWidth = GetAverageBarWidth(out standardDeviation);
            previousGapPosition = GetPreviousGapPosition(thisSampleIndex);
            distanceSincePreviousGap = _sampleStateList[thisSampleIndex].Sample.Position - previousGapPosition;
            numberOfBarSpaces = distanceSincePreviousGap / averageBarWidth;

            return numberOfBarSpaces;



        }


        /// <summary>
        /// Collects displacements from startIndex up to but not including endIndex and returns how
        /// many there were, giving their mean, standard deviation and minimum. All three are NaN
        /// for an empty range, e.g. when startIndex ≥ endIndex.
        /// </summary>
        private int GetSampleRangeStats(int startIndex, int endIndex, out double rangeAverage, out double rangeStdDev, out double rangeMin)
        {
            bool bDebug = false;

            List<double> sampleList= new List<double>();

            for (int i = startIndex; i < endIndex; i++)
            {
                sampleList.Add(_sampleStateList[i].Sample.Displacement);
            }

            if (sampleList.Count > 0)
            {
                rangeAverage = StatisticsHelpers.Mean(sampleList);
                rangeStdDev = StatisticsHelpers.StandardDeviation(sampleList);
                rangeMin = sampleList.Min();


                if (bDebug)
                {
                    Debug.WriteLine("FindGap(): Sample Range Stats Start index: " + startIndex + " (" + _sampleStateList[startIndex].Sample.Position + "), End index: " + endIndex + " (" + _sampleStateList[endIndex].Sample.Position + "), Average: " + rangeAverage + ", Std Dev: " + rangeStdDev + ", Min Displacement: " + rangeMin);
                }
            }
            else
            {
                rangeAverage = Double.NaN;
                rangeStdDev = Double.NaN;
                rangeMin = Double.NaN;


            }

            return sampleList.Count;

        }

        /// <summary>
        /// Linear scan for the first sample whose position equals the argument exactly; returns -1
        /// if none. Exact comparison works for positions taken from samples in this list.
        /// </summary>
        private int GetPositionIndex(double position)
        {
            int result = -1;
            int index = 0;


            foreach (var sampleState in _sampleStateList)
            {
                if (_sampleStateList[index].Sample.Position == position)
                {
                    result = index;
                    break;
                }
                index++;
            }
            return result;
        }


        /// <summary>
        /// Walks back from the sample before sampleIndex to the nearest flagged one and returns its
        /// position. Returns NaN when none is flagged, which makes the callers' distances and
        /// ratios NaN.
        /// </summary>
        private double GetPreviousGapPosition(int sampleIndex)
        {
            int i = sampleIndex - 1;

            while (i >= 0 && _sampleStateList[i].IsPeak == false)
            {
                i--;
            }

            if (i >= 0)
            {
                return _sampleStateList[i].Sample.Position;
            }
            else
            {
                return double.NaN;
            }
        }

        /// <summary>
        /// Finds the first sample at or past the target position, then returns the position of the
        /// lowest displacement from index − w/2 up to index + w/2 (exclusive), clipped to the list.
        /// With window 15 and index 40 that is 33–46. Ties go to the earliest sample, and the clip
        /// to Count − 1 together with the exclusive bound leaves out the newest sample.
        /// </summary>
        private double GetClosestPeakPosition(double position)
        {
            double result = 0;

            int index = 0;

            while (index < _sampleStateList.Count && _sampleStateList[index].Sample.Position < position)
            {
                index++;
            }

            if (!(index < _sampleStateList.Count))
            {
                // A target beyond the last sample is logged but not rejected; index is then Count,
                // and the search falls back to the samples just before the newest.
                _iErrorLogger.WriteLogEntry("BarDetectorMovingAverage.GetClosestPeakPosition(): Target Position = " + position +
                    " but last sample is position " + _sampleStateList[_sampleStateList.Count - 1].Sample.Position);
            }

            //get candidates on either side. At end of loop index will point to the position greater than the target position
            int closestPeakIndex = -1;
            // Starting at MaxValue lets any real displacement replace it.
            var closestPeakDisplacement = double.MaxValue;

            var startIndex = index - _sampleWindow / 2;

            if (startIndex < 0) startIndex = 0;

            var endIndex = index + _sampleWindow / 2;

            if (endIndex > _sampleStateList.Count - 1) endIndex = _sampleStateList.Count - 1;

            for (int i = startIndex; i < endIndex; i++)
            {
                if (_sampleStateList[i].Sample.Displacement < closestPeakDisplacement)
                {
                    closestPeakDisplacement = _sampleStateList[i].Sample.Displacement;
                    closestPeakIndex = i;
                }
            }



            result = _sampleStateList[closestPeakIndex].Sample.Position;

            return result;
        }

        private double GetAverageBarWidth(out double standardDeviation)
        {
            return GetAverageBarWidth(out standardDeviation, false);
        }



        /// <summary>
        /// Average and sample standard deviation of the distances between consecutive flagged
        /// samples, in list order. With one gap, the width is twice its position and the std dev a
        /// fifth of that (position 30 gives 60 and 12). With no gaps, or no spacing left after
        /// excluding the last, both are NaN.
        /// </summary>
        private double GetAverageBarWidth(out double standardDeviation, bool excludeLastBar )
        {
            double result = Double.NaN;

            standardDeviation = Double.NaN;

            List<BarDetectorSampleState> peakStateList = new List<BarDetectorSampleState>();

            peakStateList.AddRange(_sampleStateList.Where(s => s.IsPeak == true));

            if (peakStateList.Count == 1)
            {
                result = peakStateList[0].Sample.Position * 2;
                standardDeviation = result / 5;
            }
            else
            {
                List<double> peakDistances = new List<double>();

                for (var i = 0; i < peakStateList.Count - 1; i++)
                {
                    peakDistances.Add(Math.Abs(peakStateList[i].Sample.Position -
                                               peakStateList[i + 1].Sample.Position));
                }

                if (excludeLastBar == true && peakDistances.Count > 0)
                {
                    peakDistances.RemoveAt(peakDistances.Count - 1);
                }

                if (peakDistances.Count > 0)
                {
                    result = StatisticsHelpers.Mean(peakDistances);
                    standardDeviation = StatisticsHelpers.StandardDeviation(peakDistances);
                }
            }

            return result ;
        }


        /// <summary>
        /// Batch form of the gap test over the last _sampleWindow samples. FindLocalPeakIndexes
        /// clears their flags and lists the local minima, then each minimum is flagged only if it
        /// falls below the window mean minus factor × the window std dev.
        /// </summary>
        private void FindPeaksInMovingWindow_original()
        {

            if (_sampleStateList.Count < _sampleWindow) return;

            //  there must be peaks at each side of the local peak being tested

            int thisSampleIndex = _sampleStateList.Count - 1;

            int startIndex = _sampleStateList.Count - _sampleWindow;

            if (startIndex < 0) startIndex = 0;


            try
            {
                List<double> displacementList = new List<double>(_sampleWindow);


                // Also fills displacementList, so it must run before the mean and std dev are
                // taken.
                var localPeakIndexes = FindLocalPeakIndexes(displacementList, startIndex, thisSampleIndex);

                if (localPeakIndexes.Count >= 0)
                {


                    var mean = StatisticsHelpers.Mean(displacementList);

                    var stdDev = StatisticsHelpers.StandardDeviation(displacementList);

                    foreach (var localPeakIndex in localPeakIndexes)
                    {
                        double localPeakDisplacement = 0;
                        double threshold = 0;

                        try
                        {
                            localPeakDisplacement = _sampleStateList[localPeakIndex].Sample.Displacement;

                            // For example, a window mean of 0.20 and std dev of 0.01 with factor 2
                            // give 0.18.
                            threshold = mean - _defaultPeakStdDevThresholdFactor * stdDev;


                            if (localPeakDisplacement < threshold)
                            {
                                _sampleStateList[localPeakIndex].IsPeak = true;
                            }
                            else
                            {
                                _sampleStateList[localPeakIndex].IsPeak = false;
                            }

                        }
                        catch (Exception ex)
                        {
                            Debug.WriteLine(
                                "FindGap(): Checking Local Peak : " + ex + "\r\n" +
                                "localPeakDisplacement = " + _sampleStateList[localPeakIndex].Sample.Displacement + ", localPeakIndex = " + localPeakIndex + ", threshold = " + threshold);

                            throw;
                        }

                    }


                }

                
            }
            catch (Exception ex)
            {
                _iErrorLogger.WriteLogEntry("BarDetectorMovingAverage.FindGap", ex);
                throw new ApplicationException(
                    "An internal error occurred when processing the recording.\r\n" + ex.Message + "\r\n" +
                    "Sample Count = " + _sampleStateList.Count + ", " +
                    "new position = " + _sampleStateList.Last().Sample.Position + ", " +
                    "new displacement = " + _sampleStateList.Last().Sample.Displacement + ", " +
                    "Curr Bar Count = " + BarList.Count);

            }

        }


        /// <summary>
        /// Scans startIndex up to endIndex (exclusive), appending each displacement to
        /// displacementList and clearing IsPeak. Returns the indices that pass FindGap's
        /// local-minimum test (left neighbour ≥, right neighbour &gt;); the sample at endIndex is
        /// only used as a neighbour.
        /// </summary>
        private List<int> FindLocalPeakIndexes(List<double> displacementList, int startIndex, int endIndex)
        {
            List<int> result = new List<int>();

            for (int i = startIndex; i < endIndex; i++)
            {
                displacementList.Add(_sampleStateList[i].Sample.Displacement);

                int previousIndex = i > 0 ? i - 1 : 0;
                int nextIndex = i < _sampleStateList.Count - 1 ? i + 1 : i;
                try
                {
                    if (_sampleStateList[previousIndex].Sample.Displacement >= _sampleStateList[i].Sample.Displacement &&
                        _sampleStateList[nextIndex].Sample.Displacement > _sampleStateList[i].Sample.Displacement)
                    {
                        result.Add(i);
                    }

                    _sampleStateList[i].IsPeak = false;
                }
                catch (Exception ex)
                {
                    Debug.WriteLine(
                        "FindGap(): Finding Peaks : " + ex + "\r\n" +
                        "startIndex = " + startIndex + ", endIndex = " + endIndex);
                    throw;
                }

            }

            return result;
        }



        #endregion

        #region private variables

        private readonly IErrorLogger _iErrorLogger;


        #endregion


    }
}
