/*
 * Refreshes a local collection from its remote counterpart as a background job. DoWorkInternal
 * loads and locks the local collection, fetches the remote synchronization data through a web
 * service call wrapped in the base retry helper, and passes that data to
 * UpdateSynchronizedCollection, checking for user requests between steps. LoadCollection refuses a
 * collection whose stored RemoteDBId differs from the remote reference passed in.
 * GetRemoteCollectionInfo turns the event-based service call into a blocking one by pairing
 * ResetAsyncCallResponse, WaitAsyncCallResponse and the handler's AcknowledgeAsyncCallResponse.
 * Clear releases the lock recorded in m_ismyLock before clearing the base job.
 */
using System;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.Presenter;
using PICollection = Renmevik.Model.LocalPresenter.PICollection;

namespace Renmevik.Library.Synchronization.LocalCollectionToUpdate
{
    /// <summary>
    /// This job's purpose is to update a local collection from a remote one uploaded previously.
    /// Stop: Abort synchronization
    /// Start: Restart synchronization... uploaded medias are not affected
    /// Cancel: Complete the job
    /// Clear: Clear the job without erasing data already uploaded
    /// </summary>
    public class LocalCollectionToUpdateSyncJob : PublishingJobImp, ISynchronizationJob
    {
        #region private members

        private DCPReference m_localReference;

        /// <summary>
        /// Remote collection whose data is fetched; its CollectionId must equal the local
        /// collection's RemoteDBId.
        /// </summary>
        private DCPReference m_remoteReference;

        private IPresenterContext m_localPresenterContext;

        /// <summary>
        /// Supplies the security token sent with the web service request.
        /// </summary>
        private ISessionContext m_remoteSessionContext;

        /// <summary>
        /// Local collection being updated; loaded on first use and set back to null by
        /// ReleaseCollection.
        /// </summary>
        private PICollection m_collection;

        /// <summary>
        /// Marks that this job took the collection lock, so ReleaseCollection frees only a lock
        /// this job owns.
        /// </summary>
        private bool m_ismyLock;

        #endregion

        #region constructors

        /// <summary>
        /// Remote to local collection update synchronization job
        /// </summary>
        /// <param name="localReference">Local collection reference</param>
        /// <param name="remoteReference">Remote collection reference</param>
        /// <param name="localPresenterContext"></param>
        /// <param name="remoteSessionContext"></param>
        public LocalCollectionToUpdateSyncJob(DCPReference localReference,
            DCPReference remoteReference,
            IPresenterContext localPresenterContext,
            ISessionContext remoteSessionContext)
        {
            m_localReference = localReference;

            m_remoteReference = remoteReference;

            m_localPresenterContext = localPresenterContext;

            m_remoteSessionContext = remoteSessionContext;

            // A new job starts Idle; the base job drives it from there.
            State = BackgroundWorkerState.Idle;
        }

        #endregion

        #region properties

        /// <summary>
        ///  Gets the synchronization job type
        /// </summary>
        public SynchronizationJobType JobType
        {
            get { return SynchronizationJobType.LocalCollectionToUpdate; }
        }
        public virtual long LocalId
        {
            get { return m_localReference.CollectionId; }
        }
        public virtual long RemoteId
        {
            get { return m_remoteReference.CollectionId; }
        }
        public DCPReference LocalReference
        {
            get { return m_localReference; }
        }
        public DCPReference RemoteReference
        {
            get { return m_remoteReference; }
        }

        #endregion

        #region Override methods/extras

        /// <summary>
        /// Execution of the job here
        /// </summary>
        protected override void DoWorkInternal()
        {
            // The remote fetch goes through RetryOnExceptionType with IsNetworkException as its
            // predicates and 3 as its count, and the local collection is updated only after the
            // fetch returns a result and a user request check passes.
            LogHelper.LogInfo(Logger, String.Format("Executing LocalCollectionToUpdateSyncJob - LocalCollectionId is {0}", m_localReference.CollectionId));

            // Load the local collection
            this.LoadCollection();

            // On Cancel
            this.CheckUserRequest();

            // Retrieve remote collection
            CollectionFullSynchData remoteCollection = this.RetryOnExceptionType<CollectionFullSynchData>(
                GetRemoteCollectionInfo,
                IsNetworkException,
                IsNetworkException,
                3);

            // On Cancel
            this.CheckUserRequest();

            // Update local collection
            m_collection.UpdateSynchronizedCollection(remoteCollection);

            // On Cancel
            this.CheckUserRequest();
        }

        /// <summary>
        /// Clearing this job
        /// </summary>
        public override void Clear(bool nuke)
        {
            // Free the local collection
            this.ReleaseCollection();

            // Clear the base
            base.Clear(nuke);
        }

        #endregion

        #region Private utilities

