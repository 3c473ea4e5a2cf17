/*
 * Builds the bar detector for the profiler: it always returns a new BarDetectorMovingAverageDrop
 * that reports errors through the given logger.
 */
using Ralnotec.Profiler;
using Ralnotec.Profiler.ErrorLogger;

namespace Ralnotec.Profiler.BarDetector
{
    public static class BarDetectorFactory
    {
        public static IBarDetector CreateBarDetector(IErrorLogger iErrorLogger)
        {
            IBarDetector barDetector = null;
            barDetector = new BarDetectorMovingAverageDrop(iErrorLogger);

            return barDetector;
        }

    }
}
