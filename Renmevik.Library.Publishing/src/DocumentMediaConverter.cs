/*
 * Drives media conversion for one document by filling in two base-class steps. QueueConversionJobs
 * checks that settings exist for each enabled conversion and walks the document with a
 * MediaConversionVisitor configured from the converter's properties. It then subscribes to the
 * modified, failed and completed events of the jobs the manager lists for the session.
 * RemapMediaPaths walks the same document with a ConversionRemapVisitor built on the same managers
 * and session id to write remapped paths back into it.
 */
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.Session;
using Renmevik.Publishing.MediaConversionService;

namespace Renmevik.Library.Publishing
{
	public class DocumentMediaConverter : DocumentMediaConverterBase
	{
		#region Construction

		public DocumentMediaConverter(Document document, IMediaManager mediaManager, IMediaConversionManager mediaConversionManager = null)
			: base(mediaManager, mediaConversionManager)
		{
			// The document is kept for both visitor passes.
			m_sourceDocument = document;

			// job is pending
			State = BackgroundWorkerState.Pending;
		}

		#endregion

		#region Protected implementation

		protected override void RemapMediaPaths()
		{
			var conversionRemapVisitor = new ConversionRemapVisitor(m_mediaConversionManager, m_mediaManager, m_conversionJobSessionId);
			// The remap visitor writes to this converter's logger.
			conversionRemapVisitor.Logger = Logger;
			m_sourceDocument.Accept(conversionRemapVisitor);
		}

		protected override void QueueConversionJobs()
		{
			// Conversion stops before any visiting when thumbnails or videos are enabled without
			// the settings or profiles the visitor needs.
			if (ConvertThumbnails && m_thumbnailSettings == null)
			{
				throw new System.InvalidOperationException("QueueTransferJobs: no thumbnail settings");
			}

			if (ConvertVideos && m_encodingProfiles == null)
			{
				throw new System.InvalidOperationException("QueueTransferJobs: no encoding profiles");
			}

			var conversionVisitor = new MediaConversionVisitor(m_mediaConversionManager, m_mediaManager, m_conversionJobSessionId)
			{
				Logger = Logger,
				EncodingProfiles = m_encodingProfiles,
				ThumbnailSettings = m_thumbnailSettings,
				ConvertThumbnails = ConvertThumbnails,
				ConvertVideos = ConvertVideos,
				DestinationFolder = DestinationFolder,
				VideoAudioEncodingProfile = VideoAudioEncodingProfile,
				SoftwareCopyrightSignature = SoftwareCopyrightSignature
			};

			m_sourceDocument.Accept(conversionVisitor);

			// Listen to events of all jobs
			foreach (IMediaConversionJob job in m_mediaConversionManager.GetJobsInSession(m_conversionJobSessionId))
			{
				// Handlers attach to every job the manager returns for the session, including any
				// queued under that session before this call.
				job.ConversionJobModified += OnConversionJobModified;
				job.ConversionJobFailed += OnConversionJobFailed;
				job.ConversionJobCompleted += OnConversionJobCompleted;
			}
		}

		#endregion
	}
}
