/*
 * Pushes a local collection's name and description to the remote collection it is already linked
 * to. GetLocalCollectionInfo loads the local collection, checks that its RemoteDBId matches the
 * remote reference, and builds synch data whose modified date is the collection snapshot time.
 * UpdateRemoteCollection sends that data through a blocking wrapper around the async service call,
 * retried through RetryOnExceptionType with a limit of 3. UpdateLocalCollection then records the
 * snapshot time on the local entry with null synch data. Both references are kept, so LocalId and
 * RemoteId are real collection ids.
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

namespace Renmevik.Library.Synchronization.RemoteCollectionToUpdate
{
	public class RemoteCollectionToUpdateSyncJob : PublishingJobImp, ISynchronizationJob
	{
		private DCPReference m_localReference;

		private DCPReference m_remoteReference;

		private IPresenterContext m_localPresenterContext;

		private ISessionContext m_remoteSessionContext;

		/// <summary>
		/// UpdateLocalCollection reads the id from this field, so GetLocalCollectionInfo must run
		/// before it.
		/// </summary>
		private PICollection m_collection;

		#region public methods
		public RemoteCollectionToUpdateSyncJob(DCPReference localReference, DCPReference remoteReference,
			IPresenterContext localPresenterContext, ISessionContext remoteSessionContext)
		{
			m_localReference = localReference;
			m_remoteReference = remoteReference;
			m_localPresenterContext = localPresenterContext;
			m_remoteSessionContext = remoteSessionContext;
			this.State = BackgroundWorkerState.Initialized;
		}

		public SynchronizationJobType JobType
		{
			get { return SynchronizationJobType.RemoteCollectionToUpdate; }
		}

		public virtual Int64 LocalId
		{
			get { return m_localReference.CollectionId; }
		}

		public virtual Int64 RemoteId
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

		#region protected members
		/// <summary>
		/// Work to be performed during the job execution
		/// </summary>
		protected override void DoWorkInternal()
		{
			rl.LogHelper.LogInfo(Logger, string.Format("Executing RemoteCollectionToUpdateSyncJob - RemoteCollectionId is {0}", m_remoteReference.CollectionId));

			CollUploadSynchData collectionSynchData = GetLocalCollectionInfo();

			CheckUserRequest();

			Action action = delegate()
			{
				UpdateRemoteCollection(collectionSynchData);
			};
			// The same synch data object is resent on every attempt.
			RetryOnExceptionType(action, IsNetworkException, IsNetworkException, 3);

			CheckUserRequest();

			// This is reached only if the remote update did not throw, so the local timestamp is
			// recorded only after a successful push.
			UpdateLocalCollection();
			
			CheckUserRequest();
		}


		public override void Clear(bool nuke)
		{
			base.Clear(nuke);
		}

		/// <summary>
		/// Returns the local collection info
		/// </summary>
		protected CollUploadSynchData GetLocalCollectionInfo()
		{
			if (m_collection == null)
				m_collection = m_localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindOrCreatePresenterItem(m_localReference) as PICollection;

			// For example, a local collection linked to remote id 42 and a reference carrying 57
			// raises an ArgumentException before any network call is made.
			if (m_collection.RemoteDBId != m_remoteReference.CollectionId)
				throw new ArgumentException(string.Format("LocalCollectionToUpdateSyncJob: attached remote collection iD {0} differs from remote reference argument {1}",
					m_collection.RemoteDBId, m_remoteReference.CollectionId));

			// Only ModifiedDate is set here; CreationDate is left at its default.
			return new CollUploadSynchData()
			{
				Name = m_collection.Name,
				Description = m_collection.Description,
				ModifiedDate = ((ISessionContext)m_localPresenterContext).LibrarySession.CollectionSnapshotTimestamp.UtcDateTime
			};
		}

		/// <summary>
		/// Update the remote collection with new description	etc...
		/// </summary>
		protected void UpdateRemoteCollection(CollUploadSynchData collectionSynchData)
		{
			if (collectionSynchData == null)
				throw new InvalidOperationException("RemoteCollectionToUpdateSyncJob: collection sync. data is null");

			Exception asyncException = null;

			WebServiceClient serviceClient = WebServiceClient.Create();
			// Only Error is inspected, because the completed event carries no result.
			serviceClient.SynchronizeCollectionCompleted += delegate(object sender, AsyncCompletedEventArgs e)
			{
				if (e.Error != null)
				{
					// We expect a WebServiceClientResultException in return
					asyncException = WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);
				}

				AcknowledgeAsyncCallResponse();
			};
			
			// The handler is attached first and the reset is done before the call, so the
			// acknowledgement of this call is not lost.
			ResetAsyncCallResponse();

			serviceClient.SynchronizeCollectionAsync(m_remoteReference.CollectionId, collectionSynchData, m_remoteSessionContext.SessionManager.SecurityToken);

			// The blocking wait returns once the handler acknowledges, whether the call failed or
			// succeeded.
			WaitAsyncCallResponse(true);

			// Rethrowing lets the retry wrapper in DoWorkInternal decide whether to try again.
			if (asyncException != null)
				throw asyncException;
		}

		/// <summary>
		/// Update the local collection entry with timestamp and status. The collection has been analysed and pushed to the remote environment
		/// </summary>
		protected void UpdateLocalCollection()
		{
			((ISessionContext)m_localPresenterContext).LibrarySession.UpdateCollectionWithSynchData(
				(int)m_collection.Id,
				m_localPresenterContext.LibrarySession.CollectionSnapshotTimestamp.UtcDateTime,
				null);
		}

		/// <summary>
		/// Release from memory the collection
		/// </summary>
		private void ReleaseCollection()
		{
			if (m_collection == null)
				return;

			// After this, the next GetLocalCollectionInfo looks the collection up again in the
			// global cache.
			m_collection = null;
		}
		#endregion
	}
}
