/*
 * Publishes one local document to a remote collection as a chain of sub-jobs run by the
 * PublishingJobContractor base. Each guarded setter calls TryPrepare. Once every required input is
 * present, TryPrepare creates an empty target document and books the sub-jobs: optional login,
 * optional media download, image creation, optional settings retrieval and conversion, quota
 * check, upload and optional local media removal. As sub-jobs finish, OnSubcontractedJobCompleted
 * passes their results along: the source content and keywords go into the target document, and
 * encoding settings go into the converter. PublishingJobItem mirrors a publisher's state, progress
 * and error for data binding.
 */
using System;
using System.IO;

using Renmevik.Common;
using Renmevik.Model.Session;
using Renmevik.DCPSecurity.Base;
using IDocumentLocal = Renmevik.Library.Base.Document;
using Renmevik.Library.Base;
using Renmevik.Component.ReporterLib;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Model.LibraryExtension;

namespace Renmevik.Library.Publishing
{
	/// <summary>
	/// Orchestrates all publishing phases of a local document to a team archive.
	/// </summary>
	public class DocumentPublisher : PublishingJobContractor, IDocumentPublisher
	{
		#region Instance member variables
		private LocalMediaDownloader m_localMediaDownloader;
		private LocalMediaRemover m_localMediaRemover;
		private DocumentImageCreator m_documentImageCreator;
		private IDocumentUploader m_documentUploader;
		private QuotaValidator m_quotaValidator;
		private IDocumentMediaConverter m_documentConverter;
		private IConversionSettingsRetriever m_settingsRetriever;
		private IDocumentLocal m_sourceDocument;
		private IDocument m_publishedDocument;
		private ISessionManager m_sessionManager;
		private ILoginJob m_loginJob;
		private AutomaticLoginInfo m_automaticLoginInfo;
		private IMediaManager m_mediaManager;
		private ILibrarySession m_librarySession;
		private const string TmpDirectoryName = "Conversion";

		#region State management v2
		/// <summary>
		/// The value -1 marks an unset channel or collection, and TryPrepare treats it as missing.
		/// </summary>
		private long m_targetChannelId = -1;
		private long m_targetCollectionId = -1;
		private bool m_convertThumbnails = true;
		private bool m_convertVideos = true;
		#endregion
		#endregion

		#region Constructors
		/// <summary>
		/// Both flags already start as true, so these assignments hit the equality guard and do not
		/// call TryPrepare.
		/// </summary>
		public DocumentPublisher()
		{
			ConvertThumbnails = true;
			ConvertVideos = true;
		}
		#endregion

		#region IPublishingService Members
		public IDocumentLocal Document
		{
			get { return m_sourceDocument; }
			// Like the other guarded setters here, this one does nothing when the value is equal;
			// otherwise it stores the value and re-runs TryPrepare, which throws while the job is
			// alive. This setter also renames the job after the document.
			set
			{
				if (m_sourceDocument == value)
					return;
				m_sourceDocument = value;
				Name = m_sourceDocument.Name;
				TryPrepare();
			}
		}
		#region State management v2
		public IMediaManager MediaManager
		{
			get { return m_mediaManager; }
			set
			{
				if (m_mediaManager == value)
					return;
				m_mediaManager = value;
				TryPrepare();
			}
		}
		public ILibrarySession LibrarySession
		{
			get { return m_librarySession; }
			set
			{
				if (m_librarySession == value)
					return;
				m_librarySession = value;
				TryPrepare();
			}
		}
		/// <summary>
		/// This property is not guarded, so setting it does not re-run TryPrepare. TryPrepare's
		/// readiness test and the uploader booking both read it, so it must be set before a later
		/// guarded setter triggers preparation.
		/// </summary>
		public IBackgroundUploadManager BackgroundUploadManager { get; set; }
		public bool ConvertThumbnails
		{
			get { return m_convertThumbnails; }
			set
			{
				if (m_convertThumbnails == value)
					return;
				m_convertThumbnails = value;
				TryPrepare();
			}
		}
		public bool ConvertVideos
		{
			get { return m_convertVideos; }
			set
			{
				if (m_convertVideos == value)
					return;
				m_convertVideos = value;
				TryPrepare();
			}
		}
		/// <summary>
		/// Output only: the remote URL of the published document, or null if it hasn't been published yet.
		/// </summary>
		public string RemoteDocumentURL
		{
			get;
			private set;
		}
		public long TargetCollection
		{
			get { return m_targetCollectionId; }
			set
			{
				if (m_targetCollectionId == value)
					return;
				m_targetCollectionId = value;
				TryPrepare();
			}
		}
		public ISessionManager SessionManager
		{
			get { return m_sessionManager; }
			set
			{
				if (m_sessionManager == value)
					return;
				m_sessionManager = value;
				TryPrepare();
			}
		}
		#endregion
		public AutomaticLoginInfo AutomaticLoginInfo
		{
			get { return m_automaticLoginInfo; }
			set
			{
				if (m_automaticLoginInfo == value)
					return;
				m_automaticLoginInfo = value;
				TryPrepare();
			}
		}
		public long ChannelId
		{
			get { return m_targetChannelId; }
			set
			{
				if (m_targetChannelId == value)
					return;
				m_targetChannelId = value;
				TryPrepare();
			}
		}
		public KeywordList Keywords { get; set; }
		/// <summary>
		/// The copyright signature that the video conversion overlays.
		/// </summary>
		public string SoftwareCopyrightSignature { get; set; }
		#endregion

