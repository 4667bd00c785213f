using System;
using System.Collections.Generic;

using Renmevik.Library.Publishing; // IPublishingJob
using Renmevik.Model.Session; // ISessionContext
using LPModel   = Renmevik.Model.LocalPresenter;
using LPCommon  = Renmevik.Model.PresenterCommon;
using Base      = Renmevik.Library.Base;
using System.Threading;
using BTS = Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Model.Presenter;
using Renmevik.Library.Base;
using System.ComponentModel;
using System.IO;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.WebSession;
using V3 = Renmevik.LibraryCore.WebServices;

namespace Renmevik.Library.Synchronization.RemoteDocumentToCreate
{
    /// <summary>
    /// Creates on the remote environment a document that only exists locally.
    /// </summary>
    public partial class RemoteDocumentToCreateSyncJob : SynchronizationJobContractor
    {
        #region Construction/destruction

        public RemoteDocumentToCreateSyncJob(Base.DCPReference localReference,
            Model.Presenter.IPresenterContext      localPresenterContext,
            ISessionContext         remoteSessionContext)
        {
			m_localReference = localReference;
			m_localPresenterContext = localPresenterContext;
			m_remoteSessionContext = remoteSessionContext;

			State = BackgroundWorkerState.SuppressSourceAndKeepDestination;
        }

        #endregion 

        #region ISynchronizationJob

        public override SynchronizationJobType JobType
        {
            get { return SynchronizationJobType.RemoteDocumentToCreate; }
        }

        ///
        /// This ID is used to identifiy this job.  
        /// 
        public override long LocalId
        {
            get { return m_localReference.MatchId; }
        }

        public override Base.DCPReference LocalReference
        {
			get { return m_localReference; }
        }


		#endregion 

        #region SynchronizationJobContractor

		const bool m_convertThumbnail = false;
		const bool m_convertVideos = true;
		const string TmpDirectoryName = "RemoteToCreateSyncConversion";
		/// <summary>
		/// Books subsubcontractors
		/// </summary>
        protected override void BookSubContractors()
        {
			// Load document
			LoadDocument();

			// Detect collection owner
			DetectRemoteCollectionOwners();

			// Create image for document
			m_documentImageCreator = new DocumentImageCreator(m_localPresenterContext.MediaManager);
			m_documentImageCreator.WorkLoad = 5;
			m_documentImageCreator.Document = m_localDocument as Base.Document;
			base.AddSubContractor(m_documentImageCreator);

			// Get conversion settings
			long userID = Model.LocalPresenter.TxManager.Instance.PersonalChannelId;
			m_conversionSettingsRetriever = new ConversionSettingsRetriever(
				userID,
				m_remoteSessionContext.SessionManager);
			m_conversionSettingsRetriever.WorkLoad = 1;
			base.AddSubContractor(m_conversionSettingsRetriever);

			// Conversion folder
			string destinationFolder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), TmpDirectoryName);
			if (!System.IO.Directory.Exists(destinationFolder))
			{
				System.IO.Directory.CreateDirectory(destinationFolder);
			}

			// Media conversion job
			// We don't push source to Dropbox
			m_documentMediaConverter = new DocumentMediaConverter(
				m_localDocument as Base.Document,
				m_remoteDocument,
				m_localPresenterContext.MediaManager,
			null);
			m_documentMediaConverter.ConvertVideos = m_convertVideos; // local conversion job for videos
			m_documentMediaConverter.ConvertThumbnails = m_convertThumbnail; // remote conversion job for thumbnail
			m_documentMediaConverter.DestinationFolder = destinationFolder ;
			m_documentMediaConverter.IsEndOfChain = false;
			m_documentMediaConverter.WorkLoad = 20;
			base.AddSubContractor(m_documentMediaConverter);

			// upload job
			// The package is currently always built from scratch
			// We should evaluate if necessary to detect possible remote media modification
			// for syncing and depending of mid job state rebuild synchronization package 
			//from scratch can get heavy processing power consumption to a brutal stop.

			// We get the uploader provider from here
        	BTS.IBackgroundUploadManager uploadManager = BTS.AmazonS3UploadManager.Instance;
			
