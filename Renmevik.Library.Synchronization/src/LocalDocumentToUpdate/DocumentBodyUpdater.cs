/*
 * Fetches a document's serialized body from the web service and writes it over a local
 * synchronized document, as a background publishing job. DoWorkInternal first runs
 * GetRemoteDocument through RetryOnExceptionType. GetRemoteDocument turns the asynchronous service
 * call into a blocking one and surfaces any failure as an exception. The string then goes to
 * ProcessSerializedDocument, which deserializes it and updates the local copy. CheckUserRequest
 * runs after each of the two steps, and the deserialized document stays readable through
 * UpdatedDocument.
 */
using System;

using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Synchronization;
using Renmevik.Model.Session;
using Renmevik.Model.PresenterCommon;

namespace Renmevik.Library.Synchronization.LocalDocumentToUpdate
{
  /// <summary>
  /// Document body updater
  /// </summary>
  public class DocumentBodyUpdater : PublishingJobImp
  {
    /// <summary>
    /// The remote reference supplies the id sent to the service, and the local id names the
    /// document that gets overwritten. The job starts in the Ready state, which Progress reports as
    /// 0.
    /// </summary>
    public DocumentBodyUpdater(DCPReference remoteReference, long documentToUpdateId, ILibrarySession librarySession,  ISessionManager sessionManager)
    {
      m_librarySession = librarySession;            
      m_remoteReference = remoteReference;      
      m_sessionManager = sessionManager;
      m_documentToUpdateId = documentToUpdateId;
      State = BackgroundWorkerState.Ready;
    }

    public IDocument UpdatedDocument
    {
      get
      {
        return m_updatedDocument;
      }
    }

    /// <summary>
    /// BackgroundTransferJob interface
    /// </summary>
    public override double Progress
    {
      get
      {
        // Progress is all or nothing: 0.0 while Ready and 1.0 in any other state, running
        // included, with no values in between.
        if (State == BackgroundWorkerState.Ready)
        {
          return 0.0;
        }
        else
        {
          return 1.0;
        }        
      }
    }

    /// <summary>
    /// BackgroundWorker
    /// </summary>
    protected override void DoWorkInternal()
    {      
      // Try to get the remote document
      string serializedDocument = RetryOnExceptionType(GetRemoteDocument, IsNetworkException, IsNetworkException, TransferRetryCount);
      // Sits between the fetch and the update, so a pending user request gets its chance to act
      // before the local document is touched.
      CheckUserRequest();

      ProcessSerializedDocument(serializedDocument);
      CheckUserRequest();
    }

    /// <summary>
    /// BackgroundWorker
    /// </summary>
    public override void Clear(bool nuke)
    {      
      base.Clear(nuke);
    }

    protected string GetRemoteDocument()
    {
      string serializedDocument = null;
      Exception asyncException = null;
      Model.WebSession.WebServiceClient webServiceClient = Model.WebSession.WebServiceClient.Create();

      // The handler writes into the captured locals, and exactly one branch fires. A non-empty
      // result is kept. A service error is stored. An empty result with no error is turned into an
      // exception.
      webServiceClient.GetDocumentForSynchronizationCompleted += (sender, completeArgs) =>
      {
        if (completeArgs.Error == null && !string.IsNullOrEmpty(completeArgs.Result))
        {
          serializedDocument = completeArgs.Result;
        }
        // Handle the case of a wcf communication which completed with error
        else if (completeArgs.Error != null)
        {
          asyncException = Model.WebSession.WebServiceClientResultException.EnsureExceptionWithMessage(completeArgs.Error);
          LogHelper.LogException(Logger, "DocumentBodyUpdater job has failed.", asyncException);
        }        
        // Handle the case where the service return a null document
        else if (string.IsNullOrEmpty(completeArgs.Result))
        {
          Exception exception = new Exception("The service has returned a null or empty serialized document");
          LogHelper.LogException(Logger, "DocumentBodyUpdater job has failed.", exception);
          asyncException = exception;
        }

        // Release the lock
        AcknowledgeAsyncCallResponse();
      };
      LogHelper.LogInfo(Logger, "DocumentBodyUpdater: calling GetDocumentForSynchronizationAsync");
      
      // Request the service
      ResetAsyncCallResponse();
      // The reset comes before the request so that a completion arriving before the wait is not
      // erased. The wait then blocks until the handler acknowledges.
      webServiceClient.GetDocumentForSynchronizationAsync(m_remoteReference.MatchId, m_sessionManager.SecurityToken);
      WaitAsyncCallResponse(true);

      // Throw here exceptions of wcf communication done asynchronously
      if (asyncException != null)
      {
        // Rethrown on the job's own thread, where the retry wrapper can see it; the handler runs
        // elsewhere and cannot throw to this caller.
        throw asyncException;
      }

      return serializedDocument;
    }

    protected void ProcessSerializedDocument(string serializedDocument)
    {
      try
      {
        LogHelper.LogInfo(Logger, "DocumentBodyUpdater: updating document");
      
        m_updatedDocument = m_librarySession.CreateFreeDocumentFromCoreBaseString(serializedDocument);
        // The long id is narrowed to int, and in an unchecked context a value outside the int
        // range keeps only its low 32 bits. If this update throws, UpdatedDocument still holds the
        // deserialized document.
        m_librarySession.UpdateSynchronizedDocument((int)m_documentToUpdateId, m_updatedDocument);
      }
      catch (Exception e)
      {
        // Any failure of either call is wrapped under this one message, keeping the original as
        // inner exception. It is then logged and rethrown so the job ends in error.
        Exception exception = new Exception("DocumentBodyUpdater: Document deserialization has failed", e);
        LogHelper.LogException(Logger, exception);
        throw exception;
      }
    }

    private Model.Session.ILibrarySession m_librarySession = null;
    private Model.Session.ISessionManager m_sessionManager = null;

    private DCPReference m_remoteReference = null;
    private long m_documentToUpdateId = -1L;
    private IDocument m_updatedDocument = null;
  }
}