		public override void Resume()
		{
			base.Resume();
		}
		/// <summary>
		/// The method first releases any earlier booking, so each successful TryPrepare rebuilds
		/// the chain from scratch. The converter, quota validator and uploader are given
		/// m_publishedDocument while it is still empty; its content arrives only when
		/// DocumentImageCreator completes.
		/// </summary>
		protected override void BookSubContractors()
		{
			ReleaseSubContractors();
			// Login Job spawn
			if (AutomaticLoginInfo != null)
			{
				// A login sub-job is added only when automatic login data exists and there is no
				// session or no security token yet.
				if (m_sessionManager == null || string.IsNullOrEmpty(m_sessionManager.SecurityToken))
				{
					m_loginJob = new LoginJob(m_sessionManager, AutomaticLoginInfo);
					AddSubContractor(m_loginJob);
				}
			}
			// LocalMediaDownloader spawn
			bool documentRequiresDownload = m_sourceDocument is IDocument && !(m_sourceDocument as IDocument).MediaAreLocal;
			if (documentRequiresDownload)
			{
				m_localMediaDownloader = new LocalMediaDownloader(m_sourceDocument, MediaManager);
				m_localMediaDownloader.WorkLoad = 5;
				AddSubContractor(m_localMediaDownloader);
			}
			// DocumentImageCreator spawn
			m_documentImageCreator = new DocumentImageCreator(MediaManager);
			m_documentImageCreator.Document = m_sourceDocument;
			m_documentImageCreator.WorkLoad = 5;
			AddSubContractor(m_documentImageCreator);
			// DocumentConverter spawn
			if (ConvertVideos || ConvertThumbnails)
			{
				// The converter is booked without encoding profiles or thumbnail settings; these
				// are copied in from this retriever when it completes.
				m_settingsRetriever = new ConversionSettingsRetriever();
				m_settingsRetriever.SessionManager = m_sessionManager;
				m_settingsRetriever.ChannelId = ChannelId;
				m_settingsRetriever.WorkLoad = 1;
				AddSubContractor(m_settingsRetriever);
				m_documentConverter = new DocumentMediaConverter(m_publishedDocument as Document, MediaManager, null);
				m_documentConverter.ConvertThumbnails = ConvertThumbnails;
				m_documentConverter.ConvertVideos = ConvertVideos;
				m_documentConverter.WorkLoad = 20;
				// Create working dir
				string converterworkingdir = Path.Combine(Path.GetTempPath(), TmpDirectoryName);
				if (!Directory.Exists(converterworkingdir))
				{
					Directory.CreateDirectory(converterworkingdir);
				}
				m_documentConverter.DestinationFolder = converterworkingdir;
				m_documentConverter.SoftwareCopyrightSignature = SoftwareCopyrightSignature;

				(m_documentConverter as IPublishingJob).IsEndOfChain = false;
				AddSubContractor(m_documentConverter);
			}
			// QuotaVerifier spawn
			m_quotaValidator = new QuotaValidator(m_publishedDocument as Document, m_targetChannelId, m_sessionManager);
			AddSubContractor(m_quotaValidator);
			// DocumentUploader spawn
			m_documentUploader = new DocumentUploader();
			m_documentUploader.SessionManager = m_sessionManager;
			m_documentUploader.Document = m_publishedDocument as Document;
			m_documentUploader.MediaManager = MediaManager;
			m_documentUploader.TargetCollection = TargetCollection;
			m_documentUploader.BackgroundUploadManager = BackgroundUploadManager;
			m_documentUploader.WorkLoad = 20;
			AddSubContractor(m_documentUploader);
			// LocalMediaRemover spawn
			if (documentRequiresDownload)
			{
				m_localMediaRemover = new LocalMediaRemover(m_sourceDocument as IDocument, MediaManager);
				m_localMediaRemover.WorkLoad = 0.5f;
				AddSubContractor(m_localMediaRemover);
			}
			// Booking leaves the job NotPrepared, and TryPrepare sets Ready right after booking
			// returns.
			State = BackgroundWorkerState.NotPrepared;
		}
		/// <summary>
		/// The uploader's RemoteDocumentURL is copied out before the base releases the sub-jobs, so
		/// callers can still read it afterwards. The helper references are then nulled so the next
		/// booking starts fresh.
		/// </summary>
		protected override void ReleaseSubContractors()
		{
			// save information that will be later shared with the callers
			if (m_documentUploader != null)
				RemoteDocumentURL = m_documentUploader.RemoteDocumentURL;
			base.ReleaseSubContractors();
			// Nullify helpers pointers
			m_settingsRetriever = null;
			m_documentConverter = null;
			m_documentUploader = null;
		}
		public override void Clear(bool nuke)
		{
			// Just for abort only: as it's super costly, we delete the intermediary folder if required
			if (m_documentConverter != null)
			{
				m_documentConverter.Clear(true);
			}
			base.Clear(nuke);
		}

