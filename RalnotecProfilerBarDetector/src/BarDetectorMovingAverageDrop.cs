/*
 * Samples arrive one at a time. Each call to AddSample re-examines the sample five places behind
 * the newest (with the default window of 11). It marks that sample IsPeak when its displacement is
 * a local minimum lying below the averages of the samples on both sides by a threshold. The
 * threshold scales with how far the candidate lies from the previous peak, compared with the
 * average spacing between peaks. When that distance exceeds 1.2 average spacings,
 * FindMissingBarGap marks peaks inside the skipped span. Bars are never stored; BarList,
 * BarListCompletedOnly and the counts are rebuilt from the IsPeak flags on every read.
 * FinaliseRecording must follow the last sample so that the trailing samples the lagging window
 * never reached are judged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler 
{
    /// <summary>
    /// Determines whether a sample in the list of <see cref="Ralnotec.Profiler.DAL.Sample"/> s is the apex of an arc
    /// </summary>
    public class BarDetectorMovingAverageDrop : BarDetectorBase, IBarDetector
    {
        /// <summary>
        /// Width of the sliding window. Integer halving gives 5, so each AddSample judges the
        /// sample 5 places behind the newest, against up to 4 samples on each side beyond its
        /// immediate neighbours.
        /// </summary>
        private readonly int _sampleWindow = 11;

        /// <summary>
        /// Number of IsPeak samples needed before FindGap scales its threshold by the average peak
        /// spacing; below this it uses the fixed depth.
        /// </summary>
        private readonly int _minBarsRequiredToUseAverageWidths = 3;

        /// <summary>
        /// Base drop, in the same units as Sample.Displacement, that a candidate must sit below the
        /// side averages; once enough peaks exist, FindGap multiplies it by a factor between 0.1
        /// and 1.5.
        /// </summary>
        private readonly double _startingBarMinGapDepth = 0.01;

        /// <summary>
        /// Indices of the most recent evaluation, kept as fields so that the catch blocks can
        /// report them.
        /// </summary>
        private int _endIndex;
        private int _targetIndex;
        private int _startIndex;


        /// <summary>
        /// Receives internal errors before they are rethrown as ApplicationException.
        /// </summary>
        private IErrorLogger _iErrorLogger;


        /// <summary>
        /// The base constructor runs first, so Reset has already created the empty sample list
        /// before the logger is stored.
        /// </summary>
        public BarDetectorMovingAverageDrop(IErrorLogger iErrorLogger)
        {
            _iErrorLogger = iErrorLogger;
        }

        /// <summary>
        /// Overrides the window and starting depth after the logger is set; readonly fields may
        /// still be assigned in a constructor. An even window halves the same way, so 10 gives the
        /// same 5-sample lag as 11.
        /// </summary>
        public BarDetectorMovingAverageDrop(IErrorLogger iErrorLogger, int sampleWindow, double startingBarMinGapDepth) : this(iErrorLogger)
        {
            this._sampleWindow = sampleWindow;
            this._startingBarMinGapDepth = startingBarMinGapDepth;
        }





        /// <summary>
        /// Call after the last sample. AddSample only judges samples at least half a window behind
        /// the newest, so this walks the targets from end minus 4 up to end minus 1 (default
        /// window), each with a trailing range that shrinks towards the end. The final sample is
        /// never a target.
        /// </summary>
        public void FinaliseRecording()
        {
            // Reported as Location in the error message to show how far the method got.
            int stage = 0;
            try
            {
                // find the end of the sample list
                _endIndex = _sampleStateList.Count -1;

                // target is last peak 
                _targetIndex = _endIndex - _sampleWindow/2 + 1;

                stage = 1;
                // With an end index of 20 this evaluates targets 16 to 19; for target 19 the
                // trailing range is empty, so only the leading side constrains it.
                while (_targetIndex < _endIndex)
                {
                    stage = 2;
                    // start close to the end of the list
                    _startIndex = _targetIndex - _sampleWindow/2;
                    // Clamped so that short recordings still evaluate; the leading range then
                    // holds fewer samples.
                    if (_startIndex < 0) _startIndex = 0;

                    stage = 3;
                    // The end index stays at the last sample, so the trailing range shrinks from 3
                    // samples to none as the target advances.
                    FindGap(_startIndex, _targetIndex, _endIndex);

                    _targetIndex++;
                }
            }
            catch (Exception error)
            {
                // The message carries the indices, sample count and stage so a failure can be
                // located; the original exception itself goes only to the logger.
                string errorDescription =
                    "An internal error occurred when finalising the recording.\r\n" +
                     error.Message +
                     "\r\nStart Index = " + _startIndex +
                     ", Target Index = " + _targetIndex +
                     ", End Index = " + _endIndex +
                     ", Sample Count = " + _sampleStateList.Count +
                     ", Location = " + stage;
                _iErrorLogger.WriteLogEntry("BarDetectorMovingAverage.FinaliseRecording: " + errorDescription, error);

                throw new System.ApplicationException(errorDescription);
            }
        }


        /// <summary>
        /// Adds a new <see cref="Sample"/> to the list of samples being examined for a peak
        /// </summary>
        /// <param name="sample">The new sample</param>
        public override BarDetectorSampleState AddSample(Sample sample)
        {
            bool verboseDiagnostics = false;

            bool isComplete = false;

            // Reported as Location: 0 while creating the state, 1 while appending, 2 while
            // computing indices, 3 during FindGap.
            int stage = 0;

            try
            {
                BarDetectorSampleState sampleState = new BarDetectorSampleState(sample);

                // New samples start unmarked; only a later FindGap or FindMissingBarGap call sets
                // IsPeak on them.
                sampleState.IsPeak = false;

                stage = 1;

                this._sampleStateList.Add(sampleState);
                if (verboseDiagnostics)
                    System.Diagnostics.Debug.WriteLine("AddSample() Adding Sample: Pos: " + sample.Position + ", Disp: " + sample.Displacement);



                stage = 2;
                // find the end of the sample list
                _endIndex = _sampleStateList.Count - 1;
                // The target lags the newest sample by half a window, so its trailing side already
                // holds samples; with 20 samples (end 19) the target is 14 and the start 9.
                _targetIndex = _endIndex - _sampleWindow / 2;
                _startIndex = _targetIndex - _sampleWindow / 2;
                // Early in a recording the start goes negative and is clamped; for example, 8
                // samples give end 7, target 2 and start 0.
                if (_startIndex < 0) _startIndex = 0;

                stage = 3;
                // With fewer than 8 samples (default window) FindGap returns without marking
                // anything, so targets 0 and 1 are never judged.
                FindGap(_startIndex, _targetIndex, _endIndex);

                // The returned state is the object held in the list, so later FindGap calls can
                // still change its IsPeak flag and explanation.
                return sampleState;
            }
            catch (Exception error)
            {
                // Wraps any failure, including one FindGap already wrapped, with the sample count,
                // the new sample and the bar count; reading BarList.Count here runs DeriveBarList
                // again.
                string errorDescription =
                    "An internal error occurred when processing the recording.\r\n" +
                     error.Message +
                     "\r\nSample Count = " + _sampleStateList.Count +
                     ", new position = " + sample.Position +
                     ", new displacement = " + sample.Displacement +
                     ", Curr Bar Count = " + BarList.Count +
                     ", Location = " + stage;
                _iErrorLogger.WriteLogEntry("BarDetectorMovingAverage.AddSample: " + errorDescription, error);
                throw new System.ApplicationException(errorDescription);
            }
        }



        /// <summary>
        /// Finds whether the sample at TargetIndex is a peak.
        /// </summary>
        private void FindGap(int startIndex, int targetIndex, int endIndex)
        {
            // Needs more than half a window plus two samples; with window 11 the bound is 7.5, so
            // the first check happens at the eighth sample.
            if (_sampleStateList.Count < _sampleWindow/2.0+2 ) 
                return;

            // Set true to trace each decision to the debug output.
            bool verboseDiagnostics = false;

            // calculate a base gap that will qualify a peak for being a vertex
            double gapMinimum = 0; // if there is not much historical data to fall back on then just default to this value
            
            // NaN marks a side with no samples, and the final acceptance test skips such a side.
            double leadingThreshold = Double.NaN;
            double leadingAverage = 0;
            double leadingMin = Double.NaN;
            double leadingStdDev = 0;


            double trailingThreshold = Double.NaN;
            double trailingAverage = 0;
            double trailingMin = Double.NaN;
            double trailingStdDev = 0;

            try
            {

                // Immediate neighbours, clamped at both ends of the list; at target 0 the previous
                // index is the target itself.
                int previousPositionIndex = (targetIndex > 0 ? targetIndex - 1 : 0);
                // The candidate must be a local minimum of displacement: no higher than the sample
                // before it and strictly lower than the one after. On a flat bottom, only the last
                // sample of the run qualifies.
                int nextPositionIndex = (targetIndex < _sampleStateList.Count-1 ? targetIndex + 1 : targetIndex);


                // verify it's a local peak
                if (_sampleStateList[previousPositionIndex].Sample.Displacement >=
                    _sampleStateList[targetIndex].Sample.Displacement &&
                    _sampleStateList[nextPositionIndex].Sample.Displacement >
                    _sampleStateList[targetIndex].Sample.Displacement)
                {
                    if (verboseDiagnostics)
                    {
                        System.Diagnostics.Debug.WriteLine("FindGap(): checking peak at Index: " +
                            targetIndex + ", Position: " +
                            _sampleStateList[targetIndex].Sample.Position + ", Displacement: " +
                            _sampleStateList[targetIndex].Sample.Displacement);
                    }


                    // The side ranges skip the immediate neighbours. Leading covers start to
                    // target minus 2 and trailing covers target plus 2 to end, each inclusive;
                    // either may be empty near the ends.
                    try
                    {
                        // find leading gap
                        int leadingSampleCount = GetSampleRangeStats(startIndex, previousPositionIndex - 1, out leadingAverage,
                            out leadingStdDev, out leadingMin);

                        int trailingSampleCount = GetSampleRangeStats(nextPositionIndex + 1, endIndex, out trailingAverage,
                            out trailingStdDev, out trailingMin);



                        // Any lower sample in either side range rejects the candidate; an empty
                        // side counts as having no lower sample.
                        if ((leadingSampleCount == 0 || leadingMin >= _sampleStateList[targetIndex].Sample.Displacement) &&
                         (trailingSampleCount == 0 || trailingMin >= _sampleStateList[targetIndex].Sample.Displacement))
                        {
                            gapMinimum = _startingBarMinGapDepth;
                            // BarCount here is the overridden count of IsPeak samples.
                            int barCount = BarCount;
                            bool missed = false;
                            double proportionOfAverageBarWidth = 0;
                            // With fewer than 3 peaks there is no spacing history, so the fixed
                            // depth applies on both sides.
                            if (barCount < _minBarsRequiredToUseAverageWidths)
                            {
                                if (verboseDiagnostics)
                                    Debug.WriteLine("FindGap(): No Bar History, using default");

                                leadingThreshold = gapMinimum;
                                trailingThreshold = gapMinimum;

                            }
                            else
                            {
                                // Ratio of the distance from the previous peak to the average
                                // spacing; for example, (410 - 300) / 100 gives 1.1.
                                proportionOfAverageBarWidth = GetProportionOfAverageBarWidth(targetIndex);
                                double gapProportion = 1.0;
                                // Over 1.2 suggests a bar was skipped. The depth is cut to a
                                // tenth, and FindMissingBarGap runs afterwards.
                                if (proportionOfAverageBarWidth > 1.2)
                                {
                                    missed = true;
                                    gapProportion = 0.1;
                                }
                                else if (proportionOfAverageBarWidth >= 0.8 && proportionOfAverageBarWidth <= 1.2)
                                {
                                    // Linear from 0.1 at a ratio of 0.8 to 0.5 at 1.2. A ratio of
                                    // 1.0 gives factor 0.5, proportion 0.3 and, with the default
                                    // depth, a threshold of 0.003.
                                    var numerator = proportionOfAverageBarWidth - 0.8;
                                    var denominator = 1.2 - 0.8;
                                    var factor = numerator / denominator;
                                    gapProportion = 0.1 + factor * 0.4; // this implements a scale from 0.1 to 0.5
                                }
                                else
                                {
                                    // A ratio below 0.8, or a NaN ratio (which fails both tests
                                    // above), multiplies the depth by 1.5, making a peak close
                                    // after the previous one harder to accept.
                                    gapProportion = 1.5;
                                }


                                if (verboseDiagnostics)
                                {
                                    Debug.WriteLine("FindGap(): Got Bar History , variation from average = " + proportionOfAverageBarWidth);
                                }

                                leadingThreshold = gapMinimum * gapProportion;
                                trailingThreshold = gapMinimum * gapProportion;
                            }


                            // Turns the depth into an absolute level: the side average minus the
                            // depth, so an average of 2.000 and a depth of 0.01 give 1.990.
                            if (leadingSampleCount > 0)
                                leadingThreshold = leadingAverage - leadingThreshold;
                            else
                                leadingThreshold = Double.NaN;

                            if (trailingSampleCount > 0)
                                trailingThreshold = trailingAverage - trailingThreshold;
                            else
                                trailingThreshold = Double.NaN;


                            if (verboseDiagnostics)
                            {
                                Debug.WriteLine("FindGap(): , Leading Sample Drop Threshold = " + leadingThreshold +
                                              ", Trailing Sample Drop Threshold = " + trailingThreshold+
                                              ", Sample Displacement = " + _sampleStateList[targetIndex].Sample.Displacement); 
                            }

                            // Marked only when the displacement is strictly below every non-NaN
                            // level; with both sides empty, a local minimum is always marked.
                            if ((double.IsNaN(leadingThreshold) || _sampleStateList[targetIndex].Sample.Displacement < leadingThreshold) &&
                                (double.IsNaN(trailingThreshold) || _sampleStateList[targetIndex].Sample.Displacement < trailingThreshold)
                                )
                            {
                                // found suitable gap either side of a local peak ,with it having a smaller Displacement value than both sides

                                _sampleStateList[targetIndex].IsPeak = true;
                                _sampleStateList[targetIndex].Explanation = "Gap Found: " +
                                    "Leading Samples " + leadingThreshold +
                                    ", Trailing Samples " + trailingThreshold;

                            }
                            else
                            {
                                // Set false explicitly, so any mark set earlier on this sample is
                                // cleared.
                                _sampleStateList[targetIndex].IsPeak = false;
                                _sampleStateList[targetIndex].Explanation = "Minor Peak";
                            }

                            if (verboseDiagnostics)
                                Debug.WriteLine("FindGap(): " + _sampleStateList[targetIndex].Explanation);


                            // Runs whether or not the candidate was accepted; FindMissingBarGap
                            // branches on the IsPeak flag just set.
                            if (missed)
                            {
                                FindMissingBarGap(targetIndex);
                            }
                        }
                        else
                        {
                            _sampleStateList[targetIndex].IsPeak = false;
                            _sampleStateList[targetIndex].Explanation = "Leading or trailing samples include lower point";

                            if (verboseDiagnostics)
                                Debug.WriteLine("FindGap(): " + _sampleStateList[targetIndex].Explanation);
                        }
                    }
                    catch (Exception error)
                    {
                        // Writes the failing sample to debug output and rethrows. The outer catch
                        // then logs and wraps the exception, and AddSample or FinaliseRecording
                        // wraps it again.
                        System.Diagnostics.Debug.WriteLine("FindGap(): Checking Local Peak : " + error +
                            "\r\nsample Displacement = " + _sampleStateList[targetIndex].Sample.Displacement +
                            ", sample Position = " + _sampleStateList[targetIndex].Sample.Position + ", sample Index  = " + targetIndex);
                        throw;
                    }
                }
                else
                {
                    {
                        // A sample that is not a local minimum keeps its IsPeak flag unchanged;
                        // only the explanation is replaced.
                        _sampleStateList[targetIndex].Explanation = "Not a Peak at Index: " +
                            targetIndex + ", Position: " + _sampleStateList[targetIndex].Sample.Position;

                        if (verboseDiagnostics)
                            Debug.WriteLine("FindGap(): " + _sampleStateList[targetIndex].Explanation);
                    }

                }



            }
            catch (Exception error)
            {
                // Last() reports the newest sample, which need not be the target that failed.
                _iErrorLogger.WriteLogEntry("BarDetectorMovingAverage.FindGap", error);
                throw new System.ApplicationException(
                    "An internal error occurred when processing the recording.\r\n" +
                     error.Message +
                     "\r\nSample Count = " + _sampleStateList.Count +
                     ", new position = " + _sampleStateList.Last().Sample.Position  +
                     ", new displacement = " + _sampleStateList.Last().Sample.Displacement +
                     ", Curr Bar Count = " + BarList.Count);
            }




        }







        /// <summary>
        /// Entered when the candidate lies more than 1.2 average spacings past the previous peak.
        /// If the candidate was accepted, peaks are filled in evenly across the span. If it was
        /// rejected, one peak is placed about one average spacing after the previous peak instead.
        /// </summary>
        private void FindMissingBarGap(int thisSampleIndex)
        {
            bool verboseDiagnostics = false;

            try
            {

                if (_sampleStateList[thisSampleIndex].IsPeak)
                {


                    // we have detected a peak, but the difference between it and the previous peak was significantly greater than any of the previous bar widths
                    // See if there should have been a peak within the previous distance ie has a bar been skipped

                    // get average bar Width
                    double sdBarWidth = 0;
                    double avgBarWidth = GetAverageBarWidth(out sdBarWidth, true);

                    //	Get previous peak position
                    double previousPeakPosition = GetPreviousGapPosition(thisSampleIndex);

                    // calculate outstanding gap
                    double gap = _sampleStateList[thisSampleIndex].Sample.Position - previousPeakPosition;

                    // For example, a previous peak at 100, a candidate at 410 and an average of
                    // 100 give a gap of 310, which is 3.1 bar widths.
                    double barsInGap = gap / avgBarWidth;
                    double missingFraction = barsInGap - Math.Floor(barsInGap);

                    // Only a gap close to a whole number of widths is filled: 3.1 qualifies, 3.5
                    // does not.
                    if (missingFraction < 0.15 || missingFraction > 0.85)
                    {
                        // found Missing peak
                        double barGapPosition = previousPeakPosition;
                        // Rounds to the nearest whole number: both 3.1 and 2.9 give 3.
                        int wholeNumberOfMissedBars = (int)Math.Floor(barsInGap + 0.5); // chop the proportion bit off the end


                        // Starts the explanation; each filled position is appended in the loop.
                        _sampleStateList[thisSampleIndex].Explanation = "Missed previous peak at ";

                        // Places (whole - 1) evenly spaced peaks inside the gap. For 3 bars over a
                        // gap of 310 starting at 100, the targets are about 203.3 and 306.7, each
                        // then snapped to the lowest nearby sample.
                        for (int i = 1; i < wholeNumberOfMissedBars; i++)
                        {
                            // allegedly missing gap
                            double allegedResolvedMissingGapPosition = barGapPosition + ((double)i / (double)wholeNumberOfMissedBars) * gap;

                            double closestPeakPosition = GetClosestPeakPosition(allegedResolvedMissingGapPosition); // get the apparent positionof the peak, which may not be exactly in the allegedly resolved position

                            // Looks the index up by exact position equality against sample
                            // positions.
                            int peakIndex = GetPositionIndex(closestPeakPosition);

                            // mark this sample position in the samplestate as being a peak
                            _sampleStateList[peakIndex].IsPeak = true;

                            _sampleStateList[thisSampleIndex].Explanation += closestPeakPosition + " ";
                        }

                        if (verboseDiagnostics)
                            Debug.WriteLine("FindGap(): " + _sampleStateList[thisSampleIndex].Explanation);
                    }

                }
                else
                {
                    //	Get previous peak position
                    double previousPeakPosition = GetPreviousGapPosition(thisSampleIndex);

                    // get average bar Width
                    double sdBarWidth = 0;
                    // Unlike the accepted branch, this average includes every spacing.
                    double avgBarWidth = GetAverageBarWidth(out sdBarWidth);

                    // Expected peak one average spacing after the previous one; for example, 300
                    // plus 100 gives 400.
                    double position = previousPeakPosition + avgBarWidth;

                    double closestPeakPosition = GetClosestPeakPosition(position);

                    int closestPeakIndex = GetPositionIndex(closestPeakPosition);

                    {

                        // The lowest sample near the expected position becomes the peak, and the
                        // candidate stays unmarked.
                        _sampleStateList[closestPeakIndex].IsPeak = true;

                        _sampleStateList[thisSampleIndex].IsPeak = false;
                        _sampleStateList[thisSampleIndex].Explanation = "Missed previous peak at " + closestPeakPosition;

                        if (verboseDiagnostics)
                            Debug.WriteLine("FindGap(): " + _sampleStateList[thisSampleIndex].Explanation);
                    }
                }



            }
            catch (Exception error)
            {
                // Prints to the console and rethrows to FindGap's handlers.
                Console.WriteLine(error);
                throw;
            }
        }


        /// <summary>
        /// NaN propagates through the subtraction and division, so the result is NaN when there is
        /// no previous peak or no average width.
        /// </summary>
        private double GetProportionOfAverageBarWidth(int thisSampleIndex)
        {
            double sdBarWidth = 0;
            double averageBarWidth = GetAverageBarWidth(out sdBarWidth);

            double previousPeakPosition = GetPreviousGapPosition(thisSampleIndex);

            double currentWidth = _sampleStateList[thisSampleIndex].Sample.Position - previousPeakPosition;

            double proportion = currentWidth /averageBarWidth;

            return proportion;
        }






        /// <summary>
        /// Tthe the displacement that ends the gap either side of the target sample index.  
        /// The gap being defined by a range of samples between the leading or trailing sample index and the target sample index.  
        /// Is set the the minimum Displacement value found within the leading or trailing sample ranges.
        /// </summary>
        /// <returns>The count of the number of samples that the gap comprises.</returns>
        private int GetSampleRangeStats(int startIndex, int endIndex, out double rangeAverage, out double rangeStdDev, out double rangeMin)
        {
            bool verboseDiagnostics = false;
            
            // Both ends are inclusive. A start above the end gives an empty list, a count of zero
            // and NaN statistics, which FindGap treats as no constraint on that side.
            List<double> sampleList = new List<double>();
            // The end index is inclusive, so the sample at endIndex is included.
            for (int index = startIndex; index <= endIndex; index++)
            {
                sampleList.Add(_sampleStateList[index].Sample.Displacement);
            }

            if (sampleList.Count > 0)
            {
                // Mean and standard deviation come from StatisticsHelpers; the minimum is what
                // FindGap compares against the candidate.
                rangeAverage = StatisticsHelpers.Mean(sampleList);
                rangeStdDev = StatisticsHelpers.StandardDeviation(sampleList);
                rangeMin = sampleList.Min();

                if (verboseDiagnostics)
                {
                    System.Diagnostics.Debug.WriteLine("FindGap(): Sample Range Stats " +
                        "Start index: " + startIndex + " (" + _sampleStateList[startIndex].Sample.Position +
                        "), End index: " + endIndex + " (" + _sampleStateList[endIndex].Sample.Position +
                        "), Average: " + rangeAverage +
                        ", Std Dev: " + rangeStdDev +
                        ", Min Displacement: " + rangeMin);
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
        /// Linear scan for the first sample whose position equals the value exactly; returns -1 if
        /// none does.
        /// </summary>
        private int GetPositionIndex(double position)
        {
            int positionIndex = -1;
            int index = 0;
            foreach (BarDetectorSampleState sampleState in _sampleStateList)
            {

                if (_sampleStateList[index].Sample.Position == position)
                {
                    positionIndex = index;
                    break;
                }
                else
                    index++;
            }


            return positionIndex;
        }


        /// <summary>
        /// Walks back from the sample before the given index to the nearest IsPeak sample; returns
        /// NaN if none precedes it, as before the first peak.
        /// </summary>
        private double GetPreviousGapPosition(int sampleIndex)
        {
            int searchIndex = sampleIndex - 1;
            while (searchIndex >= 0 && !(_sampleStateList[searchIndex].IsPeak))
            {
                searchIndex--;
            }
            if (searchIndex >= 0)
            {
                return _sampleStateList[searchIndex].Sample.Position;
            }
            else
                return double.NaN;
        }





        private double GetClosestPeakPosition(double position)
        {
            /*
             * convert position to sample index
             * create a window either side of sample index
             * find lowest sample value with window, this is the ale
             * get position of that sample index and return it
             * 
             * */

            double closestPeakPosition = 0;


            // convert position to sample index
            int sampleIndex = 0;
            // Finds the first sample whose position is at least the target, or Count if there is
            // none.
            while (sampleIndex < _sampleStateList.Count &&
                _sampleStateList[sampleIndex].Sample.Position < position)
            {
                sampleIndex++;
            }

            // Overrunning the end is logged but not fatal; the window below is clipped to the
            // list.
            if (sampleIndex >= _sampleStateList.Count)
            {
                _iErrorLogger.WriteLogEntry(
                    "BarDetectorMovingAverage.GetClosestPeakPosition(): Target Position = " + position +
                    " but last sample is position " +
                    _sampleStateList[_sampleStateList.Count - 1].Sample.Position);
            }

            int peakSampleIndex = -1;
            double peakDisplacement = Double.MaxValue;

            // Spans half the sample window on each side, clipped to the list; index 40 gives 35 to
            // 45.
            int startWindow = sampleIndex - (_sampleWindow / 2);
            if (startWindow < 0)
                startWindow = 0;
            int endWindow = sampleIndex + (_sampleWindow / 2);
            if (endWindow > _sampleStateList.Count - 1)
                endWindow = _sampleStateList.Count - 1;


            // The loop stops before endWindow, so that sample is not compared; the lowest
            // displacement wins, and the earliest sample wins a tie.
            for (int index = startWindow; index < endWindow; index++)
            {
                if (_sampleStateList[index].Sample.Displacement < peakDisplacement)
                {
                    peakDisplacement = _sampleStateList[index].Sample.Displacement;
                    peakSampleIndex = index;
                }
            }


            closestPeakPosition = _sampleStateList[peakSampleIndex].Sample.Position;



            return closestPeakPosition;
        }



        private double GetAverageBarWidth(out double standardDeviation)
        {
            return GetAverageBarWidth(out standardDeviation, false);
        }



        /// <summary>
        /// Averages the spacings between consecutive IsPeak samples, taken in list order.
        /// </summary>
        private double GetAverageBarWidth(out double standardDeviation, bool excludeLastBar)
        {
            double averageBarWidth = double.NaN;

            standardDeviation = double.NaN;

            List<BarDetectorSampleState> list = new List<BarDetectorSampleState>();

            list.AddRange(from s in _sampleStateList
                          where s.IsPeak
                          select s);


            // With one peak, the width is twice its position and the deviation a fifth of that; a
            // peak at 150 gives 300 and 60.
            if (list.Count == 1)
            {
                averageBarWidth = list[0].Sample.Position * 2;
                standardDeviation = averageBarWidth/5;
            }
            else
            {
                List<double> widthList = new List<double>();
                // Absolute differences, so each width is positive whatever the order of the
                // positions.
                for (int index = 0; index < list.Count - 1; index++)
                {
                    widthList.Add(Math.Abs(list[index].Sample.Position - list[index + 1].Sample.Position));
                }


                if (excludeLastBar && widthList.Count > 0)
                {
                    // remove the last width because it will be far too small to be accurate
                    widthList.RemoveAt(widthList.Count - 1);
                }

                // No peaks, or two peaks with the last spacing excluded, leave no widths, and the
                // result stays NaN.
                if (widthList.Count > 0)
                {
                    averageBarWidth = StatisticsHelpers.Mean(widthList);
                    standardDeviation = StatisticsHelpers.StandardDeviation(widthList);
                }

            }

            return averageBarWidth;
        }






        #region Properties


        #region BarList
        /// <summary>
        /// Rebuilt from the IsPeak flags on every read, including the partial bars at both ends, so
        /// each read returns a new list.
        /// </summary>
        public override List<Bar> BarList
        {
            get
            {
                try
                {
                    var barList = DeriveBarList(true);

                    return barList;
                }
                catch (Exception error)
                {
                    _iErrorLogger.WriteLogEntry("BarDetectorMovingAverage.BarList.Get", error);
                    throw new System.ApplicationException(
                        "An internal error occurred when processing the recording.\r\n" +
                         error.Message +
                         "\r\nSample Count = " + _sampleStateList.Count);
                }
            }
        }
        #endregion





        #region BarListCompletedOnly
        /// <summary>
        /// Omits the leading bar that starts at zero and the trailing bar after the last peak.
        /// </summary>
        public override List<Bar> BarListCompletedOnly
        {
            get
            {
                try
                {
                    var barList = DeriveBarList(false);

                    return barList;
                }
                catch (Exception error)
                {
                    _iErrorLogger.WriteLogEntry("BarDetectorMovingAverage.BarList.Get", error);
                    throw new System.ApplicationException(
                        "An internal error occurred when processing the recording.\r\n" +
                         error.Message +
                         "\r\nSample Count = " + _sampleStateList.Count);
                }
            }
        }
        #endregion 

        #region Bar Count Properties
        /// <summary>
        /// Counts marked peak samples; N peaks bound at most N+1 bars in BarList.
        /// </summary>
        public override int BarCount
        {
            get
            {
                var peakSampleStateList = from sampleState in _sampleStateList
                                          where sampleState.IsPeak
                                          select sampleState;

                return peakSampleStateList.Count();

            }
        }

        /// <summary>
        /// One less than the number of peaks, which matches the count BarListCompletedOnly returns
        /// when every peak position is above zero.
        /// </summary>
        public override int CompleteBarCount
        {
            get
            {
                int count = BarCount;
                if (count <= 1)
                    return 0;
                else
                {
                    // subtract first partial Bar
                    count--;

                    
                    return count;
                }

            }
        }

        #endregion


        #endregion



        /// <summary>
        /// Each bar runs from the previous peak position (0 for the first) to this peak, inclusive
        /// at both ends, so a boundary sample belongs to two bars. Samples are selected by position
        /// value, not by index.
        /// </summary>
        private List<Bar> DeriveBarList(bool includePartialBars)
        {
            // build up list of bars with sample states for initialisation
            List<Bar> newbarList = new List<Bar>();

            // start at zero
            double lastPeakStartPosition = 0;


            List<BarDetectorSampleState> peakSampleStateList = (from s in _sampleStateList
                                                                where s.IsPeak
                                                                select s).ToList();

            int peakCount = peakSampleStateList.Count();

            // IDs number only the bars actually added, starting at 1, so without partial bars the
            // first complete bar gets ID 1.
            int barIndex = 1;
            foreach (var peakSampleState in peakSampleStateList)
            {
                double endPosition = peakSampleState.Sample.Position;
                double startPosition = lastPeakStartPosition;
                // Skips a bar whose start is 0 or below unless partial bars are wanted; the first
                // bar always starts at 0.
                if (startPosition>0 || includePartialBars)
                {
                    // eliminate the first partial bar, unless flagged to include it

                    var sampleStateList = (from s in SampleStateList
                                           where s.Sample.Position >= startPosition && s.Sample.Position <= endPosition
                                           select s).ToList();

                    Bar bar = new Bar();

                    bar.ID = barIndex++;

                    foreach (BarDetectorSampleState sampleState in sampleStateList)
                    {
                        bar.SampleList.Add(sampleState.Sample);
                    }

                    newbarList.Add(bar);                    
                }
                // Each peak's position becomes the start of the next bar.
                lastPeakStartPosition = endPosition;

            }

            // Samples from the last peak onwards form the bar still in progress; with no peaks,
            // this is every sample at position 0 or above.
            var sampleStateListIncompleteBarRange = from s in _sampleStateList
                                                    where s.Sample.Position >= lastPeakStartPosition
                                                    select s;


            var sampleListIncompleteBar = sampleStateListIncompleteBarRange.ToList();
            // A lone sample, such as the last peak itself, does not make a bar.
            if (sampleListIncompleteBar.Count > 1 && includePartialBars)
            {


                Bar bar = new Bar();

                bar.ID = barIndex++;

                foreach (BarDetectorSampleState sampleState in sampleListIncompleteBar)
                {
                    bar.SampleList.Add(sampleState.Sample);
                }

                newbarList.Add(bar);
            }

            return newbarList;
        }

    }
}
