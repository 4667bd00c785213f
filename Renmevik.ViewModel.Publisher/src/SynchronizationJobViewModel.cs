/*
 * Provides a synchronization-job view model that adds nothing beyond PublishingJobViewModel, and a
 * factory that builds one for a given ISynchronizationJob.
 */
using Renmevik.Common;
using Renmevik.Library.Synchronization;

namespace Renmevik.ViewModel.Publisher
{
    public class SynchronizationJobViewModel : PublishingJobViewModel, ISynchronizationJobViewModel
    {
        #region Construction

        public SynchronizationJobViewModel()
            : base()
        {
        }

        #endregion
    }

    public class SynchronizationJobViewModelFactory : ISynchronizationJobExtensionFactory
    {
        #region Construction

        public SynchronizationJobViewModelFactory()
        {
        }

        #endregion

        #region ISynchronizationJobExtentionFactory Members

        public IAggregatedObject CreateExtension(ISynchronizationJob publishingJob)
        {
            var synchronizationJobViewModel = new SynchronizationJobViewModel();
            // InitAggregate casts the job to IPublishingJob; a synchronization job that is not one
            // leaves the view model with no job attached.
            synchronizationJobViewModel.InitAggregate(publishingJob);
            return synchronizationJobViewModel;
        }

        #endregion
    }
}
