/*
 * Starts the application. Main records the start tick count and hooks a process-wide handler for
 * unhandled exceptions. It runs the main form only when the AppExecutionManager built from the
 * fixed name reports that this is the first instance. The hardware object, built from the
 * configured sensor wheel diameter and slot count, and the file datastore are created once and
 * passed to frmMain for the life of the message loop. Any later instance skips all of this and
 * ends when Main returns.
 */
#region

using System;
using System.Windows.Forms;
using Ralnotec.Profiler.DAL;
using Ralnotec.Profiler.ErrorLogger;
using Ralnotec.Profiler.HAL;

#endregion


namespace Ralnotec.Profiler
{
    internal static class Program
    {
        private const string appName = "6A9A00BB-5293-43ad-B56C-C6BA9D662A72";
        private const int ALREADY_EXISTS = 183;

        /// <summary>
        ///     The amount of ticks at startup
        /// </summary>
        internal static int startTicks;

        /// <summary>
        ///     The main entry point for the application
        /// </summary>
        [MTAThread]
        private static void Main()
        {
            startTicks = Environment.TickCount;

            // Hooked before any object is built, so an exception thrown while creating the
            // hardware, the datastore or the form also reaches the handler.
            AppDomain.CurrentDomain.UnhandledException +=
                new UnhandledExceptionEventHandler(OnUnhandledException);

            using (AppExecutionManager app = new AppExecutionManager(appName))
            {
                if (app.IsFirstInstance)
                {
                    clsActualHardware hardware = new clsActualHardware(ConfigurationSettings.SensorWheelDiameter, ConfigurationSettings.SensorNumberOfSlots);
                    SeperateFileDatastore datastore = new SeperateFileDatastore();
                    Application.Run(new frmMain(hardware, datastore));
                }
            }
        }

        /// <summary>
        ///     Raises the <see cref="AppDomain.UnhandledException" /> event.
        /// </summary>
        private static void OnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                Exception exception = (Exception) e.ExceptionObject;

                // Logging has its own try so that a failure to write the log still lets the
                // message box and exit run. The outer catch keeps the handler itself from
                // throwing, including when ExceptionObject is not an Exception and the cast fails.
                try
                {
                    ErrorLogger.ErrorLogger.Instance.WriteLogEntry(
                        "Global Unhandled Exception", exception);
                }
                catch
                {
                }

                MessageBox.Show(
                    "Profiler7000 encountered an unexpected internal error and will now close. We apologise for the inconvenience!\r\n" +
                    exception.Message);

                Application.Exit();
            }
            catch (Exception)
            {
            }
        }
    }
}
