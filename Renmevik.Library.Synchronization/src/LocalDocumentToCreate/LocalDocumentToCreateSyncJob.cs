/*
 * Copies a remote document into a local collection as a synchronization job built on
 * SynchronizationJobContractor. BookSubContractors first creates a temporary local match in the
 * local collection mapped from the remote collection id, waiting if needed until the match's
 * document is retrieved. It then registers a body downloader and a media downloader that both work
 * on that document. After base.DoWorkInternal returns, CommitDocument adds the match to the global
 * cache, locks it, builds it from the downloaded document, writes it to the database and discards
 * the job's hold on it. Clear and ReleaseSubContractors both drop the wait handle and the match,
 * and Clear deletes the match from the database only when called with nuke.
 */
using System;
using System.ComponentModel;
using System.Threading;
using Renmevik.Component.ReporterLib;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.PresenterCommon;
using PIMatch = Renmevik.Model.LocalPresenter.PIMatch;
using PICollection = Renmevik.Model.LocalPresenter.PICollection;

namespace Renmevik.Library.Synchronization.LocalDocumentToCreate
{
    /// <summary>
    /// This job is intended to capture a remote document and save it as a local document
    /// </summary>
    public class LocalDocumentToCreateSyncJob : SynchronizationJobContractor
    {
        #region private members

        private DCPReference m_remoteReference;

        private IPresenterContext m_localPresenterContext;

        private ISessionContext m_remoteSessionContext;

        /// <summary>
        /// Registered first in BookSubContractors; it receives m_document together with the library
        /// session and the remote session manager.
        /// </summary>
        private DocumentBodyDownloader m_documentBodyDownloader;

        /// <summary>
        /// Registered last and marked as end of chain; it works on the same document as the body
        /// downloader.
        /// </summary>
        private DocumentMediaDownloader m_documentMediaDownloader;

        /// <summary>
        /// Temporary local match that receives the document; created by CreateMatch and set to null
        /// by DiscardMatch.
        /// </summary>
        private PIMatch m_match;

        /// <summary>
        /// The match's Match document, shared by both downloaders; valid only after CreateMatch
        /// returns.
        /// </summary>
        private IDocument m_document;

        /// <summary>
        /// Manual-reset handle that CreateMatch waits on until the match reports IsRetrieved.
        /// </summary>
        private EventWaitHandle m_documentRetrievedWaitHandle;

        /// <summary>
        /// Set by CommitDocument after AquireLock; DiscardMatch releases the match lock only when
        /// this is true.
        /// </summary>
        private bool m_ismyLock;

        #endregion

        #region constructors

        /// <summary>
        /// Remote document to local synchronization job
        /// </summary>
        /// <param name="remoteReference">Remote document reference</param>
        /// <param name="localPresenterContext"></param>
        /// <param name="remoteSessionContext"></param>
        public LocalDocumentToCreateSyncJob(DCPReference remoteReference,
            IPresenterContext localPresenterContext,
            ISessionContext remoteSessionContext)
        {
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
        public override SynchronizationJobType JobType
        {
            get { return SynchronizationJobType.LocalDocumentToCreate; }
        }
        public override long RemoteId
        {
            // The remote document is identified by MatchId, and the collection id in the same
            // reference only picks the target local collection.
            get { return m_remoteReference.MatchId; }
        }
        public override DCPReference RemoteReference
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
            // The document is committed only after the contractor process in base.DoWorkInternal
            // returns; an exception from that process skips CommitDocument.
            LogHelper.LogInfo(Logger, String.Format("Executing LocalDocumentToCreateSyncJob - Remote reference is {0} in {1}", m_remoteReference.MatchId, m_remoteReference.CollectionId));

            // Executing job synchronization process
            base.DoWorkInternal();

            // Committing document
            this.CommitDocument();

            // On Cancel
            this.CheckUserRequest();
        }

