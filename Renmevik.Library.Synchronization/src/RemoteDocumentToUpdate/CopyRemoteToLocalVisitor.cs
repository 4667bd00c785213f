/*
 * Writes the remote-side media references of document nodes back into their local fields, the
 * reverse direction of CopyLocalToRemoteVisitor. Unlike that visitor, it overwrites the local
 * value whenever a remote value is present. It leaves the local value alone when the remote value
 * is null, or also empty for string fields. DocumentMediaUploader runs it on the target document
 * right after an UploadRemapVisitor pass, so that the local fields take the remapped locations.
 */
using System;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Library.Synchronization.RemoteDocumentToUpdate
{
	public class CopyRemoteToLocalVisitor : ILocalVisitor
	{
		public CopyRemoteToLocalVisitor(IMediaManager mediaManager)
		{
		}

		public virtual void VisitAudioComment(AudioComment comment)
		{
			var icomment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
			// For the audio and drawing references, only a null remote value is skipped; any other
			// value replaces the local one.
			if (icomment.AudioURLRemote != null)
				icomment.AudioURL = icomment.AudioURLRemote;
		}

		public virtual void VisitDocument(Document document)
		{
			var iDocument = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);
			if (!String.IsNullOrEmpty(iDocument.ThumbnailRemote))
				iDocument.Thumbnail = iDocument.ThumbnailRemote;
		}

		public virtual void VisitDrawing(global::Renmevik.Library.Base.Drawing drawing)
		{
			var iDrawing = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);
			if (iDrawing.ImageUriRemote != null)
				iDrawing.ImageUri = iDrawing.ImageUriRemote;
		}

		public virtual void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
		{
			var ifFileDescItem = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);
			// The local URL is written on the concrete FileDescriptionItem, while the remote URL
			// is read through IAttachedFile.
			if (!String.IsNullOrEmpty(ifFileDescItem.DownloadURLRemote))
				fileDescItem.DownloadURL = ifFileDescItem.DownloadURLRemote;
		}

		public virtual void VisitMedia(Media media)
		{
			var iMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

			// Example: ThumbnailRemote "" keeps the current Thumbnail, while PreviewPDURLRemote
			// "p.pdf" replaces PreviewPDURL with "p.pdf".
			if (!String.IsNullOrEmpty(iMedia.ThumbnailRemote))
				iMedia.Thumbnail = iMedia.ThumbnailRemote;

			if (!String.IsNullOrEmpty(iMedia.LocalURLRemote))
				iMedia.LocalURL = iMedia.LocalURLRemote;

			if (!String.IsNullOrEmpty(iMedia.PreviewPDURLRemote))
				iMedia.PreviewPDURL = iMedia.PreviewPDURLRemote;
		}

		public virtual void VisitScene(Scene scene)
		{
			var iScene = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);
			if (!String.IsNullOrEmpty(iScene.ThumbnailRemote))
				iScene.Thumbnail = iScene.ThumbnailRemote;
		}

		public virtual void VisitSegment(Segment segment)
		{
			var iSegment = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);
			if (!String.IsNullOrEmpty(iSegment.ThumbnailRemote))
				iSegment.Thumbnail = iSegment.ThumbnailRemote;
		}

		public virtual void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
		{
		}

		public virtual void VisitGraphicDataOverlay(GraphicDataOverlay go)
		{
		}
	}
}
