/*
 * Uploads one document body to the web service as a background publishing job. The document is
 * serialized to an XML string once and then sent with the session's security token and the
 * direct-media-upload flag. The synchronization data the service returns is exposed through
 * UpdateSyncData. The asynchronous call becomes a blocking step: the response signal is reset, the
 * call is started, and the worker waits until the completion handler acknowledges. Errors raised
 * in the handler reach the worker thread through a captured local and are rethrown there.
 */
using System;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using System.IO;
using System.Xml;
using Renmevik.Model.WebSession;
using Renmevik.Library.Publishing;
using Renmevik.LibraryCore.WebServices;
using Renmevik.DCPSecurity;
using Renmevik.Common;
using System.ComponentModel;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Library.Synchronization.RemoteDocumentToUpdate
{
    public class DocumentBodyUpdater : PublishingJobImp
    {
        private Document m_remoteDocument;
        private ISessionManager m_sessionManager;
        private long[] m_destinationCollectionIds;
        private string m_serializedDocument;
		private bool m_directMediaUpload;

		public DocumentBodyUpdater(Document remoteDocument,
			long[] collectionIds, ISessionManager sessionManager, bool directMediaUpload)
		{
			m_remoteDocument = remoteDocument;
			m_destinationCollectionIds = collectionIds;
			m_sessionManager = sessionManager;
			m_directMediaUpload = directMediaUpload;

			State = BackgroundWorkerState.Initialized;
			RemoteDocumentURL = null;
		}

        public string RemoteDocumentURL { get; private set; }
        public DocUploadUpdateSynchData UpdateSyncData { get; private set; }

        /// <summary>
        /// Progress has no intermediate values: it is 0 while the state is Initialized and 1 in any
        /// other state.
        /// </summary>
        public override double Progress
        {
            get 
            {
                if (State == BackgroundWorkerState.Initialized)
                    return 0;

                return 1; 
            }
        }

        /// <summary>
        /// Serialization happens outside the retried step, so every attempt of UploadDocumentBody
        /// resends the same string.
        /// </summary>
        protected override void DoWorkInternal()
        {
            // Serialize the document
            SerializeDocument();

            // Check for user requested cancellation
            CheckUserRequest();

            // Upload the document to the service
            RetryOnExceptionType(UploadDocumentBody, IsNetworkException, IsNetworkException, 3);

            // Check for user requested cancellation
            CheckUserRequest();
        }

        private void SerializeDocument()
        {
            using (StringWriter sw = new StringWriter()) {
                using (XmlWriter xw = XmlWriter.Create(sw)) {
                    // Serialize the document
                    m_remoteDocument.WriteXml(xw);
                    // Flush pushes any buffered writer output into the StringWriter before its
                    // text is read, so the string holds the complete document.
                    xw.Flush();
                    m_serializedDocument = sw.ToString();
                }
            }
        }

        private void UploadDocumentBody()
        {
            if (String.IsNullOrEmpty(m_serializedDocument))
            {
                var exception = new Exception("DocumentBodyUploader: Invalid serialized document string");
                LogError(exception);
                throw exception;
            }

            // An attempt fails before the service is contacted when the string is empty or the id
            // array is null or has length 0.
            if (m_destinationCollectionIds == null || m_destinationCollectionIds.Length == 0)
            {
                var exception = new Exception("DocumentBodyUpdater: Invalid target collection id");
                LogError(exception);
                throw exception;
            }

            Exception asyncException = null;
            // Each attempt creates a new client and handler, and asyncException is local to the
            // attempt, so an error from an earlier retry is not seen by the next one.
            var service = Model.WebSession.WebServiceClient.Create();
            service.SynchronizeDocumentCompleted +=
                (object sender, AsyncCompletedEventArgs<DocUploadUpdateSynchData> e) =>
                {
                    // There are three outcomes, and each ends in the acknowledgement. A result
                    // with no error is stored. An error is wrapped so that it carries a message,
                    // then logged. A missing result with no error becomes a new exception.
                    if (((AsyncCompletedEventArgs)e).Error == null && e.Result != null)
                    {
                        // Call has succeeded
                        UpdateSyncData = e.Result;
                    }
                    else if (((AsyncCompletedEventArgs)e).Error != null)
                    {
                        asyncException = Model.WebSession.WebServiceClientResultException.EnsureExceptionWithMessage(((AsyncCompletedEventArgs)e).Error);
                        Component.ReporterLib.LogHelper.LogException(Logger, "DocumentBodyUpdater job has failed.", asyncException);
                    }
                    else if (e.Result == null)
                    {
                        var exception = new Exception("The service has returned a null synchronization data result");
                        Component.ReporterLib.LogHelper.LogException(Logger, "DocumentBodyUpdater job has failed.", exception);
                        asyncException = exception;
                    }

                    // Notify waiting thread
                    AcknowledgeAsyncCallResponse();
                };

            // Commit changes in our main document to the database (no attached file uploading at this step)
            ResetAsyncCallResponse();
            // The reset comes before this call because the handler may acknowledge as soon as the
            // call has started.
            service.SynchronizeDocumentAsync(m_serializedDocument, m_sessionManager.SecurityToken, m_directMediaUpload);

            // Wait for call to be complete
            WaitAsyncCallResponse(true);

            if (asyncException != null)
            {
                throw asyncException;
            }

            // Check for errors that have not reported an exception
            if (UpdateSyncData == null)
            {
                var exception = new Exception("DocumentBodyUploader: Service SynchronizeDocument has returned an invalid DocUploadUpdateSyncData object");
                LogError(exception);
                throw exception;
            }
        }
    }
}
