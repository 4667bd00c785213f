/*
 * Downloads the serialized body of one remote document and writes it over an existing in-memory
 * document. DoWorkInternal first fetches the string through GetRemoteDocument. That method turns
 * the web service's event-based call into a blocking one and throws whatever error the callback
 * recorded. ProcessSerializedDocument then deserializes the string through the library session and
 * deep-copies the result into the document given to the constructor, keeping that document's own
 * media folder.
 */
using System;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.WebSession;

namespace Renmevik.Library.Synchronization.LocalDocumentToCreate
{
	public class DocumentBodyDownloader : PublishingJobImp
	{
		private Model.Session.ILibrarySession m_librarySession;
		private Model.Session.ISessionManager m_sessionManager;

		private DCPReference m_srcReference;
		private IDocument m_document;

        public DocumentBodyDownloader(DCPReference srcReference, IDocument document, Model.Session.ILibrarySession librarySession, Model.Session.ISessionManager sessionManager)
		{
			m_librarySession = librarySession;
			m_document = document;
			m_srcReference = srcReference;
			m_sessionManager = sessionManager;
			
			State = BackgroundWorkerState.Pending;
		}

		public override double Progress
		{
			get
			{
				if (this.State == BackgroundWorkerState.Pending)
					return 0;

				// Any state other than Pending reports 1, so a running job already reads as
				// complete; there is no partial value in between.
				return 1;
			}
		}

		protected override void DoWorkInternal()
		{
            // GetRemoteDocument throws the callback's error instead of returning null, so the
            // retry helper receives a failure it can test; once the callback has run, an empty
            // result has also become an exception before this line returns.
            string serializedDocument = RetryOnExceptionType(GetRemoteDocument, IsNetworkException, IsNetworkException, 3);
            
			this.CheckUserRequest();

			ProcessSerializedDocument(serializedDocument);
			this.CheckUserRequest();
		}

		public override void Clear(bool nuke)
		{
			base.Clear(nuke);
		}

		protected string GetRemoteDocument()
		{
			string serializedDocument = null;
			Exception asyncException = null;

            WebServiceClient wsc = WebServiceClient.Create();
            wsc.GetDocumentForSynchronizationCompleted += (sender, e) =>
                        {
                            // Exactly one of three cases holds: a non-empty result, a reported
                            // error, or no error with an empty result. Each sets one of the two
                            // captured variables before the waiting thread is released.
                            if (e.Error == null && !string.IsNullOrEmpty(e.Result))
                                serializedDocument = e.Result;
                            else if (e.Error != null)
                            {
                                asyncException = WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);

                                LogHelper.LogException(Logger, "DocumentBodyDownloader job has failed.", asyncException);
                            }
                            else if (string.IsNullOrEmpty(e.Result))
                            {
                                Exception ex = new Exception("The service has returned a null or empty serialized document");

                                LogHelper.LogException(Logger, "DocumentBodyDownloader job has failed.", ex);

                                asyncException = ex;
                            }

                            this.AcknowledgeAsyncCallResponse();
                        };

            //Call Web service
			LogHelper.LogInfo(Logger, "DocumentBodyDownloader: calling GetDocumentForSynchronizationAsync");
			// The reset comes before the async call so that an acknowledgement from a callback
			// that completes quickly is not wiped out afterwards.
			this.ResetAsyncCallResponse();

            wsc.GetDocumentForSynchronizationAsync(m_srcReference.MatchId, m_sessionManager.SecurityToken);

			this.WaitAsyncCallResponse(true);

			//Error has been registered
			if(asyncException != null)
				throw asyncException;
				
			return serializedDocument;
		}

		protected void ProcessSerializedDocument(string serializedDocument)
		{
			try
			{	
				// Saved before the deep copy and restored after it, so the document keeps its own
				// media folder whatever value the downloaded document carries.
				string outputMediaRootDir = m_document.MediaRootDir;

				//Deserialize
				LogHelper.LogInfo(Logger, "DocumentBodyDownloader: deserializing document");

                IDocument downloadedDocument = m_librarySession.CreateFreeDocumentFromCoreBaseString(serializedDocument);

                // We cannot just replace the instances in the cache, we need to update the instance in memory with the content of the downloaded one
                (downloadedDocument as Library.Base.Document).DeepCopyTo(m_document as Library.Base.Document);

				m_document.MediaRootDir = outputMediaRootDir;
			}
			catch (Exception ex)
			{
				Exception newEx = new Exception("DocumentBodyDownloader: Document deserialization has failed", ex);
				LogHelper.LogException(Logger, newEx);
				throw newEx;
			}
		}
	}
}
