namespace Renmevik.ViewModel.Organizer
{
    /// <summary>
    /// Organizes the cloud library; dcp's native half holds one.
    /// </summary>
    public class RemoteOrganizerViewModel : DisposableViewModelBase
    {
    }
}
