namespace Renmevik.Model.RemotePresenter
{
    /// <summary>
    /// Schedules the updates of the cloud library's data; dcp's native half holds one.
    /// </summary>
    public class DataUpdaterScheduler
    {
    }
}
