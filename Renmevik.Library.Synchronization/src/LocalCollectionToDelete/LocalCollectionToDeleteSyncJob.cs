/*
 * Deletes one local collection as a background publishing job. DoWorkInternal loads the collection
 * from the global presenter cache, takes its lock, checks for a user request, calls
 * DeleteCollection and checks again. The fields m_collection and m_ismyLock hold what
 * LoadCollection acquired, and Clear undoes it through ReleaseCollection before clearing the base
 * job. A collection that is already locked stops the job with a SynchronizationException before
 * anything is deleted.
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

namespace Renmevik.Library.Synchronization.LocalCollectionToDelete
{
    /// <summary>
    /// This job's purpose is to delete a local collection
    /// Stop: CancelJob
    /// Start: RestartJob
    /// Cancel: Cancel Job
    /// Clear: Clear the job but DO NOT delete the collection
    /// </summary>
    public class LocalCollectionToDeleteSyncJob : PublishingJobImp, ISynchronizationJob
    {
        #region private members

        /// <summary>
        /// Identifies the collection to delete; LocalId reads its CollectionId, and LoadCollection
        /// uses it as the cache lookup key.
        /// </summary>
        private DCPReference m_localReference;

        private IPresenterContext m_localPresenterContext;

        /// <summary>
        /// Cached collection item, set by LoadCollection and reset to null by ReleaseCollection so
        /// a restarted job looks it up again.
        /// </summary>
        private PICollection m_collection;

        /// <summary>
        /// True only after this job's own AquireLock call, so ReleaseCollection never releases a
        /// lock that another holder took.
        /// </summary>
        private bool m_ismyLock;

        #endregion

        #region constructors

        /// <summary>
        /// Local collection to delete synchronization job
        /// </summary>
        /// <param name="localReference">Local collection id</param>
        /// <param name="localPresenterContext"></param>
        /// <param name="remoteSessionContext"></param>
        public LocalCollectionToDeleteSyncJob(DCPReference localReference,
            IPresenterContext localPresenterContext,
            ISessionContext remoteSessionContext)
        {
            m_localReference = localReference;

            m_localPresenterContext = localPresenterContext;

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
            get { return SynchronizationJobType.LocalCollectionToDelete; }
        }
        public virtual long LocalId
        {
            get { return m_localReference.CollectionId; }
        }
        public virtual long RemoteId
        {
            // This job has no remote counterpart, so -1 is reported as the remote id.
            get { return -1; }
        }
        public DCPReference LocalReference
        {
            get { return m_localReference; }
        }
        public DCPReference RemoteReference
        {
            // A fresh default reference is built on every read, for the same reason RemoteId is
            // -1.
            get { return new DCPReference(); }
        }

        #endregion

        #region Override methods/extras

        /// <summary>
        /// Execution of the job here
        /// </summary>
        protected override void DoWorkInternal()
        {
            // The steps run in a fixed order: load and lock, check for a user request, delete,
            // check again. A request found by the second check comes after DeleteCollection has
            // already run, so the deletion is not undone.
            LogHelper.LogInfo(Logger, String.Format("Executing LocalCollectionToDeleteSyncJob - LocalCollectionId is {0}", m_localReference.CollectionId));

            // Load the local collection
            this.LoadCollection();

            // On Cancel
            this.CheckUserRequest();

            m_collection.DeleteCollection();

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
                LogHelper.LogInfo(Logger, "LocalCollectionToDeleteSyncJob: loading collection");

                // An existing m_collection is reused, so a second call before ReleaseCollection
                // skips the cache lookup.
                if (m_collection == null)
                {
                    // If the cache returns an item that is not a PICollection, the 'as' cast
                    // yields null and the IsLocked read below throws, which the catch then wraps.
                    m_collection = m_localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindOrCreatePresenterItem(m_localReference) as PICollection;
                }

                // The lock check comes before AquireLock, so a collection held elsewhere is never
                // deleted and this job takes no lock on it.
                if (m_collection.IsLocked)
                {
                    throw new SynchronizationException(SynchronizationExceptionCode.LocalCollectionIsLocked);
                }

                m_collection.AquireLock();
                // This flag is set only after AquireLock returns, so a throw from AquireLock
                // leaves m_ismyLock false and Clear releases nothing.
                m_ismyLock = true;
            }
            catch (Exception e) when (!(e is SynchronizationException))
            {
                // SynchronizationException skips this catch (see the filter above) so callers
                // still see its code; any other failure is logged and rethrown wrapped, with the
                // original as InnerException.
                Exception newException = new Exception("LocalCollectionToDeleteSyncJob: unable to load collection", e);

                LogHelper.LogException(Logger, newException);

                throw newException;
            }

            // The method returns true on every path that does not throw, and DoWorkInternal
            // ignores the value; failures reach the caller only as exceptions.
            return true;
        }

        /// <summary>
        /// Releasing the collection
        /// </summary>
        private void ReleaseCollection()
        {
            // Calling Clear on a job that never loaded, or calling it twice, does nothing here.
            if (m_collection == null)
                return;

            if (m_ismyLock == true)
            {
                m_collection.ReleaseLock();
                m_ismyLock = false;
            }

            // The reference is dropped even when no lock was held, so the next run reloads the
            // collection from the cache.
            m_collection = null;
        }

        #endregion
    }
}
