/*
 * Keeps one process-wide queue of document publishing jobs and starts one at a time on background
 * tasks. Scheduling wraps a configured DocumentPublisher in a PublishingJobItem and queues it.
 * Only the current item is subscribed to completion, failure and modification events, and these
 * pick the next item whose publisher is Ready. The scheduler's own state follows network
 * availability and whether the application is in the background: it suspends the current job when
 * it cannot run and resumes it when it can. Initialize must be called before scheduling, because
 * it supplies the session contexts and lifecycle source read for every job.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;

using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing.Resources;
using Renmevik.Model.Session;
using Renmevik.Model.LibraryExtension;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Publishing.MediaConversionService;

namespace Renmevik.Library.Publishing
{
	public class DocumentPublisherScheduler :
		BindableObject,
		IDocumentPublisherScheduler
	{
		#region Instance member variables
		private List<PublishingJobItem> m_publishingJobs = new List<PublishingJobItem>();
		private Guid m_publishingSessionId = Guid.Empty;
		private ISessionContext m_localSessionContext;
		private ISessionContext m_remoteSessionContext;
		private IApplicationLifeCycle m_applicationLifeCycle;
		private SchedulerState m_state;
		private PublishingJobItem m_currentJobItem;
		#endregion

		/// <summary>
		/// The nested class's static constructor runs on first access to Instance, so the scheduler
		/// is created lazily and exactly once.
		/// </summary>
		private class Nested
		{
			#region Constructors
			public Nested()
			{
			}
			#endregion

			#region Static member variables
			internal static readonly DocumentPublisherScheduler s_instance;
			#endregion
			#region Static constructors
			static Nested()
			{
				s_instance = new DocumentPublisherScheduler();
			}
			#endregion
		}
		/// <summary>
		/// Fires when a publishing job has completed
		/// </summary>
		public event PublishingJobCompletedHandler PublishingJobCompleted;
		public event PublishingJobFailedHandler PublishingJobFailed;
		/// <summary>
		/// Gets the single instance of the publishing scheduler
		/// </summary>
		public static DocumentPublisherScheduler Instance
		{
			get
			{
				return Nested.s_instance;
			}
		}

		#region Constructors
		/// <summary>
		/// Constructor
		/// </summary>
		private DocumentPublisherScheduler()
		{
			State = SchedulerState.Idle;
		}
		/// <summary>
		/// Initializes the scheduler
		/// </summary>
		public void Initialize(ISessionContext localSessionContext, ISessionContext remoteSessionContext, IApplicationLifeCycle applicationLifeCycle)
		{
			m_localSessionContext = localSessionContext;
			m_remoteSessionContext = remoteSessionContext;
			NetworkInformation.Instance.PropertyChanged += OnNetworkStateChanged;
			m_applicationLifeCycle = applicationLifeCycle;
			(m_applicationLifeCycle as INotifyPropertyChanged).PropertyChanged += OnApplicationLifeCycleChanged;
			// This sets the first state from current conditions before any job is queued.
			EvalState();
		}
		#endregion
		#region IDocumentPublisherScheduler Members
		public IComponentLogger Logger { get; set; }

		public SchedulerState State
		{
			get { return m_state; }
			// Each real transition is logged and raises a change notification; setting the same
			// value again does nothing.
			private set
			{
				if (m_state == value)
					return;
				LogHelper.LogInfo(Logger, string.Format("DataPublisherScheduler: switching state from {0} to {1}",State,value));
				m_state = value;
				RaisePropertyChanged("State");
			}
		}
		
		public IReadOnlyList<PublishingJobItem> PublishingJobs
		{
			get { return m_publishingJobs; }
		}

		/// <summary>
		/// BackgroundUploadManager is assigned before AutomaticLoginInfo because only guarded
		/// setters re-run preparation, and the last one must see every input. The returned value is
		/// the publisher's Id, which is also what PublishingJobItem.Id exposes.
		/// </summary>
		public Guid SchedulePublishingFor(Document document, long collectionId, long channelId, KeywordList keywords = null)
		{
			Guid publisherJobId = Guid.NewGuid();
			DocumentPublisher documentPublisher = new DocumentPublisher();
			documentPublisher.Document = document;
			documentPublisher.TargetCollection = collectionId;
			documentPublisher.ChannelId = channelId;
			documentPublisher.Keywords = keywords;
			documentPublisher.LibrarySession = m_localSessionContext.LibrarySession;
			documentPublisher.MediaManager = m_localSessionContext.MediaManager;
			documentPublisher.SessionManager = m_remoteSessionContext.SessionManager;
			documentPublisher.BackgroundUploadManager = AmazonS3UploadManager.Instance;
			documentPublisher.AutomaticLoginInfo = new AutomaticLoginInfo { AutomaticLoginId = m_remoteSessionContext.SessionManager.AutomaticLoginId, ClientAppInfo = new ClientAppInfo() };
			documentPublisher.Logger = Logger;
			PublishingJobItem item = new PublishingJobItem();
			item.PublisherJob = documentPublisher;
			QueueJob(item);
			return documentPublisher.Id;
		}
		

		/// <summary>
		/// Replaces the publisher of a queued job with a fresh one, and starts it if no job is current
		/// </summary>
		public void Reschedule(PublishingJobItem jobItem)
		{
			if (!m_publishingJobs.Contains(jobItem))
			{
				throw new ArgumentException("DocumentPublisherScheduler.Reschedule: Only jobs in the queue can be resubmitted");
			}
			// A new publisher is built because a publisher's settings cannot change while it is
			// alive. The PublisherJob setter moves the item's subscriptions to the new one.
			DocumentPublisher documentPublisher = new DocumentPublisher();
			documentPublisher.Document = jobItem.PublisherJob.Document;
			documentPublisher.TargetCollection = jobItem.PublisherJob.TargetCollection;
			documentPublisher.ChannelId = jobItem.PublisherJob.ChannelId;
			documentPublisher.Keywords = jobItem.PublisherJob.Keywords;
			documentPublisher.LibrarySession = m_localSessionContext.LibrarySession;
			documentPublisher.MediaManager = m_localSessionContext.MediaManager;
			documentPublisher.SessionManager = m_remoteSessionContext.SessionManager;
			documentPublisher.BackgroundUploadManager = AmazonS3UploadManager.Instance;
			documentPublisher.AutomaticLoginInfo = new AutomaticLoginInfo { AutomaticLoginId = m_remoteSessionContext.SessionManager.AutomaticLoginId, ClientAppInfo = new ClientAppInfo() };
			documentPublisher.Logger = Logger;
			jobItem.PublisherJob = documentPublisher;
			if (CurrentJobItem == null)
				StartNextJobOnCondition();
		}
		/// <summary>
		/// Removes everything from the queue
		/// </summary>
		public void Clear()
		{
			UnqueueAllJobs();
		}
		/// <summary>
		/// The running job is suspended rather than cancelled, so Run can later restart it through
		/// Resume.
		/// </summary>
		protected void Pause()
		{
			if (State == SchedulerState.Paused)
				return;
			if (CurrentJobItem != null && CurrentJobItem.PublisherJob.IsRunning)
				CurrentJobItem.PublisherJob.Suspend();
			State = SchedulerState.Paused;
		}
		/// <summary>
		/// Does nothing when Running or Idle. From any other state it passes through Resuming, then
		/// restarts the current job or picks the next one.
		/// </summary>
		protected void Run()
		{
			if (State == SchedulerState.Running || State == SchedulerState.Idle)
				return;
			State = SchedulerState.Resuming;
			StartNextJobOrResumeCurrent();
		}
		/// <summary>
		/// Only the current job is cancelled; queued jobs are simply dropped. EvalState then
		/// immediately replaces Cancelled with Idle or Paused.
		/// </summary>
		public void Cancel()
		{
			if (CurrentJobItem != null)
			{
				CurrentJobItem.PublisherJob.Cancel();
				CurrentJobItem = null;
			}
			UnqueueAllJobs();
			State = SchedulerState.Cancelled;
			EvalState();
		}
		/// <summary>
		/// The result is Running when CanRun is true and there is a current item, Idle when CanRun
		/// is true with no current item, and Paused otherwise.
		/// </summary>
		protected void EvalState()
		{
			if (CanRun && CurrentJobItem != null)
			{
				State = SchedulerState.Running;
				return;
			}
			if (CanRun)
			{
				State = SchedulerState.Idle;
				return;
			}
			State = SchedulerState.Paused;
		}
		#endregion

		#region Instance properties
		protected PublishingJobItem CurrentJobItem
		{
			get
			{
				return m_currentJobItem;
			}
			// The old item is unsubscribed before the new one is subscribed, so handlers fire only
			// for the current job.
			set
			{
				if (value == m_currentJobItem)
					return;
				if (m_currentJobItem != null)
					UnregisterJob(m_currentJobItem);
				m_currentJobItem = value;
				if (m_currentJobItem != null)
					RegisterJob(m_currentJobItem);
			}
		}
		#endregion

		#region Instance methods
		/// <summary>
		/// Returns the first item in queue order whose publisher is Ready. Finished, failed or
		/// unprepared items are skipped but stay in the list.
		/// </summary>
		private PublishingJobItem SelectNextJob()
		{
			if (m_publishingJobs.Count == 0)
				return null;
			foreach (PublishingJobItem publisherJobItem in m_publishingJobs)
			{
				if (publisherJobItem.PublisherJob.State == BackgroundWorkerState.Ready)
					return publisherJobItem;
			}
			return null;
		}
		private void StartNextJobOnCondition()
		{
			if (State == SchedulerState.Paused)
				return;
			StartNextJob();
		}
		private void StartNextJob()
		{
			CurrentJobItem = SelectNextJob();
			if (CurrentJobItem != null)
			{
				StartJob(CurrentJobItem);
				State = SchedulerState.Running;
			}
			else
				State = SchedulerState.Idle;
		}
		private void StartJob(PublishingJobItem jobItem)
		{
			// Resume runs on a thread-pool task, so callers set the scheduler state without
			// waiting for the job.
			Task.Run( ()=>
				{
					jobItem.PublisherJob.Resume();
				});
		}
		private void StartNextJobOrResumeCurrent()
		{
			if (CurrentJobItem != null)
			{
				StartJob(CurrentJobItem);
				State = SchedulerState.Running;
			}
			else
				StartNextJobOnCondition();
		}
		protected void QueueJob(PublishingJobItem jobItem)
		{
			m_publishingJobs.Add(jobItem);
			DumpLog();
			if (CurrentJobItem == null)
				StartNextJobOnCondition();
			RaisePropertyChanged("PublishingJobs");
		}
		protected void UnqueueJob(PublishingJobItem jobItem)
		{
			if (m_publishingJobs.Contains(jobItem))
			{
				m_publishingJobs.Remove(jobItem);
				DumpLog();
				RaisePropertyChanged("PublishingJobs");
			}
		}
		protected void UnqueueAllJobs()
		{
			m_publishingJobs.Clear();
			DumpLog();
			RaisePropertyChanged("PublishingJobs");
		}
		protected void DumpLog()
		{
			LogHelper.LogInfo(Logger, string.Format("DataPublisherScheduler: State: {0}",State));
			LogHelper.LogInfo(Logger, string.Format("DataPublisherScheduler: Nbr of jobs: {0}", m_publishingJobs.Count));
			int i = 0;
			foreach (PublishingJobItem job in m_publishingJobs)
			{
				LogHelper.LogInfo(Logger, string.Format("Job #{0}: Name: {1} State: {2}", i,job.Name,job.State));
				++i;
			}
		}
		protected void RegisterJob(PublishingJobItem jobItem)
		{
			jobItem.PublisherJob.BackgroundWorkCompleted += OnPublishingJobCompleted;
			jobItem.PublisherJob.BackgroundWorkModified += OnPublishingJobModified;
			jobItem.PublisherJob.BackgroundWorkFailed += OnPublishingJobFailed;
		}
		protected void UnregisterJob(PublishingJobItem jobItem)
		{
			jobItem.PublisherJob.BackgroundWorkCompleted -= OnPublishingJobCompleted;
			jobItem.PublisherJob.BackgroundWorkModified -= OnPublishingJobModified;
			jobItem.PublisherJob.BackgroundWorkFailed -= OnPublishingJobFailed;
		}

		#region Connection and network handling
		/// <summary>
		/// When CanRun is true, a Paused or Idle scheduler calls Run; when it is false, a Running
		/// or Idle scheduler calls Pause.
		/// </summary>
		protected void AppAndNetworkStateToTransportState()
		{
			if (CanRun)
			{
				if (State == SchedulerState.Paused || State == SchedulerState.Idle)
					Run();
			}
			if (!CanRun)
			{
				if (State == SchedulerState.Running || State == SchedulerState.Idle)
					Pause();
			}
		}
		protected bool CanRun
		{
			get
			{
				// For example, network up with the app in the foreground gives true; losing the
				// network or moving the app to the background gives false.
				return NetworkInformation.Instance.IsNetworkAvailable && !m_applicationLifeCycle.IsInBackground;
			}
		}
		#endregion
		#endregion

		#region Instance methods : Utility methods
		protected PublishingJobItem JobItemOfJob(IDocumentPublisher job)
		{
			// Compares against the Id of each item's current publisher and returns null when none
			// matches.
			return m_publishingJobs.Find((jobItem) => { return jobItem.Id == job.Id; });
		}
		#endregion

		#region Notfication handlers
		protected virtual void OnNetworkStateChanged(object sender, PropertyChangedEventArgs e)
		{
			// Changes to either Wi-Fi or general availability trigger re-evaluation, although
			// CanRun reads only IsNetworkAvailable.
			if (IsProperty(sender, e, "IsWifiNetworkAvailable") || IsProperty(sender, e, "IsNetworkAvailable"))
				AppAndNetworkStateToTransportState();
		}
		protected virtual void OnApplicationLifeCycleChanged(object sender, PropertyChangedEventArgs e)
		{
			if (!IsProperty(sender, e, "IsInBackground"))
				return;
			// The re-evaluation runs on a separate task, not on the thread that raised the
			// lifecycle change.
			Task task = new Task(() =>
			{
				AppAndNetworkStateToTransportState();
			});
			task.Start();
		}
		protected virtual void OnPublishingJobCompleted(IBackgroundWorker worker)
		{
			if (PublishingJobCompleted!=null)
				PublishingJobCompleted(worker as IDocumentPublisher);
			StartNextJobOnCondition();
		}
		protected virtual void OnPublishingJobModified(IBackgroundWorker worker, string property)
		{
			// A job moving into the Error state also advances the queue, alongside the Failed
			// event path.
			if (property=="State" && worker.State == BackgroundWorkerState.Error)
			{
				StartNextJobOnCondition();
			}
		}
		protected virtual void OnPublishingJobFailed(IBackgroundWorker worker)
		{
			NotifyJobFailed(worker);
			StartNextJobOnCondition();
		}
		protected void NotifyJobFailed(IBackgroundWorker worker)
		{
			PublishingJobFailed?.Invoke(worker as IDocumentPublisher, worker.Error);
		}
		#endregion
	}
}
