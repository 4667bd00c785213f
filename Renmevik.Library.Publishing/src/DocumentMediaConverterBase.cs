/*
 * Abstract background job that converts a document's media through a media conversion manager, one
 * conversion job at a time. Each instance tags its jobs with its own session Guid. The worker lets
 * the subclass queue jobs, then repeatedly starts the next startable job and blocks until the
 * job's completion or failure handler acknowledges; when none is left, the subclass remaps media
 * paths. Suspend and Cancel act on the running conversion job when there is one, and job state
 * changes call back into them. Clear deletes output files unless the chain ended successfully,
 * then removes the session's jobs.
 */
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing.Resources;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.Session;
using Renmevik.Publishing.MediaConversionService;
using System;
using System.IO;

namespace Renmevik.Library.Publishing
{
	public abstract class DocumentMediaConverterBase : PublishingJobImp, IDocumentMediaConverter
	{
		#region Private members

		protected IMediaConversionManager m_mediaConversionManager;
		protected Document m_sourceDocument;
		protected IMediaManager m_mediaManager;
		protected EncodingProfiles m_encodingProfiles;
		protected ThumbnailSettings m_thumbnailSettings;
		protected string m_destinationFolder;

		protected IMediaConversionJob m_currentJob;

		// Guid to uniquely identify conversion jobs launched by this converter instance so that no other converter relies on them
		// or inadvertently modifies them
		protected Guid m_conversionJobSessionId = Guid.Empty;

		protected const bool AreMediaConversionJobSuspendable = true;
		#endregion

		#region Construction

		public DocumentMediaConverterBase(IMediaManager mediaManager, IMediaConversionManager mediaConversionManager = null)
		{
			m_mediaManager = mediaManager;
			// With no manager given, the shared MediaConversionManager.Instance is used.
			m_mediaConversionManager = (mediaConversionManager != null) ? mediaConversionManager : MediaConversionManager.
				Instance;

			m_conversionJobSessionId = Guid.NewGuid();
			ConvertVideos = true;
			ConvertThumbnails = false;

			State = BackgroundWorkerState.Initialized;
			Name = LibraryPublishingStrings.IDS_JOBNAME_MEDIACONV;
			Description = Name;
		}

		#endregion

		#region Public interface

		public EncodingProfiles EncodingProfiles
		{
			set
			{
				// Settings are read by the worker thread, so changing them while it runs is
				// refused.
				if (IsAlive)
				{
					throw new InvalidOperationException("DocumentMediaConverter: Attempting to modify settings while in running state");
				}
				m_encodingProfiles = value;
			}
		}

		public ThumbnailSettings ThumbnailSettings
		{
			set
			{
				if (IsAlive)
				{
					throw new InvalidOperationException("DocumentMediaConverter: Attempting to modify settings while in running state");
				}
				m_thumbnailSettings = value;
			}
		}

		public VideoAudioEncodingProfile VideoAudioEncodingProfile { get; set; }

		public string SoftwareCopyrightSignature { get; set; }

		public string DestinationFolder
		{
			protected get
			{
				return m_destinationFolder;
			}
			set
			{
				if (IsAlive)
				{
					throw new InvalidOperationException("DocumentMediaConverter: Attempting to modify settings while in running state");
				}
				m_destinationFolder = value;
			}
		}

		public bool ConvertThumbnails { get; set; }

		public bool ConvertVideos { get; set; }

		public override double Progress
		{
			get
			{
				// Reports the ratio for the whole conversion session, not just the current job.
				IConversionJobSession session = m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId);
				return session.SessionProgress.Ratio;
			}
		}

		#endregion

		#region Protected implementation
	
		/// <summary>
		/// Worker method containing the activity to be done within the background thread
		/// To be overridden by subclasses
		/// </summary>
		protected override void DoWorkInternal()
		{
			State = BackgroundWorkerState.Running;

			QueueConversionJobs();
			CheckUserRequest();

			// Each pass starts one job and waits for its handler to acknowledge; CheckUserRequest
			// between passes handles suspend and cancel requests. The loop ends once no job in the
			// session is in a startable state.
			while (StartNextJob())
			{
				WaitAsyncCallResponse(true);
				CheckUserRequest();
			}

			// Runs only after every conversion has left the startable states, so the target files
			// exist for the remapping.
			RemapMediaPaths();

			CheckUserRequest();
		}

		protected abstract void RemapMediaPaths();
		protected abstract void QueueConversionJobs();

		#endregion

		#region Job implementation

		public override void Resume()
		{
			// Resumes the worker before the conversion job, so the worker is ready when the job
			// finishes.
			base.Resume();
			// resume task if suspended, which it usually should be
			if (m_currentJob != null && m_currentJob.State == ConversionJobState.Suspended)
			{
				m_currentJob.Resume();
			}
		}

		public override void Suspend()
		{
			LogInfo(string.Format("{0}: Suspend ({1})", GetType(), Id));

			// With no live worker thread there is nothing to interrupt, so the state is set
			// directly.
			if (m_workerThread == null || m_workerThread.IsAlive == false)
			{
				// is resumed or done
				State = BackgroundWorkerState.Suspended;
				return;
			}

			State = BackgroundWorkerState.Suspending;

			// If the job then reports Suspended through OnConversionJobModified, Suspend runs
			// again; the job is no longer Running, so that call reaches the suspend events.
			if (m_currentJob != null && m_currentJob.State == ConversionJobState.Running)
			{
				m_currentJob.Suspend();
				return;
			}

			m_resumeEvent.Reset();
			m_suspendEvent.Set();
		}

