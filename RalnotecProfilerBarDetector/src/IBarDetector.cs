/*
 * Declares the contract for a bar detector: samples go in one at a time through AddSample, which
 * returns a per-sample state, and the detector reports bar counts, height limits, mean width and
 * completed bars.
 */
using System.Collections.Generic;
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Profiler
{
    public interface IBarDetector
    {
        void FinaliseRecording();
        BarDetectorSampleState AddSample(Sample sample);
        List<BarDetectorSampleState> SampleStateList { get; }
        double GetMinimumBarHeight();
        double GetMaximumBarHeight();
        int BarCount { get; }
        int CompleteBarCount { get; }
        double CompleteBarWidthMean { get; }
        void Reset();
        List<Bar> BarListCompletedOnly { get; }
    }
}
