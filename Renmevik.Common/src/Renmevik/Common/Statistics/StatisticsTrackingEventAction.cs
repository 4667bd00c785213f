namespace Renmevik.Common.Statistics
{
    /// <summary>
    /// Action of an event of the usage statistics.
    /// </summary>
    public enum StatisticsTrackingEventAction
    {
        LoadedSuccesfully,
        OffLineFromCollection,
        OnLineFromCollection
    }
}
