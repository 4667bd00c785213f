/*
 * Declares how synchronization jobs are built: per document or per collection from a job type and
 * local and remote references, an ownership job from a snapshot, a copy of an existing job, or a
 * generic creation. Each method takes a flag saying whether an extension is created for the job.
 */
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Library.Synchronization
{
    public interface ISynchronizationJobFactory
    {
        ISynchronizationJob CreateDocumentSynchronizationJob(SynchronizationJobType jobType, DCPReference localReference, DCPReference remoteReference, bool bCreateExtension);
        ISynchronizationJob CreateCollectionSynchronizationJob(SynchronizationJobType jobType, DCPReference localReference, DCPReference remoteReference, bool bCreateExtension);
        ISynchronizationJob CreateOwnershipSynchronizationJob(SynchSnapshot snapshot, bool createExtension);
        ISynchronizationJob CloneSynchronizationJob(ISynchronizationJob job, bool createExtension);
        ISynchronizationJob CreateSynchronizationJob(SynchronizationJobType jobType, DCPReference localReference, DCPReference remoteReference, bool bCreateExtension);
    }
}
