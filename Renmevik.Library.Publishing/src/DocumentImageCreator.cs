/*
 * Builds thumbnail work for a document as a background job that hands its work to sub-jobs.
 * Setting Document moves the job to Pending, or to NotNeeded when the document is null. When
 * sub-contractors are booked, a MediaCreationVisitor walks the document and queues image jobs in
 * the shared MediaGenerationManager under this instance's session id. Every job found in that
 * session becomes a sub-contractor. Releasing the sub-contractors removes that session's jobs from
 * the manager again.
 */
using System;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.MediaGenerationService;
using Renmevik.Library.Publishing.Resources;

namespace Renmevik.Library.Publishing
{
    public class DocumentImageCreator : BackgroundWorkerContractor, IPublishingJob
    {
        /// <summary>
        /// Passed as the frame-skip count to every LogHelper call in this class.
        /// </summary>
        private const int skipFramesCount = 2;

        // Unique id of the session for the thumbnail creation jobs
        private Guid m_sessionId = Guid.NewGuid();

        // The document to process
        private Document m_document = null;

        // Access media assets
        private IMediaManager m_mediaManager = null;

        public DocumentImageCreator(IMediaManager mediaManager)
            : base()
        {
            m_mediaManager = mediaManager;

            this.Name = LibraryPublishingStrings.IDS_JOBNAME_MEDIACREATION;
        }

        #region IPublishingJob

        public Document Document
        {
            get
            {
                return m_document;
            }

            set
            {
                // The document can only be swapped while the worker is not alive; otherwise this
                // throws and the message carries the current state.
                if ( this.IsAlive )
                    throw new InvalidOperationException(string.Format("Cannot configure DocumentImageCreator while in state {0}", this.State));

                m_document = value;

                // A null document leaves nothing to render, so the job marks itself as not needed
                // rather than pending.
                if ( m_document == null )
                {
                    this.State = BackgroundWorkerState.NotNeeded;
                }
                else
                {
                    this.State = BackgroundWorkerState.Pending;
                }
            }
        }

        public virtual bool RequiresNetwork
        {
            get { return true; }
        }

        public virtual bool IsEndOfChain { get; set; }

        #endregion

        #region IComponentBase
        public virtual IComponentLogger Logger { get; set; }

        #endregion

        #region LogHelper
        protected override void LogError(Exception ex) { LogHelper.LogException(Logger, ex, skipFramesCount); }

        protected override void LogError(string msg, Exception ex) { LogHelper.LogException(Logger, msg, ex, skipFramesCount); }

        protected override void LogError(string msg) { LogHelper.LogError(Logger, msg, skipFramesCount); }

        protected override void LogWarning(string msg) { LogHelper.LogWarning(Logger, msg, skipFramesCount); }

        protected override void LogInfo(string msg) { LogHelper.LogInfo(Logger, msg, skipFramesCount); }

        protected override void LogVerbose(string msg) { LogHelper.LogVerbose(Logger, msg, skipFramesCount); }
        #endregion

        #region BackgroundWorkerContractor

        protected override void BookSubContractors()
        {
            // The manager is a shared singleton, so this replaces whatever logger another user had
            // assigned to it.
            MediaGenerationManager.Instance.Logger = Logger;

            //process document
            MediaCreationVisitor visitor = new MediaCreationVisitor(m_sessionId, MediaGenerationManager.Instance, m_mediaManager);
            visitor.Logger = Logger;
            // Document must have been set to a non-null value before booking, since it is
            // dereferenced here. The visitor registers its jobs in the manager rather than
            // returning them.
            m_document.Accept(visitor);

            // Add the media generation jobs as sub-jobs
            foreach (IMediaGenerationJob job in MediaGenerationManager.Instance.GetJobsInSession(m_sessionId))
            {
                AddSubContractor(job);
            }
        }


        protected override void ReleaseSubContractors()
        {
            base.ReleaseSubContractors();

            // Purges this session's jobs from the shared manager after the base release, so the
            // singleton does not keep them.
            MediaGenerationManager.Instance.RemoveJobsOfSession(m_sessionId);
        }

        #endregion
    }
}
