/*
 * A background job that deletes the locally stored media of a synchronized document and records
 * that its media are no longer local. Loading spans threads: the constructor tries to fetch the
 * match from the presenter cache. If the match's document is not yet retrieved,
 * OnMatchPropertyChanged retries when IsRetrieved changes. A manual-reset wait handle links the
 * two sides, and DoWorkInternal blocks on it until a load succeeds or fails. The job needs no
 * network and has no remote counterpart, and Clear frees the handle and detaches from the match.
 */
using System;
using System.ComponentModel;

using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.LocalPresenter;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;


namespace Renmevik.Library.Synchronization.LocalMediaToDelete
{
  public class LocalMediaToDeleteSyncJob :  PublishingJobImp, ISynchronizationJob
  {
    public LocalMediaToDeleteSyncJob(DCPReference localReference, IPresenterContext localPresenterContext)
    {
      m_localReference = localReference;
      m_localPresenterContext = localPresenterContext;
      // Starts unsignalled and manual-reset, so once LoadMatch sets it, every later WaitOne
      // returns at once.
      m_documentRetrievedWaitHandle = new System.Threading.EventWaitHandle(false, System.Threading.EventResetMode.ManualReset);

      LoadMatch();
      State = BackgroundWorkerState.Ready;
    }

    // **************************************************************************
    //  
    // ISynchronizationJob interface
    //
    // **************************************************************************
    #region ISynchronizationJob Members

    public SynchronizationJobType JobType
    {
      get
      {
        return SynchronizationJobType.MediaToDelete;
      }
    }

    public virtual long LocalId
    {
      get
      {
        return m_localReference.MatchId;
      }
    }

    public virtual long RemoteId
    {
      get
      {
        // No corresponding remote match
        return -1L;
      }
    }

    public virtual DCPReference LocalReference
    {
      get
      {
        return m_localReference;
      }
    }

    public virtual DCPReference RemoteReference
    {
      get
      {
        // A fresh default DCPReference is returned on each call instead of a stored one, matching
        // RemoteId, which reports no remote match.
        return new DCPReference();
      }
    }

    #endregion
 
    public override bool RequiresNetwork
    {
      get
      {
        return false;
      }
    }

    protected override void DoWorkInternal()
    {
      // The match must be retrieved, otherwise an exception is raised (very improbable!)
      m_documentRetrievedWaitHandle.WaitOne();
      // The handle is also set when a load fails, so a null document here means loading threw, and
      // the job fails instead of deleting anything.
      if (m_document == null)
      {
        throw new Exception("LocalMediaToDeleteSyncJob: unable to load match");
      }
      // A RemoteDBId of -1 marks a document without a remote database id. Its media are left in
      // place and the job returns without committing.
      if (m_document.RemoteDBId == -1L)
      {
        LogHelper.LogInfo(Logger, "LocalMediaToDeleteSyncJob: attempt to delete media of a non-synchronized document. Skipping.");
        return;
      }

      MediaDeleteVisitor visitor = new MediaDeleteVisitor(m_localPresenterContext.MediaManager);
      visitor.MediaRootDir = m_document.MediaRootDir;
      (m_document as Base.Document).Accept(visitor);

      CheckUserRequest();
     
      // Update match
      CommitDocument();
      CheckUserRequest();
    }

    public override void Clear(bool nuke)
    {
      if (m_documentRetrievedWaitHandle != null)
      {
        // Closed and nulled so that a second Clear skips this block.
        m_documentRetrievedWaitHandle.Close();
        m_documentRetrievedWaitHandle.Dispose();
        m_documentRetrievedWaitHandle = null;
      }

      ReleaseMatch();

      base.Clear(nuke);
    }

   /// <summary>
   /// Returns false and leaves the handle unset while the match's document is not retrieved; a
   /// later IsRetrieved change calls it again. The cache lookup and subscription happen only on the
   /// first call, since m_match is kept. On any exception the handle is still set, so
   /// DoWorkInternal does not wait forever.
   /// </summary>
   private bool LoadMatch()
    {
      try
      {
        LogHelper.LogInfo(Logger, "LocalMediaToDeleteSyncJob: loading match");

        // Get a handle of the local library match
        if (m_match == null)
        {
          // If the cache item is not a PIMatch, the cast yields null and the next line throws,
          // which lands in the catch below.
          m_match = m_localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindOrCreatePresenterItem(m_localReference) as Model.LocalPresenter.PIMatch;
          m_match.PropertyChanged += OnMatchPropertyChanged;
        }

        m_document = m_match.Match;

        // Handle the case where the design is not yet retrieved
        if (m_document == null)
        {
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
        Exception exception = new Exception("LocalMediaToDeleteSyncJob: unable to load match", e);
        LogHelper.LogException(Logger, exception);

        m_documentRetrievedWaitHandle.Set();
        return false;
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
    }

    private void CommitDocument()
    {
      try
      {
        LogHelper.LogInfo(Logger, "LocalMediaToDeleteSyncJob: committing document");

        // Update document
        m_match.MediaAreLocal = false;
        // UpdateDB is given the single property that changed, so only MediaAreLocal is persisted.
        m_match.UpdateDB(Model.Presenter.PresenterItemPropertyEnum.MediaAreLocal);

        ReleaseMatch();
      }
      catch (Exception e)
      {
        Exception exception = new Exception("LocalMediaToDeleteSyncJob: Failed committing downloaded document", e);       
        LogHelper.LogException(Logger, exception);

        // A commit failure is reported through Error and Cancel rather than thrown, and the match
        // stays attached until Clear releases it.
        Error = exception;
         
        Cancel();
      }
    }

    private void ReleaseMatch()
    {
      if (m_match != null)
      {        
        // Unsubscribing stops further IsRetrieved callbacks from reloading, and clearing JobStatus
        // removes this job's status from the presenter item.
        m_match.PropertyChanged -= OnMatchPropertyChanged;
        m_match.JobStatus = null;
        m_match = null;
      }
    }
   
    private IPresenterContext m_localPresenterContext = null;

    private DCPReference m_localReference = null;

    private Model.LocalPresenter.PIMatch m_match = null;
    private IDocument m_document = null;

    private System.Threading.EventWaitHandle m_documentRetrievedWaitHandle = null;
  }
}
