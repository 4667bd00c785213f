/*
 * Rewrites media references inside a session document during a visitor walk. Each override passes
 * one reference field to the base class's Remap and, when Remap returns true, logs the old and new
 * values through LogHelper and stores the new value on the model object. Documents also get their
 * media root directory replaced by RemapRootDir. Device track properties and graphic overlays are
 * visited but left untouched.
 */
using System;
using System.IO;

using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Publishing
{
	public class UploadRemapVisitor : UploadRemapVisitorBase
	{
		/// <summary>
		/// The managers and session id go straight to the base class; m_mediaManager, used below,
		/// comes from there.
		/// </summary>
		public UploadRemapVisitor(IBackgroundTransferManager transferManager, IMediaManager mediaManager, Guid sessionId) 
			:base(transferManager, mediaManager, sessionId)
		{
		}

		public override void VisitAudioComment(AudioComment comment)
		{
			Uri newUri;
			var oldUri = comment.AudioURL;
			// A relative audio URL is made absolute only in the local variable, so Remap looks up
			// the absolute form. A null URL goes to Remap as is.
			if(oldUri != null && !oldUri.IsAbsoluteUri)
			{
				oldUri = m_mediaManager.GetAbsoluteUri(oldUri);
			}

			// When Remap returns false, the comment keeps its original AudioURL, even if that URL
			// is relative.
			if (Remap(oldUri, out newUri))
			{
				LogHelper.LogInfo(Logger,
					string.Format("UploadRemapVisitor: Remapping Audio comment '{0}' --> '{1}'",
					oldUri.OriginalString, newUri.OriginalString));

				comment.AudioURL = newUri;
			}
		}

		public override void VisitDocument(Document document)
		{
			string newUri;
			if (Remap(document.Thumbnail, out newUri))
			{
				LogHelper.LogInfo(Logger,
					string.Format("UploadRemapVisitor: Remapping Document thumbnail '{0}' --> '{1}'",
					document.Thumbnail, newUri));
				document.Thumbnail = newUri;
			}

			var oldMediaRootDir = document.MediaRootDir;
			// If RemapRootDir returns null, the existing root dir is kept. A null or empty result
			// from either source throws below.
			document.MediaRootDir = RemapRootDir() ?? oldMediaRootDir;
			if (string.IsNullOrEmpty(document.MediaRootDir))
			{
				throw ExceptionFactory.CreateException(
					string.Format("UploadRemapVisitor: Invalid remapping of the Media root dir '{0}' --> '{1}'", oldMediaRootDir, document.MediaRootDir));
			}
			// Logged every time this runs, whether or not the root dir actually changed.
			LogHelper.LogInfo(Logger,
				string.Format("UploadRemapVisitor: Remapping Media root dir '{0}' --> '{1}'",
				oldMediaRootDir, document.MediaRootDir));
		}

		public override void VisitDrawing(Drawing drawing)
		{
			Uri newUri;
			if (Remap(drawing.ImageUri, out newUri))
			{
				LogHelper.LogInfo(Logger,
					string.Format("UploadRemapVisitor: Remapping Drawing '{0}' --> '{1}'",
					drawing.ImageUri.OriginalString, newUri.OriginalString));
				drawing.ImageUri = newUri;
			}
		}

		public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
		{
			string newUri;
			if (Remap(fileDescItem.DownloadURL, out newUri))
			{
				LogHelper.LogInfo(Logger,
					string.Format("UploadRemapVisitor: Remapping File Description Item '{0}' --> '{1}'",
					fileDescItem.DownloadURL, newUri));
				fileDescItem.DownloadURL = newUri;
			}
		}

		public override void VisitMedia(Media media)
		{
			string newUri;
			if (Remap(media.Thumbnail, out newUri))
			{
				LogHelper.LogInfo(Logger,
					string.Format("UploadRemapVisitor: Remapping Media thumbnail '{0}' --> '{1}'",
					media.Thumbnail, newUri));
				media.Thumbnail = newUri;
			}
			// Thumbnail, LocalURL and PreviewPDURL are remapped independently, and newUri is
			// reused for each call.
			if (Remap(media.LocalURL, out newUri))
			{
				LogHelper.LogInfo(Logger,
					string.Format("UploadRemapVisitor: Remapping Media LocalURL '{0}' --> '{1}'",
					media.LocalURL, newUri));
				media.LocalURL = newUri;
			}
			if (Remap(media.PreviewPDURL, out newUri))
			{
				LogHelper.LogInfo(Logger,
					string.Format("UploadRemapVisitor: Remapping Media PreviewPDURL '{0}' --> '{1}'",
					media.PreviewPDURL, newUri));
				media.PreviewPDURL = newUri;
			}
			// Defensive programming
			if (string.IsNullOrEmpty(media.PreviewPDURL))
			{
				// An empty preview URL falls back to the already-remapped LocalURL. If LocalURL is
				// empty too, PreviewPDURL stays empty.
				media.PreviewPDURL = media.LocalURL;
			}
		}

		public override void VisitScene(Scene scene)
		{
			string newUri;
			if (Remap(scene.Thumbnail, out newUri))
			{
				LogHelper.LogInfo(Logger,
					string.Format("UploadRemapVisitor: Remapping Scene Thumbnail '{0}' --> '{1}'",
					scene.Thumbnail, newUri));
				scene.Thumbnail = newUri;
			}
		}

		public override void VisitSegment(Segment segment)
		{
			string newUri;
			if (Remap(segment.Thumbnail, out newUri))
			{
				LogHelper.LogInfo(Logger,
					string.Format("UploadRemapVisitor: Remapping Segment Thumbnail '{0}' --> '{1}'",
					segment.Thumbnail, newUri));
				segment.Thumbnail = newUri;
			}
		}

		/// <summary>
		/// Empty override, so device track properties pass through the visit unchanged.
		/// </summary>
		public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
		{
		}

		/// <summary>
		/// Empty override, so graphic data overlays pass through the visit unchanged.
		/// </summary>
		public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
		{
		}
	}
}