			// media jobs (need front)
			m_documentMediaUploader = new DocumentMediaUploader(
				m_localDocument as Base.Document,
				m_remoteDocument,
				m_localPresenterContext.MediaManager,
				m_destinationCollectionIds[0],
				m_remoteSessionContext.SessionManager,
				uploadManager);
			m_documentMediaUploader.WorkLoad = 20;
			base.AddSubContractor(m_documentMediaUploader);

			// document jobs (need back)
			// DCP is set during upload regardless the upload result. Delicate case if we try with several collection and the first one fails.
			m_documentBodyUploader = new DocumentBodyUploader(m_remoteDocument, m_destinationCollectionIds, m_remoteSessionContext.SessionManager, true);
			m_documentBodyUploader.WorkLoad = 2;
			base.AddSubContractor(m_documentBodyUploader);
        }

        protected override void DoWorkInternal()
        {
			this.LogInfo(string.Format("Executing RemoteDocumentToCreateSyncJob -  Document  localId: {0}", m_localReference.MatchId));

			//We should double check the collection ID because drawing may have been uploaded to Dropbox by now
			CheckDestinationCollection();

            base.DoWorkInternal();

			// Update document in database with synchronization data
			UpdateDocument();

            CheckUserRequest();
        }

        public override void Clear(bool nuke)
        {
			//Error between the media converter, some threads were not cancelled  
			if (m_documentMediaConverter != null)
			{
				m_documentMediaConverter.Clear(nuke);
			}
            base.Clear(nuke);
            ReleaseDocument();

  			if (m_documentRetrievedWaitHandle != null)
			{
				m_documentRetrievedWaitHandle.Dispose();
				m_documentRetrievedWaitHandle = null;
			}
        }

        protected override void OnSubcontractedJobFailed(IBackgroundWorker job)
        {
			if (job is DocumentImageCreator)
			{
				Model.LocalPresenter.TxManager.Instance.IsDirty((Model.Presenter.IPresenterItemMatch)m_match, Model.LocalPresenter.DBChange.ThumbnailCreationStatus);
				((Model.PresenterCommon.PIMatch)m_match).UpdateDB(Model.Presenter.PresenterItemPropertyEnum.ThumbnailCreationStatus);
			}
			base.OnSubcontractedJobFailed(job);
        }

        protected override void OnSubcontractedJobCompleted(IBackgroundWorker job)
        {
			if( job is DocumentImageCreator )
			{
				// Store remote document in DB before upload media - We need this to know what to upload
				Model.LocalPresenter.TxManager.Instance.IsDirty((Model.Presenter.IPresenterItemMatch)m_match, Model.LocalPresenter.DBChange.ThumbnailCreationStatus);
				((Model.PresenterCommon.PIMatch)m_match).UpdateDB(Model.Presenter.PresenterItemPropertyEnum.ThumbnailCreationStatus);

				(m_localDocument as Base.Document).DeepCopyTo(m_remoteDocument);
				m_remoteDocument.ModifiedDate = m_localPresenterContext.LibrarySession.DocumentSnapshotTimestamp.UtcDateTime;

				// Remap local document to remote local context, replacing MediaInfo and Thumbnail urls (url ==> remoteUrl)
				MapRemoteToLocalVisitor mapRemoteToLocal = new MapRemoteToLocalVisitor(m_localPresenterContext.MediaManager);
				(m_localDocument as Base.Document).Accept( mapRemoteToLocal );
			}
			else if (job is IConversionSettingsRetriever)
			{
				m_documentMediaConverter.EncodingProfiles	= (job as IConversionSettingsRetriever).UploaderSettings.EncodingProfiles;
				m_documentMediaConverter.ThumbnailSettings	= (job as IConversionSettingsRetriever).UploaderSettings.ThumbnailSettings;
			}

            base.OnSubcontractedJobCompleted(job);
        }

        protected override void HandleAsyncException(Exception ex)
        {
			if (m_localDocument != null)
			{
				this.LogWarning("Error in RemoteDocumentToCreateSyncJob -  rolling back local match");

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
			base.HandleAsyncException(ex);
        }

		void DetectRemoteCollectionOwners()
        {
			// We should check for collection id validity here.
			IDictionary<long, long> localToRemoteCollectionIdMapping = m_localPresenterContext.LibrarySession.GetCollectionIdMappingForDocument(m_match.Match.Id);
			if (localToRemoteCollectionIdMapping == null || localToRemoteCollectionIdMapping.Count == 0)
			{
				Exception ex = new Exception("RemoteDocumentToCreateSyncJob - Unable to find local parent collection Ids of document");
				this.LogError(ex);
				throw ex;
			}

			//Remote collection Id of -1 means the document shouldn't go there.
			//This should and is already carrefully addressed in RemapAsset and DCP assginment  it's just to be sure though
			Dictionary<long, long> filteredLocalToRemoteCollectionIdMapping = new Dictionary<long, long>(localToRemoteCollectionIdMapping);
			foreach (var kvp in localToRemoteCollectionIdMapping)
			{
				if (kvp.Value <= 0L)
				{
					Exception ex = new Exception(string.Format("RemoteDocumentToCreateSyncJob job: one of the remote collection ID is invalid ({0}). Filtering out.",kvp.Value));
					this.LogError(ex);
					filteredLocalToRemoteCollectionIdMapping.Remove(kvp.Key);
				}
			}
			if (filteredLocalToRemoteCollectionIdMapping.Count == 0)
			{
				Exception ex = new Exception("RemoteDocumentToCreateSyncJob - No more valid remote collection id left");
				this.LogError(ex);
				throw ex;
			}

			//Convert to array
			m_destinationCollectionIds = new long[filteredLocalToRemoteCollectionIdMapping.Count];
			filteredLocalToRemoteCollectionIdMapping.Values.CopyTo(m_destinationCollectionIds, 0);

			this.LogInfo(string.Format("RemoteDocumentToCreateSyncJob -  Document  will be created in remote collection {0}", m_destinationCollectionIds[0]));
        }

		// Trying to get collection informations
		// Returns collection synch data
		protected V3.CollectionFullSynchData[] GetRemoteCollectionInfo()
		{
			Exception asyncException = null;
			V3.CollectionFullSynchData[] collectionSyncData = null;

			WebServiceClient client = WebServiceClient.Create();
			client.GetCollectionForSynchronizationCompleted += (s, e) =>
			{
				if (e.Error == null && e.Result != null)
				{
					collectionSyncData = e.Result;
				}
				else if (e.Error != null)
				{
					asyncException =
						   WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);
					LogHelper.LogException(Logger, "RemoteDocumentToCreate job has failed.", asyncException);
				}
				else if (e.Result == null)
				{
					Exception ex = new Exception("The service has returned a null synchronization data result");
					LogHelper.LogException(Logger, "RemoteDocumentToCreate job has failed.", ex);
					asyncException = ex;
				}
				AcknowledgeAsyncCallResponse();
			};

			ResetAsyncCallResponse();
			client.GetCollectionForSynchronizationAsync(
					m_destinationCollectionIds,
					m_remoteSessionContext.SessionManager.SecurityToken);

			WaitAsyncCallResponse(true);

			if (asyncException != null)
			{
				throw asyncException;
			}

			return collectionSyncData;
		}

		private bool LoadDocument()
		{
			try
			{
				LogHelper.LogInfo(Logger, "RemoteDocumentToCreateSyncJob - loading match");
				#region cache the match
				if (m_match == null)
				{
					m_match = m_localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindOrCreatePresenterItem(m_localReference) as Model.LocalPresenter.PIMatch;

					// Lock Document for all the process
					lock (m_lockObject)
					{
						if (m_isMyLock)
						{
							throw new Exception("RemoteDocumentToCreateSyncJob - NOT EXPECTED. Jordan, can this happen????");
						}

						if (!m_match.TryAcquireLock2())
						{
							throw new SynchronizationException(SynchronizationExceptionCode.LocalDocumentIsLocked);
						}
						else
						{
							m_isMyLock = true;
						}
					}
					m_match.PropertyChanged += OnMatchPropertyChanged;
				}

				// No need to retrieve this document if it has been removed from DB
				if (m_match != null && m_match.State == PresenterItemStateEnum.Deleted)
				{
					LogHelper.LogWarning(Logger, "RemoteDocumentToCreateSyncJob - match state has state 'Deleted'");
					throw new SynchronizationException(SynchronizationExceptionCode.LocalDocumentHasBeenDeleted, null);
				}

				// Making sure the document is retrieved before executing the sub contractors
				if (m_documentRetrievedWaitHandle == null)
					m_documentRetrievedWaitHandle = new System.Threading.EventWaitHandle(m_match.IsRetrieved, System.Threading.EventResetMode.ManualReset);
				#endregion cache the match

				m_localDocument = m_match.Match;
				if (m_localDocument == null)
				{
					// Handles the very specific case where this object has not been marked as retrieved while it should. This happens rarely
					int timeOutRetrieveMs = 30000;
					m_documentRetrievedWaitHandle.WaitOne(timeOutRetrieveMs);
				}

				m_localDocument = m_match.Match;
				if (m_localDocument == null)
				{
					LogHelper.LogWarning(Logger, "RemoteDocumentToCreateSyncJob - Can not retrieving underlying document. Probably corrupted.");
					throw new Exception("RemoteDocumentToCreateSyncJob - The original document could not be retrieved");
				}

				m_remoteDocument = m_localPresenterContext.LibrarySession.Factory.CreateDocument() as Base.Document;
				m_remoteDocument.ModifiedDate = m_localPresenterContext.LibrarySession.DocumentSnapshotTimestamp.UtcDateTime;

				var jobStatus = new SynchronizationJobStatus() { Job = this };
				this.m_match.JobStatus = jobStatus;
			}
			catch (Exception ex) when (!(ex is SynchronizationException))
			{
				var exception = new Exception("RemoteDocumentToCreateSyncJob - unable to load match", ex);
				LogHelper.LogException(Logger, exception);
				throw exception;
			}

			return true;
		}

		private void UpdateDocument()
		{
			try
			{
				if (m_documentBodyUploader.UpdateSyncData == null)
				{
					throw new Exception("RemoteDocumentToCreateSyncJob - Invalid update data received from document body uploader");
				}

				m_localPresenterContext.LibrarySession.UpdateDocumentWithSynchData(m_localDocument, m_documentBodyUploader.UpdateSyncData);
            }
            catch (Exception ex)
            {
                Exception exception = new Exception("RemoteDocumentToCreateSyncJob -  Failed updating local document", ex);
                this.LogError(exception);
                throw exception;
            }
        }

		private void OnMatchPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (BindableObject.IsProperty(sender, e, "IsRetrieved"))
			{
				if (m_documentRetrievedWaitHandle != null)
				{
					m_documentRetrievedWaitHandle.Set();
				}
			}
			else if (BindableObject.IsProperty(sender, e, "State") && m_match != null && m_match.State == PresenterItemStateEnum.Deleted)
			{
				LogHelper.LogWarning(Logger, "RemoteDocumentToCreateSyncJob - match state has switched to 'Deleted' --> Cancel job");
				this.Cancel();
			}
		}

		private void ReleaseDocument()
		{
			if (m_match != null)
			{
				lock (m_lockObject)
				{
					if (m_isMyLock)
					{
						m_isMyLock = false;
						m_match.ReleaseLock2();
					}
				}
				m_match.PropertyChanged -= OnMatchPropertyChanged;
				m_match.JobStatus = null;

				m_match = null;
			}
		}

		#endregion 

		#region Private members

		private object m_lockObject = new object();

		/// local reference
		Base.DCPReference m_localReference;

		/// local presenter context
		private Model.Presenter.IPresenterContext  m_localPresenterContext;

		/// remote session context
		private ISessionContext m_remoteSessionContext;

		DocumentImageCreator m_documentImageCreator;
		ConversionSettingsRetriever m_conversionSettingsRetriever;
		DocumentMediaConverter m_documentMediaConverter;
        DocumentMediaUploader m_documentMediaUploader;
        DocumentBodyUploader m_documentBodyUploader;

		LPModel.PIMatch m_match;

		/// Local document
		IDocument m_localDocument;

		/// Remote document
		Base.Document m_remoteDocument;

		/// Collection Ids where the document is to be created as received from local database
		long[] m_destinationCollectionIds;

		/// handle synchronizing on document to be retrieved
		EventWaitHandle m_documentRetrievedWaitHandle;

		/// are we currently locking
		bool m_isMyLock;

		#endregion 
	}
}
