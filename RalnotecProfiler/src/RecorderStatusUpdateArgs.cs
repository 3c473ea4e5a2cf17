/*
 * Holds a recorder status snapshot in public fields that are set after construction: a count, a
 * position, sample and recording min/max displacements, a bar count, an exception slot and the
 * number of remaining samples.
 */
#region Using Directives

using System;
using System.Windows.Forms;

using Ralnotec.Profiler.HAL;
using Ralnotec.Profiler.DAL;

#endregion

namespace Ralnotec.Profiler
{
    public class RecorderStatusUpdateArgs : EventArgs
    {
        public int Count;

        public double Position;
        public double SampleDisplacement;
        public double RecordingMinDisplacement;
        public double RecordingMaxDisplacement;

        public int BarCount;
        public Exception RecordingException;

        public int RemainingSamples;

        /// <summary>
        /// Initializes a new instance of the <see cref="RecorderStatusUpdateArgs"/> class.
        /// </summary>
        public RecorderStatusUpdateArgs()
        {
        }
    }
}