		/// <summary>
		/// Results are routed before the base handles completion. When login finishes, every
		/// DocumentUploader in the chain is handed the session manager again. After the image
		/// creator has worked on the source, the source is deep-copied into the target, and
		/// keywords are appended only when the list is non-empty.
		/// </summary>
		protected override void OnSubcontractedJobCompleted(IBackgroundWorker job)
		{
			if (job == m_loginJob)
			{
				foreach (IPublishingJob subContractingJob in m_subcontractors)
				{
					if (subContractingJob is DocumentUploader)
						(subContractingJob as DocumentUploader).SessionManager = m_sessionManager;
				}
			}
			else if (job is DocumentImageCreator)
			{
				m_sourceDocument.DeepCopyTo(m_publishedDocument as Document);
				if (Keywords != null && Keywords.Count > 0)
					(m_publishedDocument as Document).Keywords.AddRange(Keywords);
			}
			else if (job is IConversionSettingsRetriever)
			{
				// This branch relies on m_documentConverter being booked, which is the case
				// because the retriever is added only together with a converter.
				m_documentConverter.EncodingProfiles = (job as IConversionSettingsRetriever).UploaderSettings.EncodingProfiles;
				m_documentConverter.ThumbnailSettings = (job as IConversionSettingsRetriever).UploaderSettings.ThumbnailSettings;
			}
			base.OnSubcontractedJobCompleted(job);
		}
		protected override void ConcludeWork()
		{
			base.ConcludeWork();
			// The source reference is dropped when work ends, so assigning any document afterwards
			// differs from null and prepares the job again.
			m_sourceDocument = null;
		}

