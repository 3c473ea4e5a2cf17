using System;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

// The program works from its current folder, so tests that change it run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Ralnotec.Profiler.Tests
{
    /// <summary>
    /// A new empty working folder for one test, made current with an invariant culture, and the
    /// previous folder restored on Dispose.
    /// </summary>
    public sealed class TestFolder : IDisposable
    {
        private readonly string _previous = Directory.GetCurrentDirectory();

        public TestFolder()
        {
            Path = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "profiler-test-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path);
            Directory.SetCurrentDirectory(Path);
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        }

        public string Path { get; }

        public void Dispose()
        {
            Directory.SetCurrentDirectory(_previous);
            try { Directory.Delete(Path, true); } catch (IOException) { }
        }
    }
}
