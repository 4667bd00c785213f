using System;

using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Model.Session;

namespace Renmevik.Library.Publishing
{
    /// <remarks>
    /// SDK-DOC The DocumentMediaUploaderBase abstract base class is a base class for <ref>LibraryPublishingSDKNameSpace.DocumentMediaUploader</ref> and  <ref>LibraryPublishingSDKNameSpace.DocumentSpokenCommentsUploader</ref>
    /// </remarks>
    public abstract class DocumentMediaUploaderBase : BackgroundTransferJobContractor
    {
        /// <summary>
        /// Target document
        /// </summary>
        protected Document m_targetDocument;
        /// <summary>
        /// Destination channel id
        /// </summary>
        protected long m_targetCollectionId;
        /// <summary>
        /// The background upload manager 
        /// </summary>
        protected IBackgroundUploadManager m_backgroundUploadManager;
        /// <summary>
        /// The session manager for retrieve the token
        /// </summary>
        protected ISessionManager m_sessionManager;
        /// <summary>
        /// Local media manager of the media that need to be upload
        /// </summary>
        protected IMediaManager m_mediaManager;

        /// <summary> 
        /// SDK-DOC Initializes a <i>DocumentMediaUploader</i> object.
        /// </summary>
        /// <param name="document">SDK-DOC Target document</param>
        /// <param name="mediaManager">SDK-DOC Local media manager</param>
        /// <param name="collectionId">SDK-DOC Destination channel id</param>
        /// <param name="sessionManager">SDK-DOC The session manager for retrieve the token</param>
        public DocumentMediaUploaderBase(Document document, IMediaManager mediaManager, long collectionId, ISessionManager sessionManager, IBackgroundUploadManager backgroundUploadManager)
            : base(backgroundUploadManager)
        {
            m_targetDocument = document;
            m_targetCollectionId = collectionId;
            m_mediaManager = mediaManager;
            m_backgroundUploadManager = backgroundUploadManager;
            m_sessionManager = sessionManager;
            State = BackgroundWorkerState.Started;

            Name = Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_JOBNAME_MEDIAUPLOAD;
        }

        /// <summary>
        /// Cancel all background jobs related to this task and abort session
        /// </summary>
        public override void Cancel()
        {
            LogInfo(string.Format("{0}: Cancel ({1})", GetType(), Id));
            
            if (m_workerThread == null || m_workerThread.IsAlive == false)
            {
                // No working going on, just flag the job has cancel
                // No need to abort session has we don't even start
                State = BackgroundWorkerState.Canceled;
                Clear(true);
                return;
            }

            // Request transition into canceling
            State = BackgroundWorkerState.Canceling;
            if (CurrentJob != null && ((IBackgroundWorker)CurrentJob).IsAlive == true)
            {
                // We have subjob running for open/close session
                ((IBackgroundWorker)CurrentJob).Cancel();
            }
            else
            {
                if (m_backgroundUploadManager.IsSessionOpened(m_transferJobSessionId))
                {
                    // Something is in the queue, just abort them
                    // Background job will get cancel accordingly
                    RetryOnExceptionType(AbortTransferSession, null, null, 1);
                }

                // Signal work thread so that clean will be done whatever the case
                m_cancelEvent.Set();
            }
        }

        protected override void DoWorkInternal()
        {
            if (m_backgroundUploadManager.IsSessionOpened(m_transferJobSessionId) == false)
            {
                RetryOnExceptionType(OpenTransferSession, IsNetworkException, IsNetworkException, 3);
                CheckUserRequest();
            }
            
            QueueTransferJobs();
            CheckUserRequest();

            while (StartNextJob())
            {
                WaitAsyncCallResponse(true);
                CheckUserRequest();
            }

            if (m_backgroundUploadManager.IsSessionOpened(m_transferJobSessionId) == true)
            {
                // Close session
                RetryOnExceptionType(CloseTransferSession, IsNetworkException, IsNetworkException, 3);
                CheckUserRequest();
            }

            RemapMediaPaths();
            CheckUserRequest();
        }

        protected virtual void OpenTransferSession()
        {
            m_backgroundUploadManager.OpenSession(m_transferJobSessionId, m_targetDocument.Uuid, m_targetCollectionId, m_sessionManager.SecurityToken);
        }

        [Obsolete]
        private void OnSessionOpened(object sender, Guid sessionId, Exception error)
        {
            m_backgroundUploadManager.SessionOpened -= OnSessionOpened;
            
            if (error != null)
            {
                Error = error;
            }

            AcknowledgeAsyncCallResponse();
        }

        protected void CloseTransferSession()
        {
            m_backgroundUploadManager.CloseSession(m_transferJobSessionId);
        }

        [Obsolete]
        private void OnSessionClosed(object sender, Guid sessionId, Exception error)
        {
            m_backgroundUploadManager.SessionClosed -= OnSessionClosed;

            if (error != null)
            {
                Error = error;
            }
            
            AcknowledgeAsyncCallResponse();
        }

        protected void AbortTransferSession()
        {
            try
            {
                m_backgroundUploadManager.AbortSession(m_transferJobSessionId);
            }
            catch (Exception e)
            {
                LogError("Failed abort of transfer upload session", e);
            }
        }

        [Obsolete]
        private void OnSessionAborted(object sender, Guid sessionId, Exception error)
        {
            m_backgroundUploadManager.SessionAborted -= OnSessionAborted;
            
            Cancel(); // Ensure cancelation process is proceeding
        }

        protected void EnsureThreadUICulture()
        {
        }
    
    }

}