		public override void Cancel()
		{
			LogInfo(string.Format("{0}: Cancel ({1})", GetType(), Id));

			if (m_workerThread == null || m_workerThread.IsAlive == false)
			{
				// is not alive
				State = BackgroundWorkerState.Canceled;
				Clear(true);
				return;
			}

			State = BackgroundWorkerState.Canceling;

			// we'll poll the state of our jobs very regularly so this should unblock our current job, if any
			if (m_currentJob != null && m_currentJob.State != ConversionJobState.Canceled)
			{
				// If the job then reports Canceled, its handlers call Cancel again, and that
				// second call falls through to m_cancelEvent because the job is already Canceled.
				m_currentJob.Cancel();
				return;
			}
			
			// sharpen our reflex, hopefully we've identified a break in the sequence of tasks
			m_cancelEvent.Set();
		}

		public override void Clear(bool nuke)
		{
			// don't delete output files if job has succesfully completed
			if (IsEndOfChain == false || nuke)
			{
				ClearFiles();
			}

			// Files are cleared before the jobs are removed, because ClearFiles finds the targets
			// by enumerating the session's jobs.
			RemoveConversionJobs();

			base.Clear(nuke);
		}

		protected override void ConcludeWork()
		{
			// job is done
			base.Clear(false);
			// base.Clear(false) runs first, so the output files and jobs remain for the next job
			// in the chain.
			State = BackgroundWorkerState.Done;
			NotifyBackgroundWorkCompleted();
		}

		protected void RemoveConversionJobs()
		{
			// Remove event listeners
			foreach (IMediaConversionJob job in m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId))
			{
				// Handlers are detached before the manager drops the jobs, so removed jobs no
				// longer call into this converter.
				job.ConversionJobModified -= OnConversionJobModified;
				job.ConversionJobFailed -= OnConversionJobFailed;
				job.ConversionJobCompleted -= OnConversionJobCompleted;
			}

			m_mediaConversionManager.RemoveJobsOfSession(m_conversionJobSessionId);
		}

		public virtual void ClearFiles()
		{
			foreach (var job in m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId))
			{
				// Jobs without a target, or whose output was never written, are skipped.
				if (job.Target != null && File.Exists(job.Target.LocalPath))
				{
					LogInfo(string.Format("DocumentMediaConverter: deleting generated/converted file {0}", job.Target.LocalPath));
					File.Delete(job.Target.LocalPath);
				}
			}
		}

		#endregion

		#region Private Implementation

		protected bool StartNextJob()
		{
			// find job in a state able to be processed
			foreach (IMediaConversionJob job in m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId))
			{
				// Completed jobs do not match, so each completed job is started only once; a
				// Canceled or Repairing job is started again.
				if (job.State == ConversionJobState.Initialized
					|| job.State == ConversionJobState.Canceled
					|| job.State == ConversionJobState.Repairing)
				{
					// found job
					m_currentJob = job;
					// Reset comes before Resume, so an acknowledgement from a job that finishes at
					// once is not lost.
					ResetAsyncCallResponse();
					m_currentJob.Resume();
					Name = m_currentJob.DisplayName;
					Description = m_currentJob.Description;
					return true;
				}
			}
			return false;
		}

		// internal between converter and individual conversion jobs
		protected void OnConversionJobCompleted(IMediaConversionJob job)
		{
			try
			{
				// Only Completed releases the worker here; Canceled goes through Cancel, and any
				// other state leaves the worker waiting. An exception is stored as Error and still
				// acknowledged, so the worker is not left blocked.
				if (job.State == ConversionJobState.Completed)
				{
					AcknowledgeAsyncCallResponse();
				}
				else if (job.State == ConversionJobState.Canceled)
				{
					Cancel();
				}
			}
			catch (Exception e)
			{
				Error = e;
				AcknowledgeAsyncCallResponse();
			}
		}

		protected void OnConversionJobFailed(IMediaConversionJob job)
		{
			// i.e. no retry this time
			Error = job.Error;
			AcknowledgeAsyncCallResponse();
		}

		protected void OnConversionJobModified(IMediaConversionJob job, string propertyName)
		{
			// Property names are matched as exact strings; any other name is ignored.
			if (propertyName == "Description")
			{
				Description = job.Description;
			}
			else if (propertyName == "DisplayName")
			{
				Name = job.DisplayName;
			}
			else if (propertyName == "Progress")
			{
				NotifyBackgroundWorkModified("Progress");
			}
			else if (propertyName == "State")
			{
				// Forwarding the job's own Suspended or Canceled state keeps this worker's state
				// in step with a job that was paused or stopped.
				if (job.State == ConversionJobState.Suspended)
				{
					Suspend();
				}
				else if (job.State == ConversionJobState.Canceled)
				{
					Cancel();
				}
			}
		}
		#endregion
	}
}
