/*
 * Pushes a locally edited document onto its existing remote counterpart, then applies the server's
 * returned sync data to the local document. BookSubContractors loads and locks the local match and
 * queues five subcontractors: image creation, conversion settings retrieval, media conversion,
 * media upload and body update. Completion callbacks copy the local content into the remote
 * document and hand the retrieved encoding settings to the converter. DoWorkInternal runs those
 * subcontractors through the base class and then calls UpdateDocument with the body updater's
 * result. The match lock taken in LoadDocument is given back either in ReleaseDocument, which
 * Clear calls, or in HandleAsyncException; m_lockObject and m_isMyLock ensure it is released only
 * once.
 */
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.ComponentModel;
using PIMatch = Renmevik.Model.LocalPresenter.PIMatch;

namespace Renmevik.Library.Synchronization.RemoteDocumentToUpdate
{
    public class RemoteDocumentToUpdateSyncJob : SynchronizationJobContractor
    {
        #region Private Members

        /// <summary>
        /// Guards m_isMyLock, because the lock can be released from both the Clear path and the
        /// async error path.
        /// </summary>
        object m_lockObject = new object();

        DCPReference m_localReference;
        DCPReference m_remoteReference;
        IPresenterContext m_localPresenterContext;
        ISessionContext m_remoteSessionContext;
        Library.Publishing.ConversionSettingsRetriever m_conversionSettingsRetriever;
        DocumentMediaConverter m_documentMediaConverter;
        DocumentMediaUploader m_documentMediaUploader;
        DocumentBodyUpdater m_documentBodyUpdater;
        Library.Publishing.DocumentImageCreator m_documentImageCreator;
        /// <summary>
        /// Set in LoadDocument and set back to null in ReleaseDocument; between the two it holds
        /// this job's lock and event subscription.
        /// </summary>
        PIMatch m_match;
        IDocument m_localDocument;
        IDocument m_remoteDocument;
        /// <summary>
        /// Manual-reset handle that LoadDocument waits on until the match has been retrieved;
        /// OnMatchPropertyChanged sets it.
        /// </summary>
        EventWaitHandle m_documentRetrievedWaitHandle;
        /// <summary>
        /// Passed to DocumentMediaConverter: thumbnails are not converted, videos are.
        /// </summary>
        const bool m_convertThumbnail = false;
        const bool m_convertVideos = true;
        /// <summary>
        /// True only while this job holds the match's lock2, so that only the holder releases it.
        /// </summary>
        bool m_isMyLock = false;
        /// <summary>
        /// Subfolder of the system temp path used as the converter's output folder; every instance
        /// of this job shares it.
        /// </summary>
        const string TmpDirectoryName = "RemoteToCreateSyncConversion";

        #endregion



        #region Public Helpers

        /// <summary>
        /// Only stores the references; nothing is loaded or locked until BookSubContractors runs.
        /// </summary>
        public RemoteDocumentToUpdateSyncJob(
            DCPReference localReference,
            DCPReference remoteReference,
            IPresenterContext localPresenterContext,
            ISessionContext remoteSessionContext)
        {
            m_localReference = localReference;
            m_remoteReference = remoteReference;
            m_localPresenterContext = localPresenterContext;
            m_remoteSessionContext = remoteSessionContext;

            // Initial state
            State = BackgroundWorkerState.Started;
        }

        #endregion


        #region PublishingJob Implementation

        public override SynchronizationJobType JobType
        {
            get { return SynchronizationJobType.RemoteDocumentToUpdate; }
        }

        public override long LocalId
        {
            get { return m_localReference.MatchId; }
        }

        public override DCPReference LocalReference
        {
            get { return m_localReference; }
        }

        public override long RemoteId
        {
            get { return m_remoteReference.MatchId; }
        }

        public override DCPReference RemoteReference
        {
            get { return m_remoteReference; }
        }

