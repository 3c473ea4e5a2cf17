using System;
using System.Diagnostics;
using System.IO;
using System.Threading;

namespace Ralnotec.Profiler.Tests
{
    /// <summary>
    /// The sensor module stand-in (stubs/ModuleSimulator) linked by socat as COM1 in a new working
    /// folder made current (TestFolder), where the hardware opens "COM1"; stopped on Dispose, which
    /// also closes an error log the hardware opened in that folder.
    /// </summary>
    public sealed class ModuleStandIn : IDisposable
    {
        private readonly TestFolder _folder = new TestFolder();
        private readonly Process _socat;

        public ModuleStandIn(string options)
        {
            string simulator = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "ModuleSimulator.exe");
            ProcessStartInfo start = new ProcessStartInfo("socat",
                $"PTY,link={Path.Combine(_folder.Path, "COM1")},raw,echo=0 \"EXEC:mono {simulator} {options}\"")
            { UseShellExecute = false, RedirectStandardError = true };
            ManualResetEvent ready = new ManualResetEvent(false);
            _socat = Process.Start(start);
            // The stand-in's first line on standard error says it is ready.
            _socat.ErrorDataReceived += (sender, e) => ready.Set();
            _socat.BeginErrorReadLine();
            if (!ready.WaitOne(20000)) throw new TimeoutException("The module stand-in did not start");
        }

        public void Dispose()
        {
            if (!_socat.HasExited) _socat.Kill();
            _socat.WaitForExit();
            ErrorLogger.ErrorLogger.Instance.Dispose();
            _folder.Dispose();
        }
    }
}
