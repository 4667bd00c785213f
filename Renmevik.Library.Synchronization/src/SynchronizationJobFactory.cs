/*
 * Builds synchronization job objects either from a job type plus a local and a remote
 * DCPReference, or, for ownership updates, from a SynchSnapshot. The public entry points check
 * that the type belongs to the requested family and then route through CreateSynchronizationJob,
 * whose switch picks one private creator per type. Each creator checks the references its job
 * needs and constructs the job with the shared local presenter context and, in most cases, the
 * remote session context. It then attaches an extension from the extension factory if one was
 * asked for. Cloning runs the other way: JobToJobType recovers the type from the job's class, and
 * the job is rebuilt from its own references.
 */
using System;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Library.Synchronization.LocalDocumentToCreate;
using Renmevik.Library.Synchronization.LocalDocumentToDelete;
using Renmevik.Library.Synchronization.LocalDocumentToUpdate;
using Renmevik.Library.Synchronization.LocalMediaToDownload;
using Renmevik.Library.Synchronization.LocalMediaToDelete;
using Renmevik.Library.Synchronization.LocalCollectionToCreate;
using Renmevik.Library.Synchronization.LocalCollectionToDelete;
using Renmevik.Library.Synchronization.LocalCollectionToUpdate;
using Renmevik.Library.Synchronization.RemoteCollectionToCreate;
using Renmevik.Library.Synchronization.RemoteCollectionToDelete;
using Renmevik.Library.Synchronization.RemoteCollectionToUpdate;
using Renmevik.Library.Synchronization.RemoteDocumentToDelete;
using Renmevik.Library.Synchronization.RemoteDocumentToCreate;
using Renmevik.Library.Synchronization.RemoteDocumentToUpdate;
using Renmevik.Library.Synchronization.DocumentOwnershipToUpdate;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;

namespace Renmevik.Library.Synchronization
{
	public class SynchronizationJobFactory : ISynchronizationJobFactory
	{
        /// <summary>
        /// The two contexts go through Guard.ArgumentNull and are stored for every job this factory
        /// makes. The extension factory is stored as given and may be null; in that case the
        /// creators skip extensions even when bCreateExtension is true.
        /// </summary>
        public SynchronizationJobFactory(IPresenterContext localPresenterContext, ISessionContext remoteSessionContext, 
                                         ISynchronizationJobExtensionFactory synchronizationJobExtensionFactory)
		{
            m_localPresenterContext = Guard.ArgumentNull("Local presenter context", localPresenterContext);
            m_remoteSessionContext = Guard.ArgumentNull("Remote session context", remoteSessionContext);
            m_synchronizationJobExtensionFactory = synchronizationJobExtensionFactory;
        }
        
        #region ISynchronizationJobFactory Members

        /// <summary>
        /// Accepts only the six local and remote document create, delete and update types; media
        /// types and DocumentOwnershipToUpdate are rejected here, although CreateSynchronizationJob
        /// itself handles media. Which reference must be non-null depends on the type and is
        /// checked later by the private creator.
        /// </summary>
        public ISynchronizationJob CreateDocumentSynchronizationJob(SynchronizationJobType jobType, DCPReference localReference, 
                                                                    DCPReference remoteReference, bool bCreateExtension)
        {
            if ((jobType != SynchronizationJobType.LocalDocumentToCreate) &&
                (jobType != SynchronizationJobType.RemoteDocumentToCreate) &&
                (jobType != SynchronizationJobType.LocalDocumentToDelete) &&
                (jobType != SynchronizationJobType.RemoteDocumentToDelete) && 
                (jobType != SynchronizationJobType.LocalDocumentToUpdate) &&
                (jobType != SynchronizationJobType.RemoteDocumentToUpdate))
            {
                // The type is checked before any reference is looked at, so a wrong type is
                // reported even when both references are null.
                throw new ArgumentOutOfRangeException("Invalid job type argument in SynchronizationJobFactory.CreateDocumentSynchronizationJob");
            }

            return CreateSynchronizationJob(jobType, localReference, remoteReference, bCreateExtension);
        }

