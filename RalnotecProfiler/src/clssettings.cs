/*
 * Holds a beep-on-sample flag and a measurement unit type.
 */
using System.Xml.Serialization;

namespace Ralnotec.Profiler
{
    public class clsSettings
    {
        public bool BeepOnEachSample;
        public MeasurementUnitType MeasurementUnitType;
    }
}
