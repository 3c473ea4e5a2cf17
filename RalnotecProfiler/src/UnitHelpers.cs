namespace Ralnotec.Profiler
{
    /// <summary>
    /// Conversions between the metric and imperial units shown on the screens.
    /// </summary>
    public static class UnitHelpers
    {
        private const double kMillimetresPerInch = 25.4;

        public static double ConvertMillimetresToInches(double millimetres)
        {
            return millimetres / kMillimetresPerInch;
        }

        public static double ConvertInchesToMillimetres(double inches)
        {
            return inches * kMillimetresPerInch;
        }
    }
}
