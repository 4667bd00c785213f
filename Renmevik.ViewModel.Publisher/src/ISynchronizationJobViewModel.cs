namespace Renmevik.ViewModel.Publisher
{
    /// <summary>
    /// View model of a synchronisation job: a publishing job view model that the synchronisation
    /// scheduler aggregates to each of its jobs (SynchronizationJobViewModelFactory).
    /// </summary>
    public interface ISynchronizationJobViewModel : IPublishingJobViewModel
    {
    }
}
