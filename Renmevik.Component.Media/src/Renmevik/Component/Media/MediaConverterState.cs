namespace Renmevik.Component.Media
{
    /// <summary>
    /// State of a media converter. Callers name the same state in several ways; those names share
    /// one value: not started (Unstarted, Idle, Waiting), working (Started, Converting, Running,
    /// Busy), done (Completed, Finished), cancelled (Cancelled, Aborted), failed (Failed, Error).
    /// </summary>
    public enum MediaConverterState
    {
        Unstarted = 0,
        Idle = Unstarted,
        Waiting = Unstarted,
        Started = 1,
        Converting = Started,
        Running = Started,
        Busy = Started,
        Completed = 2,
        Finished = Completed,
        Cancelled = 3,
        Aborted = Cancelled,
        Failed = 4,
        Error = Failed
    }
}
