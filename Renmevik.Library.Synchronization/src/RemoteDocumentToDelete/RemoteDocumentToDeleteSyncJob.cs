/*
 * Deletes one remote document through the web service as a background synchronization job. The
 * constructor stores the remote reference and both session contexts and marks the job Preparing.
 * DoWorkInternal checks for a user request, runs DeleteDocument through RetryOnExceptionType with
 * network exceptions as the retry condition, then checks again. DeleteDocument starts the
 * asynchronous delete, blocks until its completion handler acknowledges, and rethrows any error
 * the handler captured.
 */
using System;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;

namespace Renmevik.Library.Synchronization.RemoteDocumentToDelete
{
    public class RemoteDocumentToDeleteSyncJob : PublishingJobImp,
                                        ISynchronizationJob
    {
        #region Fields

        /// <summary>
        /// Document on the remote side; its MatchId is both the id sent to the service and the
        /// value reported as RemoteId.
        /// </summary>
        DCPReference m_remoteReference;

        ISessionContext m_remoteSessionContext;

        ISessionContext m_localSessionContext;

        WebServiceClient m_cbsService;

        #endregion

        #region Constructor

        public RemoteDocumentToDeleteSyncJob(DCPReference remoteReference,
                                                    ISessionContext localSessionContext,
                                                    ISessionContext remoteSessionContext)
        {
            m_remoteReference = remoteReference;
            m_localSessionContext = localSessionContext;
            m_remoteSessionContext = remoteSessionContext;

            State = BackgroundWorkerState.Preparing;
        }

        #endregion

        #region Base Class Overrides

        protected override void DoWorkInternal()
        {
            // DeleteDocument replaces this client on each attempt, so every retry starts with a
            // fresh client and handler.
            m_cbsService = WebServiceClient.Create();

            CheckUserRequest();

            // Delete the remote Document
            RetryOnExceptionType(DeleteDocument,
                                 IsNetworkException,
                                 IsNetworkException,
                                 3);

            CheckUserRequest();
        }

        public override void Clear(bool nuke)
        {
            base.Clear(nuke);
            m_cbsService = null;
        }

        #endregion

        #region ISynchronizationJob Members

        public SynchronizationJobType JobType
        {
            get { return SynchronizationJobType.RemoteDocumentToDelete; }
        }

        public virtual long LocalId
        {
            // The job has no local counterpart, so -1 is returned instead of an id.
            get { return -1; }
        }

        public virtual long RemoteId
        {
            get { return m_remoteReference.MatchId; }
        }

        public virtual DCPReference LocalReference
        {
            get { return new DCPReference(); }
        }

        public virtual DCPReference RemoteReference
        {
            get { return m_remoteReference; }
        }

        #endregion

        #region Private Methods

        protected void DeleteDocument()
        {
            // Set by the completion handler and read after the wait, so an error raised in the
            // callback is thrown on the worker thread.
            Exception asyncException = null;

            m_cbsService = WebServiceClient.Create();

            // Delete Document asynchronously
            m_cbsService.DeleteDocumentInPoolCompleted += (sender, e) =>
            {
                if (e.Error != null)
                    asyncException = WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);

                // Acknowledged even on error so the wait below is released.
                AcknowledgeAsyncCallResponse();
            };

            LogInfo($"RemoteDocumentToDelete: Deleting document with remoteId {m_remoteReference.MatchId}");
            // The local snapshot timestamp goes to the service in UTC with the delete.
            var snapTime = m_localSessionContext.LibrarySession.DocumentSnapshotTimestamp.UtcDateTime;

            // Reset before starting the call so the wait blocks for this call's acknowledgement.
            ResetAsyncCallResponse();
            m_cbsService.DeleteDocumentInPoolAsync(m_remoteReference.MatchId,
                                                   m_remoteSessionContext.SessionManager.SecurityToken,
                                                   snapTime);

            // Wait for the asynchronous call to return
            WaitAsyncCallResponse(true);

            if (asyncException != null)
                throw asyncException;
        }

        #endregion
    }
}
