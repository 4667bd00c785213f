namespace Renmevik.Common.Statistics
{
    /// <summary>
    /// What the application tells the usage statistics about itself; dcp's native half holds one.
    /// </summary>
    public abstract class AppTrackingInfoBase
    {
    }
}
