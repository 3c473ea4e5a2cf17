using System;
using System.Runtime.InteropServices;

namespace Ralnotec.Profiler
{
    /// <summary>
    /// Detects a running instance through a named event that every process creating the same name
    /// shares.
    /// </summary>
    class AppExecutionManager : IDisposable
    {
        [DllImport("Coredll.dll", SetLastError = true)]
        static extern IntPtr CreateEvent(IntPtr alwaysZero, [In, MarshalAs(UnmanagedType.Bool)]
                                        bool manualReset, [In, MarshalAs(UnmanagedType.Bool)]
                                        bool initialState, string name);

        [DllImport("Coredll.dll", SetLastError = true)]
        static extern int CloseHandle(IntPtr handle);

        private IntPtr _eventHandle = IntPtr.Zero;
        private bool _isFirstInstance;

        public AppExecutionManager(string appName)
        {
            // Every instance must pass the same appName. The event is used only for its name.
            _eventHandle = CreateEvent(IntPtr.Zero, true, false, appName + "Event");
            // A nonzero last error, whether the event already exists or the call failed, counts as
            // not first.
            _isFirstInstance = (Marshal.GetLastWin32Error() == 0);
        }

        public bool IsFirstInstance
        {
            get { return _isFirstInstance; }
        }

        public void Dispose()
        {
            if (_eventHandle != IntPtr.Zero) CloseHandle(_eventHandle);
        }
    }
}
