/*
 * Rewrites the file paths held by a document's elements during upload, as a visitor with one Visit
 * method per element type. Each method reads one or more paths from either the local or the remote
 * property, as SourcePath selects, and passes each through the inherited Remap. When Remap returns
 * true, the method writes the result to the local or remote property that PathToMap selects and
 * logs the new value. Remote properties are reached through the interface returned by
 * Guard.ArgumentNullOrWrongType for that element. Besides these paths, VisitDocument replaces the
 * media root directory and VisitMedia fills an empty preview path from the local URL.
 */
using System;
using rl = Renmevik.Component.ReporterLib;
using Renmevik.Library.Base;
using MediaInfo = Renmevik.Library.Base.Media;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Library.Publishing;
using Renmevik.Common;

namespace Renmevik.Library.Synchronization.RemoteDocumentToCreate
{
	public class UploadRemapVisitor : UploadRemapVisitorBase
	{
		#region Public membership
		// ctor
		public UploadRemapVisitor(IBackgroundTransferManager transferManager, IMediaManager mediaManager, Guid sessionId)
			: base(transferManager, mediaManager, sessionId)
		{
			// With both settings at LocalPath, a new visitor reads and writes only the local
			// properties; callers change either property before visiting to read from or write to
			// the remote ones.
			SourcePath = PathType.LocalPath;
			PathToMap = PathType.LocalPath;
		}

		/// <summary>
		/// Chooses whether each Visit method reads its source path from the local property or the
		/// remote one.
		/// </summary>
		public PathType SourcePath { get; set; }
		/// <summary>
		/// Chooses whether a remapped path is written to the local property or the remote one; it
		/// also decides whether VisitDocument replaces MediaRootDir and which preview fallback
		/// VisitMedia applies.
		/// </summary>
		public PathType PathToMap { get; set; }

		public override void VisitAudioComment(AudioComment comment)
		{
			// The two settings are independent, so a path can be read from AudioURL and written to
			// AudioURLRemote, or the other way round.
			Uri sourceUri = SourcePath == PathType.LocalPath
				? comment.AudioURL
				: Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment).AudioURLRemote;

