/*
 * Pairs one sample with the detector's verdict: IsPeak, which the bar detector sets and clears,
 * and an Explanation string giving the reason.
 */
using Ralnotec.Profiler.DAL;

namespace Ralnotec.Profiler
{
    public class BarDetectorSampleState
    {
        public Sample Sample;
        public double DisplacementChange;
        public double Slope ;
        public bool IsPeak = false;
        public string Explanation;

        public BarDetectorSampleState(Sample sample)
        {
            Sample = sample;
        }


    }
}
