/*
 * Uploads a document's serialized XML body to a remote collection as a background publishing job
 * and keeps the URL the service returns. DoWorkInternal opens the web service client, serializes
 * the document into m_serializedDocument, starts the asynchronous add call and waits for it. The
 * completion handler stores either the result or the error, then acknowledges the wait.
 * CheckUserRequest runs between the steps, and both Clear and the end of the work detach the
 * client.
 */
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing.Resources;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;
using System;
using System.ComponentModel;
using System.IO;
using System.Xml;

namespace Renmevik.Library.Publishing
{
    public class DocumentBodyUploader : PublishingJobImp
    {
        private Document m_document = null;
        private ISessionManager m_sessionManager = null;
        private WebServiceClient m_cbsService = null;
        private long m_targetCollectionId;
        private bool m_useAmazonS3;
        /// <summary>
        /// Holds the XML that SerializeDocument produces; AddDocumentToCollection sends this field,
        /// so serialization must run before the call.
        /// </summary>
        private string m_serializedDocument = null;

        public DocumentBodyUploader(Document document
            , long collectionId
            , ISessionManager sessionManager
            , bool useAmazonS3
            )
            : base()
        {
            m_document = document;
            m_targetCollectionId = collectionId;
            m_sessionManager = sessionManager;
            State = BackgroundWorkerState.Pending;
            // Stays null unless a completion without error and without cancellation sets it.
            RemoteDocumentURL = null;

            Name = LibraryPublishingStrings.IDS_JOBNAME_BODYUPLOAD;
            Description = this.Name;
            m_useAmazonS3 = useAmazonS3;
        }

        public string RemoteDocumentURL { get; private set; }


        /// <summary>
        /// Reports no intermediate values: 0 while the job is Pending, and 1 in every other state,
        /// failed or cancelled included.
        /// </summary>
        public override double Progress
        {
            get
            {
                // not started
                if ( State == BackgroundWorkerState.Pending )
                    return 0;

                return 1;
            }
        }

        public override void Clear(bool nuke)
        {
            base.Clear(nuke);

            // Detaching the client here means a later run gets a new client from OpenService.
            CloseService();
        }

        protected override void DoWorkInternal()
        {
            OpenService();

            CheckUserRequest();

            SerializeDocument();

            CheckUserRequest();

            // The reset comes before the call starts and the wait comes after it; each completion
            // handler calls AcknowledgeAsyncCallResponse to end that wait.
            ResetAsyncCallResponse();

            AddDocumentToCollection();

            WaitAsyncCallResponse(true);

            CheckUserRequest();
            CloseService();
        }

        private void OnAddDocumentToCollectionCompleted(object sender, AsyncCompletedEventArgs<string> e)
        {
            // The result or error is recorded before the wait is acknowledged.
            CompleteTransaction(e);
            AcknowledgeAsyncCallResponse();
        }
        private void m_cbsService_AddNonPublicDocumentToCollectionCompleted(object sender, AsyncCompletedEventArgs<string> e)
        {
            CompleteTransaction(e);
            AcknowledgeAsyncCallResponse();
        }

        private void AddDocumentToCollection()
        {
            m_cbsService.AddDocumentToCollectionAsync(m_targetCollectionId, m_serializedDocument, m_sessionManager.SecurityToken, m_useAmazonS3);
        }

        private void SerializeDocument()
        {
            using (StringWriter stringWriter = new StringWriter())
            {
                using (XmlWriter xw = XmlWriter.Create(stringWriter))
                {
                    m_document.WriteXml(xw);
                    // Flush moves buffered XML into the StringWriter before its text is read.
                    xw.Flush();

                    m_serializedDocument = stringWriter.ToString();
                }
            }
        }

        private void CompleteTransaction(AsyncCompletedEventArgs<string> e)
        {
            Exception ex = ErrorHelper.GetWCFClientResultException(e);

            // A cancelled job with no service error also takes the else branch, where ex, and so
            // Error, is null and RemoteDocumentURL stays null.
            if (ex == null && State != BackgroundWorkerState.Cancelled)
            {
                RemoteDocumentURL = e.Result;
            }
            else
            {
                LogHelper.LogException(Logger, "DocumentBodyUploader job has failed.", ex);
                Error = ex;
            }
        }

        #region Helpers
        private void OpenService()
        {
            // Creates and subscribes only once; repeated calls reuse the client until CloseService
            // clears the field.
            if (m_cbsService == null)
            {
                m_cbsService = Renmevik.Model.WebSession.WebServiceClient.Create();
                m_cbsService.AddDocumentToCollectionCompleted +=new EventHandler<AsyncCompletedEventArgs<string>>(OnAddDocumentToCollectionCompleted);
                m_cbsService.AddNonPublicDocumentToCollectionCompleted += new EventHandler<AsyncCompletedEventArgs<string>>(m_cbsService_AddNonPublicDocumentToCollectionCompleted);
            }
        }

        private void CloseService()
        {
            if (m_cbsService != null)
            {
                // Removing a newly built delegate works because delegates compare equal when they
                // name the same method on the same instance.
                m_cbsService.AddDocumentToCollectionCompleted -= new EventHandler<AsyncCompletedEventArgs<string>>(OnAddDocumentToCollectionCompleted);
                m_cbsService.AddNonPublicDocumentToCollectionCompleted -= new EventHandler<AsyncCompletedEventArgs<string>>(m_cbsService_AddNonPublicDocumentToCollectionCompleted);
                m_cbsService = null;
            }
        }
        #endregion
    }
}
