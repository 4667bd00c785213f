using System;
using Reporter = Renmevik.Common.Reporter.SpecializedLog;
using rl = Renmevik.Component.ReporterLib;
using Renmevik.LibraryCore.Base;
using Renmevik.Common;
using Renmevik.Common.Reporter;
using Renmevik.LibraryCore.Document;
using Renmevik.PublishingCommon;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Publishing.LibraryPublishing;
using Renmevik.SessionModel;
using Renmevik.SessionModel.LibraryCore.Base;
using Renmevik.SessionModel.WebSessionModel;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Library.Publishing;
using Renmevik.Library.Base;
using Renmevik.Library.Job;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.Session.LibraryCore;
using System.ComponentModel;
using Renmevik.Model.Session.WebSession;
using Renmevik.Model.Session;

namespace Renmevik.Library.Synchronization.RemoteCollectionToDelete
{
	public class RemoteCollectionToDeleteSyncJob : PublishingJobImp, ISynchronizationJob
	{
		private DCPReference m_remoteReference;

		private ISessionContext m_remoteSessionContext;

		private ISessionContext m_localSessionContext;

		#region public methods
		public RemoteCollectionToDeleteSyncJob(DCPReference remoteReference, IPresenterContext localPresenterContext, ISessionContext remoteSessionContext)
		{
			m_remoteReference = remoteReference;
			m_remoteSessionContext = remoteSessionContext;
			m_localSessionContext = localPresenterContext;
			this.State = BackgroundWorkerState.Initialized;
		}

		public SynchronizationJobType JobType
		{
			get { return SynchronizationJobType.RemoteCollectionToDelete; }
		}

		public virtual Int64 LocalId
		{
			get { return -1; }
		}

		public virtual Int64 RemoteId
		{
			get { return m_remoteReference.CollectionId; }
		}

		public DCPReference RemoteReference
		{
			get { return m_remoteReference; }
		}

		public DCPReference LocalReference
		{
			get{ return new DCPReference(); }
		}
		#endregion

		#region Protected members
		/// <summary>
		/// Work to be performed during the job execution
		/// </summary>
		protected override void DoWorkInternal()
		{
			rl.LogHelper.LogInfo(Logger, string.Format("Executing RemoteCollectionToDeleteSyncJob - Remote collection Id is {0}",
				m_remoteReference.CollectionId));

			Action action = () => DeleteRemoteCollection(m_remoteReference.CollectionId);
			RetryOnExceptionType(action, IsNetworkException, IsNetworkException, 3);
			CheckUserRequest();
		}

		public override void Clear(bool nuke)
		{
			base.Clear(nuke);
		}

		/// <summary>
		/// Delete the collection from the remote server
		/// </summary>
		/// <param name="remoteCollectionId">Id of the remote collection, from which this client attached</param>
		protected void DeleteRemoteCollection(Int64 remoteCollectionId)
		{
			Exception asyncException = null;

			WebServiceClient serviceClient = WebServiceClient.Create();
			serviceClient.DeleteSynchronizedCollectionCompleted += delegate(object sender, AsyncCompletedEventArgs e)
			{
				if (e.Error != null)
				{
					asyncException = WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);
				}

				AcknowledgeAsyncCallResponse();
			};

			DateTime libTime = m_localSessionContext.LibrarySession.DocumentSnapshotTimestamp.UtcDateTime;
			ResetAsyncCallResponse();

			serviceClient.DeleteSynchronizedCollectionAsync(remoteCollectionId,
				m_remoteSessionContext.SessionManager.SecurityToken, libTime);

			WaitAsyncCallResponse(true);

			if (asyncException != null)
				throw asyncException;

		}
		#endregion
	}
}