        /// <summary>
        /// Order matters: LoadDocument must run first, because every subcontractor is built from
        /// the local and remote documents it sets up.
        /// </summary>
        protected override void BookSubContractors()
        {
            // Load required objects
            LoadDocument();

            var docCollectionMapping = m_localPresenterContext.LibrarySession.GetCollectionIdMappingForDocument(m_match.Match.Id);
            // A null or empty mapping stops the job before any subcontractor is added; the match
            // lock taken by LoadDocument is still held at that point.
            if (docCollectionMapping == null || docCollectionMapping.Count == 0)
            {
                var noCollArgExc = new Exception($"{nameof(RemoteDocumentToUpdateSyncJob)} - Unable to find parent collection Ids of document");
                LogError(noCollArgExc);
                throw noCollArgExc;
            }

            // The mapping's values become the remote collection ids; the uploader uses only the
            // first, while the body updater gets them all.
            long[] remoteCollectionIds = new long[docCollectionMapping.Count];
            docCollectionMapping.Values.CopyTo(remoteCollectionIds, 0);
            LogInfo($"{nameof(RemoteDocumentToUpdateSyncJob)} -  Document  will be updated in remote collection {((remoteCollectionIds.Length > 0)? remoteCollectionIds[0] : -1)}");
            // Each subcontractor is given its own WorkLoad value here: 5, 1, 20, 20 and 2 in the
            // order they are added.
            m_documentImageCreator = new Library.Publishing.DocumentImageCreator(m_localPresenterContext.MediaManager) { WorkLoad = 5, Document = m_localDocument as Library.Base.Document };
            AddSubContractor(m_documentImageCreator);
            // Conversion settings retriever
            var accessKeyHash = Model.LocalPresenter.TxManager.Instance.PersonalChannelId;
            m_conversionSettingsRetriever = new Library.Publishing.ConversionSettingsRetriever(accessKeyHash, m_remoteSessionContext.SessionManager) { WorkLoad = 1.0F };
            AddSubContractor(m_conversionSettingsRetriever);
            // Media encoding
            var destinationFolder = Path.Combine(Path.GetTempPath(), TmpDirectoryName);
            // The temp folder is created on first use and reused on later runs.
            if (!Directory.Exists(destinationFolder))
            {
                Directory.CreateDirectory(destinationFolder);
            }
            // EncodingProfiles and ThumbnailSettings are not set here; they are filled in when the
            // conversion settings retriever completes.
            m_documentMediaConverter = new DocumentMediaConverter(m_localDocument as Library.Base.Document, m_remoteDocument as Library.Base.Document, m_localPresenterContext.MediaManager, null) { ConvertVideos = m_convertVideos, ConvertThumbnails = m_convertThumbnail, DestinationFolder = destinationFolder, IsEndOfChain = false, WorkLoad = 20 };
            AddSubContractor(m_documentMediaConverter);
            var uploader = AmazonS3UploadManager.Instance;
            m_documentMediaUploader = new DocumentMediaUploader(m_localDocument as Library.Base.Document, m_remoteDocument as Library.Base.Document, m_localPresenterContext.MediaManager, remoteCollectionIds[0], m_remoteSessionContext.SessionManager, uploader) { WorkLoad = 20 };
            AddSubContractor(m_documentMediaUploader);


            // Its UpdateSyncData is what UpdateDocument later applies to the local document.
            m_documentBodyUpdater = new DocumentBodyUpdater(m_remoteDocument as Library.Base.Document, remoteCollectionIds, m_remoteSessionContext.SessionManager, true) { WorkLoad = 2 };
            AddSubContractor(m_documentBodyUpdater);



        }

        protected override void DoWorkInternal()
        {
            LogInfo($"Executing {nameof(RemoteDocumentToUpdateSyncJob)} -  Document  localId: {m_localReference.MatchId}");

            // Do work
            base.DoWorkInternal();
            // Runs only after base.DoWorkInternal returns, so the body updater has already run by
            // then.
            UpdateDocument();

            // Check for pause/cancel user request
            CheckUserRequest();
        }

        /// <summary>
        /// The converter is cleared and the wait handle closed before the base clear;
        /// ReleaseDocument runs last and frees the lock, the listener and the job status.
        /// </summary>
        public override void Clear(bool nuke)
        {
            if (m_documentMediaConverter != null)
            {
                m_documentMediaConverter.Clear(nuke);
            }
            if (m_documentRetrievedWaitHandle != null)
            {
                m_documentRetrievedWaitHandle.Close();
                m_documentRetrievedWaitHandle.Dispose();
                m_documentRetrievedWaitHandle = null;
            }
            base.Clear(nuke);
            ReleaseDocument();
        }

