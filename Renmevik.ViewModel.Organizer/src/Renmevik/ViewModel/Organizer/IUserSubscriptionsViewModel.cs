namespace Renmevik.ViewModel.Organizer
{
    /// <summary>
    /// The channels and collections the user subscribes to; dcp's native half holds one.
    /// </summary>
    public interface IUserSubscriptionsViewModel
    {
    }
}
