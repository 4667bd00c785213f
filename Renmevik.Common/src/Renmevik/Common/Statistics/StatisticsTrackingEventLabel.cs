namespace Renmevik.Common.Statistics
{
    /// <summary>
    /// Label of an event of the usage statistics.
    /// </summary>
    public enum StatisticsTrackingEventLabel
    {
        LoadedSuccessfully,
        NotLoadedSuccessfully
    }
}
