/*
 * Sorts a stream of profile samples into bars using a three-state slope machine: on a bar, along a
 * gap's downslope, then up its upslope. Each sample's slope against the previous one drives the
 * state changes. When a bar ends, the samples kept since `_barStartPosition` are copied into a new
 * `Bar`, which is appended to `BarList`; the first bar to end is the partial bar at the start of
 * the recording and is dropped. Every processed sample is appended to `_sampleStateList`, which
 * later calls read back as the previous sample and as the source for bar contents.
 */
using System;
using System.Diagnostics;
using System.Linq;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// Slope-based bar detector
    /// </summary>
    public class BarDetectorSlopeBased : BarDetectorBase, IBarDetector
    {
        /// <summary>
        /// The slope boundary between being a flat segment and a gap.
        /// </summary>
        /// <remarks>
        /// A flat segment is where the change in displacement from one sample to the next
        /// is less than the change in position divided by 50 (so, 2%). The change in position
        /// is normally the sample rate.
        /// </remarks>
        private const double KMaxBarSlope = 0.02;

        private IErrorLogger _iErrorLogger;

        public BarDetectorSlopeBased(IErrorLogger iErrorLogger)
        {
            _iErrorLogger = iErrorLogger;
            // Reset runs in the constructor, so detection starts from the base class's reset state
            // before any sample arrives.
            Reset();
        }

        public void FinaliseRecording()
        {

        }

        public override BarDetectorSampleState AddSample(Sample newSample)
        {
            bool bDebug = false;
            double prevBarHeight = 0.0;
            double diffFromPrevBar = 0.0;
            double prevSlope = 0.0;
            try
            {
                // The first sample has no previous sample and is compared with itself.
                var previousSampleState = _sampleStateList.Count > 0 ? _sampleStateList.Last() : new BarDetectorSampleState(newSample);
                var thisSample = new BarDetectorSampleState(newSample);

                thisSample.DisplacementChange = newSample.Displacement - previousSampleState.Sample.Displacement;

                double currentSlope = 0.0;
                // The first sample keeps a slope of 0. Equal positions give a division by zero,
                // which yields Infinity or NaN rather than throwing.
                if (_sampleStateList.Count > 0)
                {
                    // Slope is displacement change per unit of position. Example: the previous
                    // sample is at position 10.0 with displacement 5.00 and this one is at 10.5
                    // with 4.98, so the slope is -0.02 / 0.5 = -0.04.
                    currentSlope
                      = (thisSample.Sample.Displacement - previousSampleState.Sample.Displacement)
                      / (thisSample.Sample.Position - previousSampleState.Sample.Position);
                }
                thisSample.Slope = currentSlope;

                if (CurrentBarState == EBarState.OnABar)
                {
                    // The detector stays on the bar for any upward slope, or for a downward slope
                    // shallower than 0.02. A slope of exactly -0.02 fails both tests and ends the
                    // bar, as does the -0.04 example.
                    if (Math.Abs(currentSlope) < KMaxBarSlope || currentSlope > 0)
                    {
                        if (bDebug) Debug.WriteLine("...AddSample: Still on bar");
                    }
                    else
                    {
                        var newBar = new Bar { ID = _barList.Count };

                        // The range starts at the bar start and stops before the current sample's
                        // position. The current sample is not yet in `_sampleStateList` at this
                        // point, so it never becomes part of the ending bar.
                        var sampleList =
                            from p in this._sampleStateList
                            where p.Sample.Position >= _barStartPosition
                                && p.Sample.Position < thisSample.Sample.Position
                            select p;

                        foreach (var p in sampleList)
                        {
                            // Each sample is copied into a fresh `Sample`, so the bar's list does
                            // not hold the same objects as the sample-state list.
                            var q = new Sample();
                            q.Position = p.Sample.Position;
                            q.Displacement = p.Sample.Displacement;
                            newBar.SampleList.Add(q);
                        }

                        // The first bar end only sets the flag and discards `newBar`, because the
                        // bar the recording began on is incomplete.
                        if (reachedEndOfFirstPartialBar)
                        {
                            BarList.Add(newBar);
                            if (bDebug)
                                Debug.WriteLine("...AddSample: End Of Bar, Start position = " + newBar.StartPosition + ", end position = " + newBar.StartPosition + ", height = " + newBar.Displacement);
                        }
                        else
                        {
                            reachedEndOfFirstPartialBar = true;
                            if (bDebug)
                                Debug.WriteLine("...AddSample: Found End Of FIRST BAR , Start position = " + newBar.StartPosition + ", end position = " + newBar.StartPosition + ", height = " + newBar.Displacement);
                        }
                        CurrentBarState = EBarState.OnAGapDownslope;
                    }
                }
                else if (CurrentBarState == EBarState.OnAGapDownslope)
                {
                    // Together these tests mean the slope is above +0.02. Flat or falling samples
                    // keep the detector on the downslope.
                    if (Math.Abs(currentSlope) > KMaxBarSlope && currentSlope > 0)
                    {
                        if (bDebug) Debug.WriteLine("...AddSample: Started gap upslope");
                        CurrentBarState = EBarState.OnAGapUpslope;
                    }
                    else
                    {
                        if (bDebug) Debug.WriteLine("...AddSample: Still on Down Slope");
                    }
                }
                else if (CurrentBarState == EBarState.OnAGapUpslope)
                {
                    // The upslope ends once the slope is within ±0.02. A steep fall here is also
                    // outside that range, so the state stays upslope.
                    if (Math.Abs(currentSlope) < KMaxBarSlope)
                    {
                        if (bDebug) Debug.WriteLine("...AddSample: In gap, slope is flat (" + currentSlope + "), prev bar height = " + prevBarHeight + ", diff from prev bar = " + diffFromPrevBar);
                        if (bDebug) Debug.WriteLine("...AddSample: In gap, found start of new bar");
                        // The new bar starts at the previous sample, which is the point where the
                        // rise levelled off.
                        _barStartPosition = previousSampleState.Sample.Position;
                        CurrentBarState = EBarState.OnABar;
                    }
                    else
                    {
                        if (bDebug) Debug.WriteLine("...AddSample: Still On gap upslope, slope too steep");
                    }
                }
                else
                {
                    // This exception is caught below and rethrown with the sample details added.
                    throw new System.ApplicationException("Unknown Bar Detection State: " + CurrentBarState.ToString());
                }

                if (bDebug) Debug.WriteLine("AddSample END: State = " + CurrentBarState.ToString()
                                       + ", Latest Position = " + thisSample.Sample.Position.ToString()
                                       + ", Bar Count = " + BarList.Count);

                // The sample is appended only after the state logic runs, so on the next call
                // `Last()` returns this sample as the previous one.
                _sampleStateList.Add(thisSample);
                return thisSample;
            }
            catch (System.Exception ex)
            {
                _iErrorLogger.WriteLogEntry("BarDetectorSlopeBased.AddSample", ex);

                throw new System.ApplicationException("An internal error occurred when processing the recording.\r\n" + ex.Message
                                                      + "\r\nSample Position = " + newSample.Position
                                                      + ", new displacement = " + newSample.Displacement
                                                      + ", Curr Bar Count = " + BarList.Count
                                                     );
            }
        }
    }
}