        /// <summary>
        /// The collection counterpart of CreateDocumentSynchronizationJob: the same kind of check
        /// against the six collection types, followed by the same shared dispatch.
        /// </summary>
        public ISynchronizationJob CreateCollectionSynchronizationJob(SynchronizationJobType jobType, DCPReference localReference, 
                                                                      DCPReference remoteReference, bool bCreateExtension)
        {
            if ((jobType != SynchronizationJobType.LocalCollectionToCreate) &&
                (jobType != SynchronizationJobType.RemoteCollectionToCreate) &&
                (jobType != SynchronizationJobType.LocalCollectionToDelete) &&
                (jobType != SynchronizationJobType.RemoteCollectionToDelete) &&
                (jobType != SynchronizationJobType.LocalCollectionToUpdate) &&
                (jobType != SynchronizationJobType.RemoteCollectionToUpdate))
            {
                throw new ArgumentOutOfRangeException("Invalid job type argument in SynchronizationJobFactory.CreateCollectionSynchronizationJob");
            }

            return CreateSynchronizationJob(jobType, localReference, remoteReference, bCreateExtension);
        }

        /// <summary>
        /// Ownership jobs are built from a snapshot instead of references, so they bypass the type
        /// switch altogether.
        /// </summary>
        public ISynchronizationJob CreateOwnershipSynchronizationJob(SynchSnapshot snapshot, bool createExtension)
        {
            return CreateDocumentOwnershipToUpdateJob(snapshot, createExtension);
        }

        /// <summary>
        /// Builds a new job of the same kind rather than copying the old one. Only the type and the
        /// two references carry over, or the snapshot for ownership jobs, and the extension is
        /// created anew if bCreateExtension is set and an extension factory exists.
        /// </summary>
        public ISynchronizationJob CloneSynchronizationJob(ISynchronizationJob job, bool bCreateExtension)
        {
            // Ownership jobs must be caught before JobToJobType is used, because
            // CreateSynchronizationJob has no case for DocumentOwnershipToUpdate and would return
            // null for them.
            if (job is DocumentOwnershipToUpdateSyncJob)
                return CreateDocumentOwnershipToUpdateJob((job as DocumentOwnershipToUpdateSyncJob).RemoteSnapshot, bCreateExtension);
            
            // Example: cloning a LocalDocumentToUpdateSyncJob maps to LocalDocumentToUpdate, and
            // both of its references are passed back in. A job whose class JobToJobType does not
            // know maps to Undefined, and the result is null.
            return CreateSynchronizationJob(JobToJobType(job), job.LocalReference, job.RemoteReference, bCreateExtension);
        }

        #endregion

        #region ISynchronizationJobFactory Core

