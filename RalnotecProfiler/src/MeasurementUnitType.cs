/*
 * Lists the two unit systems, Imperial and Metric, as a public enum.
 */
namespace Ralnotec.Profiler
{
    public enum MeasurementUnitType
    {
        Imperial,
        Metric
    }
}
