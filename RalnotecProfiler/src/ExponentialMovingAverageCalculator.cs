namespace Ralnotec.Profiler
{
    /// <summary>
    /// Exponential moving average over about filterLength points: each new point is weighted
    /// 2 / (filterLength + 1), and the first point starts the average.
    /// </summary>
    public class ExponentialMovingAverageCalculator
    {
        private readonly double _alpha;
        private bool _hasData = false;

        public ExponentialMovingAverageCalculator(int filterLength)
        {
            _alpha = 2.0 / (filterLength + 1);
        }

        public double Average { get; private set; }

        public void AddDataPoint(double value)
        {
            Average = _hasData ? Average + _alpha * (value - Average) : value;
            _hasData = true;
        }
    }
}
