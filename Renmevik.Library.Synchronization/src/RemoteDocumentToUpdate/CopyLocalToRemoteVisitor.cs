/*
 * Fills in the remote-side media references of document nodes from their local values, acting as a
 * visitor over AudioComment, Document, Drawing, FileDescriptionItem, Media, Scene and Segment
 * nodes. Each Visit method gets an interface view of its node from Guard and then works field by
 * field. A remote value that is already set is never overwritten, so a second pass over the same
 * nodes changes nothing.
 */
using System;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Library.Synchronization.RemoteDocumentToUpdate
{
	public class CopyLocalToRemoteVisitor : ILocalVisitor
	{
		/// <summary>
		/// The media manager argument is not stored, and the visitor keeps no state, so one
		/// instance can visit any number of nodes.
		/// </summary>
		public CopyLocalToRemoteVisitor(IMediaManager mediaManager)
		{
		}

		public virtual void VisitAudioComment(AudioComment comment)
		{
			var icomment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
			// Here only null counts as unset, unlike the string fields below, where an empty
			// string is also replaced.
			if (icomment.AudioURLRemote == null)
				icomment.AudioURLRemote = icomment.AudioURL;
		}

		public virtual void VisitDocument(Document document)
		{
			var iDocument = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);
			if (String.IsNullOrEmpty(iDocument.ThumbnailRemote))
				iDocument.ThumbnailRemote = iDocument.Thumbnail;
		}

		public virtual void VisitDrawing(global::Renmevik.Library.Base.Drawing drawing)
		{
			var iDrawing = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);
			if (iDrawing.ImageUriRemote == null)
				iDrawing.ImageUriRemote = iDrawing.ImageUri;
		}

		public virtual void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
		{
			var ifFileDescItem = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);
			if (String.IsNullOrEmpty(ifFileDescItem.DownloadURLRemote))
				ifFileDescItem.DownloadURLRemote = fileDescItem.DownloadURL;
		}

		public virtual void VisitMedia(Media media)
		{
			var iMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

			// Each of the three pairs is checked on its own. With ThumbnailRemote "r.png",
			// LocalURLRemote "" and LocalURL "a.mp4", only LocalURLRemote changes, and it becomes
			// "a.mp4".
			if (String.IsNullOrEmpty(iMedia.ThumbnailRemote))
				iMedia.ThumbnailRemote = iMedia.Thumbnail;

			if (String.IsNullOrEmpty(iMedia.LocalURLRemote))
				iMedia.LocalURLRemote = iMedia.LocalURL;

			if (String.IsNullOrEmpty(iMedia.PreviewPDURLRemote))
				iMedia.PreviewPDURLRemote = iMedia.PreviewPDURL;
		}

		public virtual void VisitScene(Scene scene)
		{
			var iScene = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);
			if (String.IsNullOrEmpty(iScene.ThumbnailRemote))
				iScene.ThumbnailRemote = iScene.Thumbnail;
		}

		public virtual void VisitSegment(Segment segment)
		{
			var iSegment = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);
			if (String.IsNullOrEmpty(iSegment.ThumbnailRemote))
				iSegment.ThumbnailRemote = iSegment.Thumbnail;
		}

		/// <summary>
		/// Nodes of this type and of GraphicDataOverlay are left unchanged by this visitor.
		/// </summary>
		public virtual void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
		{
		}

		public virtual void VisitGraphicDataOverlay(GraphicDataOverlay go)
		{
		}
	}
}