        /// <summary>
        /// Dispatches on jobType to one private creator per type and passes on only the references
        /// that job uses. It is public but does not repeat the family checks of the entry points,
        /// so any of the fourteen types listed can be built here.
        /// </summary>
        public ISynchronizationJob CreateSynchronizationJob(SynchronizationJobType jobType, DCPReference localReference, 
                                                                     DCPReference remoteReference, bool bCreateExtension)
        {
            switch (jobType)
            {
                // Creating a local item starts from the remote side, so the remote reference is
                // the one passed on and localReference is ignored.
                case SynchronizationJobType.LocalDocumentToCreate:
                    return CreateLocalDocumentToCreateJob(remoteReference, bCreateExtension);

                // Deleting a local item needs only the local reference.
                case SynchronizationJobType.LocalDocumentToDelete:
                    return CreateLocalDocumentToDeleteJob(localReference, bCreateExtension);

                case SynchronizationJobType.LocalDocumentToUpdate:
                    return CreateLocalDocumentToUpdateJob(localReference, remoteReference, bCreateExtension);

                // Media jobs work from the local reference only; MediaToDownload also receives the
                // remote session context, while MediaToDelete does not.
                case SynchronizationJobType.MediaToDownload:
                    return CreateMediaToDownloadJob(localReference, bCreateExtension);

                case SynchronizationJobType.MediaToDelete:
                    return CreateLocalMediaToDeleteJob(localReference, bCreateExtension);

                // Collections follow the same pattern as documents: a local collection is created
                // from the remote reference and deleted through the local one.
                case SynchronizationJobType.LocalCollectionToCreate:
                    return CreateLocalCollectionToCreateJob(remoteReference, bCreateExtension);

                case SynchronizationJobType.LocalCollectionToDelete:
                    return CreateLocalCollectionToDeleteJob(localReference, bCreateExtension);

                case SynchronizationJobType.LocalCollectionToUpdate:
                    return CreateLocalCollectionToUpdateJob(localReference, remoteReference, bCreateExtension);

                // On the remote side the roles swap: remote deletes take the remote reference and
                // remote creates take the local one.
                case SynchronizationJobType.RemoteDocumentToDelete:
                    return CreateRemoteDocumentToDeleteJob(remoteReference, bCreateExtension);

                case SynchronizationJobType.RemoteDocumentToCreate:
                    // Both references are handed over, but CreateRemoteDocumentToCreateJob checks
                    // and passes on only localReference.
                    return CreateRemoteDocumentToCreateJob(localReference, remoteReference, bCreateExtension);

                case SynchronizationJobType.RemoteDocumentToUpdate:
                    // Updates on either side, for documents and collections alike, require both
                    // references.
                    return CreateRemoteDocumentToUpdateJob(localReference, remoteReference, bCreateExtension);

                case SynchronizationJobType.RemoteCollectionToCreate:
                    return CreateRemoteCollectionToCreateJob(localReference, bCreateExtension);

                case SynchronizationJobType.RemoteCollectionToDelete:
                    return CreateRemoteCollectionToDeleteJob(remoteReference, bCreateExtension);

                case SynchronizationJobType.RemoteCollectionToUpdate:
                    return CreateRemoteCollectionToUpdateJob(localReference, remoteReference, bCreateExtension);
            }

            // Reached for Undefined, DocumentOwnershipToUpdate and any other value without a case;
            // callers get null here rather than an exception.
            return null;
        }

        #endregion

        #region MediaToDownload

        /// <summary>
        /// Requires a local reference, and the job gets both contexts. In this creator and each one
        /// below, the extension is made only after the job exists, so CreateExtension receives the
        /// constructed job. It is made only when bCreateExtension is true and an extension factory
        /// was supplied.
        /// </summary>
        private ISynchronizationJob CreateMediaToDownloadJob(DCPReference localReference, bool bCreateExtension)
        {
            if (localReference == null)
                throw new ArgumentNullException("SynchronizationJobFactory: local reference can not be null when creating MediaToDownloadJob ");

            MediaToDownloadSyncJob mediaToDownloadSyncJob = new MediaToDownloadSyncJob(localReference, m_localPresenterContext, 
                                                                                       m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(mediaToDownloadSyncJob);
                // The extension is stored on the job itself; without a factory or the flag, the
                // Extension property is left untouched.
                mediaToDownloadSyncJob.Extension = extension;
            }

            return mediaToDownloadSyncJob;
        }

        #endregion

        #region LocalMediaToDelete

        /// <summary>
        /// Requires a local reference and, unlike the download job, is built with the local
        /// presenter context only.
        /// </summary>
        private ISynchronizationJob CreateLocalMediaToDeleteJob(DCPReference localReference, bool bCreateExtension)
        {
            if (localReference == null)
                throw new ArgumentNullException("SynchronizationJobFactory: local reference can not be null when creating MediaToDeleteJob ");

            LocalMediaToDeleteSyncJob localMediaToDeleteSyncJob = new LocalMediaToDelete.LocalMediaToDeleteSyncJob(localReference, m_localPresenterContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(localMediaToDeleteSyncJob);
                localMediaToDeleteSyncJob.Extension = extension;
            }

            return localMediaToDeleteSyncJob;
        }

