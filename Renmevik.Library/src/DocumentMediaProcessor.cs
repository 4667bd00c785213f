/*
 * Walks a document with the visitor pattern and rewrites the links its elements hold to media,
 * according to a mode chosen by the public entry point. Each entry point sets m_processingMode and
 * then calls document.Accept(this), which drives the Visit methods below, and each of those
 * branches on that mode. MoveLocalToRemote copies each local link into its remote counterpart and
 * clears the local one. ZapRemote clears only the remote links, RemapRemoteMedia resolves remote
 * links against a base URI, and CheckRemoteMedia sets a flag if any remote link is present. The
 * mode and the results are instance fields, so one instance handles one walk at a time.
 */
using System;

namespace Renmevik.Library
{
	/// <summary>
	/// This class is used to move all media from a local probe chain to a remote probe chain before publishing a document
	/// to a ContentPool.
	/// </summary>
	internal class DocumentMediaProcessor : Renmevik.Library.Base.ILocalVisitor
	{
		private enum ProcessingModeEnum
		{
			/// <summary>
			/// Move medias from local fields to remote fields.<p></p>
			/// This mode is used when migrating a document from the non-central context to a context
			/// publishable to a Centralized ContentPool.
			/// </summary>
			MoveLocalToRemote,

			/// <summary>
			/// Remove all remote links.<p></p>
			/// This mode is used when creating a new document as a copy or by saving a document locally.
			/// </summary>
			ZapRemote,

			/// <summary>
			/// Check if the document has any remote media reference.<p></p>
			/// This mode is used when determining if the document has embeded information that comes from a CBS
			/// and if it is the case, we proceed to the remapping of those references to the appropriate CBS.
			/// </summary>
			CheckRemoteMedia,

			/// <summary>
			/// Remap remote references.<p></p>
			/// This mode is used when importing a remote document in another CBS. References are updated depending
			/// of the appropriate CBS.
			/// This mode is also used to update a document.
			/// </summary>
			RemapRemoteMedia
		}

		/// <summary>
		/// Read by every Visit method and set only by the public entry points, so it must be set
		/// before Accept runs.
		/// </summary>
		private ProcessingModeEnum m_processingMode;

		/// <summary>
		/// Set to true by the <c>ProcessingModeEnum.CheckRemoteMedia</c> mode to indicate if a remote media was found in the document..
		/// </summary>
		private bool m_hasRemoteMedia = false;

		/// <summary>
		/// The base uri to remap the media links with.
		/// </summary>
		private Uri m_baseUri;

		public DocumentMediaProcessor()
		{
		}

		public void MigrateLocalToRemote(Document document)
		{
			m_processingMode = ProcessingModeEnum.MoveLocalToRemote;
			document.Accept(this);
		}

		public void ZapAllRemoteMediaLinks(Document document)
		{
			m_processingMode = ProcessingModeEnum.ZapRemote;
			document.Accept(this);
		}

		/// <summary>
		/// The flag is reset first because the Visit methods only OR into it; without the reset, a
		/// true result from an earlier check would carry over.
		/// </summary>
		public bool HasRemoteMedia(Document document)
		{
			m_hasRemoteMedia = false;
			m_processingMode = ProcessingModeEnum.CheckRemoteMedia;
			document.Accept(this);

			return m_hasRemoteMedia;
		}

		/// <summary>
		/// The base must parse as an absolute URI, otherwise the Uri constructor throws before any
		/// element is touched. m_baseUri is kept after the walk, and only this method sets it.
		/// </summary>
		public void RemapRemoteMedia(Document document, string baseUri)
		{
			m_baseUri = new Uri(baseUri, UriKind.Absolute);
			m_processingMode = ProcessingModeEnum.RemapRemoteMedia;
			document.Accept(this);
		}

		#region ILocalVisitor Members

		/// <summary>
		/// Moves, clears, remaps or checks three links together: thumbnail, local URL and
		/// PreviewPDURL. Local string fields are cleared to string.Empty rather than null.
		/// </summary>
		public void VisitMedia(Renmevik.Library.Base.Media media)
		{
			Media myMedia = media as Media;
			if (m_processingMode == ProcessingModeEnum.MoveLocalToRemote)
			{
				myMedia.ThumbnailRemote = myMedia.Thumbnail;
				myMedia.Thumbnail = string.Empty;

				myMedia.LocalURLRemote = myMedia.LocalURL;
				myMedia.LocalURL = string.Empty;

				myMedia.PreviewPDURLRemote = myMedia.PreviewPDURL;
				myMedia.PreviewPDURL = string.Empty;
			}
			else if (m_processingMode == ProcessingModeEnum.ZapRemote)
			{
				myMedia.ThumbnailRemote = string.Empty;
				myMedia.LocalURLRemote = string.Empty;
				myMedia.PreviewPDURLRemote = string.Empty;
			}
			else if (m_processingMode == ProcessingModeEnum.RemapRemoteMedia)
			{
				myMedia.ThumbnailRemote = RemapLink(myMedia.ThumbnailRemote);
				myMedia.LocalURLRemote = RemapLink(myMedia.LocalURLRemote);
				myMedia.PreviewPDURLRemote = RemapLink(myMedia.PreviewPDURLRemote);
			}
			else if (m_processingMode == ProcessingModeEnum.CheckRemoteMedia)
			{
				// Relies on the media's own HasRemoteMedia property instead of testing the three
				// fields here.
				m_hasRemoteMedia |= myMedia.HasRemoteMedia;
			}
		}

