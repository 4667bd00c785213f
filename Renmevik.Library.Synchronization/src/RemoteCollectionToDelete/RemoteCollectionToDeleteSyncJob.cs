/*
 * Deletes a collection on the remote server as a synchronization job. DoWorkInternal passes
 * DeleteRemoteCollection to RetryOnExceptionType, with IsNetworkException as both predicates and a
 * limit of 3, and then calls CheckUserRequest. The delete sends the remote collection id, the
 * security token and the local library's document snapshot time. It blocks until the completion
 * handler acknowledges, then rethrows any error the handler captured. LocalId is always -1 and
 * LocalReference is a new empty reference, since the job only uses the remote id.
 */
using System;
using rl = Renmevik.Component.ReporterLib;
using Renmevik.Common;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Library.Publishing;
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;
using System.ComponentModel;
using Renmevik.Model.WebSession;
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
			// This assignment compiles only because IPresenterContext converts to ISessionContext.
			// Only its LibrarySession is read from it.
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

			// The id is read from the stored reference inside the lambda on each attempt.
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
				// The service returns no result, so only an error is checked, and it is wrapped so
				// it carries a message.
				if (e.Error != null)
				{
					asyncException = WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);
				}

				AcknowledgeAsyncCallResponse();
			};

			// The timestamp sent is the document snapshot time in UTC, read before the wait state
			// is reset.
			DateTime libTime = m_localSessionContext.LibrarySession.DocumentSnapshotTimestamp.UtcDateTime;
			ResetAsyncCallResponse();

			serviceClient.DeleteSynchronizedCollectionAsync(remoteCollectionId,
				m_remoteSessionContext.SessionManager.SecurityToken, libTime);

			WaitAsyncCallResponse(true);

			// A failure surfaces as an exception; a normal return means the server reported no
			// error.
			if (asyncException != null)
				throw asyncException;

		}
		#endregion
	}
}