        #endregion

        #region Document Ownership To Update

        /// <summary>
        /// Needs a non-null snapshot; CloneSynchronizationJob later reads the same snapshot back
        /// through RemoteSnapshot to rebuild the job.
        /// </summary>
        private ISynchronizationJob CreateDocumentOwnershipToUpdateJob(SynchSnapshot remoteSnapshot, bool bCreateExtension)
        {
            if (remoteSnapshot == null)
                throw new ArgumentNullException("SynchronizationJobFactory: snapshot can not be null when creating DocumentOwnershipToUpdateJob ");

            DocumentOwnershipToUpdateSyncJob documentOwnershipToUpdate = new DocumentOwnershipToUpdateSyncJob(remoteSnapshot, m_localPresenterContext,
                                                                                                               m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(documentOwnershipToUpdate);
                documentOwnershipToUpdate.Extension = extension;
            }

            return documentOwnershipToUpdate;
        }

        #endregion

        #region LocalDocumentToCreate

        /// <summary>
        /// Requires the remote reference, which is the only input to this job besides the two
        /// contexts.
        /// </summary>
        private ISynchronizationJob CreateLocalDocumentToCreateJob(DCPReference remoteReference, bool bCreateExtension)
        {
            if (remoteReference == null)
                throw new ArgumentNullException("SynchronizationJobFactory: remote reference can not be null when creating DocumentToDownloadJob ");

            LocalDocumentToCreateSyncJob localDocumentToCreate = new LocalDocumentToCreateSyncJob(remoteReference, m_localPresenterContext, 
                                                                                                   m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(localDocumentToCreate);
                localDocumentToCreate.Extension = extension;
            }

            return localDocumentToCreate;
        }

        #endregion

        #region LocalDocumentToDelete

        /// <summary>
        /// Requires the local reference and passes only the presenter context, so this job never
        /// receives the remote session context.
        /// </summary>
        private ISynchronizationJob CreateLocalDocumentToDeleteJob(DCPReference localReference, bool bCreateExtension)
        {
            if (localReference == null)
                throw new ArgumentNullException("SynchronizationJobFactory: local reference can not be null when creating LocalDocumentToDeleteJob ");

            LocalDocumentToDeleteSyncJob localDocumentToDelete = new LocalDocumentToDeleteSyncJob(localReference, m_localPresenterContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(localDocumentToDelete);
                localDocumentToDelete.Extension = extension;
            }

            return localDocumentToDelete;
        }

        #endregion

        #region LocalDocumentToUpdate

        /// <summary>
        /// Both references are checked, local first, so when both are null the exception names the
        /// local one, and no job or extension has been created.
        /// </summary>
        private ISynchronizationJob CreateLocalDocumentToUpdateJob(DCPReference localReference, DCPReference remoteReference, bool bCreateExtension)
        {
            if (localReference == null) 
                throw new ArgumentNullException("SynchronizationJobFactory: local reference can not be null when creating LocalDocumentToUpdateJob ");
            
            if (remoteReference == null) 
                throw new ArgumentNullException("SynchronizationJobFactory: remote reference can not be null when creating LocalDocumentToUpdateJob ");

            LocalDocumentToUpdateSyncJob localDocumentToUpdate = new LocalDocumentToUpdateSyncJob(localReference, remoteReference, 
                                                                                                  m_localPresenterContext, m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(localDocumentToUpdate);
                localDocumentToUpdate.Extension = extension;
            }

            return localDocumentToUpdate;
        }

        #endregion

        #region RemoteDocumentToDelete

