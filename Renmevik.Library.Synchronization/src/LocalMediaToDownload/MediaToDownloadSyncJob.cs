/*
 * A contractor job that downloads all media of a local document and then marks the document as
 * having local media. The constructor starts loading the match from the presenter cache. If the
 * document is not retrieved yet, OnMatchPropertyChanged finishes the load when IsRetrieved
 * changes. BookSubContractors waits on a manual-reset handle for that load, then books a single
 * DocumentMediaDownloader. After the base work completes, CommitDocument sets MediaAreLocal. A
 * match that switches to Deleted cancels the job and wakes any waiter, which then throws.
 */
using System;
using System.ComponentModel;
using System.Linq;

using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;
using Renmevik.Model.Presenter;

using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Synchronization.LocalMediaToDownload
{
  public class MediaToDownloadSyncJob : SynchronizationJobContractor
  {
    public MediaToDownloadSyncJob(DCPReference localReference, IPresenterContext localPresenterContext, ISessionContext remoteSessionContext)
    {
      m_localReference = localReference;
      m_localPresenterContext = localPresenterContext;
      // LoadMatch sets this on success and on failure, and the Deleted handler sets it too, so a
      // wait in BookSubContractors ends in each of these cases.
      m_documentRetrievedWaitHandle = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);

      LoadMatch();
      State = BackgroundWorkerState.Ready;
    }

    public override SynchronizationJobType JobType
    {
      get
      {
        return SynchronizationJobType.MediaToDownload;
      }
    }
    public override long LocalId
    {
      get
      {
        return m_localReference.MatchId;
      }
    }
    public override DCPReference LocalReference
    {
      get
      {
        return m_localReference;
      }
    }
    protected override void DoWorkInternal()
    {
      // Base class
      base.DoWorkInternal();
     
      // Runs only when the base work returns normally; a throw from the contractor chain skips the
      // commit and leaves MediaAreLocal unchanged.
      CommitDocument();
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

      ReleaseMatch();

      base.Clear(nuke);
    }

    protected override void BookSubContractors()
    {   
      // Releases earlier bookings first, then blocks until the match has loaded, failed to load,
      // or been marked Deleted.
      ReleaseSubContractors();
      m_documentRetrievedWaitHandle.WaitOne();
      // Rechecked after the wait because the Deleted handler also sets the handle. Throwing here
      // keeps a downloader from being created for a deleted document.
      if (m_match != null && m_match.State == Model.Presenter.PresenterItemStateEnum.Deleted)
        throw new SynchronizationException(SynchronizationExceptionCode.LocalDocumentHasBeenDeleted);

      // Create the DocumentMediaDownloader
      m_documentMediaDownloader = new DocumentMediaDownloader(m_document as Library.Base.Document, m_localPresenterContext.MediaManager);
      // Marked as end of chain, since it is the only sub-contractor this job books.
      m_documentMediaDownloader.IsEndOfChain = true;
      AddSubContractor(m_documentMediaDownloader);      
    }

    protected override void ReleaseSubContractors()
    {
      // base class
      base.ReleaseSubContractors();

      m_documentMediaDownloader = null;
    }

    private bool LoadMatch()
    {
      try
      {
        LogHelper.LogInfo(Logger, "MediaToDownloadSyncJob: loading match");

        // Get a handle of the local library match
        if (m_match == null)
        {
          // Only the first call looks up the match and subscribes; retries after IsRetrieved reuse
          // the stored match.
          m_match = m_localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindOrCreatePresenterItem(m_localReference) as Model.LocalPresenter.PIMatch;
          m_match.PropertyChanged += OnMatchPropertyChanged;
        }

        // Thrown inside the try, so it is caught below, logged, and the handle set.
        // BookSubContractors then meets the Deleted state on its own check.
        if (m_match != null && m_match.State == Model.Presenter.PresenterItemStateEnum.Deleted)
        {
          LogHelper.LogWarning(Logger, "MediaToDownloadSyncJob - match state has state 'Deleted'");
          throw new SynchronizationException(SynchronizationExceptionCode.LocalDocumentHasBeenDeleted);          
        }

        m_document = m_match.Match;

        // Handle the case where the design is not yet retrieved
        if (m_document == null)
        {
          // The handle stays unset here, and the IsRetrieved callback calls LoadMatch again once
          // the document arrives.
          return false;
        }

        // Put a PIJobStatus to prevent the CancelJob button from appearing in the presenter
        SynchronizationJobStatus jobStatus = new SynchronizationJobStatus();
        jobStatus.Job = this;
        m_match.JobStatus = jobStatus;

        m_document = m_match.Match;
        m_documentRetrievedWaitHandle.Set();
      }
      catch (Exception e)
      {
        Exception exception = new Exception("MediaToDownloadSyncJob: unable to load match", e);
        LogHelper.LogException(Logger, exception);
        m_documentRetrievedWaitHandle.Set();
      }

      return true;
    }

    private void OnMatchPropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Check if a match has been retrieved
      if (BindableObject.IsProperty(sender, e, "IsRetrieved") == true)
      {
        LoadMatch();
      }
      // Check for a change of state status
      else if (BindableObject.IsProperty(sender, e, "State") == true && m_match.State == Model.Presenter.PresenterItemStateEnum.Deleted)
      {
        LogHelper.LogInfo(Logger, "MediaToDownloadSyncJob: match state has switched to 'Deleted' --> Cancel job");        
        Cancel();
        // The null check is needed because Clear may already have disposed and nulled the handle.
        // Setting it wakes BookSubContractors, which then throws on the Deleted state.
        if (m_documentRetrievedWaitHandle != null)
          m_documentRetrievedWaitHandle.Set();
      }
    }

    private void CommitDocument()
    {
      try
      {
        LogHelper.LogInfo(Logger, "MediaToDownloadSyncJob: committing document");

        // Update document
        m_match.MediaAreLocal = true;
        // Only MediaAreLocal is persisted; the match is then released, which also detaches this
        // job's status.
        m_match.UpdateDB(Model.Presenter.PresenterItemPropertyEnum.MediaAreLocal);

        ReleaseMatch();
      }
      catch (Exception e)
      {
        Exception exception = new Exception("MediaToDownloadSyncJob: Failed committing downloaded document", e);
        LogHelper.LogException(Logger, exception);
        // A commit failure is rethrown with context so the job fails rather than reporting
        // success.
        throw exception;
      }
    }

    private void ReleaseMatch()
    {
      if (m_match != null)
      {
        // Unsubscribes first so no further property changes call back into this job. Running
        // ReleaseMatch twice is harmless because m_match is nulled.
        m_match.PropertyChanged -= OnMatchPropertyChanged;
        m_match.JobStatus = null;
        m_match = null;
      }
    }

    private IPresenterContext m_localPresenterContext = null;
    private DocumentMediaDownloader m_documentMediaDownloader = null;
    private DCPReference m_localReference = null;

    private Model.LocalPresenter.PIMatch m_match = null;
    private IDocument m_document = null;

    private System.Threading.EventWaitHandle m_documentRetrievedWaitHandle = null;
  }
}
