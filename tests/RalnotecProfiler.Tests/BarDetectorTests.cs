/*
 * Exercises bar detection at two levels: a Bar's neighbour and steepest-slope look-ups over
 * hand-built samples, and the gap-based, moving-average, slope-based and factory detectors fed the
 * synthetic profile from LibraryTests.BarProfile. Samples reach each detector one at a time
 * through Detect, which keeps the detector's concrete type so type-specific figures such as
 * CompleteBarWidthMean or SampleStateList can be read afterwards. Only the dip test calls
 * FinaliseRecording; the other tests read the bar lists as they stand after the last sample.
 */
using System;
using System.Linq;
using Ralnotec.Profiler.BarDetector;
using Ralnotec.Profiler.DAL;
using Xunit;

namespace Ralnotec.Profiler.Tests
{
    /// <summary>
    /// Bar detection (003): a bar's own look-ups, and the detectors fed a profile sampled every
    /// 0.5 mm over flat bars at 0.2 mm with 5 mm V-shaped gaps 1.2 mm deep every 25 mm
    /// (LibraryTests.BarProfile).
    /// </summary>
    public class BarDetectorTests
    {
        /// <summary>
        /// Feeds the samples in order through AddSample and returns the same instance, so a
        /// detector can be filled more than once, as the over-long bar test does.
        /// </summary>
        private static T Detect<T>(T detector, params Sample[] samples) where T : IBarDetector
        {
            foreach (Sample sample in samples)
                detector.AddSample(sample);
            return detector;
        }

        /// <summary>A bar with a sample every 1 mm from position 0.</summary>
        private static Bar NewBar(params double[] displacements)
        {
            Bar bar = new Bar();
            // The Select index doubles as the position, so the n-th displacement sits at n mm and
            // each slope equals the difference of neighbouring displacements.
            bar.SampleList.AddRange(displacements.Select((displacement, i) => new Sample(i, displacement)));
            return bar;
        }

        [Fact]
        public void PreviousSampleOfTheLastSampleIsFound()
        {
            Bar bar = NewBar(0, 0.1, 0.2);
            Assert.Same(bar.SampleList[1], bar.GetPreviousSample(bar.SampleList[2]));
        }

        [Fact]
        public void NextSampleOfTheSecondToLastSampleIsTheLast()
        {
            Bar bar = NewBar(0, 0.1, 0.2);
            Assert.Same(bar.SampleList[2], bar.GetNextSample(bar.SampleList[1]));
        }

        [Fact]
        public void SteepestRiseMayBeTheFinalSegment()
        {
            // Rises are 0.1, 0.1 and 0.8 per mm, so the steepest starts at the third sample and
            // ends at the last; the look-up must include the final pair.
            Bar bar = NewBar(0, 0.1, 0.2, 1.0);
            Sample start;
            Assert.Equal(0.8, bar.GetSteepestRisingSlopeStart(out start), 6);
            Assert.Same(bar.SampleList[2], start);
        }

        [Fact]
        public void SteepestFallMayBeTheFinalSegment()
        {
            // Falls are -0.1, -0.1 and -0.8 per mm, so the steepest fall also starts at the third
            // sample.
            Bar bar = NewBar(1.0, 0.9, 0.8, 0);
            Sample start;
            Assert.Equal(-0.8, bar.GetSteepestFallingSlopeStart(out start), 6);
            Assert.Same(bar.SampleList[2], start);
        }

        [Fact]
        public void CompleteBarWidthMeanLeavesTheBarsInPlace()
        {
            // Gaps repeat every 25 mm, so bars measured from gap to gap average 25 mm; the four
            // bars lie between the five gaps at 0, 25, 50, 75 and 100 mm.
            BarDetectorGapBased detector = Detect(new BarDetectorGapBased(ErrorLogger.ErrorLogger.Instance), LibraryTests.BarProfile(4));
            Assert.Equal(25, detector.CompleteBarWidthMean, 6);
            Assert.Equal(4, detector.CompleteBarCount);
        }

        /// <summary>The moving average leaves the last half window unjudged, so its last gap is open.</summary>
        [Theory]
        [InlineData(false, 4)]
        [InlineData(true, 3)]
        public void CompletedBarsLeaveOutThePartialFirstAndLastBars(bool movingAverage, int completed)
        {
            IBarDetector detector = Detect(movingAverage ? (IBarDetector)new BarDetectorMovingAverage(ErrorLogger.ErrorLogger.Instance)
                : new BarDetectorGapBased(ErrorLogger.ErrorLogger.Instance), LibraryTests.BarProfile(4));
            // Expected starts are the gap centres, 2.5, 27.5, 52.5 and 77.5 mm, where the V is
            // deepest; with the moving average only the first three are counted as complete.
            Assert.Equal(Enumerable.Range(0, completed).Select(i => 2.5 + 25 * i), detector.BarListCompletedOnly.Select(bar => bar.StartPosition));
        }

        [Fact]
        public void OverLongBarWithNoSampleNearTheAverageWidthIsKept()
        {
            BarDetectorGapBased detector = Detect(new BarDetectorGapBased(ErrorLogger.ErrorLogger.Instance), LibraryTests.BarProfile(4));
            // These samples leave a stretch from 105.5 to 150 mm with none in it, so no sample
            // lies where a bar of the mean 25 mm width would end; the last bar is expected to
            // reach the final sample.
            Detect(detector, new Sample(105, 0.2), new Sample(105.5, 0.2), new Sample(150, 0.2), new Sample(150.5, 0.2));
            Assert.Equal(150.5, detector.BarList.Last().EndPosition);
        }

        [Theory]
        [InlineData(false)]
        [InlineData(true)]
        public void DipTwoSamplesAfterALowerOneIsNoSecondGap(bool movingAverage)
        {
            IBarDetector detector = movingAverage ? new BarDetectorMovingAverage(ErrorLogger.ErrorLogger.Instance)
                : BarDetectorFactory.CreateBarDetector(ErrorLogger.ErrorLogger.Instance);
            // Twenty-five samples 0.5 mm apart with a low of -1.0 at 5 mm and a shallower dip of
            // -0.5 at 6 mm; both dips must count as one gap, leaving one bar.
            Detect(detector, Enumerable.Range(0, 25).Select(i => new Sample(i * 0.5, i == 10 ? -1.0 : i == 12 ? -0.5 : 0.2)).ToArray());
            detector.FinaliseRecording();
            Assert.Equal(1, detector.BarCount);
        }

        [Fact]
        public void SlopeDetectorKeepsEachSampleOnceFromTheFirst()
        {
            BarDetectorSlopeBased detector = Detect(new BarDetectorSlopeBased(ErrorLogger.ErrorLogger.Instance), LibraryTests.BarProfile(4));
            // BarProfile(4) yields 4 * 50 + 10 = 210 samples, so each one must be held once and
            // none dropped from the start.
            Assert.Equal(210, detector.SampleStateList.Count);
        }

        [Fact]
        public void SlopeDetectorEndsEachBarAtItsGap()
        {
            BarDetectorSlopeBased detector = Detect(new BarDetectorSlopeBased(ErrorLogger.ErrorLogger.Instance), LibraryTests.BarProfile(4));
            // Here a bar runs from the first flat sample after a gap (5 mm past each 25 mm mark)
            // to where the next gap begins, giving four bars of 20 mm.
            Assert.Equal(new[] { 5.0, 30.0, 55.0, 80.0 }, detector.BarList.Select(bar => bar.StartPosition));
            Assert.Equal(new[] { 25.0, 50.0, 75.0, 100.0 }, detector.BarList.Select(bar => bar.EndPosition));
        }
    }
}
