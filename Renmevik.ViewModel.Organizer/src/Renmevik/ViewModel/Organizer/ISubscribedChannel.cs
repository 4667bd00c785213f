namespace Renmevik.ViewModel.Organizer
{
    /// <summary>
    /// A channel the user subscribes to; dcp's native half holds one.
    /// </summary>
    public interface ISubscribedChannel
    {
    }
}
