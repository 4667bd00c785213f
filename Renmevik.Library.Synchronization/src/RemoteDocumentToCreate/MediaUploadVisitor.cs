using System;
using System.Collections.Generic;
using Renmevik.Common;
using Renmevik.Model.Session;

using Renmevik.Library.Base;

using RenmevikModel = Renmevik.Model;
using PairMetaData = System.Collections.Generic.KeyValuePair<string, string>;
using Renmevik.Publishing.BackgroundTransferService;

namespace Renmevik.Library.Synchronization.RemoteDocumentToCreate
{
	/// <summary>
	/// Library visitor
	/// </summary>
	public class MediaUploadVisitor : MediaUploadVisitorBase
	{
		/// <summary>
		/// Construction
		/// </summary>
		/// <param name="transferManager"></param>
		/// <param name="mediaManager"></param>
		/// <param name="sessionId"></param>
		public MediaUploadVisitor(IBackgroundTransferManager transferManager, IMediaManager mediaManager, Guid sessionId) :
			base (transferManager, mediaManager, sessionId)
		{
		}

		/// <summary>
		/// Implementation visit library element
		/// </summary>
		/// <param name="comment"></param>
		public override void VisitAudioComment(AudioComment comment)
		{
		    Uri audioUri = comment.AudioURL;

			if (audioUri != null)
			{
                if (!IsJobScheduledFor(audioUri))
                {
                    CreateJobFor(audioUri).Description = audioUri.OriginalString;
                }
			}
		}

		/// <summary>
		/// Implementation visit library element
		/// </summary>
		/// <param name="document"></param>
		public override void VisitDocument(Document document)
		{
			if (!String.IsNullOrEmpty(document.Thumbnail))
			{
				if (!IsJobScheduledFor(document.Thumbnail))
				{
					CreateJobFor(document.Thumbnail).Description = document.Thumbnail;
				}
			}
		}

		/// <summary>
		/// Implementation visit library element
		/// </summary>
		/// <param name="drawing"></param>
		public override void VisitDrawing(Drawing drawing)
		{
			if (drawing.ImageUri != null)
			{
				try
				{
					if (!IsJobScheduledFor(drawing.ImageUri))
					{
						CreateJobFor(drawing.ImageUri).Description = drawing.ImageUri.OriginalString;
					}
				}
				catch (Exception err)
				{			
					throw err;
				}
			}
		}

		/// <summary>
		/// Implementation visit library element
		/// </summary>
		/// <param name="fileDescItem"></param>
		public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
		{
			if (!String.IsNullOrEmpty(fileDescItem.DownloadURL))
			{
				if (!IsJobScheduledFor(fileDescItem.DownloadURL))
				{
					CreateJobFor(fileDescItem.DownloadURL).Description = fileDescItem.DownloadURL;
				}
			}
		}

		/// <summary>
		/// Implementation visit library element
		/// </summary>
		/// <param name="media"></param>
		public override void VisitMedia(Media media)
		{
			// thumbnail
			if (!String.IsNullOrEmpty(media.Thumbnail))
			{
				if (!IsJobScheduledFor(media.Thumbnail))
				{
					CreateJobFor(media.Thumbnail).Description = media.Thumbnail;
				}
			}

			// media
			if (!String.IsNullOrEmpty(media.LocalURL))
			{
				if (!IsJobScheduledFor(media.LocalURL))
				{
					CreateJobFor(media.LocalURL).Description = media.LocalURL;
				}
			}

			// preview
			if (!String.IsNullOrEmpty(media.PreviewPDURL))
			{
				if (!IsJobScheduledFor(media.PreviewPDURL))
				{
					CreateJobFor(media.PreviewPDURL).Description = media.PreviewPDURL;
				}
			}
		}

		/// <summary>
		/// Implementation visit library element
		/// </summary>
		/// <param name="scene"></param>
		public override void VisitScene(Scene scene)
		{
			if (!String.IsNullOrEmpty(scene.Thumbnail))
			{
				if (!IsJobScheduledFor(scene.Thumbnail))
				{
					CreateJobFor(scene.Thumbnail).Description = scene.Thumbnail;
				}
			}
		}

		/// <summary>
		/// Implementation visit library element
		/// </summary>
		/// <param name="segment"></param>
		public override void VisitSegment(Segment segment)
		{
			try
			{
				if (!String.IsNullOrEmpty(segment.Thumbnail))
				{
					if (!IsJobScheduledFor(segment.Thumbnail))
					{
						CreateJobFor(segment.Thumbnail).Description = segment.Thumbnail;
					}
				}
			}
			catch (Exception err)
			{			
				throw err;
			}
		}

		/// <summary>
		/// Implementation visit library element
		/// </summary>
		/// <param name="dtp"></param>
		public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
		{
		}

		/// <summary>
		/// Implementation visit library element
		/// </summary>
		/// <param name="go"></param>
		public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
		{
		}

	}
}
