using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using Renmevik.LibraryCore.WebServices;
using System;

namespace Renmevik.Library.Synchronization.DocumentOwnershipToUpdate
{
    public class DocumentOwnershipToUpdateSyncJob : PublishingJobImp, ISynchronizationJob
    {
        private IPresenterContext m_localPresenterContext = null;
        private ISessionContext m_remoteSessionContext = null;

        private double m_progress;

        public DocumentOwnershipToUpdateSyncJob(SynchSnapshot snapshot,
            IPresenterContext localPresenterContext, ISessionContext remoteSessionContext)
        {
            m_localPresenterContext = localPresenterContext;
            m_remoteSessionContext = remoteSessionContext;
            RemoteSnapshot = snapshot;
            State = BackgroundWorkerState.Resumed;
        }

        public SynchronizationJobType JobType => SynchronizationJobType.DocumentOwnershipToUpdate;
        // return local collection ILI: -1 in this case
        public virtual long LocalId => -1;
        // return remote collection ILI: -1 in this case
        public virtual long RemoteId => -1;

        // return a local reference
        public DCPReference LocalReference => new DCPReference();
        // return a remote reference
        public DCPReference RemoteReference => new DCPReference();

        public override double Progress
        {
            get { return m_progress; }
            protected set
            {
                m_progress = value;
                NotifyBackgroundWorkModified("Progress");
            }
        }

        public SynchSnapshot RemoteSnapshot { get; set; }

        protected override void DoWorkInternal()
        {
            LogHelper.LogInfo(Logger, "Executing DocumentOwnershipToUpdateSyncJob");
            // evaluate local and document collection link synchronization status
            var synchInfoSet = m_localPresenterContext.LibrarySession.EvalLocalCollDocLinksSynchStatus(TxManager.Instance.AccountId, RemoteSnapshot);
            CheckUserRequest();
            Progress = 0.25;

            // process links in remote -> local
            UpdateLocalDocumentOwnerships(synchInfoSet);
            CheckUserRequest();
            Progress = 0.5;

            // process links in local -> remote
            UpdateRemoteDocumentOwnerships(synchInfoSet);
            CheckUserRequest();
            Progress = 1.0;
        }

        protected void UpdateLocalDocumentOwnerships(CollDocLinkSynchInfoSet data)
        {
            // Evaluate local again as local data may have changed since the snapshot was processed
            // This step is required for retries as well to ensure that the links created on previus attempt are not resent 
            // to remote library on subsequent attempt
            var localData = m_localPresenterContext.LibrarySession.EvalLocalCollDocLinksSynchStatus(TxManager.Instance.AccountId, RemoteSnapshot);
            CheckUserRequest();

            // update local db with synch data
            m_localPresenterContext.LibrarySession.UpdateLocalLinksWithSynchData(TxManager.Instance.AccountId, localData);
            CheckUserRequest();

            // update linked memberships to make status current
            PICollection.UpdateSynchronizationLinks(m_localPresenterContext, localData);
        }

        protected void UpdateRemoteDocumentOwnerships(CollDocLinkSynchInfoSet data)
        {
            var remoteUpdateData = new CollDocLinksUpdateSynchInfo();
            remoteUpdateData.SetLinks(data.RemoteToDelete, data.RemoteToCreate);
            remoteUpdateData.LastSynchTSRemoteUtc = data.SynchUTCTSRemote.UtcDateTime;

            if (remoteUpdateData.IsEmpty())
            {
                return;
            }

            Action action = () =>
            {
                SynchronizeOwnerships(remoteUpdateData);
            };
            RetryOnExceptionType(action, IsNetworkException, IsNetworkException);
        }

        protected void SynchronizeOwnerships(CollDocLinksUpdateSynchInfo remoteUpdateData)
        {
            Exception asyncException = null;

            var cbsService = WebServiceClient.Create();
            cbsService.SynchronizeDocumentCollectionLinksCompleted += (sender, e) =>
            {
                if (e.Error != null)
                {
                    asyncException = WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);
                }
                AcknowledgeAsyncCallResponse();
            };

            ResetAsyncCallResponse();

            cbsService.SynchronizeDocumentCollectionLinksAsync(remoteUpdateData, m_remoteSessionContext.SessionManager.SecurityToken);

            WaitAsyncCallResponse(true);

            if (asyncException != null)
            {
                throw asyncException;
            }
        }
    }
}
