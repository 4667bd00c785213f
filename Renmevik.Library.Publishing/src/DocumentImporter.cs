/*
 * Sets up a publishing job that imports a document from a source reference, handing the actual
 * work to a single DocumentDownloader sub-contractor. Every constructor and property setter ends
 * in TryPrepare. That call books a fresh downloader and moves the job to Idle only when the
 * source, document, media manager and a session manager with a non-empty security token are all
 * present. Otherwise it moves the job to Locked and drops the downloader. Properties can only
 * change while the job is not alive, and SourceUrl is copied back from the downloader whenever it
 * is released.
 */
using System;

using Renmevik.Library.Base;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.Session;

namespace Renmevik.Library.Publishing
{
    public class DocumentImporter : PublishingJobContractor, IDocumentImporter
    {
        private Document m_document;
        private DCPReference m_source;

        private DocumentDownloader m_documentDownloader;
        private ISessionManager m_sessionManager;
        private IMediaManager m_mediaManager;
        /// <summary>
        /// Chains to the parameterless constructor first, which sets DownloadMedia to true and runs
        /// TryPrepare with all four dependencies null, so the job starts Locked. The TryPrepare
        /// call below then evaluates the supplied values.
        /// </summary>
        public DocumentImporter(DCPReference srcReference, Document document, IMediaManager mediaManager, ISessionManager sessionManager)
            : this()
        {
            m_document = document;
            m_mediaManager = mediaManager;
            m_source = srcReference;
            m_sessionManager = sessionManager;

            TryPrepare();
        }

        public DocumentImporter()
        {
            DownloadMedia = true;

            m_document = null;
            m_source = null;

            m_sessionManager = null;
            m_mediaManager = null;

            TryPrepare();
        }

        public DCPReference Source
        {
            get
            {
                return m_source;
            }
            set
            {
                if (IsAlive)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State.ToString());

                m_source = value;
                TryPrepare();
            }
        }

        //IDocumentImporter members
        public Document Document
        {
            get
            {
                return m_document;
            }
            set
            {
                if (IsAlive)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State.ToString());

                m_document = value;
                TryPrepare();
            }
        }

        public ISessionManager SessionManager
        {
            get
            {
                return m_sessionManager;
            }
            set
            {
                if (IsAlive)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State.ToString());

                m_sessionManager = value;
                TryPrepare();
            }
        }

        public IMediaManager MediaManager
        {
            set
            {
                if (IsAlive)
                    throw new InvalidOperationException("Cannot modify job properties in current state: " + State.ToString());

                m_mediaManager = value;
                TryPrepare();
            }
        }

        public string SourceUrl
        {
            get;
            protected set;
        }

        /// <summary>
        /// Read only when BookSubContractors builds the downloader. Its setter does not call
        /// TryPrepare, so a change reaches the downloader only on the next preparation, for example
        /// after another property is set.
        /// </summary>
        public bool DownloadMedia
        {
            get;
            set;
        }
		       
        /// <summary>
        /// Throws while the job is alive, so a running downloader never has its dependencies
        /// swapped underneath it. Error is cleared before readiness is evaluated again.
        /// </summary>
        protected void TryPrepare()
        {
            if (IsAlive)
                throw new InvalidOperationException();

            Error = null;
            //Note: Check if we have all needed params to set the state to Idle
            if (m_source != null && m_document != null && 
                m_mediaManager != null && m_sessionManager != null && 
                !string.IsNullOrEmpty(m_sessionManager.SecurityToken))
            {
                BookSubContractors();
                State = BackgroundWorkerState.Idle;
            }
            else
            {
                State = BackgroundWorkerState.Locked;
                ReleaseSubContractors();
            }
        }

        /// <summary>
        /// Releases the previous downloader first, capturing its SourceUrl, then builds a new one
        /// from the current fields. The new downloader carries the whole workload of 1.0 and writes
        /// media under the document's MediaRootDir.
        /// </summary>
        protected override void BookSubContractors()
        {
            ReleaseSubContractors();
            //Book the downloader
            m_documentDownloader = new DocumentDownloader(m_source, m_document, m_mediaManager, m_sessionManager);
            m_documentDownloader.DownloadMedia = DownloadMedia;
            m_documentDownloader.MediaFolder = m_document.MediaRootDir;
            m_documentDownloader.WorkLoad = 1.0f;
            AddSubContractor(m_documentDownloader);
        }

        /// <summary>
        /// SourceUrl is read before the reference is dropped, so the last downloader's value
        /// survives both a re-booking and a move to Locked.
        /// </summary>
        protected override void ReleaseSubContractors()
        {
            if (m_documentDownloader != null)
            {
                SourceUrl = m_documentDownloader.SourceUrl;
            }

            base.ReleaseSubContractors();
            m_documentDownloader = null;
        }
    }
}
