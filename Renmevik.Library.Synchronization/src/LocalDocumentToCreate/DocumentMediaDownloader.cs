/*
 * Downloads a document's media in two visitor passes that share one transfer session id.
 * QueueTransferJobs queues a download job for each media reference, and RemapMediaPaths then walks
 * the same document to remap its media paths against that session.
 */
using System;
using Renmevik.Library.Publishing;
using Renmevik.Model.Session;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Library.Synchronization.LocalDocumentToCreate
{
    public class DocumentMediaDownloader : DocumentMediaDownloaderBase
    {
        public DocumentMediaDownloader(Base.Document document, IMediaManager mediaManager)
            : base(document, mediaManager)
        {
        }

        protected override void QueueTransferJobs()
        {
            LogHelper.LogInfo(Logger, "Queuing transfer jobs");

            // The document must be set before any jobs are queued.
            if (m_document == null)
                throw new System.InvalidOperationException("DocumentMediaDownloader: Document has not been initalized");

            // Use the downloader subclass
            MediaDownloadVisitor downloadVisitor = new MediaDownloadVisitor(m_backgroundDownloadManager, m_mediaManager, m_transferJobSessionId);
            // Everything selects all media references, and the files are written under the
            // document's media root.
            downloadVisitor.MediaSet = MediaReferer.Everything;
            downloadVisitor.DestinationFolder = m_document.MediaRootDir;
            downloadVisitor.Logger = Logger;

            m_document.Accept(downloadVisitor);

            // Registration comes after the visit, so the jobs the visitor queued already exist in
            // the session.
            RegisterToJobsInSession(m_transferJobSessionId);
        }

        protected override void RemapMediaPaths()
        {
            LogHelper.LogInfo(Logger, "DocumentMediaDownloader: remapping media paths");

            try
            {
                DownloadRemapVisitor remapVisitor = new DownloadRemapVisitor(m_backgroundDownloadManager, m_mediaManager, m_transferJobSessionId);
                remapVisitor.Logger = Logger;
                m_document.Accept(remapVisitor);
            }
            catch (Exception ex)
            {
                // Error keeps a wrapped, descriptive exception, and the caught one is then
                // rethrown to the caller.
                Error = new Exception("An error occured during the media path remap following the media download", ex);
                throw ex;
            }
        }
    }
}
