namespace Renmevik.Common.Statistics
{
    /// <summary>
    /// Category of an event of the usage statistics.
    /// </summary>
    public enum StatisticsTrackingEventCategory
    {
        Document,
        SiteSync
    }
}
