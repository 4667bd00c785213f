namespace Renmevik.Common
{
    /// <summary>
    /// State of a background worker. The code names some states in several ways; a synonym shares
    /// the value of the name it stands for, so every caller sees the state it tests for.
    /// </summary>
    public enum BackgroundWorkerState
    {
        /// <summary>Not yet given what it needs to run.</summary>
        Empty = 0,
        Invalid = Empty,
        NotStarted = Empty,

        /// <summary>Has all it needs and waits to be started.</summary>
        Idle,
        Assigned = Idle,
        Pending = Idle,

        Running,
        Working = Running,
        InProgress = Running,
        Progressing = Running,
        Busy = Running,

        Suspending,
        SuspendPending = Suspending,
        Suspended,
        Paused = Suspended,

        Cancelling,
        Canceling = Cancelling,
        CancelPending = Cancelling,
        Cancelled,
        Canceled = Cancelled,
        Terminated = Cancelled,

        Completed,
        Done = Completed,
        Finished = Completed,

        Error,
        Failed = Error,

        /// <summary>A contractor waits for the job it started.</summary>
        WaitingForJob,
        Sleeping = WaitingForJob,

        Initialized,
        Ready,
        NotReady,
        Created,
        Configured,
        NotConfigured,
        NotPrepared,
        Preparing,
        Started,
        Starting,
        Resumed,
        NotNeeded,
        Locked,
        SuppressSourceAndKeepDestination
    }
}