        /// <summary>
        /// Clearing this job
        /// </summary>
        public override void Clear(bool nuke)
        {
            // The handle is closed, disposed and nulled, so a later OnMatchPropertyChanged finds
            // null and does not touch a disposed object.
            if (m_documentRetrievedWaitHandle != null)
            {
                m_documentRetrievedWaitHandle.Close();
                m_documentRetrievedWaitHandle.Dispose();
                m_documentRetrievedWaitHandle = null;
            }

            // With nuke true the temporary match is also deleted from the database; with false
            // only the job's hold on it is dropped.
            DiscardMatch(nuke);

            // Clear the base
            base.Clear(nuke);
        }
        #endregion

        #region Protected Methods

        protected override void BookSubContractors()
        {
            // Releasing first drops any previous match, wait handle and downloaders, so rebooking
            // starts from a new match.
            ReleaseSubContractors();     

            // Must come before the downloaders are built, because both of them take m_document,
            // which CreateMatch fills and may block for.
            CreateMatch();

            // The presenter context is cast to ISessionContext to reach LibrarySession; a context
            // that does not implement that interface throws InvalidCastException here.
            m_documentBodyDownloader = new DocumentBodyDownloader(m_remoteReference, m_document, ((ISessionContext)m_localPresenterContext).LibrarySession, m_remoteSessionContext.SessionManager);
            AddSubContractor(m_documentBodyDownloader);

            // The 'as Document' cast passes null to the downloader when the match document is not
            // a Document.
            m_documentMediaDownloader = new DocumentMediaDownloader(m_document as Document, ((ISessionContext)m_localPresenterContext).MediaManager);
            // The media downloader is marked as the end of the chain and is added after the body
            // downloader, so the two are registered in that order.
            m_documentMediaDownloader.IsEndOfChain = true;
            AddSubContractor(m_documentMediaDownloader);
        }

        protected override void ReleaseSubContractors()
        {
            base.ReleaseSubContractors();

            // The same teardown appears in Clear, so either path leaves no live handle behind.
            if (m_documentRetrievedWaitHandle != null)
            {
                m_documentRetrievedWaitHandle.Close();
                m_documentRetrievedWaitHandle.Dispose();
                m_documentRetrievedWaitHandle = null;
            }

            // Discards without deleting from the database, unlike Clear(true).
            DiscardMatch();

            m_documentBodyDownloader = null;
            m_documentMediaDownloader = null;
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Creates temporary match to host downloaded documents
        /// </summary>
        /// <returns>True if success, false otherwise</returns>
        private bool CreateMatch()
        {
            // An existing match is reused; only the first call creates one.
            if (m_match == null)
            {
                // The remote collection id is mapped to a local one; a null map or a missing key
                // means there is no local collection to receive the document.
                var collectionMap = PICollection.GetRemoteCollIdsToLocalMap(new[] { m_remoteReference.CollectionId });
                if (collectionMap == null || collectionMap.ContainsKey(m_remoteReference.CollectionId) == false)
                {
                    Exception reason = new Exception("LocalDocumentToCreateSyncJob - Invalid remote to local collection id mapping. Probably the collection has been erased");
                    LogError(reason);

                    // Raised as SynchronizationException with LocalCollectionDoesNotExist, so
                    // callers can tell this case apart from other failures.
                    throw new SynchronizationException(reason, SynchronizationExceptionCode.LocalCollectionDoesNotExist);
                }

                int localCollectionId = collectionMap[m_remoteReference.CollectionId];
                
                // Logs the local collection id that the new temporary match goes into.
                LogHelper.LogInfo(Logger, String.Format("LocalDocumentToCreateSyncJob - Creating match in local collection {0}", localCollectionId));

                // Create local match
                m_match = m_localPresenterContext.GlobalCacheManager.PresenterItemFactory.CreateTempMatch(true, DateTimeOffset.UtcNow, localCollectionId) as PIMatch;
                
                // Default name of local match
                m_match.Name = DateTime.UtcNow.TimeOfDay.ToString();
                // Subscribed so that an IsRetrieved change releases the wait below; DiscardMatch
                // unsubscribes.
                m_match.PropertyChanged += OnMatchPropertyChanged;
            }

            if (m_documentRetrievedWaitHandle == null)
            {
                // The initial state follows IsRetrieved, so if the match is already retrieved the
                // WaitOne below returns at once.
                m_documentRetrievedWaitHandle = new EventWaitHandle(m_match.IsRetrieved, EventResetMode.ManualReset);
            }

            m_document = m_match.Match;

            if (m_document == null)
            {
                // Blocks with no timeout until OnMatchPropertyChanged sets the handle; this wait
                // is entered only when the match has no document yet.
                m_documentRetrievedWaitHandle.WaitOne();
            }

            LogVerbose("LocalDocumentToCreateSyncJob - document has been retrieved");

            // Synchronization job status
            var status = new SynchronizationJobStatus();
            status.Job = this;
            // Links the match back to this job through a new status object; DiscardMatch sets it
            // to null again.
            m_match.JobStatus = status;

            // Read again after the wait, since the document may have been filled in only when
            // IsRetrieved fired.
            m_document = m_match.Match;

            // Returns true whenever it does not throw; BookSubContractors ignores the value.
            return true;
        }

        private void OnMatchPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any IsRetrieved notification sets the handle, whatever the new value is; other
            // property changes are ignored.
            if (BindableObject.IsProperty(sender, e, "IsRetrieved"))
            {
                // The null check covers notifications that arrive after Clear or
                // ReleaseSubContractors has disposed the handle.
                if (m_documentRetrievedWaitHandle != null)
                    m_documentRetrievedWaitHandle.Set();
            }
        }

