using System;

namespace Ralnotec.Profiler.ErrorLogger
{
    /// <summary>
    /// Implemented by ErrorLogger; callers can depend on this interface instead of the shared
    /// Instance.
    /// </summary>
    public interface IErrorLogger
    {
        #region Methods
        /// <summary>
        /// Writes the message to log.
        /// </summary>
        /// <param name="message">The log message.</param>
        void WriteLogEntry(string message);


        /// <summary>
        /// Writes the message and Exception info to the log file.
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="exception">Exception to log</param>
        void WriteLogEntry(string message, Exception exception);


        /// <summary>
        /// Writes the Exception info to the Event Log.
        /// </summary>
        /// <param name="exception">Exception to be logged</param>
        void WriteLogEntry(Exception exception);

        #endregion
    }
}
