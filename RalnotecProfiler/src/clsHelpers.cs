/*
 * Converts millimetre readings into the display units chosen by
 * ConfigurationSettings.MeasurementUnitType and formats them with matching unit labels. In metric,
 * displacements under 1 mm are scaled to micrometres, while positions and speeds stay in
 * millimetres. In imperial, displacements become mils (times 39.3701) and positions and speeds
 * become inches (times 0.0393701). Every member reads the setting at call time, so a change to the
 * setting applies to the next call. The file also supplies a TakeLast extension, which Recorder
 * uses to keep its most recent points.
 */
using System;
using System.Collections.Generic;
using Ralnotec.Profiler;

namespace Ralnotec.Profiler
{
    static class clsHelpers
    {

        public static double MillimetresToDisplacement(double millimetres)
        {
            return MillimetresToDisplacement(millimetres, false);
        }

        /// <summary>
        /// Without the flag, metric values below 1 mm in magnitude are multiplied by 1000 and
        /// larger ones are returned unchanged; with metricAlwaysInMicons set, every metric value is
        /// multiplied. Example: 0.25 becomes 250, while 2.5 stays 2.5. Any unit type other than
        /// Metric or Imperial throws ApplicationException.
        /// </summary>
        public static double MillimetresToDisplacement(double millimetres, bool metricAlwaysInMicons)
        {
            double rtnValue = millimetres;
            if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Metric)
            {
                if (Math.Abs(millimetres) < 1 || metricAlwaysInMicons)   // less than 1mm = 1000uM
                {
                    rtnValue = millimetres * 1000;
                }
                else
                {
                    rtnValue = millimetres;
                }
            }
            else if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Imperial)
            {
                // Example: 0.1 mm gives 3.93701 mils.
                rtnValue = (millimetres * 39.3701);
            }
            else
            {
                throw new ApplicationException("Unknown Unit Type '" + ConfigurationSettings.MeasurementUnitType + "'");
            }
            return rtnValue;
        }

        /// <summary>
        /// Uses the one-argument overload, so the same magnitude test of under 1 mm decides both
        /// the scaling and the label. Example in metric: 0.25 gives "250µm" and 2.5 gives
        /// "2.500mm"; in imperial, 0.1 gives "3.94mil". An unknown unit type throws in
        /// MillimetresToDisplacement before any formatting.
        /// </summary>
        public static string MillimetresToDisplacementString(double millimetres)
        {
            double displacement = clsHelpers.MillimetresToDisplacement(millimetres);
            string rtnValue = "";
            if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Metric)
            {
                if (Math.Abs(millimetres) < 1)   // less than 1mm = 1000uM
                {
                    rtnValue = displacement.ToString("F0") + "µm";
                }
                else
                {
                    rtnValue = displacement.ToString("F3") + "mm";
                }
            }
            else
            {
                rtnValue = displacement.ToString("F2") + "mil";
            }

            return rtnValue;
        }

        /// <summary>
        /// Metric keeps the value in millimetres with one decimal place. Otherwise it converts to
        /// inches with two decimals, so 254 gives "10.00in".
        /// </summary>
        public static string MillimetresToPositionString(double millimetres)
        {
            double position = millimetres;
            string rtnValue = "";
            if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Metric)
            {
                rtnValue = position.ToString("F1") + clsHelpers.PositionUnitsString;
            }
            else
            {
                position = millimetres * 0.0393701;
                rtnValue = position.ToString("F2") + clsHelpers.PositionUnitsString;
            }

            return rtnValue;
        }

        /// <summary>
        /// Metric shows whole millimetres per second; otherwise inches per second with one decimal,
        /// so 25.4 gives "1.0in/s".
        /// </summary>
        public static string MillimetresPerSecondToSpeedString(double millimetresPerSecond)
        {
            double speed = millimetresPerSecond;
            string rtnValue = "";
            if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Metric)
            {
                rtnValue = speed.ToString("F0") + clsHelpers.SpeedUnitsString;
            }
            else
            {
                speed = millimetresPerSecond * 0.0393701;
                rtnValue = speed.ToString("F1") + clsHelpers.SpeedUnitsString;
            }

            return rtnValue;
        }

        /// <summary>
        /// This and the other two unit-label properties below return the metric label only for
        /// Metric and the imperial label for any other setting.
        /// </summary>
        public static string PositionUnitsString
        {
            get
            {
                if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Metric)
                {
                    return "mm";
                }
                else
                {
                    return "in";
                }
            }
        }

        public static string SpeedUnitsString
        {
            get
            {
                if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Metric)
                {
                    return "mm/s";
                }
                else
                {
                    return "in/s";
                }
            }
        }

        public static string DisplacementUnitsString
        {
            get
            {
                if (ConfigurationSettings.MeasurementUnitType == ConfigurationSettings.eMeasurementUnitType.Metric)
                {
                    return "mm";
                }
                else
                {
                    return "mil";
                }
            }
        }

        /// <summary>
        /// Returns the last takeCount items of source, in their original order, after reading
        /// source once into a ring buffer of takeCount slots. Because this is an iterator method,
        /// the argument checks run only when enumeration starts, not at the call. A takeCount of
        /// zero yields nothing.
        /// </summary>
        public static IEnumerable<T> TakeLast<T>(this IEnumerable<T> source, int takeCount)
        {
            if (source == null)
                throw new ArgumentNullException("source");
            if (takeCount < 0)
                throw new ArgumentOutOfRangeException("takeCount", "must not be negative");

            if (takeCount == 0)
                yield break;

            var buffer = new T[takeCount];
            int pos = 0, count = 0;
            foreach (var item in source)
            {
                buffer[pos] = item;
                // After each write, pos moves to the next slot; once the buffer is full, that slot
                // holds the oldest item kept.
                pos = (pos + 1) % takeCount;
                ++count;
            }

            // With fewer items than slots, the items sit in slots 0 to count-1, so reading starts
            // at 0. Example: two items with takeCount 3 yield both items in order.
            if (count < takeCount)
            {
                takeCount = count;
                pos = 0;
            }

            for (int i = 0; i < takeCount; ++i)
            {
                // Example: items 1 to 5 with takeCount 3 leave the buffer as [4,5,3] with pos 2,
                // so this yields 3, 4, 5.
                yield return buffer[(pos + i) % takeCount];
            }
        }
        
    }
	
}
