using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using OpenNETCF.Diagnostics;
using EventLog = OpenNETCF.Diagnostics.EventLog;

namespace Ralnotec.Profiler.ErrorLogger
{
    /// <summary>
    /// Singleton class for logging application's exceptions and errors.
    /// </summary>
    public class ErrorLogger : IErrorLogger, IDisposable
    {

        #region Fields
        /// <summary>
        /// Shared by every caller through the single Instance; null means no log file is open yet,
        /// or creating it failed, or the logger was disposed.
        /// </summary>
        private static EventLog _eventLog;
        private static readonly object _eventLogLock = new object();

        // NOTE on File Path. The last charachter in the path MUST include '/' or '\' character 
        // otherwise it will create wrong logfile path (WinCE bug)
        // e.g. \Storage Card\Log\ instead of \Storage Card\LogErrorLog.xml !!!!

        #endregion


        #region Ctor

        /// <summary>
        /// Initializes the shared instance of the ErrorLogger class.
        /// </summary>
        static ErrorLogger()
        {
            _eventLog = null;
            Instance = new ErrorLogger();
        }

        /// <summary>
        /// Create log file
        /// </summary>
        private static void CreateEventLogFile()
        {
            try
            {
                Debug.WriteLine("ErrorLogger.ctor started");

                // The path ends with a separator as the note above requires; it has no leading
                // backslash, so it resolves from the current directory.
                string logDir = Path.Combine(Path.Combine("Storage Card", "Ralnotec"), "Logs") + Path.DirectorySeparatorChar;
                Directory.CreateDirectory(logDir);

                DateTime time = DateTime.Now;
                // The file name carries the creation time to the second, e.g.
                // ErrorLog_05-Mar-2012_14-07-09.xml, so each new log file gets its own name.
                string logFileName = string.Format("ErrorLog_{0}.xml", time.ToLocalTime().ToString("dd-MMM-yyyy_HH-mm-ss"));
                Debug.WriteLine("Creating log file: \r\nPath: " + logDir);
                Debug.WriteLine("\r\nFile: " + logFileName);

                _eventLog = new EventLog("ErrorLog", "Profiler7000", logDir, logFileName, EventLogWriterType.XML);
            }
            catch (Exception exception)
            {
                // Failure is only traced; _eventLog stays null so the next write tries to create
                // the file again.
                System.Diagnostics.Debug.WriteLine("CreateEventLogFile() exception: " + exception.Message);
                _eventLog = null;
            }

        }


        #endregion


        #region Properties
        /// <summary>
        /// Instance of ErrorLogger
        /// </summary>
        public static ErrorLogger Instance { get; private set; }
        #endregion


        #region Public Methods

        #region IDispose Members
        /// <summary>
        /// Call the Close() method of a contained EventLog object to release all resources.
        /// </summary>
        public void Dispose()
        {
            try
            {
                if (_eventLog != null)
                {
                    _eventLog.Close();
                    // Clearing the field lets a later write reopen a new log file after Dispose.
                    _eventLog = null;
                }
            }
            catch
            {
            }
        }
        #endregion

        /// <summary>
        /// Logs the error message.
        /// </summary>
        /// <param name="message">The message.</param>
        private static void LogErrorMessage(string message)
        {
            try
            {
                // The file is created lazily on the first write, not in the static constructor,
                // and by one thread at a time.
                lock (_eventLogLock)
                {
                    if (_eventLog == null)
                        CreateEventLogFile();

                    if (_eventLog != null)
                        _eventLog.WriteEntry(message);
                }

            }
            catch (Exception exception)
            {
                // Logging never throws to the caller; a failed write is only sent to debug output.
                System.Diagnostics.Debug.WriteLine("LogErrorMessage exception: " + exception + ". Input message: " + message);
            }
        }

        /// <summary>
        /// Writes the message to log.
        /// </summary>
        /// <param name="message">The log message.</param>
        public void WriteLogEntry(string message)
        {
            LogErrorMessage("Message: " + message);
        }

        /// <summary>
        /// Writes the message and Exception info to the log file.
        /// </summary>
        /// <param name="message">Message to log</param>
        /// <param name="exception">Exception to log</param>
        public void WriteLogEntry(string message, Exception exception)
        {
            // The message and the exception become two separate entries, not one.
            LogErrorMessage(message);
            WriteLogEntry(exception);
        }

        /// <summary>
        /// Writes the Exception info to the Event Log.
        /// </summary>
        /// <param name="exception">Exception to be logged</param>
        public void WriteLogEntry(Exception exception)
        {
            StringBuilder logError = new StringBuilder();
            // exception must not be null, or this line throws before anything is logged.
            logError.Append("Exception: " + exception.ToString());

            if (exception.InnerException != null)
                logError.Append("\r\n   Inner: " + exception.InnerException.ToString());

            if (exception.StackTrace != null)
                logError.Append("\r\n   Stack Trace: " + exception.StackTrace.ToString());

            LogErrorMessage(logError.ToString());
        }
        #endregion
    }
}
