/*
 * Serializes one document to an XML string and sends it to a web service that adds it to one or
 * more collections, keeping the returned synchronization data in UpdateSyncData. DoWorkInternal
 * serializes once, then runs the upload through the inherited retry helper. The upload starts an
 * asynchronous call and blocks on the base class's reset/wait/acknowledge trio until the
 * completion handler reports back. Any failure is then rethrown on the calling thread.
 */
using System;
using System.IO;
using System.Xml;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Library.Synchronization.RemoteDocumentToCreate
{
    public class DocumentBodyUploader : PublishingJobImp
    {
        #region Fields

        Document m_document;

        ISessionManager m_sessionManager;

        /// <summary>
        /// Every id receives the same document; null or empty fails the upload before any service
        /// call is made.
        /// </summary>
        long[] m_destinationCollectionIds;

        string m_serializedDocument;

        bool m_directMediaUpload;

        #endregion

        #region Constructor

        public DocumentBodyUploader(Document document, long[] collectionIds, ISessionManager sessionManager, bool directMediaUpload)
        {
            m_document = document;
            m_directMediaUpload = directMediaUpload;
            m_destinationCollectionIds = collectionIds;
            m_sessionManager = sessionManager;
            State = BackgroundWorkerState.Preparing;
            RemoteDocumentURL = null;
        }

        #endregion

        #region Properties

        public string RemoteDocumentURL { get; private set; }

        public DocUploadUpdateSynchData UpdateSyncData { get; private set; }

        #endregion

        #region Base Class Overrides

        /// <summary>
        /// Only two values are reported: 0 while State is still Preparing, as the constructor
        /// leaves it, and 1 once it has moved on.
        /// </summary>
        public override double Progress
        {
            get { return State == BackgroundWorkerState.Preparing ? 0 : 1; }
        }

        /// <summary>
        /// The document is serialized once, before the retries, so every attempt sends the same
        /// string. IsNetworkException is given to the retry helper as both predicates, with 3 as
        /// the count.
        /// </summary>
        protected override void DoWorkInternal()
        {
            SerializeDocument();

            CheckUserRequest();

            // First step: upload the Document body
            RetryOnExceptionType(UploadDocumentBody,
                                 IsNetworkException,
                                 IsNetworkException,
                                 3);

            CheckUserRequest();
        }

        #endregion

        #region Private Methods

        void SerializeDocument()
        {
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlWriter xmlWriter = XmlWriter.Create(stringWriter))
                {
                    m_document.WriteXml(xmlWriter);

                    // XmlWriter buffers its output, so it is flushed before the StringWriter is
                    // read; without this the string can be incomplete or empty.
                    xmlWriter.Flush();

                    m_serializedDocument = stringWriter.ToString();
                }
            }
        }

        void UploadDocumentBody()
        {
            if (string.IsNullOrEmpty(m_serializedDocument))
            {
                var ex = new Exception("DocumentBodyUploader: Invalid serialized document string");
                LogError(ex);
                throw ex;
            }

            if (m_destinationCollectionIds == null || m_destinationCollectionIds.Length == 0)
            {
                var ex = new Exception("DocumentBodyUploader: Invalid target collection id");
                LogError(ex);
                throw ex;
            }

            // Captured by the completion handler, which runs outside this method's flow; it
            // carries the failure back so it can be thrown here.
            Exception asyncException = null;
            // A new client per call means each retry attempt attaches its handler to a fresh
            // instance.
            WebServiceClient cbsService = WebServiceClient.Create();

            // Upload Document asynchronously
            cbsService.AddDocumentToCollectionsWithSynchCompleted += (sender, e) =>
            {
                // Three outcomes: a result without error is stored; an error is turned into an
                // exception with a message; no error but a null result is also treated as a
                // failure.
                if (e.Error == null && e.Result != null)
                {
                    UpdateSyncData = e.Result;
                }
                else if (e.Error != null)
                {
                    asyncException = WebServiceClientResultException.EnsureExceptionWithMessage(e.Error);
                    LogHelper.LogException(Logger, "DocumentBodyUploader job has failed.", asyncException);
                }
                else if (e.Result == null)
                {
                    var ex = new Exception("The service has returned a null synchronization data result");
                    LogHelper.LogException(Logger, "DocumentBodyUploader job has failed.", ex);
                    asyncException = ex;
                }

                // Acknowledged in every branch, so WaitAsyncCallResponse returns even when the
                // call fails.
                AcknowledgeAsyncCallResponse();
            };

            // Reset before the call starts, so the wait below ends only on this call's
            // acknowledgement.
            ResetAsyncCallResponse();
            cbsService.AddDocumentToCollectionsWithSynchAsync(m_destinationCollectionIds,
                                                               m_serializedDocument,
                                                               m_sessionManager.SecurityToken,
                                                               m_directMediaUpload);

            // Wait for the asynchronous call to return
            WaitAsyncCallResponse(true);

            // Rethrown here so the retry helper sees the handler's error on its own thread.
            if (asyncException != null)
                throw asyncException;

            if (UpdateSyncData == null)
            {
                var ex = new Exception("DocumentBodyUploader: Service AddDocumentToCollectionsWithSynch has returned an invalid DocUploadUpdateSyncData object");
                LogError(ex);
                throw ex;
            }
        }

        #endregion
    }
}