		public void VisitScene(Renmevik.Library.Base.Scene scene)
		{
			// Nothing to do.
		}

		public void VisitSegment(Renmevik.Library.Base.Segment segment)
		{
			Segment mySegment = segment as Segment;
			if (m_processingMode == ProcessingModeEnum.MoveLocalToRemote)
			{
				mySegment.ThumbnailRemote = mySegment.Thumbnail;
				mySegment.Thumbnail = string.Empty;
			}
			else if (m_processingMode == ProcessingModeEnum.ZapRemote)
			{
				mySegment.ThumbnailRemote = string.Empty;
			}
			else if (m_processingMode == ProcessingModeEnum.RemapRemoteMedia)
			{
				mySegment.ThumbnailRemote = RemapLink(mySegment.ThumbnailRemote);
			}
			else if (m_processingMode == ProcessingModeEnum.CheckRemoteMedia)
			{
				// An empty remote thumbnail counts as absent, the same as null, which matches the
				// string.Empty written by ZapRemote.
				m_hasRemoteMedia |= (! string.IsNullOrEmpty(mySegment.ThumbnailRemote));
			}
		}

		public void VisitFileDescriptionItem(Renmevik.Library.Base.FileDescriptionItem fileDescItem)
		{
			AttachedFile myAttached = fileDescItem as AttachedFile;
			if (m_processingMode == ProcessingModeEnum.MoveLocalToRemote)
			{
				myAttached.DownloadURLRemote = myAttached.DownloadURL;
				myAttached.DownloadURL = string.Empty;
			}
			else if (m_processingMode == ProcessingModeEnum.ZapRemote)
			{
				myAttached.DownloadURLRemote = string.Empty;
			}
			else if (m_processingMode == ProcessingModeEnum.RemapRemoteMedia)
			{
				myAttached.DownloadURLRemote = RemapLink(myAttached.DownloadURLRemote);
			}
			else if (m_processingMode == ProcessingModeEnum.CheckRemoteMedia)
			{
				m_hasRemoteMedia |= (! string.IsNullOrEmpty(myAttached.DownloadURLRemote));
			}
		}

		/// <summary>
		/// MediaRootDir is moved and cleared along with the thumbnail and trailer, but the remap
		/// and check modes touch only the thumbnail and trailer.
		/// </summary>
		public void VisitDocument(Renmevik.Library.Base.Document document)
		{
			Document myDocument = document as Document;
			if (m_processingMode == ProcessingModeEnum.MoveLocalToRemote)
			{
				myDocument.ThumbnailRemote = myDocument.Thumbnail;
				myDocument.Thumbnail = string.Empty;
				
				myDocument.TrailerRemote = myDocument.Trailer;
				// Trailer and MediaRootDir are cleared to null, unlike the thumbnail, which is
				// cleared to string.Empty.
				myDocument.Trailer = null;

				myDocument.MediaRootDirRemote = myDocument.MediaRootDir;
				myDocument.MediaRootDir = null;
			}
			else if (m_processingMode == ProcessingModeEnum.ZapRemote)
			{
				myDocument.ThumbnailRemote = string.Empty;
				myDocument.TrailerRemote = null;
				myDocument.MediaRootDirRemote = null;
			}
			else if (m_processingMode == ProcessingModeEnum.RemapRemoteMedia)
			{
				myDocument.ThumbnailRemote = RemapLink(myDocument.ThumbnailRemote);
				myDocument.TrailerRemote = RemapLink(myDocument.TrailerRemote);
			}
			else if (m_processingMode == ProcessingModeEnum.CheckRemoteMedia)
			{
				m_hasRemoteMedia |= (!string.IsNullOrEmpty(myDocument.ThumbnailRemote));
				m_hasRemoteMedia |= (!string.IsNullOrEmpty(myDocument.TrailerRemote));
			}
		}

