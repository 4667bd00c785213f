/*
 * Uploads a tagging template's thumbnail as a single background transfer job, then points the
 * template at the uploaded copy. DoWorkInternal runs the steps in order: open a session keyed by
 * the template Guid and channel, queue the thumbnail job, start and await queued jobs, close the
 * session, then remap. QueueTransferJobs stores the job id in m_uploadJobId, and RemapMediaPaths
 * reads that job's credentials and target back, so it must come after queuing. Cancel picks
 * between stopping an idle worker, cancelling the running job and aborting the session.
 */
using System;
using System.IO;

using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Publishing
{
	public class TaggingTemplateMediaUploader : BackgroundTransferJobContractor
	{
		protected ITaggingTemplate m_targetDocument;
		protected IBackgroundUploadManager m_backgroundUploadManager;
		private long m_targetChannelId;
		protected string m_securityToken;
		protected IMediaManager m_mediaManager;

		public TaggingTemplateMediaUploader(
			ITaggingTemplate document, 
			IMediaManager mediaManager, 
			long targetChannelId,
			string securityToken, 
			IBackgroundUploadManager backgroundUploadManager)
			: base (backgroundUploadManager)
		{
			m_targetDocument = document;
			m_mediaManager = mediaManager;
			m_targetChannelId = targetChannelId;
			m_backgroundUploadManager = backgroundUploadManager;
			m_securityToken = securityToken;
			State = BackgroundWorkerState.Ready;
			Name = "TaggingTemplate Media Uploader";
		}

		/// <summary>
		/// Id of the thumbnail job. It is Guid.Empty until QueueTransferJobs runs, and
		/// RemapMediaPaths looks the job up by it.
		/// </summary>
		Guid m_uploadJobId = Guid.Empty;

		#region IBackgroundWorker API

		public override void Cancel()
		{
			LogInfo(string.Format("{0}: Cancel ({1})", GetType(), Id));

			// With no live worker thread, the job goes straight to Cancelled before Clear(true).
			if(m_workerThread == null || !m_workerThread.IsAlive)
			{
				State = BackgroundWorkerState.Cancelled;
				Clear(true);
				return;
			}

			State = BackgroundWorkerState.Canceling;

			// A live current job is cancelled and the method returns here, without aborting the
			// session or setting m_cancelEvent.
			if (CurrentJob != null && CurrentJob.IsAlive)
			{
				CurrentJob.Cancel();
				return;
			}

			if (m_backgroundUploadManager.IsSessionOpened(m_transferJobSessionId))
			{
				// Passed a count of 1 and no exception filters. AbortTransferSession logs its own
				// failures, so m_cancelEvent is still set below.
				RetryOnExceptionType(AbortTransferSession, null, null,  1);
			}
			m_cancelEvent.Set();
		}


		#endregion

		protected override void DoWorkInternal()
		{
			if(!m_backgroundUploadManager.IsSessionOpened(m_transferJobSessionId))
			{
				// Opens the session only when it is not already open, handing IsNetworkException
				// and a count of 3 to RetryOnExceptionType.
				RetryOnExceptionType(OpenTransferSession, IsNetworkException, IsNetworkException, 3);
				CheckUserRequest();
			}
			
			QueueTransferJobs();
			CheckUserRequest();

			// StartNextJob is called again only after WaitAsyncCallResponse returns, so jobs are
			// started one at a time.
			while (StartNextJob())
			{
				base.WaitAsyncCallResponse(true);
				CheckUserRequest();
			}

			if(m_backgroundUploadManager.IsSessionOpened(m_transferJobSessionId))
			{
				RetryOnExceptionType(CloseTransferSession, IsNetworkException, IsNetworkException, 3);
				CheckUserRequest();
			}

			// Comes last because it reads the queued job's Target and Credentials.
			RemapMediaPaths();
			CheckUserRequest();
		}

	   protected virtual void OpenTransferSession()
		{
			m_backgroundUploadManager.OpenSessionForContentPool(m_transferJobSessionId, m_targetDocument.Guid, m_targetChannelId, m_securityToken);
		}

		[Obsolete]
		private void OnSessionOpened(object sender, Guid sessionId, Exception error)
		{
			// Unsubscribes itself before acting. A non-null error is kept in Error before the
			// response is acknowledged.
			m_backgroundUploadManager.SessionOpened -= OnSessionOpened;
			if(error != null)
			{
				Error = error;
			}
			base.AcknowledgeAsyncCallResponse();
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
			base.AcknowledgeAsyncCallResponse();
		}

		protected void AbortTransferSession()
		{
			// Any exception is logged and swallowed, so a failed abort does not stop Cancel from
			// reaching m_cancelEvent.Set().
			try
			{
				m_backgroundUploadManager.AbortSession(m_transferJobSessionId);
			}
			catch(Exception ex)
			{
				LogError("Failed abort of transfer upload session", ex);
			}
		}

		[Obsolete]
		private void OnSessionAborted(object sender, Guid sessionId, Exception error)
		{
			m_backgroundUploadManager.SessionAborted -= OnSessionAborted;
			Cancel();
		}


		protected void EnsureThreadUICulture()
		{
		}

		protected override void QueueTransferJobs()
		{
			EnsureThreadUICulture();

			// Thumbnail may be relative or absolute. A null Thumbnail would make the Uri
			// constructor throw, and TaggingTemplateUploader books this job only for a non-empty
			// Thumbnail.
			var thumbnail = new Uri(m_targetDocument.Thumbnail, UriKind.RelativeOrAbsolute);

			var job = m_backgroundUploadManager.CreateJobInSession(m_transferJobSessionId);
			if (!thumbnail.IsAbsoluteUri)
			{
				thumbnail = m_mediaManager.GetAbsoluteUri(thumbnail);
			}

			// Only the file name becomes the target, made web-safe by GetSafeNameForWeb. The
			// source's folders are dropped.
			var thumbTarget = Path.GetFileName(thumbnail.LocalPath);
			thumbTarget = Renmevik.Publishing.BackgroundTransferService.BackgroundUploadManager.GetSafeNameForWeb(thumbTarget);

			job.Assign(thumbnail.LocalPath, thumbTarget);
			job.Name = "Thumbnail Upload";
			job.Description = m_targetDocument.Thumbnail;

			m_uploadJobId = job.Id;

			RegisterToJobsInSession(m_transferJobSessionId);
		}

		private static string UrlPathEncode(string path)
		{
			// EscapeDataString escapes spaces and reserved characters, slashes included, and then
			// spaces become '+'. For example, "my thumb.png" gives "my%20thumb.png" and then
			// "my+thumb.png", while a literal '+' stays as %2B.
			return Uri.EscapeDataString(path).Replace("%20", "+");
		}

		protected override void RemapMediaPaths()
		{
			// Finds the job queued by QueueTransferJobs. Its Credentials supply the validated root
			// folder that becomes MediaRootDir.
			IBackgroundTransferJob job = m_backgroundUploadManager.GetJob(m_uploadJobId);
			IBackgroundTransferCredentials bTCredentials = job.Credentials;
			if (bTCredentials == null)
			{
				throw ExceptionFactory.CreateException("No credentials");
			}
			m_targetDocument.MediaRootDir = bTCredentials.ValidatedRootFolder;

			var thumbRemap = UrlPathEncode(job.Target);
			LogHelper.LogInfo(Logger,
				string.Format("Remapping tagging thumbnail {0} --> {1}", job.Source, thumbRemap));
			// Replaces the local thumbnail reference with the encoded target name.
			m_targetDocument.Thumbnail = thumbRemap;
		}
	}
}
