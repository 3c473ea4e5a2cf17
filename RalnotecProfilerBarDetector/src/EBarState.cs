namespace Ralnotec.Profiler
{
    /// <summary>
    /// These are the states a detector moves through while it walks the profile.
    /// </summary>
    public enum EBarState
    {
        OnABar,
        OnAGapDownslope,    // haven't transitions onto gap
        OnAGapUpslope,       // have transitions onto the gap
        /// <summary>
        /// This is a count of the states above and not a state in its own right.
        /// </summary>
        MaxStateCount
    }
}