        /// <summary>
        /// Requires only the remote reference; the job still receives both contexts.
        /// </summary>
        private ISynchronizationJob CreateRemoteDocumentToDeleteJob(DCPReference remoteReference, bool bCreateExtension)
        {
            if (remoteReference == null)
                throw new ArgumentNullException("SynchronizationJobFactory: remote reference can not be null when creating CreateRemoteDocumentToDeleteSyncJob ");

            RemoteDocumentToDeleteSyncJob remoteDocumentToDeleteSyncJob = new RemoteDocumentToDelete.RemoteDocumentToDeleteSyncJob(remoteReference, m_localPresenterContext, 
                                                                                                                                    m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(remoteDocumentToDeleteSyncJob);
                remoteDocumentToDeleteSyncJob.Extension = extension;
            }

            return remoteDocumentToDeleteSyncJob;
        }

        #endregion
        
        #region RemoteDocumentToCreate

        /// <summary>
        /// Only localReference is checked, and it is passed to the job together with both contexts.
        /// </summary>
        private ISynchronizationJob CreateRemoteDocumentToCreateJob(DCPReference localReference, DCPReference remoteReference, bool bCreateExtension)
        {
            if (localReference == null)
                throw new ArgumentNullException("SynchronizationJobFactory: local reference can not be null when creating CreateRemoteDocumentToCreateSyncJob ");

            RemoteDocumentToCreateSyncJob remoteDocumentToCreateSyncJob = new RemoteDocumentToCreate.RemoteDocumentToCreateSyncJob(localReference, m_localPresenterContext, 
                                                                                                                                    m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(remoteDocumentToCreateSyncJob);
                remoteDocumentToCreateSyncJob.Extension = extension;
            }

            return remoteDocumentToCreateSyncJob;
        }
        #endregion

        #region RemoteDocumentToUpdate

        /// <summary>
        /// Checks the local reference, then the remote one; either null aborts before any job is
        /// built, so a failure leaves no partly created job or extension.
        /// </summary>
        private ISynchronizationJob CreateRemoteDocumentToUpdateJob(DCPReference localReference, DCPReference remoteReference, bool bCreateExtension)
        {
            if (localReference == null) 
                throw new ArgumentNullException("SynchronizationJobFactory: local reference can not be null when creating RemoteDocumentToUpdateJob ");
            
            if (remoteReference == null) 
                throw new ArgumentNullException("SynchronizationJobFactory: remote reference can not be null when creating RemoteDocumentToUpdateJob ");

            RemoteDocumentToUpdateSyncJob remoteDocumentToUpdateSyncJob = new RemoteDocumentToUpdateSyncJob(localReference, remoteReference, 
                                                                                                                m_localPresenterContext, m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(remoteDocumentToUpdateSyncJob);
                remoteDocumentToUpdateSyncJob.Extension = extension;
            }

            return remoteDocumentToUpdateSyncJob;
        }

        #endregion

        #region LocalCollectionToCreate

        /// <summary>
        /// Requires the remote reference, from which the local collection is to be created.
        /// </summary>
        private ISynchronizationJob CreateLocalCollectionToCreateJob(DCPReference remoteReference, bool bCreateExtension)
        {
            if (remoteReference == null) 
                throw new ArgumentNullException("SynchronizationJobFactory: remore reference can not be null when creating LocalCollectionToCreateSyncJob ");

            LocalCollectionToCreateSyncJob localCollectionToCreateSyncJob = new LocalCollectionToCreate.LocalCollectionToCreateSyncJob(remoteReference, m_localPresenterContext, 
                                                                                                                                        m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(localCollectionToCreateSyncJob);
                localCollectionToCreateSyncJob.Extension = extension;
            }

            return localCollectionToCreateSyncJob;
        }

        #endregion

        #region LocalCollectionToDelete

