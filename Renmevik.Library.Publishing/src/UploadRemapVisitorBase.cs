/*
 * Holds the lookup shared by remapping ILocalVisitor implementations. The Visit methods are
 * abstract, while protected helpers turn a local path or Uri into the URL-encoded Target of the
 * transfer job whose Source matches it. The session's jobs are fetched from the transfer manager
 * on first use and cached in m_jobSession. RemapRootDir returns the validated root folder from the
 * first job's credentials.
 */
using System;
using System.IO;

using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Publishing
{
	public abstract class UploadRemapVisitorBase : ILocalVisitor
	{
		#region Members

		protected IBackgroundTransferManager m_transferManager;
		protected Guid m_sessionId;
		/// <summary>
		/// Filled by GetJobsInSession when first needed, and reused while it is non-null.
		/// </summary>
		protected IJobSession m_jobSession;
		protected IMediaManager m_mediaManager;

		#endregion

		#region ILocalVisitor API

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

		#region constructor

		public UploadRemapVisitorBase(IBackgroundTransferManager transferManager, IMediaManager mediaManager, Guid sessionId)
		{
			m_transferManager = transferManager;
			m_sessionId = sessionId;
			m_mediaManager = mediaManager;
		}

		#endregion

		#region Services

		public IComponentLogger Logger { get; set; }
		protected void GetJobsInSession()
		{
			m_jobSession = m_transferManager.GetJobsInSession(m_sessionId);
		}

		protected string RemapRootDir()
		{
			if (m_jobSession == null)
			{
				GetJobsInSession();
			}

			// An empty session gives null; otherwise only the first job's credentials are
			// consulted.
			if (m_jobSession.Count == 0)
			{
				return null;
			}

			var credentials = m_jobSession[0].Credentials;
			if (credentials == null)
			{
				throw ExceptionFactory.CreateException("No credentials");
			}

			return credentials.ValidatedRootFolder;
		}

		protected bool Remap(Uri source, out Uri targetUri)
		{
			// targetUri starts as source, so an early false return leaves the caller's reference
			// unchanged. A failed Uri.TryCreate at the end sets it to null instead.
			targetUri = source;

			if (source == null)
			{
				return false;
			}

			if (!source.IsAbsoluteUri)
			{
				source = m_mediaManager.GetAbsoluteUri(source);
			}

			string target;
			if (!Remap(source.LocalPath, out target))
			{
				return false;
			}
			// The encoded target, for example "my+thumb.png", is returned as a relative Uri.
			return Uri.TryCreate(target, UriKind.Relative, out targetUri);
		}

		protected bool Remap(string source, out string target)
		{
			target = source;

			if (string.IsNullOrEmpty(source))
			{
				return false;
			}

			if (!Path.IsPathRooted(source))
			{
				source = m_mediaManager.GetFullPath(source);
			}

			var job = FindJobWithSource(source);
			if (job == null)
			{
				return false;
			}

			target = UrlPathEncode(job.Target);
			return true;
		}

		protected IBackgroundTransferJob FindJobWithSource(string source)
		{
			if (m_jobSession == null)
			{
				GetJobsInSession();
			}

			foreach (var jbs in m_jobSession)
			{
				// String == is ordinal, so the full path must match the queued Source exactly,
				// case included. The first match wins.
				if (jbs.Source == source)
				{
					return jbs;
				}
			}

			return null;
		}

		private static string UrlPathEncode(string path)
		{
			return Uri.EscapeDataString(path).Replace("%20", "+");
		}

		#endregion
	}
}