        /// <summary>
        /// Load collection meta data
        /// </summary>
        private bool LoadCollection()
        {
            try
            {
                LogHelper.LogInfo(Logger, "LocalCollectionToUpdateSyncJob: loading collection");

                // A collection already loaded by an earlier call is reused instead of being looked
                // up again.
                if (m_collection == null)
                {
                    m_collection = m_localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindOrCreatePresenterItem(m_localReference) as PICollection;
                }

                // This is checked before the lock, so a mismatch leaves the collection unlocked.
                // Example: a RemoteDBId of 42 against a reference CollectionId of 17 throws
                // ArgumentException, which the catch below wraps as "unable to load collection".
                if (m_collection.RemoteDBId != m_remoteReference.CollectionId)
                {
                    throw new ArgumentException(String.Format("LocalCollectionToUpdateSyncJob: attached remote collection iD {0} differs from remote reference argument {1}",
                        m_collection.RemoteDBId, m_remoteReference.CollectionId));
                }

                // A collection locked by anyone, this job included, fails with
                // LocalCollectionIsLocked; this exception passes through the catch filter
                // unwrapped.
                if (m_collection.IsLocked)
                {
                    throw new SynchronizationException(SynchronizationExceptionCode.LocalCollectionIsLocked);
                }

                m_collection.AquireLock();
                // Set only after AquireLock succeeds, so a failed acquire leaves nothing for
                // ReleaseCollection to release.
                m_ismyLock = true;
            }
            catch (Exception e) when (!(e is SynchronizationException))
            {
                // Every failure other than SynchronizationException, including the id mismatch and
                // a null cast result, is logged and rethrown wrapped.
                Exception newException = new Exception("LocalCollectionToUpdateSyncJob: unable to load collection", e);

                LogHelper.LogException(Logger, newException);

                throw newException;
            }

            // Returns true whenever it does not throw; DoWorkInternal ignores the value.
            return true;
        }

        /// <summary>
        /// Releasing the collection
        /// </summary>
        private void ReleaseCollection()
        {
            // A job that never loaded, or one cleared twice, has nothing to release.
            if (m_collection == null)
                return;

            if (m_ismyLock == true)
            {
                m_collection.ReleaseLock();
                m_ismyLock = false;
            }

            // Dropping the reference makes a restarted job fetch the collection again.
            m_collection = null;
        }

        /// <summary>
        /// Retrieves the remote collection synchronization data
        /// </summary>
        /// <returns></returns>
        private CollectionFullSynchData GetRemoteCollectionInfo()
        {
            // Both locals are written by the completion handler and read after the wait, which is
            // how the result and any error cross from the callback back to this method.
            Exception asyncException = null;
            CollectionFullSynchData[] synchData = null;

            // A new client is created and subscribed on each call, so each retry attempt has its
            // own handler.
            WebServiceClient wsc = WebServiceClient.Create();

            wsc.GetCollectionForSynchronizationCompleted += (s, e) =>
                {
                    // Exactly one branch runs: a non-null result is kept, a service error becomes
                    // asyncException, and a null result with no error becomes its own exception.
                    if (e.Error == null && e.Result != null)
                    {
                        synchData = e.Result;
                    }
                    else if (e.Error != null)
                    {
                        // The service error is passed through EnsureExceptionWithMessage and
                        // logged before being stored for rethrow.
                        asyncException = WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);
                        LogHelper.LogException(Logger, "LocalCollectionToUpdate job has failed.", asyncException);
                    }
                    else if (e.Result == null)
                    {
                        var reason = new Exception("The service has returned a null synchronization data result");
                        LogHelper.LogException(Logger, "LocalCollectionToUpdate job has failed.", reason);
                        asyncException = reason;
                    }

                    // Every branch reaches this acknowledgement, which pairs with
                    // WaitAsyncCallResponse below.
                    this.AcknowledgeAsyncCallResponse();
                };
            // Only the one remote id is requested, so only the first returned entry is used.
            long[] remoteIds = { m_remoteReference.CollectionId };
            // The response state is reset before the call starts, so an acknowledgement from an
            // earlier request does not end the wait for this one.
            this.ResetAsyncCallResponse();
            wsc.GetCollectionForSynchronizationAsync(remoteIds,  m_remoteSessionContext.SessionManager.SecurityToken);
            // Blocks this worker until the handler acknowledges; only then are asyncException and
            // synchData read.
            this.WaitAsyncCallResponse(true);

            if (asyncException != null)
            {
                // The stored error is rethrown on this thread, where the retry helper in
                // DoWorkInternal can test it with IsNetworkException.
                throw asyncException;
            }
            // A successful call that returns an empty array also fails here, since there is no
            // entry for the requested id.
            if (synchData == null || synchData.Length == 0)
            {
                throw new Exception("LocalCollectionToCreateSyncJob job has failed retrieving remote collection. Returned collection data is empty or null");
            }

            return synchData[0];
        }

        #endregion
    }
}
