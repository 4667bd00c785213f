/*
 * Remaps media paths found while visiting a document to the outputs of the media conversion jobs
 * in one conversion session, and can total how much those outputs change media size. Subclasses
 * implement the visit methods and call RemapPath or RemapPathAndProperties for each path they
 * meet. Each lookup resolves relative paths against the media manager, finds the job whose source
 * matches, and returns that job's target, made relative again when it lies under the media root.
 * The session's job list is fetched on first use and kept in m_jobSession until GetJobsInSession
 * is called again.
 */
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.MediaConversionService;
using System;
using System.IO;

namespace Renmevik.Library.Publishing
{
	public abstract class ConversionRemapVisitorBase : ILocalVisitor
	{
		#region Protected members

		protected IMediaConversionManager m_conversionManager;
		protected Guid m_sessionId;
		/// <summary>
		/// Null until the first lookup or size query, which fill it through GetJobsInSession.
		/// </summary>
		protected IConversionJobSession m_jobSession;
		protected IMediaManager m_mediaManager;

		#endregion

		#region ILocalVisitor implementation

		public abstract void VisitAudioComment(AudioComment comment);
		public abstract void VisitDocument(Document document);
		public abstract void VisitDrawing(Drawing drawing);
		public abstract void VisitFileDescriptionItem(FileDescriptionItem fileDescItem);
		public abstract void VisitMedia(Media media);
		public abstract void VisitScene(Scene scene);
		public abstract void VisitSegment(Segment segment);
		public abstract void VisitDeviceTrackProperty(DeviceTrackProperty dtp);
		public abstract void VisitGraphicDataOverlay(GraphicDataOverlay go);

		#endregion

		#region Construction

		public ConversionRemapVisitorBase(IMediaConversionManager conversionManager, IMediaManager mediaManager, Guid sessionId)
		{
			m_conversionManager = conversionManager;
			m_sessionId = sessionId;
			m_mediaManager = mediaManager;
		}

		#endregion

		#region Public interface

		public IComponentLogger Logger { get; set; }

		#endregion

		#region Protected implementation

		protected void GetJobsInSession()
		{
			m_jobSession = m_conversionManager.GetJobsInSession(m_sessionId);
		}

		protected bool RemapPath(Uri source, out Uri targetUri)
		{
			// On any false return, targetUri still holds the source passed in.
			targetUri = source;

			if (source == null)
			{
				return false;
			}

			if (!source.IsAbsoluteUri)
			{
				source = m_mediaManager.GetAbsoluteUri(source);
			}

			string path;

			if (!RemapPath(source.LocalPath, out path))
			{
				return false;
			}

			// RelativeOrAbsolute lets a media-root-relative string from the string overload become
			// a relative Uri, while an absolute target becomes a file Uri.
			if (!Uri.TryCreate(path, UriKind.RelativeOrAbsolute, out targetUri))
			{
				return false;
			}

			return true;
		}

		protected bool RemapPath(string source, out string target)
		{
			target = source;

			if (string.IsNullOrEmpty(source))
			{
				return false;
			}

			// Job sources are compared as absolute Uris, and new Uri on a relative path throws, so
			// relative paths are made full first.
			if (!Path.IsPathRooted(source))
			{
				source = m_mediaManager.GetFullPath(source);
			}

			IMediaConversionJob job = FindJobWithSource(source);

			if (job == null)
			{
				return false;
			}

			target = job.Target.LocalPath;

			// Targets under the media root are returned relative to it, matching how relative
			// source paths are stored.
			if (m_mediaManager.IsRelativeToMediaRootDirBasePath(target))
			{
				target = m_mediaManager.GetRelativePath(target);
			}

			return true;
		}

		protected bool RemapPathAndProperties(string source, out string target, out MediaProperties properties)
		{
			target = source;
			properties = null;

			if (string.IsNullOrEmpty(source))
			{
				return false;
			}

			if (!Path.IsPathRooted(source))
			{
				source = m_mediaManager.GetFullPath(source);
			}

			IMediaConversionJob job = FindJobWithSource(source);

			if (job == null)
			{
				return false;
			}

			target = job.Target.LocalPath;

			if (m_mediaManager.IsRelativeToMediaRootDirBasePath(target))
			{
				target = m_mediaManager.GetRelativePath(target);
			}

			// Only video jobs supply properties; for other media types properties stays null and
			// the method still returns true.
			if (job.MediaType == Renmevik.Publishing.MediaConversionService.MediaType.Video)
			{
				var videoJob = job as IVideoConversionJob;
				properties = videoJob.VideoProperties;
			}

			return true;
		}

		protected IMediaConversionJob FindJobWithSource(string source)
		{
			if (m_jobSession == null)
			{
				GetJobsInSession();
			}

			foreach (IMediaConversionJob job in m_jobSession)
			{
				// The first job whose source Uri equals the path wins; a path with no job gives
				// null and the callers return false.
				if (job.Source == new Uri(source))
				{
					return job;
				}
			}

			return null;
		}

		protected long MediaSizeDifferential()
		{
			if (m_jobSession == null)
			{
				GetJobsInSession();
			}

			long delta = 0;

			foreach (IMediaConversionJob job in m_jobSession)
			{
				// A job whose source or target size cannot be read is skipped. For example, a 10
				// MB source converted to 4 MB adds -6 MB to delta.
				try
				{
					long sourceSize = m_mediaManager.GetFileSizeInBytes(job.Source);
					long targetSize = m_mediaManager.GetFileSizeInBytes(job.Target);
					delta += targetSize - sourceSize;
				}
				catch (Exception)
				{
				}
			}

			return delta;
		}

		#endregion
	}
}