		#region State management v2
		/// <summary>
		/// Throws InvalidOperationException while the job is alive, and clears Error on every call.
		/// The job is runnable when Document, MediaManager and LibrarySession are all set, and
		/// either the remote setup is complete or AutomaticLoginInfo is set. For example,
		/// collection 12 with ChannelId -1 and ConvertThumbnails false, plus an upload manager and
		/// a token, is runnable; with ConvertThumbnails true it is not, unless AutomaticLoginInfo
		/// is set. Each runnable pass creates a new target document and rebooks the chain;
		/// otherwise the sub-jobs are released.
		/// </summary>
		private void TryPrepare()
		{
			if (IsAlive)
			{
				throw new InvalidOperationException();
			}
			Error = null;
			// We're transitioning from no runnable configuration to a runnable configuration
			if ((TargetCollection != -1  // Logged in: we know the collection the document should be copied to
				&& (ChannelId != -1 || !ConvertThumbnails) // We know for what channel we want the document to be published -- at least if thumbs have to be converted
				&& (BackgroundUploadManager != null && SessionManager != null && !string.IsNullOrEmpty(SessionManager.SecurityToken))
				|| AutomaticLoginInfo != null)	// Logged out and we have user information
				&& (Document != null && MediaManager != null && LibrarySession != null)	// Availability of local info
				)
			{
				m_publishedDocument = LibrarySession.Factory.CreateDocument();
				BookSubContractors();
				State = BackgroundWorkerState.Ready;
			}
			else
			{
				State = BackgroundWorkerState.NotPrepared;
				ReleaseSubContractors();
			}
		}
		#endregion
	}
	/// <summary>
	/// Bindable item wrapping an <see cref="IDocumentPublisher"/> job
	/// </summary>
	public class PublishingJobItem : BindableObject
	{
		#region Instance member variables
		/// <summary>
		/// Every getter below dereferences this field without a null check, so PublisherJob must be
		/// set before the item is bound.
		/// </summary>
		private IDocumentPublisher m_documentPublisher;
		#endregion

		#region Constructors
		internal PublishingJobItem()
		{
		}
		#endregion

		#region Properties
		public BackgroundWorkerState State
		{
			get
			{
				return m_documentPublisher.State;
			}
		}
		public double Progress
		{
			get
			{
				return m_documentPublisher.Progress;
			}
		}
		public string Name
		{
			get
			{
				return m_documentPublisher.Name;
			}
		}
		public Guid Id
		{
			get
			{
				return m_documentPublisher.Id;
			}
		}
		public Exception Error
		{
			get
			{
				return m_documentPublisher.Error;
			}
		}
		/// <summary>
		/// Switching publishers moves the three event subscriptions to the new one and announces
		/// State and Error, because these values now come from a different job.
		/// </summary>
		internal IDocumentPublisher PublisherJob
		{
			get
			{
				return m_documentPublisher;
			}
			set
			{
				if (m_documentPublisher == value)
					return;
				UnregisterFromPublisher();
				m_documentPublisher = value;
				RegisterToPublisher();
				RaisePropertyChanged("State");
				RaisePropertyChanged("Error");
			}
		}

		public string RemoteUrl
		{
			get
			{
				return m_documentPublisher.RemoteDocumentURL;
			}
		}
		#endregion

		private void RegisterToPublisher()
		{
			if (m_documentPublisher != null)
			{
				m_documentPublisher.BackgroundWorkCompleted += OnPublisherWorkCompleted;
				m_documentPublisher.BackgroundWorkFailed += OnPublisherWorkFailed;
				m_documentPublisher.BackgroundWorkModified += OnPublisherWorkModified;
			}
		}
		private void UnregisterFromPublisher()
		{
			if (m_documentPublisher != null)
			{
				m_documentPublisher.BackgroundWorkCompleted -= OnPublisherWorkCompleted;
				m_documentPublisher.BackgroundWorkFailed -= OnPublisherWorkFailed;
				m_documentPublisher.BackgroundWorkModified -= OnPublisherWorkModified;
			}
		}

		private void OnPublisherWorkCompleted(IBackgroundWorker worker)
		{
			RaisePropertyChanged("State");
		}
		private void OnPublisherWorkFailed(IBackgroundWorker worker)
		{
			RaisePropertyChanged("State");
			RaisePropertyChanged("Error");
		}
		/// <summary>
		/// Only State, Progress and Name changes are forwarded; any other property name is ignored.
		/// </summary>
		private void OnPublisherWorkModified(IBackgroundWorker worker, string propertyName)
		{
			if (propertyName == "State")
			{
				RaisePropertyChanged("State");
				return;
			}
			if (propertyName == "Progress")
			{
				RaisePropertyChanged("Progress");
				return;
			}
			if (propertyName == "Name")
			{
				RaisePropertyChanged("Name");
				return;
			}
		}
	}
}