		/// <summary>
		/// Audio and drawing links are Uri values, so they are cleared to null and remapped through
		/// RemapUriLink, and CheckRemoteMedia treats only null as absent.
		/// </summary>
		public void VisitAudioComment(Renmevik.Library.Base.AudioComment comment)
		{
			AudioComment myComment = comment as AudioComment;
			if (m_processingMode == ProcessingModeEnum.MoveLocalToRemote)
			{
				myComment.AudioURLRemote = myComment.AudioURL;
				myComment.AudioURL = null;
			}
			else if(m_processingMode == ProcessingModeEnum.ZapRemote)
			{
				myComment.AudioURLRemote = null;
			}
			else if (m_processingMode == ProcessingModeEnum.RemapRemoteMedia)
			{
				myComment.AudioURLRemote = RemapUriLink(myComment.AudioURLRemote);
			}
			else if (m_processingMode == ProcessingModeEnum.CheckRemoteMedia)
			{
				m_hasRemoteMedia |= (myComment.AudioURLRemote != null);
			}
		}

		public void VisitDrawing(Renmevik.Library.Base.Drawing drawing)
		{
			Drawing myDrawing = drawing as Drawing;
			if (m_processingMode == ProcessingModeEnum.MoveLocalToRemote)
			{
				myDrawing.ImageUriRemote = myDrawing.ImageUri;
				myDrawing.ImageUri = null;
			}
			else if (m_processingMode == ProcessingModeEnum.ZapRemote)
			{
				myDrawing.ImageUriRemote = null;
			}
			else if (m_processingMode == ProcessingModeEnum.RemapRemoteMedia)
			{
				myDrawing.ImageUriRemote = RemapUriLink(myDrawing.ImageUriRemote);
			}
			else if (m_processingMode == ProcessingModeEnum.CheckRemoteMedia)
			{
				m_hasRemoteMedia |= (myDrawing.ImageUriRemote != null);
			}
		}

		public void VisitDeviceTrackProperty(Renmevik.Library.Base.DeviceTrackProperty dtp)
		{
			DeviceTrackProperty myDTProperty = dtp as DeviceTrackProperty;
			if (m_processingMode == ProcessingModeEnum.MoveLocalToRemote)
			{
				myDTProperty.ThumbnailRemote = myDTProperty.Thumbnail;
				myDTProperty.Thumbnail = string.Empty;
			}
			else if (m_processingMode == ProcessingModeEnum.ZapRemote)
			{
				myDTProperty.ThumbnailRemote = string.Empty;
			}
			else if (m_processingMode == ProcessingModeEnum.RemapRemoteMedia)
			{
				myDTProperty.ThumbnailRemote = RemapLink(myDTProperty.ThumbnailRemote);
			}
			else if (m_processingMode == ProcessingModeEnum.CheckRemoteMedia)
			{
				m_hasRemoteMedia |= (!string.IsNullOrEmpty(myDTProperty.ThumbnailRemote));
			}
		}

		//This is empty. It is here if we need to use the future.
		public void VisitGraphicDataOverlay(Renmevik.Library.Base.GraphicDataOverlay go)
		{
			if (m_processingMode == ProcessingModeEnum.MoveLocalToRemote)
			{
			}
			else if (m_processingMode == ProcessingModeEnum.ZapRemote)
			{
			}
			else if (m_processingMode == ProcessingModeEnum.RemapRemoteMedia)
			{
			}
		}

		#endregion

		/// <summary>
		/// Resolves the link against m_baseUri by the usual URI rules. A relative link is resolved
		/// from the base's directory, and an absolute link comes back as itself in AbsoluteUri
		/// form. For example, base path /pool/docs/ with 'thumbs/a.jpg' gives
		/// /pool/docs/thumbs/a.jpg, but base path /pool/docs without the trailing slash gives
		/// /pool/thumbs/a.jpg.
		/// </summary>
		private string RemapLink(string relativeOrAbsoluteUriToRemap)
		{
			// If the original was null / empty, the remapped is the same. 
			if (string.IsNullOrEmpty(relativeOrAbsoluteUriToRemap))
			{
				return relativeOrAbsoluteUriToRemap;
			}

			// Throws UriFormatException if the link cannot be parsed, and the exception propagates
			// out of the Visit method.
			Uri newLink = new Uri(m_baseUri, relativeOrAbsoluteUriToRemap);

			return newLink.AbsoluteUri;
		}

		/// <summary>
		/// Same resolution as RemapLink, but the result keeps the Uri type; an absolute input
		/// resolves to itself.
		/// </summary>
		private Uri RemapUriLink(Uri relativeUriToRemap)
		{
			// If the original URI was null, the remapped is the same. 
			if (relativeUriToRemap == null)
			{
				return relativeUriToRemap;
			}

			Uri newLink = new Uri(m_baseUri, relativeUriToRemap);

			return newLink;
		}
	}
}
