/*
 * Defines the vocabulary shared by synchronization jobs: an enum of job types, an enum of error
 * codes, the ISynchronizationJob contract, and a factory hook that builds an aggregated extension
 * object for a given job. ISynchronizationJob adds local and remote references, ids and a job type
 * to IPublishingJob; both sync jobs in this document return -1 for an id they have no item for.
 */
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;

namespace Renmevik.Library.Synchronization
{
    /// <summary>
    /// Undefined is fixed at 0 and every other member gets an implicit sequential value, so
    /// inserting a member in the middle renumbers all members after it.
    /// </summary>
    public enum SynchronizationJobType
    {
        Undefined = 0,

        LocalDocumentToCreate,
        RemoteDocumentToCreate,
        LocalDocumentToUpdate,
        RemoteDocumentToUpdate,
        LocalDocumentToDelete,
        RemoteDocumentToDelete,
        RemoteAndLocalDocumentToUpdate,
        MediaToDownload,
        MediaToDelete,

        LocalCollectionToCreate,
        RemoteCollectionToCreate,
        LocalCollectionToDelete,
        RemoteCollectionToDelete,
        LocalCollectionToUpdate,
        RemoteCollectionToUpdate,

        DocumentOwnershipToUpdate
    }

    public enum SynchronizationExceptionCode
    {
        Undefined = 0,
        LocalDocumentIsLocked = 1,
        RemoteDocumentIsLocked = 2,
        LocalCollectionIsLocked = 3,
        RemoteCollectionIsLocked = 4,
        RemoteCollectionDoesNoExist = 5,
        LocalCollectionDoesNotExist = 6,
        LocalDocumentHasBeenDeleted = 7
    }


    public interface ISynchronizationJob : IPublishingJob
    {
        DCPReference LocalReference { get; }
        DCPReference RemoteReference { get; }
        long LocalId { get; }
        long RemoteId { get; }
        SynchronizationJobType JobType { get; }
    }

    public interface ISynchronizationJobExtensionFactory
    {
        Common.IAggregatedObject CreateExtension(ISynchronizationJob synchronizationJob);
    }
}
