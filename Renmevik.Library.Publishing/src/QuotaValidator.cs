/*
 * Checks, before publishing, that the destination channel has room for the document's media.
 * DoWorkInternal fetches the channel status through a ChannelManager. The wait is released by a
 * completion callback, a failure callback, or a status that is already available. The job then
 * compares free space with the document size in megabytes. If no status is obtained, the check is
 * skipped with a log entry; only a size larger than the free space fails the job, by throwing.
 */
using System;

using Renmevik.Component.ReporterLib;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.Session;
using Renmevik.Model.WebSession;

namespace Renmevik.Library.Publishing
{
    /// <remarks>
    /// SDK-DOC The QuotaValidator class is a <ref>Renmevik.Common.IBackgroundWorker</ref> task that verify destination channel quota is large enough to receive the document to upload
    /// </remarks>
    public class QuotaValidator : PublishingJobImp
    {
        private Document m_document;
        private ISessionManager m_sessionManager;
        private long m_destinationChannelId;
        private IChannelManager m_channelManager;

        public QuotaValidator(Document document, long channelId, ISessionManager sessionManager)
        {
            m_document = document;
            m_destinationChannelId = channelId;
            m_sessionManager = sessionManager;
            State = BackgroundWorkerState.Started;
            Name = string.Empty;
            Description = Name;
        }

        /// <summary>
        /// Reports 0 while the job is still in the Started state and 1 in any other state, with no
        /// values in between.
        /// </summary>
        public override double Progress
        {
            get
            {
                if (this.State == BackgroundWorkerState.Started)
                    return 0;
                else
                    return 1;
            }
        }

        public override void Clear(bool nuke)
        {
            base.Clear(nuke);
        }

        protected override void DoWorkInternal()
        {
            // The response signal is reset before the request so that the wait below ends only on
            // this request's acknowledgement.
            ResetAsyncCallResponse();
            RetrieveChannelQuota();
            WaitAsyncCallResponse(true);
            CheckUserRequest();

            ValidateQuota();
            CheckUserRequest();
        }

        private void RetrieveChannelQuota()
        {
            m_channelManager = new ChannelManager(m_destinationChannelId, m_sessionManager);
            m_channelManager.ChannelStatusRetrieveCompleted += OnChannelStatusRetrieveCompleted;
            m_channelManager.ChannelStatusRetrieveFailed += OnChannelStatusRetrieveFailed;
            // When the status is already present, no callback is awaited, so the handlers are
            // removed and the wait is released right here.
            if (m_channelManager.ChannelStatus != null)
            {
                m_channelManager.ChannelStatusRetrieveCompleted -= OnChannelStatusRetrieveCompleted;
                m_channelManager.ChannelStatusRetrieveFailed -= OnChannelStatusRetrieveFailed;
                AcknowledgeAsyncCallResponse();
            }
        }

        private void OnChannelStatusRetrieveFailed(object sender, Exception exception)
        {
            // Error is not set here, so the job goes on to ValidateQuota, which returns without
            // checking when no status is available.
            LogHelper.LogException(Logger, "QuotaValidator job has failed retrieving channel status. Error is", exception);
            // Ignore error silently and don't proceed with validation,
            // higher ulevel service may rise the problem if nessesary
            AcknowledgeAsyncCallResponse();
        }

        private void OnChannelStatusRetrieveCompleted(object sender, ChannelStatus status)
        {
            AcknowledgeAsyncCallResponse();
        }

        private void ValidateQuota()
        {
            if (m_channelManager?.ChannelStatus == null)
            {
                LogHelper.LogError(Logger, "QuotaValidator job has failed but will do it silently.");
                return;
            }
            // Free space in MB is the channel maximum minus its current use.
            long destChannelQuota = m_channelManager.ChannelStatus.MaximalQuotaInMB - m_channelManager.ChannelStatus.CurrentQuotaInMB;
            // Rounds the byte count up to whole megabytes: 0 bytes gives 0, 1 byte gives 1, and
            // 3,000,000 bytes gives 3. A document exactly equal to the free space passes, since
            // only a strictly larger value throws.
            long docQuota = (m_document.OveralMediaSizeInBytes + 1024L * 1024 - 1) / 1024 / 1024;
            if (docQuota > destChannelQuota)
            {
                string error = string.Format(Renmevik.Library.Publishing.Resources.LibraryPublishingStrings.IDS_ERROR_QUOTAWILLEXCEED, destChannelQuota, docQuota);
                LogHelper.LogError(Logger, error);
                throw new Exception(error);
            }
        }
    }

}