        /// <summary>
        /// Requires the local reference; unlike the local document delete, this collection delete
        /// also receives the remote session context.
        /// </summary>
        private ISynchronizationJob CreateLocalCollectionToDeleteJob(DCPReference localReference, bool bCreateExtension)
        {
            if (localReference == null) 
                throw new ArgumentNullException("SynchronizationJobFactory: remorelocalreference can not be null when creating LocalCollectionToDeleteSyncJob ");

            LocalCollectionToDeleteSyncJob localCollectionToDeleteSyncJob = new LocalCollectionToDelete.LocalCollectionToDeleteSyncJob(localReference, m_localPresenterContext, 
                                                                                                                                        m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(localCollectionToDeleteSyncJob);
                localCollectionToDeleteSyncJob.Extension = extension;
            }

            return localCollectionToDeleteSyncJob;
        }

        #endregion

        #region LocalCollectionToUpdate

        /// <summary>
        /// The checks run remote first, then local, the reverse of the document update creators, so
        /// when both are null the remote message is thrown.
        /// </summary>
        private ISynchronizationJob CreateLocalCollectionToUpdateJob(DCPReference localReference, DCPReference remoteReference, bool bCreateExtension)
        {
            if (remoteReference == null) 
                throw new ArgumentNullException("SynchronizationJobFactory: remote reference can not be null when creating LocalCollectionToUpdateSyncJob ");
            
            if (localReference == null) 
                throw new ArgumentNullException("SynchronizationJobFactory: remorelocalreference can not be null when creating LocalCollectionToUpdateSyncJob ");

            LocalCollectionToUpdateSyncJob localCollectionToUpdateSyncJob = new LocalCollectionToUpdate.LocalCollectionToUpdateSyncJob(localReference, remoteReference, m_localPresenterContext, 
                                                                                                                                        m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(localCollectionToUpdateSyncJob);
                localCollectionToUpdateSyncJob.Extension = extension;
            }

            return localCollectionToUpdateSyncJob;
        }

        #endregion

        #region RemoteCollectionToCreate

        /// <summary>
        /// Requires the local reference, in the same way as RemoteDocumentToCreate.
        /// </summary>
        private ISynchronizationJob CreateRemoteCollectionToCreateJob(DCPReference localReference, bool bCreateExtension)
        {
            if (localReference == null) 
                throw new ArgumentNullException("SynchronizationJobFactory: local reference can not be null when creating CreateRemoteCollectionToCreateJob ");

            RemoteCollectionToCreateSyncJob remoteCollectionToCreateSyncJob = new RemoteCollectionToCreate.RemoteCollectionToCreateSyncJob(localReference, m_localPresenterContext, 
                                                                                                                                            m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(remoteCollectionToCreateSyncJob);
                remoteCollectionToCreateSyncJob.Extension = extension;
            }

            return remoteCollectionToCreateSyncJob;
        }
        #endregion

        #region RemoteCollectionToDelete

        /// <summary>
        /// Requires the remote reference and passes both contexts to the job.
        /// </summary>
        private ISynchronizationJob CreateRemoteCollectionToDeleteJob(DCPReference remoteReference, bool bCreateExtension)
        {
            if (remoteReference == null)
                throw new ArgumentNullException("SynchronizationJobFactory: remote reference can not be null when creating CreateRemoteCollectionToDeleteJob ");

            RemoteCollectionToDeleteSyncJob remoteCollectionToDeleteSyncJob = new RemoteCollectionToDelete.RemoteCollectionToDeleteSyncJob(remoteReference, m_localPresenterContext, 
                                                                                                                                            m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(remoteCollectionToDeleteSyncJob);
                remoteCollectionToDeleteSyncJob.Extension = extension;
            }

            return remoteCollectionToDeleteSyncJob;
        }

        #endregion

        #region RemoteCollectionToUpdate

