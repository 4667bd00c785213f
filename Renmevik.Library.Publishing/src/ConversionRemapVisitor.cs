/*
 * Rewrites media references inside a session document once conversion has produced new files. Each
 * Visit method asks the base class's RemapPath or RemapPathAndProperties for a replacement; when
 * one is reported, it logs the old and new values and writes the replacement back onto the node.
 * The base class receives the conversion manager, media manager and session id given at
 * construction. Documents also get their total media size adjusted, and media nodes may take new
 * video properties and a renamed original file name.
 */
using Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using Renmevik.Publishing.MediaConversionService;
using System;
using System.IO;

namespace Renmevik.Library.Publishing
{
	public class ConversionRemapVisitor : ConversionRemapVisitorBase
	{
		public ConversionRemapVisitor(IMediaConversionManager conversionManager, IMediaManager mediaManager, Guid sessionId)
			: base(conversionManager, mediaManager, sessionId)
		{
		}

		public override void VisitAudioComment(AudioComment comment)
		{
			Uri target;

			// The URL changes only when RemapPath returns true; otherwise the comment keeps its
			// current value.
			if (RemapPath(comment.AudioURL, out target))
			{
				LogHelper.LogInfo(Logger, string.Format("ConversionRemapVisitor: Remapping Audio URL {0} --> {1}",
					comment.AudioURL.OriginalString, target.OriginalString));
				comment.AudioURL = target;
			}
		}

		public override void VisitDocument(Document document)
		{
			// Failures in the thumbnail remap or the size adjustment are logged and not rethrown,
			// so they never leave VisitDocument.
			try
			{
				string target;

				if (RemapPath(document.Thumbnail, out target))
				{
					LogHelper.LogInfo(Logger, string.Format("ConversionRemapVisitor: Remapping Document thumbnail {0} --> {1}",
						document.Thumbnail, target));
					document.Thumbnail = target;
				}

				long delta = MediaSizeDifferential();

				// The delta is added, so a negative value lowers the total: 500000 bytes with a
				// delta of -120000 becomes 380000.
				document.OveralMediaSizeInBytes += delta;
				LogHelper.LogInfo(Logger, string.Format("ConversionRemapVisitor: Reducing document media size by {0} bytes", delta));
			}
			catch (Exception e)
			{
				LogHelper.LogException(Logger, "Exception caught in ConversionRemapVisitor.VisitDocument " + document.Thumbnail, e);
			}
		}

		public override void VisitDrawing(Drawing drawing)
		{
			Uri target;

			if (RemapPath(drawing.ImageUri, out target))
			{
				LogHelper.LogInfo(Logger, string.Format("ConversionRemapVisitor: Remapping Drawing {0} --> {1}",
					drawing.ImageUri.OriginalString, target.OriginalString));

				drawing.ImageUri = target;
			}
		}

		public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
		{
			string target;

			if (RemapPath(fileDescItem.DownloadURL, out target))
			{
				LogHelper.LogInfo(Logger, string.Format("ConversionRemapVisitor: Remapping File description {0} --> {1}",
					fileDescItem.DownloadURL, target));

				fileDescItem.DownloadURL = target;
			}
		}

		public override void VisitMedia(Media media)
		{
			string target;

			// The thumbnail is remapped for every media node, before the video-properties check
			// below can return early.
			if (RemapPath(media.Thumbnail, out target))
			{
				LogHelper.LogInfo(Logger, string.Format("ConversionRemapVisitor: Remapping Media thumbnail {0} --> {1}",
					media.Thumbnail, target));

				media.Thumbnail = target;
			}

			// Nodes without video properties stop here, so their local and preview URLs stay as
			// they are.
			if (media.VideoProperties == null)
			{
				// media requires no conversion
				return;
			}

			MediaProperties properties;

			// Besides the new path, this call can hand back properties for the converted file,
			// which then replace the node's video properties.
			if (RemapPathAndProperties(media.LocalURL, out target, out properties))
			{
				LogHelper.LogInfo(Logger, string.Format("ConversionRemapVisitor: Remapping Media local url {0} --> {1}",
					media.LocalURL, target));

				media.LocalURL = target;
				
                string originalLocalURLExtension = Path.GetExtension(target);
                string originalFilenameExtension = Path.GetExtension(media.OriginalFilename);

                // The comparison is an ordinal string test, so ".MP4" and ".mp4" count as
                // different; on a mismatch the name keeps its stem and takes the new extension, so
                // target clip.mp4 with name Interview.mov gives Interview.mp4.
                if (originalLocalURLExtension != originalFilenameExtension)
                {
	                string originalFilenameWithoutExtension = Path.GetFileNameWithoutExtension(media.OriginalFilename);
	                originalFilenameWithoutExtension += originalLocalURLExtension;
					media.OriginalFilename = originalFilenameWithoutExtension;
                }

                // The returned properties are copied into a new MediaProperties through
                // DeepCopyTo, so the node is not given the same object the remap call returned.
                if (properties != null && media.VideoProperties != properties)
				{
					var propertiesCopy = new MediaProperties();
					properties.DeepCopyTo(propertiesCopy);
					media.VideoProperties = propertiesCopy;
				}
			}

			properties = null;

			// The preview URL is remapped the same way; if it also yields properties, they
			// overwrite any taken from the local URL, since this step runs second.
			if (RemapPathAndProperties(media.PreviewPDURL, out target, out properties))
			{
				LogHelper.LogInfo(Logger, string.Format("ConversionRemapVisitor: Remapping Media previewPD url {0} --> {1}",
					media.PreviewPDURL, target));

				media.PreviewPDURL = target;

				if (properties != null && media.VideoProperties != properties)
				{
					var propertiesCopy = new MediaProperties();
					properties.DeepCopyTo(propertiesCopy);
					media.VideoProperties = propertiesCopy;
				}
			}
		}

		/// <summary>
		/// Scenes are left unchanged by this pass.
		/// </summary>
		public override void VisitScene(Scene scene)
		{
		}

		public override void VisitSegment(Segment segment)
		{
			string target;

			if (RemapPath(segment.Thumbnail, out target))
			{
				LogHelper.LogInfo(Logger, string.Format("ConversionRemapVisitor: Remapping Segment thumbnail {0} --> {1}",
					segment.Thumbnail, target));

				segment.Thumbnail = target;
			}
		}

		public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
		{
			string target;
			if (RemapPath(dtp.Thumbnail, out target))
			{
				LogHelper.LogInfo(Logger, string.Format("ConversionRemapVisitor: Remapping DeviceTrackProperty thumbnail {0} --> {1}",
					dtp.Thumbnail, target));

				dtp.Thumbnail = target;
			}
		}

		/// <summary>
		/// Graphic data overlays are left unchanged by this pass.
		/// </summary>
		public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
		{
		}
	}
}