        /// <summary>
        /// When image creation fails, the local match is still marked dirty and its scenes written,
        /// exactly as on success, before the base handles the failure.
        /// </summary>
        protected override void OnSubcontractedJobFailed(IBackgroundWorker job)
        {
            if (job is Library.Publishing.DocumentImageCreator)
            {
                // Update local DB state
                TxManager.Instance.IsDirty(m_match, Model.LocalPresenter.DBChange._35DYNAMICAdd);
                m_match.UpdateDB(PresenterItemPropertyEnum.DocumentScenes);
            }
            base.OnSubcontractedJobFailed(job);
        }

        protected override void OnSubcontractedJobCompleted(IBackgroundWorker job)
        {
            if (job is Library.Publishing.DocumentImageCreator)
            {
                // Update local DB state
                TxManager.Instance.IsDirty(m_match, Model.LocalPresenter.DBChange._35DYNAMICAdd);
                m_match.UpdateDB(PresenterItemPropertyEnum.DocumentScenes);
                // Update remote document
                (m_localDocument as Library.Base.Document).DeepCopyTo(m_remoteDocument as Library.Base.Document);

                var copySyncVisitor = new CopyLocalToRemoteVisitor(m_localPresenterContext.MediaManager);
                var localDoc = (m_localDocument as Library.Base.Document);
                localDoc.Accept(copySyncVisitor);
            }
            else if (job is Library.Publishing.IConversionSettingsRetriever)
            {
                // Inject conversion settings
                m_documentMediaConverter.EncodingProfiles = (job as Library.Publishing.IConversionSettingsRetriever).UploaderSettings.EncodingProfiles;
                m_documentMediaConverter.ThumbnailSettings = (job as Library.Publishing.IConversionSettingsRetriever).UploaderSettings.ThumbnailSettings;
            }
            base.OnSubcontractedJobCompleted(job);
        }

        protected override void HandleAsyncException(Exception ex)
        {
            // Rollback runs only if a local document was loaded. The lock is released first under
            // m_lockObject, then the match is rolled back. A failure there is logged and
            // swallowed, so the base still receives the original exception.
            if (m_localDocument != null)
            {
                LogWarning($"Error in {nameof(RemoteDocumentToUpdateSyncJob)} -  rolling back local match");
                try
                {
                    lock (m_lockObject)
                    {
                        if (m_isMyLock)
                        {
                            m_isMyLock = false;
                            m_match.ReleaseLock2();
                        }
                    }
                    m_match.Rollback(true);
                }
                catch (Exception rollbackEx)
                {
                    LogError(new Exception($"{GetType()}: Exception attempting to reset or rollback (WPF) the match", rollbackEx));
                }
            }

            // Raise base error
            base.HandleAsyncException(ex);
        }

        #endregion

        #region Private Methods


