/*
 * Walks a document model and creates an image media-generation job for every segment that has no
 * thumbnail. Each job is registered in the session given to the constructor. Every other visit
 * method does nothing, so only segments produce work. The jobs are held by the media generation
 * manager, not by the visitor, so callers collect them afterwards by the same session id.
 */
using System;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.MediaGenerationService;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Library.Publishing
{
    public class MediaCreationVisitor : ILocalVisitor
    {
        protected IMediaGenerationManager m_mediaGenerationManager = null;
        protected IMediaManager m_mediaManager = null;
        protected Guid m_sessionId = Guid.Empty;

        public MediaCreationVisitor(Guid sessionId, IMediaGenerationManager mediaGenerationManager, IMediaManager mediaManager)
        {
            m_sessionId = sessionId;
            m_mediaGenerationManager = mediaGenerationManager;
            m_mediaManager = mediaManager;
        }

        #region Implementation of ILocalVisitor
        public void VisitAudioComment(Renmevik.Library.Base.AudioComment comment)
        {
        }

        public void VisitDocument(Renmevik.Library.Base.Document document)
        {
        }

        public void VisitDrawing(Renmevik.Library.Base.Drawing drawing)
        {
        }

        public void VisitFileDescriptionItem(Renmevik.Library.Base.FileDescriptionItem fileDescItem)
        {
        }

        public void VisitMedia(Renmevik.Library.Base.Media media)
        {
        }

        public void VisitScene(Renmevik.Library.Base.Scene scene)
        {
        }

        public void VisitSegment(Renmevik.Library.Base.Segment segment)
        {
            // Null and empty thumbnails both count as missing; a segment that already has a
            // thumbnail gets no job.
            if ( string.IsNullOrEmpty(segment.Thumbnail) )
            {
                CreateThumbnailJobFor(segment);
            }
        }

        public void VisitDeviceTrackProperty(Renmevik.Library.Base.DeviceTrackProperty dtp)
        {
        }

        public void VisitGraphicDataOverlay(Renmevik.Library.Base.GraphicDataOverlay go)
        {
        }
        #endregion

        /// <summary>
        /// Virtual and returns the new job, though VisitSegment ignores the return value.
        /// </summary>
        protected virtual IMediaGenerationJob CreateThumbnailJobFor(Segment segment)
        {
            // Creating the job inside the session is what lets GetJobsInSession find it later with
            // the same id. The job then receives the media manager and the segment it renders.
            IMediaGenerationJob thumbnailJob = m_mediaGenerationManager.CreateJobInSession(m_sessionId, MediaGenerationType.Image);
            thumbnailJob.MediaManager = m_mediaManager;
            thumbnailJob.Segment = segment;

            return thumbnailJob;
        }

        #region Properties
        public IComponentLogger Logger { get; set; }
        #endregion
    }
}
