namespace Ralnotec.Profiler
{
    // object used for the position sensor calibration process
    public class SensorDataPoint
    {
        /// <summary>
        /// A position/displacement pair recorded during position sensor calibration.
        /// </summary>
        public double position;
        public double displacement;

        public SensorDataPoint(double position, double displacement)
        {
            this.position = position;
            this.displacement = displacement;
        }
    }
}
