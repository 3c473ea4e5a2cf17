/*
 * Holds the samples of one bar as positions with displacements and derives measurements from them:
 * extent and width from the first and last samples, slopes between neighbouring samples,
 * displacement statistics, and a "bar face" subset with the rising and falling edges trimmed off.
 * Most derived values are cached in nullable fields. While SamplesFinalised is false, each read
 * recomputes its value and overwrites the cache; once it is true, the stored value is reused.
 * Setting SamplesFinalised to false, or calling ClearCachedValues, empties the caches, so
 * SampleList edits made after finalising need one of these first. The face-based values all go
 * through GetBarFaceSampleList, which sorts and trims copies, so it does not reorder SampleList.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler
{
    public class Bar
    {
        #region Private member variables

        private bool _samplesFinalised;

        #endregion

        #region Public member variables

        public int ID;
        public List<Sample> SampleList;

        #endregion

        public bool SamplesFinalised
        {
            get { return _samplesFinalised; }
            // Only setting false clears the caches; setting true keeps whatever values the last
            // non-finalised reads stored.
            set
            {
                if (value == false)
                    ClearCachedValues();
                _samplesFinalised = value;
            }
        }

        /// <summary>
        /// Resets every cache field to null so the next read recomputes it, and leaves the
        /// finalised flag unchanged.
        /// </summary>
        public void ClearCachedValues()
        {
            //assume SampleList has been edited - clear cached values so they can be recalculated
            _minDisplacement = null;
            _maxDisplacement = null;
            _meanDisplacement = null;
            _medianDisplacement = null;
            _barFaceDisplacementStandardDeviation = null;
            _barFaceSampleList = null;
            _getBarFaceDisplacementsList = null;
            _getBarDisplacementsValues = null;
            _endingGapDropDisplacement = null;
        }


        /// <summary>
        /// A null cache field means the value has not been computed yet.
        /// GetBarDisplacementsSampleList has no cache and builds fresh copies on each call.
        /// </summary>
        private double? _minDisplacement = null;
        private double? _maxDisplacement = null;
        private double? _meanDisplacement = null;
        private double? _medianDisplacement = null;
        private double? _barFaceDisplacementStandardDeviation = null;
        private double? _endingGapDropDisplacement = null;
        private List<Sample> _barFaceSampleList = null;
        private List<double> _getBarFaceDisplacementsList = null;
        private List<double> _getBarDisplacementsValues = null;

        public Bar()
        {
            SampleList = new List<Sample>();
            // Going through the property rather than the field also runs ClearCachedValues, which
            // changes nothing here since every cache starts null.
            SamplesFinalised = false;
        }

        /// <summary>
        /// Reads the first sample, so it is the bar's start only when SampleList is in position
        /// order; an empty bar reports 0.
        /// </summary>
        public double StartPosition
        {
            get
            {
                return SampleList.Count > 0 ? SampleList[0].Position : 0;
            }
        }

        public double EndPosition
        {
            get
            {
                return SampleList.Count > 0 ? SampleList[SampleList.Count - 1].Position : 0;
            }
        }


        /// <summary>
        /// Example: samples at positions 10, 12 and 15 give 15 - 10 = 5; an empty bar gives 0 - 0 =
        /// 0.
        /// </summary>
        public double Width
        {
            get { return EndPosition - StartPosition; }
        }

        public Sample GetPreviousSample(Sample sample)
        {
            return GetPreviousSample(sample.Position);
        }

        public Sample GetPreviousSample(double position)
        {
            Sample aSample = null;
            int sampleIndex = FindSampleIndex(position);
            // Index 0 (the first sample) and -1 (position not found) both leave the result null.
            if (sampleIndex > 0)
                aSample = SampleList[sampleIndex - 1];

            return aSample;
        }

        private int FindSampleIndex(double position)
        {
            // Matches on exact double equality and returns the first match, so the position passed
            // in should be read from a sample rather than recomputed.
            int sampleIndex = -1;
            // A position that no sample holds gives -1.
            for (int i = 0; i < SampleList.Count; i++)
            {
                if (SampleList[i].Position == position)
                {
                    sampleIndex = i;
                    break;
                }
            }
            return sampleIndex;
        }

        public Sample GetNextSample(Sample sample)
        {
            return GetNextSample(sample.Position);

        }
        public Sample GetNextSample(double position)
        {
            Sample result = null;
            int sampleIndex = FindSampleIndex(position);
            // The last sample has no next sample and yields null.
            if ((sampleIndex >= 0) && (sampleIndex < SampleList.Count - 1))
                result = SampleList[sampleIndex + 1];

            return result;
        }

        /// <summary>
        /// Returns the slope of the steepest rising pair, and through startingSample the earlier
        /// sample of that pair; the strict &gt; keeps the earliest pair on ties.
        /// </summary>
        public double GetSteepestRisingSlopeStart(out Sample startingSample)
        {
            Sample steepestSample = null;
            double steepestSlope = double.MinValue;

            // Every consecutive pair is checked. With fewer than two samples, startingSample is
            // null and double.MinValue is returned.
            for (int i = 0; i < SampleList.Count - 1; i++)
            {
                double slope = Sample.CalculateSlope(SampleList[i], SampleList[i + 1]);
                if (slope > steepestSlope)
                {
                    steepestSlope = slope;
                    steepestSample = SampleList[i];
                }
            }
            startingSample = steepestSample;
            return steepestSlope;
        }

        public double GetSteepestFallingSlopeStart(out Sample startingSample)
        {
            Sample steepestSample = null;
            double steepestSlope = double.MaxValue;

            // This has the same range as the rising search. With fewer than two samples it
            // returns double.MaxValue and a null startingSample.
            for (int i = 0; i < SampleList.Count - 1; i++)
            {
                // Here the slope is computed inline; two samples at the same position give an
                // infinite or NaN slope under double division, and a NaN never passes the < test.
                double slope = (SampleList[i + 1].Displacement - SampleList[i].Displacement) / (SampleList[i + 1].Position - SampleList[i].Position);
                if (slope < steepestSlope)
                {
                    steepestSlope = slope;
                    steepestSample = SampleList[i];
                }
            }
            startingSample = steepestSample;
            return steepestSlope;
        }

        public double MinDisplacement
        {
            get
            {
                // While not finalised this rescans on every read. An empty SampleList yields
                // double.MaxValue, which is then cached as the minimum.
                if ((!SamplesFinalised) || (_minDisplacement == null))
                {
                    double result = double.MaxValue;
                    foreach (Sample sample in SampleList)
                        if (sample.Displacement < result)
                            result = sample.Displacement;
                    _minDisplacement = result;
                }
                return _minDisplacement.Value;
            }
        }

        public double MaxDisplacement
        {
            get
            {
                if (!SamplesFinalised || _maxDisplacement == null)
                {
                    // An empty SampleList leaves double.MinValue as the result.
                    double result = double.MinValue;
                    foreach (Sample sample in SampleList)
                        if (sample.Displacement > result)
                            result = sample.Displacement;
                    _maxDisplacement = result;
                }
                return _maxDisplacement.Value;
            }
        }

        public double MeanDisplacement
        {
            get
            {
                if (!SamplesFinalised || _meanDisplacement == null)
                {
                    // Displacements are copied into a list and handed to StatisticsHelpers;
                    // MedianDisplacement follows the same pattern.
                    var sampleDisplacements = new List<double>(SampleList.Count);
                    sampleDisplacements.AddRange(SampleList.Select(sample => sample.Displacement));

                    _meanDisplacement = (StatisticsHelpers.Mean(sampleDisplacements));
                }
                return _meanDisplacement.Value;
            }
        }

        public double MedianDisplacement
        {
            get
            {
                if (!SamplesFinalised || _medianDisplacement == null)
                {
                    var sampleDisplacements = new List<double>(SampleList.Count);
                    sampleDisplacements.AddRange(SampleList.Select(sample => sample.Displacement));

                    _medianDisplacement = (StatisticsHelpers.Median(sampleDisplacements));
                }
                return _medianDisplacement.Value;
            }
        }


        public double Displacement
        {
            // The bar's displacement is its peak value, not its mean or median.
            get { return MaxDisplacement; }
        }


        public double BarFaceDisplacementStandardDeviation
        {
            get
            {
                if (!SamplesFinalised || _barFaceDisplacementStandardDeviation == null)
                {
                    // Uses only the trimmed bar face, so the rising and falling edges are left out
                    // of the spread.
                    List<double> barFaceDisplacements = GetBarFaceDisplacementsList();

                    double stddev = StatisticsHelpers.StandardDeviation(barFaceDisplacements);

                    _barFaceDisplacementStandardDeviation = (stddev);
                }
                return _barFaceDisplacementStandardDeviation.Value;
            }
        }

        /// <summary>
        /// GetNextSample returns null for the last sample, so CalculateSlope then receives a null
        /// end sample.
        /// </summary>
        public double GetPointSlope(Sample startingSample)
        {
            Sample endSample = GetNextSample(startingSample);
            double slope = Sample.CalculateSlope(startingSample, endSample);
            return slope;
        }

        public class SlopeSegments
        {
            public Sample Start;
            public Sample End;
            public double Slope;
        }

        /// <summary>
        /// Works on the list passed in rather than SampleList. Segment i spans samples i and i+1,
        /// so n samples give n-1 segments, and the mean and standard deviation are taken over those
        /// slopes.
        /// </summary>
        public List<SlopeSegments> GetSlopeSegmentList(List<Sample> sampleList, out double slopeMean,
            out double slopeStdDev)
        {
            // With an empty list the capacity is -1, which the List constructor rejects with
            // ArgumentOutOfRangeException, so at least one sample is needed.
            var slopeSegments = new List<SlopeSegments>(sampleList.Count - 1);
            var slopes = new List<double>(sampleList.Count - 1);
            for (int i = 0; i < sampleList.Count - 1; i++)
            {
                var segment = new SlopeSegments();
                segment.Start = sampleList[i];
                segment.End = sampleList[i + 1];
                segment.Slope = Sample.CalculateSlope(segment.Start, segment.End);
                slopeSegments.Add(segment);
                slopes.Add(segment.Slope);
            }

            slopeMean = StatisticsHelpers.Mean(slopes);
            slopeStdDev = StatisticsHelpers.StandardDeviation(slopes);

            return slopeSegments;
        }

        public double BarFaceStarPosition
        {
            // First throws InvalidOperationException on an empty face list. With more than two
            // samples the face is in position order, so this gives its leftmost position.
            get { return GetBarFaceSampleList().First().Position; }
        }

        public double EndingGapDropDisplacement
        {
            get
            {
                if(!SamplesFinalised || _endingGapDropDisplacement == null)
                {
                    // Mean - no need to worry about median, mean is ok for this as
                    // it is protected against the edges anyway. Otherwise, it will
                    // add a large amount of processing for no actual gain.

                    List<double> barFaceDisplacements = GetBarFaceDisplacementsList();

                    double mean = StatisticsHelpers.Mean(barFaceDisplacements);
                    // Uses the last sample of the whole bar, not of the face. Example: a face mean
                    // of 5.0 and a last displacement of 1.5 give 3.5.
                    double lastSampleDisplacement = SampleList.Last().Displacement;
                    _endingGapDropDisplacement = (mean - lastSampleDisplacement);
                }
                return _endingGapDropDisplacement.Value;
            }
        }

        public List<Sample> GetBarFaceSampleList()
        {
            if (!SamplesFinalised || (_barFaceSampleList == null))
            {
                // Works on copies, so the sorting and removals below leave SampleList and its
                // Sample objects untouched.
                List<Sample> bardisplacements = GetBarDisplacementsSampleList();
                int samplecount = bardisplacements.Count;
                double lowestDisplacement = 0;
                double midpointPosition = 0;
                int removedStart = 0;
                int index = 0;
                // A bar of two or fewer samples is returned as an untrimmed copy, in SampleList
                // order.
                if (bardisplacements.Count > 2)
                {
                    // At this point, subtlety in the bar calulcation begins to make itself known.
                    // Find the midpoint of the full bardisplacements using another sample sort. This is incase the
                    // displacement goes negative and bounces back at the start of the bar.
                    try
                    {
                        bardisplacements =
                            bardisplacements.OrderBy(s => s.Displacement).ToList<Sample>();
                        // The threshold is the displacement just above the lowest tenth. With 20
                        // samples, (int)(20*0.1)+1 = 3 picks the fourth-lowest displacement; with
                        // 3 samples it picks the second-lowest.
                        lowestDisplacement = bardisplacements[(int) (bardisplacements.Count*0.1) + 1].Displacement;
                        bardisplacements =
                            bardisplacements.OrderBy(s => s.Position).ToList<Sample>();
                        // Re-sorting by position restores order, so the midpoint is the middle
                        // sample by position (index 10 of 20).
                        midpointPosition = bardisplacements[bardisplacements.Count/2].Position;
                    }
                    catch (Exception ex)
                    {
                        // A failure is only written to the console; trimming continues with
                        // whatever the list holds.
                        Console.WriteLine(ex);
                    }
                    // Remove the leading edge from the start of bardisplacements
                    if (bardisplacements.First().Position > 0)
                    {
                        try
                        {
                            index =
                                bardisplacements.FindIndex(item => item.Position == midpointPosition);
                            // Walks left from the midpoint while samples stay above the threshold;
                            // the first sample at or below it marks where the leading edge ends.
                            while ((index) >= 0 && (bardisplacements[index].Displacement > lowestDisplacement))
                            {
                                index--;
                            }
                            if (index >= 0)
                            {
                                // Ok, we found where the bar starts.
                                removedStart = index + 1;
                                    // That boundary sample and all before it are removed: stopping
                                    // at index 3 removes indices 0 to 3. If the walk passes index
                                    // 0, nothing is removed.
                                    for (int i = 0; i < removedStart; i++)
                                    {
                                        bardisplacements.RemoveAt(0);
                                    }
                            }
                        }
                        catch (Exception ex)
                        {
                            Console.WriteLine(ex);
                        }
                    }
                    try
                    {
                        // The midpoint is searched again because the leading removals shifted
                        // indices. If the midpoint itself was at or below the threshold, the left
                        // trim removed it, FindIndex returns -1 and the right trim is skipped.
                        index = bardisplacements.FindIndex(item => item.Position == midpointPosition);
                        // This walks right, stopping at the first sample at or below the threshold.
                        // That sample and everything after it are removed; if none is found,
                        // nothing is removed.
                        while (((index) >= 0) && (index < bardisplacements.Count) && (bardisplacements[index].Displacement > lowestDisplacement))
                        {
                            index++;
                        }
                        if ((index >= 0) && (index < bardisplacements.Count))
                        {
                            // Example: 16 samples with the walk stopping at index 12 remove the
                            // last 4, indices 12 to 15.
                            int removedEnd = bardisplacements.Count - index;
                                for (int i = 0; i < removedEnd; i++)
                                {
                                    bardisplacements.RemoveAt(bardisplacements.Count - 1);
                                }
                        }
                    }
                    catch (Exception ex)
                    {
                        Console.WriteLine(ex);
                    }
                }
                // Stores the trimmed list itself, so later finalised reads hand back this same
                // list instance.
                _barFaceSampleList = (bardisplacements);
            }
            return _barFaceSampleList;
        }
        
        public List<double> GetBarFaceDisplacementsList()
        {
            if (!SamplesFinalised || (_getBarFaceDisplacementsList == null))
            {
                List<Sample> barFaces = GetBarFaceSampleList();

                _getBarFaceDisplacementsList = GetListOfDisplacementValues(barFaces);
            }
            return _getBarFaceDisplacementsList;
        }

        /// <summary>
        /// Holds the displacement of every sample, untrimmed, in SampleList order.
        /// </summary>
        public List<double> GetBarDisplacementsValues()
        {
            if (!SamplesFinalised || (_getBarDisplacementsValues == null))
            {
                List<Sample> barDisplacements = GetBarDisplacementsSampleList();

                _getBarDisplacementsValues = GetListOfDisplacementValues(barDisplacements);
            }
            return _getBarDisplacementsValues;
        }

        public List<Sample> GetBarDisplacementsSampleList()
        {
            // Each call builds new Sample objects that carry only Displacement and Position, so
            // callers can reorder or shrink the result freely.
            var barDisplacements = new List<Sample>();
            foreach (Sample sample in SampleList)
            {
                var newSample = new Sample()
                {
                    Displacement = sample.Displacement,
                    Position = sample.Position
                };
                barDisplacements.Add(newSample);
            }

            return barDisplacements;
        }

        private static List<double> GetListOfDisplacementValues(List<Sample> sampleList)
        {
            var values = new List<double>(sampleList.Count);

            values.AddRange(sampleList.Select(sample => sample.Displacement));
            return values;
        }
    }
}
