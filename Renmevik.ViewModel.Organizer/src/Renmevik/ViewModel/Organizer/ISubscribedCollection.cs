namespace Renmevik.ViewModel.Organizer
{
    /// <summary>
    /// A collection the user subscribes to; dcp's native half holds one.
    /// </summary>
    public interface ISubscribedCollection
    {
    }
}
