/*
 * Shared machinery for the upload visitors: it holds the transfer manager, the media manager and
 * the session id, turns a file reference into a transfer job in that session, and tells whether a
 * job for a file already exists. String references are made rooted with GetFullPath and Uri
 * references absolute with GetAbsoluteUri, so both forms end up compared as full local paths.
 * Subclasses supply the Visit methods that decide which references to send.
 */
using System;
using System.IO;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Common;

namespace Renmevik.Library.Publishing
{
    public abstract class MediaUploadVisitorBase : ILocalVisitor
    {
        protected IBackgroundTransferManager m_transferManager;
        protected Guid m_sessionId;
        protected IMediaManager m_mediaManager;


        public abstract void VisitAudioComment(AudioComment comment);
        public abstract void VisitDocument(Document document);
        public abstract void VisitDrawing(Drawing drawing);
        public abstract void VisitFileDescriptionItem(FileDescriptionItem fileDescItem);
        public abstract void VisitMedia(Media media);
        public abstract void VisitScene(Scene scene);
        public abstract void VisitSegment(Segment segment);
        public abstract void VisitDeviceTrackProperty(DeviceTrackProperty dtp);
        public abstract void VisitGraphicDataOverlay(GraphicDataOverlay go);

        public MediaUploadVisitorBase(IBackgroundTransferManager transferManager, IMediaManager mediaManager, Guid sessionId)
        {
            m_transferManager = transferManager;
            m_sessionId = sessionId;
            m_mediaManager = mediaManager;
        }

        public IComponentLogger Logger { get; set; }

        /// <summary>
        /// The job is created in the session before its source is assigned. The source is the full
        /// local path, while the remote name comes from the file name alone, passed through
        /// GetSafeNameForWeb.
        /// </summary>
        protected virtual IBackgroundTransferJob CreateJobFor(Uri source)
        {
            IBackgroundTransferJob transferJob = m_transferManager.CreateJobInSession(m_sessionId);

            if (source.IsAbsoluteUri == false)
                source = m_mediaManager.GetAbsoluteUri(source);

            string safeNameSource = Path.GetFileName(source.LocalPath);
            safeNameSource = Renmevik.Publishing.BackgroundTransferService.BackgroundUploadManager.GetSafeNameForWeb(safeNameSource);
            transferJob.Assign(source.LocalPath, safeNameSource);

            return transferJob;
        }
        /// <summary>
        /// A relative path is expanded with GetFullPath; the rooted path is then wrapped in a Uri,
        /// which the Uri overload turns back into LocalPath.
        /// </summary>
        protected virtual IBackgroundTransferJob CreateJobFor(string source)
        {
            if (Path.IsPathRooted(source) == false)
                source = m_mediaManager.GetFullPath(source);

            Uri sourceUri = new Uri(source);
            return CreateJobFor(sourceUri);
        }
        /// <summary>
        /// Requires MediaRootDirBasePath to end in Library and Documents joined with the platform
        /// separator, and swaps that tail for Media. On Unix, /data/Library/Documents gives
        /// /data/Media, while a path with a trailing separator throws NotSupportedException.
        /// </summary>
        protected string ComputeMediaRootDir()
        {
            string repositoryPath = m_mediaManager.MediaRootDirBasePath;

            if (repositoryPath.EndsWith(Path.Combine("Library", "Documents")) == false)
                throw new NotSupportedException("Library repository MediaRootDirBasePath should be treminated by Library/Documents");

            // Replace the last Library/Documents by Media
            return repositoryPath.Substring(0, repositoryPath.Length - Path.Combine("Library", "Documents").Length) + "Media";
        }
        /// <summary>
        /// Normalises the path the same way as CreateJobFor and compares it with each session job's
        /// Source by exact string equality, so any difference in case or separators counts as a
        /// different file.
        /// </summary>
        protected virtual bool IsJobScheduledFor(string source)
        {
            if (Path.IsPathRooted(source) == false)
                source = m_mediaManager.GetFullPath(source);

            foreach (IBackgroundTransferJob job in m_transferManager.GetJobsInSession(m_sessionId))
            {
                if (job.Source == source)
                    return true;

            }

            return false;
        }
        /// <summary>
        /// Resolves a relative Uri, then defers to the string overload with LocalPath, the same
        /// value CreateJobFor assigns as the job's source.
        /// </summary>
        protected virtual bool IsJobScheduledFor(Uri source)
        {
            // Ensure we do have absolute Uri when extracting local path.
            // if relative we only append the base path without the filename
            if (source.IsAbsoluteUri == false)
                source = m_mediaManager.GetAbsoluteUri(source);

            return IsJobScheduledFor(source.LocalPath);
        }
    }

}
