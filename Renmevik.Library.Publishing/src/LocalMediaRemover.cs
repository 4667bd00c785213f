/*
 * Deletes a synchronized document's local copies of downloaded media, as a publishing job, by
 * running a LocalMediaDeleteVisitor over the same media set LocalMediaDownloader downloads.
 */
using Renmevik.Common;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Library.Publishing
{
    public class LocalMediaRemover : PublishingJobImp
    {
        public LocalMediaRemover(IDocument document, IMediaManager mediaManager)
        {
            m_document = document;
            m_mediaManager = mediaManager;

            State = BackgroundWorkerState.Idle;
        }

        protected override void DoWorkInternal()
        {
            // A RemoteDBId of -1 marks a document that is not synchronized. Its media is kept and
            // the job ends without deleting anything.
            if (m_document.RemoteDBId == -1)
            {
                LogHelper.LogInfo(Logger, "LocalMediaRemover: attempt to delete media of a non-synchronized document. Skipping.");
                return;
            }

            LocalMediaDeleteVisitor visitor = new LocalMediaDeleteVisitor(m_mediaManager);
            visitor.MediaSet = ~LocalMediaDownloader.OfflineDocumentMediaSet;
            visitor.MediaRootDir = m_document.MediaRootDir;

            (m_document as Document).Accept(visitor);

            // Any pending suspend or cancel is handled after the walk.
            CheckUserRequest();
        }

        #region Member data

        private IDocument m_document;

        private IMediaManager m_mediaManager;

        #endregion
    }
}
