namespace Renmevik.ViewModel.Organizer
{
    /// <summary>
    /// What the local and the remote organizers share; dcp's native half holds one.
    /// </summary>
    public interface IOrganizerViewModelBase
    {
    }
}
