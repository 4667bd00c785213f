/*
 * Publishes a tagging template to a channel through the web service as a single background job.
 * DoWorkInternal opens the service client, hooking its completion event, and then serializes the
 * template. It starts the asynchronous add call with the security token and waits. The completion
 * callback records the returned URL or the error before releasing that wait. The client is then
 * closed; Clear closes it as well, which also covers a run that did not reach the final
 * CloseService.
 */
using System;

using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.WebSession;

namespace Renmevik.Library.Publishing
{
    /// <remarks>
    /// The TaggingTemplateBodyUploader class is a <ref>Renmevik.Common.IBackgroundWorker</ref> task that transfer document body remotly.
    /// </remarks>
    public class TaggingTemplateBodyUploader : PublishingJobImp
    {
        private ITaggingTemplate m_document;
        private string m_securityToken;
        private long m_targetChannelId;

        private WebServiceClient m_cbsService;

        private string m_serializedDocument;


        /// <summary>
        /// Instanciate the class
        /// </summary>
        /// <param name="taggingTemplate">Tagging template to publish</param>
        /// <param name="targetChannelId">Channel to publish</param>
        /// <param name="securityToken">Security token</param>
        public TaggingTemplateBodyUploader(ITaggingTemplate taggingTemplate, long targetChannelId, string securityToken)
        {
            m_document = taggingTemplate;
            m_targetChannelId = targetChannelId;
            m_securityToken = securityToken;
            State = BackgroundWorkerState.Started;
            RemoteDocumentURL = null;
            Name = Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_JOBNAME_BODYUPLOAD;
            Description = Name;
        }

        /// <summary>
        /// Document's remote URL as the robot perceives it
        /// </summary>
        public string RemoteDocumentURL
        {
            // Stays null until a call completes without error while the job is not canceled.
            get;
            private set;
        }

        public override double Progress
        {
            get
            {
                // Progress jumps from 0 in Started to 1 in every other state.
                if (this.State == BackgroundWorkerState.Started)
                    return 0;
                else
                    return 1;
            }
        }

        public override void Clear(bool nuke)
        {
            // Closing the service here detaches the completion handler even if DoWorkInternal did
            // not get to its own CloseService.
            base.Clear(nuke);
            CloseService();
        }

        #region Work methods

        protected override void DoWorkInternal()
        {
            OpenService();
            CheckUserRequest();

            SerializeDocument();
            CheckUserRequest();

            // The reset precedes the asynchronous call so that the acknowledgement given by its
            // completion handler is the one the wait below consumes.
            ResetAsyncCallResponse();
            AddDocumentToCollection();
            WaitAsyncCallResponse(true);
            CheckUserRequest();

            CloseService();
        }

        private void m_cbsService_AddTaggingTemplateToChannelCompleted(object sender, AsyncCompletedEventArgs<string> e)
        {
            // The result is processed before acknowledging, so RemoteDocumentURL or Error is
            // already in place when the waiting worker thread resumes.
            CompleteTransaction(e);
            AcknowledgeAsyncCallResponse();
        }

        /// <summary>
        /// Only starts the call; the outcome arrives in the completion handler. OpenService and
        /// SerializeDocument must have run first so the client and payload exist.
        /// </summary>
        private void AddDocumentToCollection()
        {
            // Ship the new serialized document to the server
            m_cbsService.AddTaggingTemplateToChannelAsync(m_targetChannelId, m_serializedDocument, m_securityToken);
        }

        private void SerializeDocument()
        {
            // Serialize the new document
            m_serializedDocument = m_document.GenerateWebServiceSerializedForm();
        }      

        private void CompleteTransaction(AsyncCompletedEventArgs<string> e)
        {
            // A canceled job with no error keeps RemoteDocumentURL null and sets no Error. An
            // error is logged and stored whether or not the job was canceled.
            Exception error = ErrorHelper.GetWCFClientResultException(e);
            if (error == null && this.State != BackgroundWorkerState.Canceled)
            {
                RemoteDocumentURL = e.Result;
            }
            else	// Error is not null or state is cancel
            {
                if (error != null)
                {
                    LogHelper.LogException(Logger, "TaggingTemplateBodyUploader job has failed.", error);
                    Error = error;
                }
            }
        }

        private void OpenService()
        {
            // The client is created and the handler attached only when no client exists, so
            // repeated calls do not attach the handler twice.
            if (m_cbsService == null)
            {
                m_cbsService = WebServiceClient.Create();
                m_cbsService.AddTaggingTemplateToChannelCompleted += new EventHandler<AsyncCompletedEventArgs<string>>(m_cbsService_AddTaggingTemplateToChannelCompleted);
            }
        }
        private void CloseService()
        {
            if (m_cbsService != null)
            {
                // Removing with a new delegate works because delegates to the same method on the
                // same instance compare equal. Clearing the field lets a later OpenService create
                // a fresh client.
                m_cbsService.AddTaggingTemplateToChannelCompleted -= new EventHandler<AsyncCompletedEventArgs<string>>(m_cbsService_AddTaggingTemplateToChannelCompleted);
                m_cbsService = null;
            }
        }
        #endregion work methods
    }

}