			Uri uriToMap;
			// When Remap returns false the element is left as it was and nothing is logged; every
			// Visit method below follows this rule.
			if (Remap(sourceUri, out uriToMap))
			{
				if (PathToMap == PathType.LocalPath)
				{
					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping audio local path --> '{0}'", uriToMap.OriginalString));

					comment.AudioURL = uriToMap;
				}
				else
				{
					IAudioComment remoteComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);

					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping audio remote path --> '{0}'", uriToMap.OriginalString));

					remoteComment.AudioURLRemote = uriToMap;
				}
			}
		}

		public override void VisitDocument(Document document)
		{
			string sourceThumbnail = SourcePath == PathType.LocalPath
				 ? document.Thumbnail
				 : Guard.ArgumentNullOrWrongType<IDocument>("Document", document).ThumbnailRemote;

			string thumbnailToMap;
			if (Remap(sourceThumbnail, out thumbnailToMap))
			{
				if ( PathToMap == PathType.LocalPath )
				{
					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping document thumbnail local path --> '{0}'",thumbnailToMap));

					document.Thumbnail = thumbnailToMap;
				}
				else
				{
					IDocument remoteDocument = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);

					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping document thumbnail remote path --> '{0}'", thumbnailToMap));

					remoteDocument.ThumbnailRemote = thumbnailToMap;
				}
			}
			
			// The root dir is replaced only when writing to local paths, whether or not the
			// thumbnail above was remapped and whatever SourcePath is.
			if ( PathToMap == PathType.LocalPath )
			{
				// Kept only so the log and exception messages can show the value before
				// replacement.
				string prevRootDir = document.MediaRootDir;

				// MediaRootDir is assigned before the check, so on a null or empty result the
				// document already holds that value when the exception is thrown.
				document.MediaRootDir = RemapRootDir();
				if (string.IsNullOrEmpty(document.MediaRootDir))
				{
					throw rl.ExceptionFactory.CreateException(
						string.Format("UploadRemapVisitor: Invalid remapping of the Media root dir '{0}' --> '{1}'", 
						prevRootDir, document.MediaRootDir));
				}
				else
				{
					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Remapping Media root dir '{0}' --> '{1}'", prevRootDir, 
						document.MediaRootDir));
				}
			}
		}

		/// <summary>
		/// Remaps the drawing's image URI with the same select, remap, write pattern as
		/// VisitAudioComment.
		/// </summary>
		public override void VisitDrawing(Drawing drawing)
		{
			Uri sourceUri = SourcePath == PathType.LocalPath
				? drawing.ImageUri
				: Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing).ImageUriRemote;

			Uri uriToMap;
			if (Remap(sourceUri, out uriToMap))
			{
				if (PathToMap == PathType.LocalPath)
				{
					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping drawing local path --> '{0}'", uriToMap.OriginalString));

					drawing.ImageUri = uriToMap;
				}
				else
				{
					IDrawing remoteDrawing = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);

					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping drawing remote path --> '{0}'", uriToMap.OriginalString));

					remoteDrawing.ImageUriRemote = uriToMap;
				}
			}
		}

		/// <summary>
		/// Attachment paths are strings, so the mapped value is logged directly rather than through
		/// OriginalString as for audio and drawing URIs.
		/// </summary>
		public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
		{
			string sourcePath = SourcePath == PathType.LocalPath
				? fileDescItem.DownloadURL
				: Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem).DownloadURLRemote;

			string pathToMap;
			if (Remap(sourcePath, out pathToMap))
			{
				if (PathToMap == PathType.LocalPath)
				{
					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping file attachment local path --> '{0}'", pathToMap));

					fileDescItem.DownloadURL = pathToMap;
				}
				else
				{
					IAttachedFile remoteFile = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);

					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping file attachment remote path --> '{0}'", pathToMap));

					remoteFile.DownloadURLRemote = pathToMap;
				}
			}
		}

		/// <summary>
		/// Remaps three media paths in a fixed order (thumbnail, local URL, preview URL), reusing
		/// sourceThumbnail and thumbnailToMap for all three, then fills an empty preview path.
		/// </summary>
		public override void VisitMedia(Media media)
		{
			string sourceThumbnail = SourcePath == PathType.LocalPath
				 ? ((MediaInfo)media).Thumbnail
				 : Guard.ArgumentNullOrWrongType<IMedia>("Media", media).ThumbnailRemote;

			string thumbnailToMap;
			if (Remap(sourceThumbnail, out thumbnailToMap))
			{
				if (PathToMap == PathType.LocalPath)
				{
					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping media thumbnail local path --> '{0}'", thumbnailToMap));

					((MediaInfo)media).Thumbnail = thumbnailToMap;
				}
				else
				{
					IMedia thumbnailMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping media thumbnail remote path --> '{0}'", thumbnailToMap));

					thumbnailMedia.ThumbnailRemote = thumbnailToMap;
				}
			}

			// From here sourceThumbnail holds the local URL, not a thumbnail.
			sourceThumbnail = SourcePath == PathType.LocalPath
				? ((MediaInfo)media).LocalURL
				: Guard.ArgumentNullOrWrongType<IMedia>("Media", media).LocalURLRemote;

			if (Remap(sourceThumbnail, out thumbnailToMap))
			{
				if (PathToMap == PathType.LocalPath)
				{
					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping media local url local path --> '{0}'", thumbnailToMap));

					((MediaInfo)media).LocalURL = thumbnailToMap;
				}
				else
				{
					IMedia localUrlMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping media local url remote path --> '{0}'", thumbnailToMap));

					localUrlMedia.LocalURLRemote = thumbnailToMap;
				}
			}

			sourceThumbnail = SourcePath == PathType.LocalPath
				? ((MediaInfo)media).PreviewPDURL
				: Guard.ArgumentNullOrWrongType<IMedia>("Media", media).PreviewPDURLRemote;

			if (Remap(sourceThumbnail, out thumbnailToMap))
			{
				if (PathToMap == PathType.LocalPath)
				{
					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping media previewpd  local path --> '{0}'", thumbnailToMap));

					((MediaInfo)media).PreviewPDURL = thumbnailToMap;
				}
				else
				{
					IMedia previewMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping media previewpd  remote path --> '{0}'", thumbnailToMap));

					previewMedia.PreviewPDURLRemote = thumbnailToMap;
				}
			}

			// This fallback runs after the local URL remap, so an empty preview path takes the
			// already remapped local URL and both fields end up holding the same mapped value.
			if (PathToMap == PathType.LocalPath)
			{
				if (string.IsNullOrEmpty(((MediaInfo)media).PreviewPDURL))
				{
					((MediaInfo)media).PreviewPDURL = ((MediaInfo)media).LocalURL;
				}
			}
			else
			{
				// Unlike the local branch, the remote fallback is logged.
				IMedia remoteMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);

				if (string.IsNullOrEmpty(remoteMedia.PreviewPDURLRemote))
				{
					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping media previewpd remote path --> '{0}'", remoteMedia.LocalURLRemote));

					remoteMedia.PreviewPDURLRemote = remoteMedia.LocalURLRemote;
				}
			}
		}

		/// <summary>
		/// Scene and segment visits follow the thumbnail pattern of VisitDocument without touching
		/// any root directory.
		/// </summary>
		public override void VisitScene(Scene scene)
		{
			string sourceThumbnail = SourcePath == PathType.LocalPath
				 ? scene.Thumbnail
				 : Guard.ArgumentNullOrWrongType<IScene>("Scene", scene).ThumbnailRemote;

			string thumbnailToMap;
			if (Remap(sourceThumbnail, out thumbnailToMap))
			{
				if (PathToMap == PathType.LocalPath)
				{
					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping scene thumbnail local path --> '{0}'", thumbnailToMap));

					scene.Thumbnail = thumbnailToMap;
				}
				else
				{
					IScene remoteScene = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);

					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping scene thumbnail remote path --> '{0}'", thumbnailToMap));

					remoteScene.ThumbnailRemote = thumbnailToMap;
				}
			}
		}

		public override void VisitSegment(Segment segment)
		{
			string sourceThumbnail = SourcePath == PathType.LocalPath
				? segment.Thumbnail
				: Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment).ThumbnailRemote;

			string thumbnailToMap;
			if (Remap(sourceThumbnail, out thumbnailToMap))
			{
				if (PathToMap == PathType.LocalPath)
				{
					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping segment thumbnail local path --> '{0}'", thumbnailToMap));

					segment.Thumbnail = thumbnailToMap;
				}
				else
				{
					ISegment remoteSegment = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);

					rl.LogHelper.LogInfo(Logger,
						string.Format("UploadRemapVisitor: Mapping segment thumbnail remote path --> '{0}'", thumbnailToMap));

					remoteSegment.ThumbnailRemote = thumbnailToMap;
				}
			}
		}


		/// <summary>
		/// These two element types are visited without any change.
		/// </summary>
		public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
		{}

		public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
		{}
		#endregion

		/// <summary>
		/// Selects, for SourcePath and PathToMap, the local property (such as Thumbnail) or the
		/// remote one (such as ThumbnailRemote) of each element.
		/// </summary>
		public enum PathType { LocalPath, RemotePath } 
	}
}
