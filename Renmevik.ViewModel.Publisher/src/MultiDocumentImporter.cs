/*
 * Imports several remote documents as subcontracted jobs, one DocumentImporter per source
 * reference, each filling its own local match. The job becomes Ready only once sources and a
 * session manager with a security token are set. Before each sub-job starts, a temporary match is
 * created, the call blocks until its document is retrieved, and that document is handed to the
 * importer. When the sub-job completes, the match is committed to the cache and database, added to
 * Documents and released so the next job gets a fresh one.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.ComponentModel;

using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Library.Synchronization;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;
using PIMatch = Renmevik.Model.LocalPresenter.PIMatch;

#endregion

namespace Renmevik.ViewModel.Publisher
{
	/// <summary>
	/// Imports several remote documents, each into its own local match.
	/// </summary>
	public class MultiDocumentImporter : PublishingJobContractor
	{
		#region Public methods & properties

		/// <summary>
		/// Initializes a new instance of the <see cref="MultiDocumentImporter"/> class.
		/// </summary>
		/// <param name="presenterItemFactory">The presenter item factory.</param>
		public MultiDocumentImporter(IPresenterItemFactory presenterItemFactory)
		{
			m_presenterItemFactory = Guard.ArgumentNull("PresenterItemFactory", presenterItemFactory);
			// -1 means no destination collection. In that case committed documents are not
			// announced to the SynchronizationScheduler.
			DestinationCollection = -1;
		}

		/// <summary>
		/// Gets or sets the source.
		/// </summary>
		/// <value>The source.</value>
		public DCPReference[] Sources
		{
			// Hands out a copy, so callers cannot alter the list used for booking.
			get { return m_sourceReferences != null ? m_sourceReferences.ToArray() : null; }
			set
			{
				// Null releases booked sub-jobs and marks the job NotReady. Any other array is
				// copied before TryPrepare runs.
				if (value == null)
				{
					ReleaseSubContractors();
					m_sourceReferences = null;
					State = BackgroundWorkerState.NotReady;
					return;
				}
				m_sourceReferences = new List<DCPReference>(value);
				TryPrepare();
			}
		}

		/// <summary>
		/// Gets or sets the destination.
		/// </summary>
		/// <value>The destination.</value>
		public long DestinationCollection
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the session manager.
		/// </summary>
		/// <value>The session manager.</value>
		public ISessionManager SessionManager
		{
			get { return m_sessionManager; }
			set
			{
				// Only sub-jobs that are not running receive the new session manager.
				foreach (var job in m_subcontractors)
				{
					if (job.IsAlive)
						continue;
					var importer = job as DocumentImporter;
					importer.SessionManager = value;
				}
				m_sessionManager = value;
				TryPrepare();
			}
		}

		/// <summary>
		/// Gets or sets the media manager.
		/// </summary>
		/// <value>The media manager.</value>
		public IMediaManager MediaManager
		{
			protected get
			{
				return m_mediaManager;
			}
			set
			{
				if (IsAlive)
					throw new InvalidOperationException("Cannot modify job properties in current state: " + State.ToString());
				m_mediaManager = value;
				TryPrepare();
			}
		}

		public override void Clear(bool nuke)
		{
			// The current match is released first, and deleted from the database when nuke is
			// true.
			DiscardCurrentMatch(nuke);
			base.Clear(nuke);
		}

		#endregion

		#region Overrides

		protected override void BookSubContractors()
		{
			// Creates one importer per source, in source order, each taking this job's logger,
			// media manager and session manager.
			foreach (var sourceReference in m_sourceReferences)
			{
				var documentImporter = new DocumentImporter();
				documentImporter.Source = sourceReference;
				documentImporter.Logger = this.Logger;
				documentImporter.MediaManager = MediaManager;
				documentImporter.SessionManager = SessionManager;

				this.AddSubContractor(documentImporter);
			}
		}

		protected void TryPrepare()
		{
			if (IsAlive)
				return;

			// An empty source array still counts as set. While the job is alive, its state is left
			// untouched.
			if (m_sessionManager != null && !string.IsNullOrEmpty(m_sessionManager.SecurityToken) &&
					m_sourceReferences != null)
			{
				State = BackgroundWorkerState.Ready;
			}
			else
				State = BackgroundWorkerState.NotReady;
		}

		private void ConfigureNextJob()
		{
			// Picks the first sub-job that has neither finished nor failed, which is the one about
			// to start.
			var documentImporter = GetNextJobToConfigure() as DocumentImporter;

			if (documentImporter == null)
				return;

			// The temporary match is created once per document and reused until committed or
			// discarded.
			if (m_currentMatch == null)
			{
				m_currentMatch = m_presenterItemFactory.CreateTempMatch(true, DateTime.Now, DestinationCollection) as PIMatch;
				m_currentMatch.Name = "download";
				m_currentMatch.PropertyChanged += OnCurrentMatchPropertyChanged;
			}

			var match = m_currentMatch.Match;

			// We need to wait til the download is complete to have the title
			if (match == null)
			{
				// Blocks until OnCurrentMatchPropertyChanged sees IsRetrieved and acknowledges.
				// StartNextJob resets the response beforehand, so an earlier acknowledgment cannot
				// release this wait.
				WaitAsyncCallResponse(true);
			}

			match = m_currentMatch.Match;

			m_currentMatch.PropertyChanged -= OnCurrentMatchPropertyChanged;

			documentImporter.Document = match as Document;
			// Replaces the media manager assigned when the sub-job was booked with the one from
			// the match's presenter context.
			documentImporter.MediaManager = m_currentMatch.PresenterContext.MediaManager;
		}

		private void CommitCurrentMatch(string webUrl)
		{
			// Registers the match in the global cache, rebuilds it from the downloaded document,
			// records the source URL, marks media local and writes every property to the database.
			m_currentMatch.PresenterContext.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(m_currentMatch, false);
			m_currentMatch.CreateFromDownloadedDocument(m_currentMatch.Match);
			m_currentMatch.WebUrl = webUrl;
			m_currentMatch.MediaAreLocal = true;
			m_currentMatch.UpdateDB(Model.Presenter.PresenterItemPropertyEnum.All);

			m_documents.Add(m_currentMatch);

			if (DestinationCollection != -1)
			{
				SynchronizationScheduler.Instance.DocumentCreated(m_currentMatch);
			}

			// Releases the match without deleting it, so the next ConfigureNextJob creates a new
			// one.
			DiscardCurrentMatch(false);
		}

		private void DiscardCurrentMatch(bool deletefromDB)
		{
			try
			{
				if (m_currentMatch == null)
					return;

				m_currentMatch.PropertyChanged -= OnCurrentMatchPropertyChanged;

				if (deletefromDB)
				{
					m_currentMatch.DeleteMatch();
				}

				m_currentMatch = null;
			}
			catch (Exception exception)
			{
				// Exceptions are logged and not rethrown, so Clear still reaches the base class.
				LogHelper.LogException(Logger, "Failed committing downloaded document", exception);
			}
		}

		#endregion

		#region Private methods

		private IPublishingJob GetNextJobToConfigure()
		{
			foreach (var job in m_subcontractors)
			{
				if (job.State != BackgroundWorkerState.Finished && job.State != BackgroundWorkerState.Error)
				{
					return job;
				}
			}
			return null;
		}

		public List<IPresenterItemMatch> Documents
		{
			// Returns the live list of committed matches in completion order, not a copy.
			get { return m_documents; }

		}

		#endregion

		#region Private fields

		private List<IPresenterItemMatch> m_documents = new List<IPresenterItemMatch>();
		private IPresenterItemFactory m_presenterItemFactory;
		private PIMatch m_currentMatch;
		private List<DCPReference> m_sourceReferences;
		private ISessionManager m_sessionManager;
		private IMediaManager m_mediaManager;

		#endregion

		protected override bool StartNextJob()
		{
			// Clears any earlier acknowledgment before ConfigureNextJob may wait for the new
			// match.
			ResetAsyncCallResponse();
			ConfigureNextJob();
			return base.StartNextJob();
		}

		private void OnCurrentMatchPropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (BindableObject.IsProperty(sender, e, "IsRetrieved"))
			{
				AcknowledgeAsyncCallResponse();
			}
		}

		protected override void OnSubcontractedJobCompleted(IBackgroundWorker job)
		{
			var documentImporter = job as IDocumentImporter;
			// The importer's SourceUrl becomes the committed match's WebUrl. It is null when the
			// job is not an IDocumentImporter.
			string webUrl = (documentImporter != null) ? documentImporter.SourceUrl : null;
			CommitCurrentMatch(webUrl);
			base.OnSubcontractedJobCompleted(job);
		}
	}
}
