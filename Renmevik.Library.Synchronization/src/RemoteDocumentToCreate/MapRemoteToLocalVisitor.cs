using System;
using System.Collections.Generic;

using Renmevik.Model.Session;
using Renmevik.Library.Base;
using Renmevik.Common;

using PairMetaData = System.Collections.Generic.KeyValuePair<string, string>;

namespace Renmevik.Library.Synchronization.RemoteDocumentToCreate
{
	/// <summary>
	/// A library visitor. Walks a document after a sync job in which the document has been 
	/// published to a remote environment to copy all the remote URL info to the document in 
	/// the local environment, so we can keep "syncing".
	/// </summary>
	public class MapRemoteToLocalVisitor : ILocalVisitor
	{

		public MapRemoteToLocalVisitor(IMediaManager mediaManager)
		{
		}

		public virtual void VisitAudioComment(AudioComment comment)
		{
			var myAudioComment = Guard.ArgumentNullOrWrongType<IAudioComment>(
				"AudioComment",
				comment);

			// only set audio URLRemote should be set (Dropbox URL). AudioURL should not be changed, since relative path is already correct. 
			if (comment.AudioURL != null)
			{
				myAudioComment.AudioURLRemote = comment.AudioURL;
			}
		}

		public virtual void VisitDocument(Document document)
		{
			var myDocument = Guard.ArgumentNullOrWrongType<IDocument>(
				"Document",
				document);

			myDocument.ThumbnailRemote = document.Thumbnail;
		}

		public virtual void VisitDrawing(Drawing drawing)
		{
			var myElement = Guard.ArgumentNullOrWrongType<IDrawing>(
				"Drawing",
				drawing);

			// only set audio URLRemote should be set (Dropbox URL). DrawingURL should not be changed, since relative path is already correct. 
			if (drawing.ImageUri != null)
			{
				myElement.ImageUriRemote = drawing.ImageUri;

			}
		}

		public virtual void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
		{
			var myElement = Guard.ArgumentNullOrWrongType<IAttachedFile>(
				"FileDescriptionItem",
				fileDescItem);

			if (!String.IsNullOrEmpty(fileDescItem.DownloadURL))
			{
				myElement.DownloadURLRemote = fileDescItem.DownloadURL;
			}
		}

		public virtual void VisitMedia(Media media)
		{
			var myMedia = Guard.ArgumentNullOrWrongType<IMedia>(
				"Media",
				media);

			myMedia.ThumbnailRemote = media.Thumbnail;
			myMedia.LocalURLRemote = media.LocalURL;
			myMedia.PreviewPDURLRemote = media.PreviewPDURL;
		}

		public virtual void VisitScene(Scene scene)
		{
			var myScene = Guard.ArgumentNullOrWrongType<IScene>(
				"Scene",
				scene);

			myScene.ThumbnailRemote = scene.Thumbnail;

		}

		public virtual void VisitSegment(Segment segment)
		{
			var mySegment = Guard.ArgumentNullOrWrongType<ISegment>(
				"Segment",
				segment);

			mySegment.ThumbnailRemote = segment.Thumbnail;
		}

		public virtual void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
		{
		}

		public virtual void VisitGraphicDataOverlay(GraphicDataOverlay go)
		{
		}
	}
}