        /// <summary>
        /// Commits document to the DB
        /// </summary>
        private void CommitDocument()
        {
            try
            {
                Component.ReporterLib.LogHelper.LogInfo(Logger, "LocalDocumentToCreateSyncJob - committing document");
                // The match is marked as not having its media local before it is added to the
                // cache.
                m_match.MediaAreLocal = false;
                m_match.MediaAreLocal = false;
                // The match must be in the global cache before the lock and the database update
                // that follow.
                m_match.PresenterContext.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(m_match);
                m_match.AquireLock();
                // Recorded right after the lock so the DiscardMatch below releases it.
                m_ismyLock = true;
                m_match.CreateFromLibraryDocument(m_match.Match);
                // Builds the local match from the downloaded document, then writes the Match
                // property to the database.
                m_match.UpdateDB(PresenterItemPropertyEnum.Match);

                // False keeps the new record in the database while unlocking, unsubscribing and
                // dropping the match.
                DiscardMatch(false);
            }
            catch (Exception e)
            {
                // Every failure, including SynchronizationException, is logged and rethrown
                // wrapped with the original as InnerException.
                Exception newException = new Exception("LocalDocumentToCreateSyncJob - Failed committing document", e);

                Component.ReporterLib.LogHelper.LogException(Logger, newException);

                throw newException;
            }
        }      
        #endregion

        #region Match Methods

        private void DiscardMatch(bool deletefromDB = false)
        {
            try
            {
                // A null match makes this a no-op, so Clear and ReleaseSubContractors can both
                // call it safely.
                if (m_match == null)
                    return;

                // Unsubscribed first so the discarded match can no longer set this job's wait
                // handle.
                m_match.PropertyChanged -= OnMatchPropertyChanged;
                // The lock is released only when the match has a database id (not -1), is locked,
                // and the lock was taken by this job in CommitDocument.
                if (m_match.Id != -1 && m_match.IsLocked && m_ismyLock)
                {
                    m_match.ReleaseLock();
                }
                m_match.JobStatus = null;
                if (deletefromDB)
                {
                    // Only Clear(true) reaches this deletion; the commit path and
                    // ReleaseSubContractors keep the record.
                    m_match.DeleteMatch();
                }
                m_match = null;
            }
            catch (Exception e)
            {
                // A failure while discarding is logged and rethrown wrapped, which also ends Clear
                // before base.Clear runs.
                Exception newException = new Exception("LocalDocumentToCreateSyncJob - Failed releasing document", e);

                Component.ReporterLib.LogHelper.LogException(Logger, newException);

                throw newException;
            }
        }
        #endregion
    }
}