        /// <summary>
        /// The remote reference is checked before the local one, as for local collection updates.
        /// </summary>
        private ISynchronizationJob CreateRemoteCollectionToUpdateJob(DCPReference localReference, DCPReference remoteReference, bool bCreateExtension)
        {
            if (remoteReference == null) 
                throw new ArgumentNullException("SynchronizationJobFactory: remote reference can not be null when creating CreateRemoteCollectionToUpdateJob ");
            
            if (localReference == null) 
                throw new ArgumentNullException("SynchronizationJobFactory: local reference can not be null when creating CreateRemoteCollectionToUpdateJob ");

            RemoteCollectionToUpdateSyncJob remoteCollectionToUpdateSyncJob = new RemoteCollectionToUpdate.RemoteCollectionToUpdateSyncJob(localReference, remoteReference, 
                                                                                                                                            m_localPresenterContext, m_remoteSessionContext);
            if (bCreateExtension && (m_synchronizationJobExtensionFactory != null))
            {
                IAggregatedObject extension = m_synchronizationJobExtensionFactory.CreateExtension(remoteCollectionToUpdateSyncJob);
                remoteCollectionToUpdateSyncJob.Extension = extension;
            }

            return remoteCollectionToUpdateSyncJob;
        }
        #endregion

        /// <summary>
        /// Maps a job instance back to its enum type by testing its class. The first test that
        /// matches decides, so a job matching more than one test gets the earlier type, and any
        /// class not listed yields Undefined.
        /// </summary>
        private static SynchronizationJobType JobToJobType(ISynchronizationJob job)
        {
            if (job is LocalCollectionToCreateSyncJob)
                return SynchronizationJobType.LocalCollectionToCreate;
            else if (job is LocalCollectionToDeleteSyncJob)
                return SynchronizationJobType.LocalCollectionToDelete;
            else if (job is LocalCollectionToUpdateSyncJob)
                return SynchronizationJobType.LocalCollectionToUpdate;
            else if (job is RemoteCollectionToCreateSyncJob)
                return SynchronizationJobType.RemoteCollectionToCreate;
            else if (job is RemoteCollectionToDeleteSyncJob)
                return SynchronizationJobType.RemoteCollectionToDelete;
            else if (job is RemoteCollectionToUpdateSyncJob)
                return SynchronizationJobType.RemoteCollectionToUpdate;
            else if (job is LocalDocumentToCreateSyncJob)
                return SynchronizationJobType.LocalDocumentToCreate;
            else if (job is LocalDocumentToDeleteSyncJob)
                return SynchronizationJobType.LocalDocumentToDelete;
            else if (job is LocalDocumentToUpdateSyncJob)
                return SynchronizationJobType.LocalDocumentToUpdate;
            else if (job is LocalMediaToDeleteSyncJob)
                return SynchronizationJobType.MediaToDelete;
            else if (job is MediaToDownloadSyncJob)
                return SynchronizationJobType.MediaToDownload;
            else if (job is RemoteDocumentToCreateSyncJob)
                return SynchronizationJobType.RemoteDocumentToCreate;
            else if (job is RemoteDocumentToDeleteSyncJob)
                return SynchronizationJobType.RemoteDocumentToDelete;
            else if (job is RemoteDocumentToUpdateSyncJob)
                return SynchronizationJobType.RemoteDocumentToUpdate;
            else if (job is DocumentOwnershipToUpdateSyncJob)
                return SynchronizationJobType.DocumentOwnershipToUpdate;

            return SynchronizationJobType.Undefined;
        }

        #region local vars

        /// <summary>
        /// Optional: when null, no job gets an extension, whatever bCreateExtension says.
        /// </summary>
        private ISynchronizationJobExtensionFactory m_synchronizationJobExtensionFactory = null;
        /// <summary>
        /// The same context instances are handed to every job this factory creates.
        /// </summary>
        private IPresenterContext m_localPresenterContext = null;
        private ISessionContext m_remoteSessionContext = null;

        #endregion
	}
}
