namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// State of a conversion job. A new job is New (also named Initialized and Waiting); Canceled
    /// and Cancelled are one state.
    /// </summary>
    public enum ConversionJobState
    {
        New = 0,
        Initialized = New,
        Waiting = New,
        Running = 1,
        Suspended = 2,
        Repairing = 3,
        Completed = 4,
        Failed = 5,
        Cancelled = 6,
        Canceled = Cancelled
    }
}
