namespace Ralnotec.Profiler
{
    /// <summary>
    /// Full-screen mode of the handheld, where the task bar is hidden while the program runs so
    /// that its forms cover the whole screen.
    /// </summary>
    public class clsFullScreenEngine
    {
        /// <summary>
        /// A desktop session keeps its own task bar and the forms keep their own size, so there is
        /// nothing to hide or show here.
        /// </summary>
        public void SetFullScreen(bool fullScreen)
        {
        }
    }
}