        /// <summary>
        /// Returns true or throws. A SynchronizationException passes through unchanged; any other
        /// exception is logged and rethrown wrapped.
        /// </summary>
        private bool LoadDocument()
        {
            try
            {
                LogHelper.LogInfo(Logger, $"{nameof(RemoteDocumentToUpdateSyncJob)} - loading match");
                // Load match
                if (m_match == null)
                {
                    m_match = m_localPresenterContext.GlobalCacheManager
                        .PresenterDataGlobalCache.FindOrCreatePresenterItem(m_localReference) as PIMatch;
                    // Acquire lock
                    lock (m_lockObject)
                    {
                        if (m_isMyLock)
                        {
                            // should never happen
                            throw new Exception($"{nameof(RemoteDocumentToUpdateSyncJob)} - NOT EXPECTED. Jordan, can this happen????");
                        }
                        // A lock held elsewhere ends the job with LocalDocumentIsLocked;
                        // m_isMyLock is set only after the lock succeeds.
                        if (!m_match.TryAcquireLock2())
                        {
                            throw new SynchronizationException(SynchronizationExceptionCode.LocalDocumentIsLocked);
                        }
                        m_isMyLock = true;
                    }
                    // Subscribed after the lock is held, so retrieval and deletion changes reach
                    // OnMatchPropertyChanged.
                    m_match.PropertyChanged += OnMatchPropertyChanged;
                }

                // Raise exception if presenter item had been deleted
                if (m_match != null && m_match.State == PresenterItemStateEnum.Deleted)
                {
                    LogHelper.LogWarning(Logger, $"{nameof(RemoteDocumentToUpdateSyncJob)} - match state has state 'Deleted'");
                    // A match already deleted raises LocalDocumentHasBeenDeleted, which the
                    // exception filter below does not wrap.
                    throw new SynchronizationException(SynchronizationExceptionCode.LocalDocumentHasBeenDeleted, null);
                }

                // Load XML media
                if (m_documentRetrievedWaitHandle == null)
                {
                    // Starts signalled if the match is already retrieved; as a manual-reset handle
                    // it stays signalled once set.
                    m_documentRetrievedWaitHandle = new EventWaitHandle(m_match.IsRetrieved, EventResetMode.ManualReset);
                }
                m_localDocument = m_match.Match;
                // Block until DB retrieval is complete
                if (m_localDocument == null)
                {
                    // Blocks with no timeout until OnMatchPropertyChanged sets the handle on
                    // retrieval or deletion.
                    m_documentRetrievedWaitHandle.WaitOne();
                }
                // Retrieve document, can only call this method while document is really retrieved
                m_localDocument = m_match.Match;

                // Create remote document
                m_remoteDocument = m_localPresenterContext.LibrarySession.Factory.CreateDocument();
                m_remoteDocument.ModifiedDate = m_localPresenterContext.LibrarySession.DocumentSnapshotTimestamp.UtcDateTime;

                // Links the match to this job until ReleaseDocument clears it.
                var status = new SynchronizationJobStatus();
                status.Job = this;
                m_match.JobStatus = status;
            }
            catch (Exception ex) when (!(ex is SynchronizationException))
            {
                var newex = new Exception($"{nameof(RemoteDocumentToUpdateSyncJob)} - unable to load match", ex);
                LogHelper.LogException(Logger, newex);

                throw newex;
            }

            return true;
        }

        private void UpdateDocument()
        {
            try
            {
                // A missing result is thrown, then wrapped and logged by the catch below, so
                // callers always see the same "Failed updating" exception.
                if (m_documentBodyUpdater.UpdateSyncData == null)
                {
                    throw new Exception($"{nameof(RemoteDocumentToUpdateSyncJob)} - Invalid update data received from document body updater");
                }

                m_localPresenterContext.LibrarySession.UpdateDocumentWithSynchData(m_localDocument, m_documentBodyUpdater.UpdateSyncData);
            }
            catch (Exception doEx)
            {
                var newDoEx = new Exception($"{nameof(RemoteDocumentToUpdateSyncJob)} -  Failed updating local document", doEx);
                LogError(newDoEx);

                throw newDoEx;
            }

        }

        /// <summary>
        /// Wakes LoadDocument when the match finishes retrieval, and cancels the job when the match
        /// is deleted.
        /// </summary>
        private void OnMatchPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (BindableObject.IsProperty(sender, e, Model.LocalPresenter.PresenterItem.IsRetrievedProperty.Name))
            {
                if (m_documentRetrievedWaitHandle != null)
                {
                    m_documentRetrievedWaitHandle.Set();
                }
            }
            else if (BindableObject.IsProperty(sender, e, Model.LocalPresenter.PresenterItem.StateProperty.Name))
            {
                if (m_match != null && m_match.State == PresenterItemStateEnum.Deleted)
                {
                    LogHelper.LogWarning(Logger, $"{nameof(RemoteDocumentToUpdateSyncJob)} - match state has switched to 'Deleted' --> Cancel job");
                    // The handle is set after cancelling so a LoadDocument blocked in WaitOne is
                    // not left waiting.
                    this.Cancel();
                    if (m_documentRetrievedWaitHandle != null)
                    {
                        m_documentRetrievedWaitHandle.Set();
                    }
                }
            }
        }

        private void ReleaseDocument()
        {
            // With no match loaded, nothing was locked or subscribed, so there is nothing to
            // release.
            if (m_match == null)
            {
                return;
            }

            lock (m_lockObject)
            {
                if (m_isMyLock)
                {
                    m_isMyLock = false;
                    m_match.ReleaseLock2();
                }
            }

            // Clear listener
            m_match.PropertyChanged -= OnMatchPropertyChanged;
            // Release job status
            m_match.JobStatus = null;
            // Clear data
            m_match = null;
        }

        #endregion

    }
}
