using System;
using System.Collections.Generic;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using System.Threading;
using Renmevik.Common;
using Renmevik.Library.Synchronization;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.LocalPresenter;
using System.IO;

namespace Renmevik.Library.Synchronization.LocalDocumentToUpdate
{
	public class LocalDocumentToUpdateSyncJob : SynchronizationJobContractor
	{
		private DCPReference m_remoteReference;
		private DCPReference m_localReference;

        private Model.Presenter.IPresenterContext m_localPresenterContext;
        private Model.Session.ISessionContext m_remoteSessionContext;
		private DocumentBodyUpdater m_documentBodyUpdater = null;
		private DocumentMediaDownloader m_documentMediaDownloader = null;

		private PIMatch m_match = null;
		private IDocument m_document = null;
		private EventWaitHandle m_documentRetrievedWaitHandle = null;
		private bool m_ismyLock = false;

        public LocalDocumentToUpdateSyncJob(Library.Base.DCPReference localReference, Library.Base.DCPReference remoteReference, Model.Presenter.IPresenterContext localPresenterContext, Model.Session.ISessionContext remoteSessionContext)
		{
			m_localReference = localReference;
			m_remoteReference = remoteReference;
			m_localPresenterContext = localPresenterContext;
			m_remoteSessionContext = remoteSessionContext;

			State = BackgroundWorkerState.Pending;
		}

		public override SynchronizationJobType JobType
		{
			get { return SynchronizationJobType.LocalDocumentToUpdate; }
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

		protected override void DoWorkInternal()
		{
			LogHelper.LogInfo(Logger, string.Format("Executing LocalDocumentToUpdateSyncJob - Local reference is {0}, remote counterpart reference is {1}", this.m_localReference.MatchId, this.m_remoteReference.MatchId));
			base.DoWorkInternal();

            CommitDocument();
			CheckUserRequest();

            EraseUnreferencedMedias();
			CheckUserRequest();
		}

		public override void Clear(bool nuke)
		{
			if (m_documentRetrievedWaitHandle != null)
			{
				m_documentRetrievedWaitHandle.Close();
				m_documentRetrievedWaitHandle.Dispose();
				m_documentRetrievedWaitHandle = null;
			}

			//(*) Be sure to release any matches. Retained lock will prevent DB transactions (file copy is applied as soon as lock is released --> need to use another approach for lock)
			ReleaseMatch(false);

			base.Clear(nuke);
		}

		#region SubContractors management

		protected override void BookSubContractors()
		{
			ReleaseSubContractors();

			LoadLocalDocument();

			// Book subcontractors
            m_documentBodyUpdater = new DocumentBodyUpdater(m_remoteReference, m_localReference.MatchId, this.m_localPresenterContext.LibrarySession, this.m_remoteSessionContext.SessionManager);
			AddSubContractor(m_documentBodyUpdater);

            m_documentMediaDownloader = new DocumentMediaDownloader(((Model.Session.ISessionContext)this.m_localPresenterContext).MediaManager);
			m_documentMediaDownloader.IsEndOfChain = true;
			AddSubContractor(m_documentMediaDownloader);
		}

		protected override void ReleaseSubContractors()
		{
			base.ReleaseSubContractors();

			if (m_documentRetrievedWaitHandle != null)
			{
				m_documentRetrievedWaitHandle.Close();
				m_documentRetrievedWaitHandle.Dispose();
				m_documentRetrievedWaitHandle = null;
			}

			//(*) Be sure to release any matches. Retained lock will prevent DB transactions (file copy is applied as soon as lock is released --> need to use another approach for lock)
			ReleaseMatch(false);

			m_documentBodyUpdater = null;
			m_documentMediaDownloader = null;
		}

		protected override void OnSubcontractedJobCompleted(IBackgroundWorker job)
		{
			if (job == m_documentBodyUpdater)
			{
				// Feed the media downloader with the updated document
				m_documentBodyUpdater.UpdatedDocument.MediaRootDir = m_document.MediaRootDir;
				m_documentMediaDownloader.Document = m_documentBodyUpdater.UpdatedDocument;
			}

			base.OnSubcontractedJobCompleted(job);
		}
		
		#endregion
		
		private bool LoadLocalDocument()
		{
			try
			{
				LogHelper.LogInfo(Logger, "LocalDocumentToUpdateSyncJob - loading match");

                if (m_match == null)
                {
                    //Use Find because we want to retrieve a match that supposedly exists. Create if not found
                    m_match = m_localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindOrCreatePresenterItem(m_localReference) as PIMatch;

                    //Prevent unwanted modification to the local document
                    if (m_match.IsLocked)
                        throw new SynchronizationException(SynchronizationExceptionCode.LocalDocumentIsLocked);

                    m_match.AquireLock();
                    m_ismyLock = true;

                    //Handle relevant match events
                    m_match.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(OnMatchPropertyChanged);
                }

				//Get cancelled if match has been deleted
				if (m_match != null && m_match.State == Model.Presenter.PresenterItemStateEnum.Deleted)
				{
					LogHelper.LogWarning(Logger, "LocalDocumentToUpdateSyncJob - match state has state 'Deleted'");

					throw new SynchronizationException(SynchronizationExceptionCode.LocalDocumentHasBeenDeleted, null);
				}

				if (m_documentRetrievedWaitHandle == null)
					m_documentRetrievedWaitHandle = new EventWaitHandle(m_match.IsRetrieved, EventResetMode.ManualReset);

				m_document = m_match.Match;
				if (m_document == null)
					m_documentRetrievedWaitHandle.WaitOne();

				// Refresh in case it's been retrieved
				m_document = m_match.Match;

				LogHelper.LogInfo(Logger, string.Format("LocalDocumentToUpdateSyncJob - Local reference is {0}, remote counterpart reference is {1}", m_document.Id, m_document.RemoteDBId));

				//Save job status into match
				SynchronizationJobStatus jobStatus = new SynchronizationJobStatus();
				jobStatus.Job = this;
				m_match.JobStatus = jobStatus;
				
			}
			catch (Exception ex) when (!(ex is SynchronizationException))
			{
				Exception newEx = new Exception("LocalDocumentToUpdateSyncJob - unable to load match", ex) ;
				LogHelper.LogException(Logger, newEx);
				throw newEx;
			}

			return true;
		}
		
		private void OnMatchPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (BindableObject.IsProperty(sender, e, "IsRetrieved"))
			{
				//Release waiting handle if has been retrieved
				if (m_documentRetrievedWaitHandle != null)
					m_documentRetrievedWaitHandle.Set();
			}
			else if (BindableObject.IsProperty(sender, e, "State"))
			{
				//Cancel if match has been deleted
				if (m_match != null && m_match.State == Model.Presenter.PresenterItemStateEnum.Deleted)
				{
					LogHelper.LogWarning(Logger, "LocalDocumentToUpdateSyncJob - match state has switched to 'Deleted' --> Cancel job");

					this.Cancel();

					//Release waiting handle so the job does not stay blocked
					if (m_documentRetrievedWaitHandle != null)
						m_documentRetrievedWaitHandle.Set();
				}
			}
		}

