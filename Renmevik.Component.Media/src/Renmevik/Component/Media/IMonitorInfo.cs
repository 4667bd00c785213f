namespace Renmevik.Component.Media
{
    /// <summary>
    /// A display monitor.
    /// </summary>
    public interface IMonitorInfo
    {
    }
}
