using System;

using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Model.Session;

namespace Renmevik.Library.Publishing
{
    /// <remarks>
    /// SDK-DOC The DocumentUploader class is a <ref>Renmevik.Common.IBackgroundWorker</ref> task that transfer a document's media and its body remotly.
    /// </remarks>
    public class DocumentUploader : PublishingJobContractor, IDocumentUploader, IPublishingJob
    {
        /// <summary>
        /// Target document
        /// </summary>
        private Document m_targetDocument;
        /// <summary>
        /// Target channels
        /// </summary>
        private long m_targetCollectionId;

        /// <summary>
        /// Document body publishing job
        /// </summary>
        private DocumentBodyUploader m_bodyUploader;
        
        /// <summary>
        /// THe session manager used to obtain a security token to be sent as header part of the media upload request
        /// </summary>
        private ISessionManager m_sessionManager;
        /// <summary>
        /// The media manager that manage all the local media
        /// </summary>
        private IMediaManager m_mediaManager;
        /// <summary>
        /// Background upload manager to use for media synchronization
        /// </summary>
        private IBackgroundUploadManager m_backgroundUploadManager;

        /// <summary> 
        /// SDK-DOC Initializes a <c>DocumentUploader</c> object.
        /// </summary>
        /// <param name="document">SDK-DOC Target document</param>
        /// <param name="collectionId">SDK-DOC Destination collection id</param>
        /// SDK-EXAMPLE-DocumentUploaderConstructor
        public DocumentUploader(Document document, IMediaManager mediaManager, long collectionId, ISessionManager sessionManager)
        {
            m_targetDocument = document;
            m_mediaManager = mediaManager;
            m_targetCollectionId = collectionId;
            m_sessionManager = sessionManager;
            RemoteDocumentURL = null;

            BackgroundUploadManager = AmazonS3UploadManager.Instance;
            TryPrepare();
        }

        /// <summary> 
        /// SDK-DOC Initializes a <c>DocumentUploader</c> object.
        /// </summary>
        /// SDK-EXAMPLE-DocumentUploaderConstructor
        public DocumentUploader()
        {
            m_targetDocument = null;
            m_targetCollectionId = -1;
            m_sessionManager = null;
            m_mediaManager = null;
            RemoteDocumentURL = null;

            BackgroundUploadManager = AmazonS3UploadManager.Instance;
            TryPrepare();
        }

        /// SDK-DOC Gets or sets a background upload manager
        public IBackgroundUploadManager BackgroundUploadManager 
        { 
            get { return m_backgroundUploadManager; }
            set 
            { 
                if (value == null)
                    return;
                m_backgroundUploadManager = value;
            }
        }


        /// <summary>
        /// Document's remote URL as the robot perceives it. Valid only when job succeeded
        /// </summary>
        public string RemoteDocumentURL
        {
            get;
            private set;
        }

        #region Public Properties

        /// SDK-DOC
        /// Gets or sets the collection collectionId of the target collection.
        /// SDK-DETAILS
        /// This property cannot be set after the job started, that is when the <see cref="State">state</see> 
        /// is different than <c>BackgroundWorkerState.Pending</c>. Properties should 
        /// be set prior to call <see cref="DoWork">Start</see> or <see cref="DoWorkAsynchronously">StartAsync</see>.
        /// SDK-DETAILS
        /// <param name="value">SDK-DOC Collection collectionId</param>
        /// <exception cref="System.InvalidOperationException">SDK-DOC Job already started: <c>State</c> is different from <c>BackgroundWorkerState.Pending</c></exception>
        public long TargetCollection
        {
            get { return m_targetCollectionId; }
            set
            {
                if (IsAlive == true)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State);

                m_targetCollectionId = value;

                TryPrepare();
            }
        }

        /// SDK-DOC
        /// Gets or sets the document to synchronize.
        /// SDK-DETAILS
        /// This property cannot be set after the job started, that is when the <see cref="State">state</see> 
        /// is different than <c>BackgroundWorkerState.Pending</c>. Properties should 
        /// be set prior to call <see cref="DoWork">Start</see> or <see cref="DoWorkAsynchronously">StartAsync</see>.
        /// SDK-DETAILS
        /// <param name="value">SDK-DOC Document to publish</param>
        /// <exception cref="System.InvalidOperationException">SDK-DOC Job already started: <c>State</c> is different from <c>BackgroundWorkerState.Pending</c></exception>
        public Document Document
        {
            get { return m_targetDocument; }
            set
            {
                if (IsAlive == true)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State);

                m_targetDocument = value;

                TryPrepare();
            }
        }

        /// SDK-DOC
        /// Gets or sets the session manager.
        /// SDK-DETAILS
        /// This property cannot be set after the job started, that is when the <see cref="State">state</see> 
        /// is different than <c>BackgroundWorkerState.Pending</c>. Properties should 
        /// be set prior to call <see cref="DoWork">Start</see> or <see cref="DoWorkAsynchronously">StartAsync</see>.
        /// SDK-DETAILS
        /// <param name="value">SDK-DOC Session manager</param>
        /// <exception cref="System.InvalidOperationException">SDK-DOC Job already started: <c>State</c> is different from <c>BackgroundWorkerState.Pending</c></exception>
        public ISessionManager SessionManager
        {
            get { return m_sessionManager; }
            set
            {
                if (IsAlive == true)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State);

                m_sessionManager = value;

                TryPrepare();
            }
        }

        public IMediaManager MediaManager
        {
            set
            {
                if (IsAlive == true)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State);

                m_mediaManager = value;

                TryPrepare();
            }
        }

        #endregion Public Properties

        #region Work methods

        protected void TryPrepare()
        {
            if (IsAlive == true)
                throw new InvalidOperationException();

            // Clear error if any
            Error = null;

            if (m_targetCollectionId == -1 || 
                m_targetDocument == null || 
                m_mediaManager == null || 
                m_sessionManager == null || 
                string.IsNullOrEmpty(m_sessionManager.SecurityToken))
            {
                State = BackgroundWorkerState.Pending;
                ReleaseSubContractors();
                return;
            }

            BookSubContractors();
            State = BackgroundWorkerState.Started;
        }
        protected override void BookSubContractors()
        {
            ReleaseSubContractors();
            
            DocumentMediaUploader mediaUploader = new DocumentMediaUploader(m_targetDocument, m_mediaManager, m_targetCollectionId, m_sessionManager, BackgroundUploadManager);
            mediaUploader.WorkLoad = 20;
            AddSubContractor(mediaUploader);

            bool customRecodingTemplate = BackgroundUploadManager is AmazonS3UploadManager;
            m_bodyUploader = new DocumentBodyUploader(m_targetDocument, m_targetCollectionId, m_sessionManager, customRecodingTemplate);
            m_bodyUploader.WorkLoad = 1;
            AddSubContractor(m_bodyUploader);
        }
        protected override void ReleaseSubContractors()
        {
            if (m_bodyUploader != null)
                RemoteDocumentURL = m_bodyUploader.RemoteDocumentURL;

            base.ReleaseSubContractors();

            m_bodyUploader = null;
        }

        #endregion work methods
    }

}
