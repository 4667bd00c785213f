namespace Renmevik.ViewModel.Organizer
{
    /// <summary>
    /// Organizes the local library; dcp's native half holds one.
    /// </summary>
    public class LocalOrganizerViewModel : DisposableViewModelBase
    {
    }
}