        private void CommitDocument()
		{
			try
			{	
				LogHelper.LogInfo(Logger, "LocalDocumentToUpdateSyncJob - committing document");

                m_localPresenterContext.LibrarySession.Commit(m_documentBodyUpdater.UpdatedDocument, null);

				//Force the CommittedDocument and its associated local media to be re-retrieved. No risk of loosing info, because 
				//if anything local was changed since retrieval, the committed document wouldn't have applied the changes
				m_match.ResetMatch(false);
				IDocument newDocument = m_match.Match;

				ReleaseMatch(false);
			}
			catch (Exception ex)
			{
				Exception newEx = new Exception("LocalDocumentToUpdateSyncJob - Failed committing document", ex);
				LogHelper.LogException(Logger, newEx);
				throw newEx;
			}
		}

		private void ReleaseMatch(bool rollback)
		{	
			try
			{	
				if (m_match == null)
					return;

				if (rollback)
					m_match.ResetMatch(true);

				if (m_ismyLock)
				{
					m_match.ReleaseLock();
					m_ismyLock = false;
				}

				// Unhandle all the events
				m_match.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(OnMatchPropertyChanged);

				//Reset job status so it doesn't get saved in match
				m_match.JobStatus = null;
				m_match = null;
			}
			catch (Exception ex)
			{
				Exception newEx = new Exception("LocalDocumentToUpdateSyncJob - Failed releasing document", ex);
				LogHelper.LogException(Logger, newEx);
				throw newEx;
			}
		}

		/// <summary>
		/// Go over the media referenced from the committed document (through the media lister visitor)
		/// and delete all the media in the media root dir that were not referenced in this list.
		/// </summary>
		private void EraseUnreferencedMedias()
		{
			try
			{
				// pull all referenced media from the updated
				MediaListerVisitor mediaLister = new MediaListerVisitor(m_localPresenterContext.MediaManager);
                (m_documentBodyUpdater.UpdatedDocument as Library.Base.Document).Accept(mediaLister);

				// Get full path for comparison
				string rootDownloadDir = (m_document as Library.Base.Document).MediaRootDir;

                if (!Path.IsPathRooted(rootDownloadDir))
                    rootDownloadDir = m_localPresenterContext.MediaManager.GetFullPath(rootDownloadDir);
				
                //Aggregate the names of the existing document media not referenced in the updated/committed document. Those files are no longer used.
				List<string> extraFileNames = new List<string>();
				string[] medias = Directory.GetFiles(rootDownloadDir);
				foreach (string media in medias)
				{
					string mediaFileName = Path.GetFileName(media);
					if (!mediaLister.MediaList.Contains(mediaFileName))
					{
						extraFileNames.Add(media);
					}
				}
				
                //Delete the unused media files
				foreach (string destinationPath in extraFileNames)
				{
					File.Delete(destinationPath);
				}
			}
			catch (Exception ex)
			{
				//No fail if we catch any exception
				Exception newEx = new Exception("LocalDocumentToUpdateSyncJob - Failed to erase unreferenced media", ex);
				LogHelper.LogException(Logger, newEx);
			}
		}
	}
}
