/*
 * Plain data holders: SensorSample pairs a position with a displacement, and
 * FirmwareUpdateProgress carries an update's file, stage, percent, completion flag and any error.
 */
using System;

namespace Ralnotec.Profiler
{
    public class SensorSample
    {
        public double Position;
        public double Displacement;
        public SensorSample()
        {
        }
    }

    public class FirmwareUpdateProgress
    {
        public string FirmwareFileName = "";
        public string Stage = "";
        public int ProgressPercent = 0;
        public bool UpdateComplete = false;
        public Exception Error = null;

        public FirmwareUpdateProgress()
        {
        }
    }
}
