/*
 * Creates a remote copy of a local collection as a synchronization job. DoWorkInternal reads the
 * local collection's name and description and stamps them with the library session's collection
 * snapshot time. It then sends them to the web service under the current user's personal channel
 * and writes the returned synch data back to the local collection. CheckUserRequest is called
 * between these stages. The asynchronous service call is made blocking through
 * ResetAsyncCallResponse, WaitAsyncCallResponse and AcknowledgeAsyncCallResponse, and any error
 * the completion handler captures is rethrown on the calling thread.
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

namespace Renmevik.Library.Synchronization.RemoteCollectionToCreate
{
	public class RemoteCollectionToCreateSyncJob : PublishingJobImp, ISynchronizationJob
	{
		private DCPReference m_localReference;

		private IPresenterContext m_localPresenterContext;

		private ISessionContext m_remoteSessionContext;

		/// <summary>
		/// Filled on the first GetLocalCollectionInfo call and reused after that.
		/// </summary>
		private PICollection m_collection;

		#region public methods
		public RemoteCollectionToCreateSyncJob(DCPReference localReference, IPresenterContext localPresenterContext, ISessionContext remoteSessionContext)
		{
			m_localReference = localReference;
			m_localPresenterContext = localPresenterContext;
			m_remoteSessionContext = remoteSessionContext;
			this.State = BackgroundWorkerState.Initialized;
		}

		public SynchronizationJobType JobType
		{
			get { return SynchronizationJobType.RemoteCollectionToCreate; }
		}

		public virtual Int64 LocalId
		{
			get { return m_localReference.CollectionId; }
		}

		public virtual Int64 RemoteId
		{
			// Always -1, and RemoteReference is always a new empty reference, because the job does
			// not keep the id of the collection it creates.
			get { return -1; }
		}

		public DCPReference LocalReference
		{
			get { return m_localReference; }
		}

		public DCPReference RemoteReference
		{
			get { return new DCPReference();} 
		}
		#endregion

		#region Protected members
		/// <summary>
		/// Work to be performed during the job execution
		/// </summary>
		protected override void DoWorkInternal()
		{
			rl.LogHelper.LogInfo(Logger, string.Format("Executing RemoteCollectionToCreateSyncJob - Local collection Id is {0}", m_localReference.CollectionId));

			// The data is read once, before the retry wrapper, so every attempt sends the same
			// name, description and dates.
			CollUploadSynchData collectionSynchData = GetLocalCollectionInfo();

			CheckUserRequest();

			Func<CollUploadUpdateSynchData> action = delegate()
			{
				return CreateRemoteCollection(collectionSynchData);
			};

			// IsNetworkException is passed as both predicates with a limit of 3, and the created
			// collection's synch data is returned to this method.
			CollUploadUpdateSynchData updateSynchData = RetryOnExceptionType(action, IsNetworkException, IsNetworkException, 3);

			CheckUserRequest();

			// This runs only when creation returned data, because CreateRemoteCollection throws
			// otherwise.
			UpdateLocalCollection(updateSynchData);

			CheckUserRequest();
		}


		public override void Clear(bool nuke)
		{
			base.Clear(nuke);
		}

		protected CollUploadSynchData GetLocalCollectionInfo()
		{
			// A cached item that is not a PICollection becomes null through the as cast, and
			// reading Name then throws a NullReferenceException.
			if (m_collection == null)
				m_collection = m_localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindOrCreatePresenterItem(m_localReference) as PICollection;

			// CreationDate and ModifiedDate are both set to the same snapshot timestamp in UTC.
			return new CollUploadSynchData()
			{
				Name = m_collection.Name,
				Description = m_collection.Description,
				CreationDate = m_localPresenterContext.LibrarySession.CollectionSnapshotTimestamp.UtcDateTime,
				ModifiedDate = m_localPresenterContext.LibrarySession.CollectionSnapshotTimestamp.UtcDateTime
			};
		}

		/// <summary>
		/// Stores the service's synch data on the local collection row, using the same snapshot
		/// time, and then refreshes the synchronized collection in the presenter context. The
		/// collection id is narrowed to int, so it must fit in 32 bits.
		/// </summary>
		protected void UpdateLocalCollection(CollUploadUpdateSynchData updateSynchData)
		{
			((ISessionContext)m_localPresenterContext).LibrarySession.UpdateCollectionWithSynchData(
				(int)m_localReference.CollectionId,
				m_localPresenterContext.LibrarySession.CollectionSnapshotTimestamp.UtcDateTime,
				updateSynchData);

			PICollection.UpdateSynchronizedCollection(m_localPresenterContext, m_localReference.CollectionId);
		}

		/// <summary>
		/// Creates a remote collection from the local collection data
		/// </summary>
		/// <returns>A a container object with status information</returns>
		protected CollUploadUpdateSynchData CreateRemoteCollection(CollUploadSynchData collectionSynchData)
		{
			if (collectionSynchData == null)
				throw new InvalidOperationException("RemoteCollectionToCreateSyncJob: collection sync. data is null");

			// The current user's personal channel is the push channel
			Int64 channelId = TxManager.Instance.PersonalChannelId;

			// A channel id of -1 is rejected before any network call is made.
			if (channelId == -1)
				throw new InvalidOperationException("RemoteCollectionToCreateSyncJob: invalid channelId");

			// Try to create a remote collection
			CollUploadUpdateSynchData updateSyncData = null;
			// Both locals are written by the completion handler and read after
			// WaitAsyncCallResponse returns.
			Exception asyncException = null;

			WebServiceClient serviceClient = WebServiceClient.Create();
			serviceClient.AddSynchronizedCollectionCompleted += delegate(object sender, AsyncCompletedEventArgs<CollUploadUpdateSynchData> e)
			{
				// There are three outcomes: a result is kept, an error is wrapped so it carries a
				// message, or a null result becomes a new exception.
				if (e.Error == null && e.Result != null)
				{
					updateSyncData = e.Result;
				}
				else if (e.Error != null)
				{
					asyncException = WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);

					rl.LogHelper.LogException(Logger, "RemoteCollectionToCreate job has failed.", asyncException);
				}
				else if (e.Result == null)
				{
					Exception ex = new Exception("The service has returned a null synchronization data result");

					rl.LogHelper.LogException(Logger, "RemoteCollectionToCreate job has failed.", ex);

					asyncException = ex;
				}

				// The handler acknowledges in every branch, so the blocking wait below is released
				// on success and on failure.
				AcknowledgeAsyncCallResponse();
			};
			// The reset comes after the handler is attached and before the call starts, so this
			// call's acknowledgement cannot be missed.
			ResetAsyncCallResponse();

			serviceClient.AddSynchronizedCollectionAsync(channelId, collectionSynchData, m_remoteSessionContext.SessionManager.SecurityToken);

			WaitAsyncCallResponse(true);

			// Rethrowing here lets RetryOnExceptionType in DoWorkInternal see the failure.
			if (asyncException != null)
				throw asyncException;

			if (updateSyncData == null)
				throw new Exception("RemoteCollectionToCreateSyncJob job has failed retrieving remote collection data. Returned collection data is null");

			return updateSyncData;
		}
		#endregion


	}
}
