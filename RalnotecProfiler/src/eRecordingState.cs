namespace Ralnotec.Profiler
{
    /// <summary>
    /// The recorder's states: Idle before Start and after the recording has ended, Recording while
    /// samples are taken, Stopping between Stop and the end of the recording.
    /// </summary>
    public enum eRecordingState
    {
        Idle,
        Recording,
        Stopping
    }
}
