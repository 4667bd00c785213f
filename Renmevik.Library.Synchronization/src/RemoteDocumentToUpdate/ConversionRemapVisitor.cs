/*
 * Rewrites media paths across a document's item tree, as a visitor that handles audio comments,
 * the document itself, drawings, file attachments, media, scenes and segments. For each item it
 * reads a path from either the local member or the remote member, as SourcePath selects. It passes
 * that path to RemapPath or RemapPathAndProperties, which are inherited. When one of those returns
 * true, it writes the result to the local or remote member chosen by PathToMap. Both selectors
 * must be set before the document accepts the visitor, because every visit reads them.
 */
using System;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Library.Publishing;
using Renmevik.Model.Session;
using Renmevik.Publishing.MediaConversionService;

namespace Renmevik.Library.Synchronization.RemoteDocumentToUpdate
{
	/// <summary>
	/// The remote-space members are reached only through interfaces such as IMedia and IScene. Each
	/// remote read or write therefore first takes that interface view of the concrete item.
	/// </summary>
	internal class ConversionRemapVisitor : ConversionRemapVisitorBase
	{
		/// <summary>
		/// Selects which of an item's paired members is meant: the plain member, such as Thumbnail,
		/// or its Remote twin, such as ThumbnailRemote.
		/// </summary>
		public enum PathType
		{
			LocalPath,
			RemotePath
		}

		public ConversionRemapVisitor(IMediaConversionManager conversionManager, IMediaManager mediaManager, Guid sessionId)
        : base(conversionManager, mediaManager, sessionId)
		{
			// With both selectors on LocalPath, a visit reads and writes the same local members.
			// Setting SourcePath to RemotePath while leaving PathToMap on LocalPath would instead
			// read ThumbnailRemote and overwrite Thumbnail.
			SourcePath = PathType.LocalPath;
			PathToMap = PathType.LocalPath;
		}

		public PathType SourcePath { get; set; }
		public PathType PathToMap { get; set; }

		/// <summary>
		/// Uses the Uri form of RemapPath. When it returns false, neither AudioURL nor
		/// AudioURLRemote is touched.
		/// </summary>
		public override void VisitAudioComment(AudioComment comment)
		{
			Uri oldPath;
			if (SourcePath == PathType.LocalPath) {
				oldPath = comment.AudioURL;
			}
			else {
				// AudioURLRemote exists on IAudioComment rather than on AudioComment, so the
				// comment is viewed through that interface.
				var iComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
				oldPath = iComment.AudioURLRemote;
			}

			Uri newPath;
			if (RemapPath(oldPath, out newPath)) {
				if (PathToMap == PathType.LocalPath) {
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping audio local path --> '{0}'", newPath.OriginalString));
					comment.AudioURL = newPath;
				}
				else {
					var iComment = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping audio remote path --> '{0}'", newPath.OriginalString));
					iComment.AudioURLRemote = newPath;
				}
			}
		}

		/// <summary>
		/// The thumbnail is remapped first. The size adjustment below is separate from it and does
		/// not depend on whether the thumbnail changed.
		/// </summary>
		public override void VisitDocument(Document document)
		{
			string oldPath;
			if (SourcePath == PathType.LocalPath) {
				oldPath = document.Thumbnail;
			}
			else {
				var iDocument = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);
				oldPath = iDocument.ThumbnailRemote;
			}

			string newPath;
			if (RemapPath(oldPath, out newPath)) {
				if (PathToMap == PathType.LocalPath) {
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping document thumbnail local path --> '{0}'", newPath));
					document.Thumbnail = newPath;
				}
				else {
					var iDocument = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping document thumbnail remote path --> '{0}'", newPath));
					iDocument.ThumbnailRemote = newPath;
				}
			}

			// Runs only when local paths are written, and on every such visit. The value from
			// MediaSizeDifferential is added as is. For example, a result of -2048 turns a size of
			// 10000 into 7952.
			if (PathToMap == PathType.LocalPath) {
				long sizeDifferential = MediaSizeDifferential();
				document.OveralMediaSizeInBytes += sizeDifferential;
				Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Reducing document media size by {0} bytes", sizeDifferential));
			}
		}

		/// <summary>
		/// Follows the same Uri-based pattern as audio comments, but for ImageUri and
		/// ImageUriRemote.
		/// </summary>
		public override void VisitDrawing(global::Renmevik.Library.Base.Drawing drawing)
		{
			Uri oldPath;
			if (SourcePath == PathType.LocalPath) {
				oldPath = drawing.ImageUri;
			}
			else {
				var iDrawing = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);
				oldPath = iDrawing.ImageUriRemote;
			}

			Uri newPath;
			if (RemapPath(oldPath, out newPath)) {
				if (PathToMap == PathType.LocalPath) {
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping drawing local path --> '{0}'", newPath.OriginalString));
					drawing.ImageUri = newPath;
				}
				else {
					var iDrawing = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping drawing remote path --> '{0}'", newPath.OriginalString));
					iDrawing.ImageUriRemote = newPath;
				}
			}
		}

		/// <summary>
		/// Uses the string form of RemapPath for DownloadURL and DownloadURLRemote.
		/// </summary>
		public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
		{
			string oldPath;
			if (SourcePath == PathType.LocalPath) {
				oldPath = fileDescItem.DownloadURL;
			}
			else {
				var iFileDescItem = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);
				oldPath = iFileDescItem.DownloadURLRemote;
			}

			string newPath;
			if (RemapPath(oldPath, out newPath)) {
				if (PathToMap == PathType.LocalPath) {
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping file attachment local path --> '{0}'", newPath));
					fileDescItem.DownloadURL = newPath;
				}
				else {
					var iFileDescItem = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping file attachment remote path --> '{0}'", newPath));
					iFileDescItem.DownloadURLRemote = newPath;
				}
			}
		}

		/// <summary>
		/// Handles three paths in a fixed order: the thumbnail, then LocalURL, then PreviewPDURL.
		/// It ends with a fallback that relies on the first two having already been remapped.
		/// oldPath and newPath are reused between these steps.
		/// </summary>
		public override void VisitMedia(Media media)
		{
			string oldPath;
			if (SourcePath == PathType.LocalPath) {
				oldPath = media.Thumbnail;
			}
			else {
				var iMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
				oldPath = iMedia.ThumbnailRemote;
			}

			string newPath;
			if (RemapPath(oldPath, out newPath)) {
				if (PathToMap == PathType.LocalPath) {
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media thumbnail local path --> '{0}'", newPath));
					media.Thumbnail = newPath;
				}
				else {
					var iMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media thumbnail remote path --> '{0}'", newPath));
					iMedia.ThumbnailRemote = newPath;
				}
			}

			// LocalURL goes through RemapPathAndProperties, which can also hand back media
			// properties to attach to the item.
			if (SourcePath == PathType.LocalPath) {
				oldPath = media.LocalURL;
			}
			else {
				var iMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
				oldPath = iMedia.LocalURLRemote;
			}
			MediaProperties videoProperties = null;

			if (RemapPathAndProperties(oldPath, out newPath, out videoProperties)) {
				if (PathToMap == PathType.LocalPath) {
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media local url local path --> '{0}'", newPath));
					media.LocalURL = newPath;

					// Properties are applied only when mapping local paths, and only when they are
					// non-null and differ from those already on the media. A fresh MediaProperties
					// receives a deep copy, so the media does not hold the object that
					// RemapPathAndProperties returned.
					if (videoProperties != null && media.VideoProperties != videoProperties) {
						// We need to make a copy of the video properties (shallow copy is not allowed for the video properties)

						var clone = new global::Renmevik.Library.Base.MediaProperties();
						videoProperties.DeepCopyTo(clone);
						media.VideoProperties = clone;
					}
				}
				else {
					var iMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media local url remote path --> '{0}'", newPath));
					iMedia.LocalURLRemote = newPath;
				}
			}

			if (SourcePath == PathType.LocalPath) {
				oldPath = media.PreviewPDURL;
			}
			else {
				var iMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
				oldPath = iMedia.PreviewPDURLRemote;
			}
			// Cleared before the PreviewPDURL step. Any properties applied in this step come from
			// that step's own call only.
			videoProperties = null;

			if (RemapPathAndProperties(oldPath, out newPath, out videoProperties)) {
				if (PathToMap == PathType.LocalPath) {
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media previewpd  local path --> '{0}'", newPath));
					media.PreviewPDURL = newPath;

					// If both LocalURL and PreviewPDURL yield properties, this assignment runs
					// last and its copy is the one kept.
					if (videoProperties != null && media.VideoProperties != videoProperties) {
						var clone = new global::Renmevik.Library.Base.MediaProperties();
						videoProperties.DeepCopyTo(clone);
						media.VideoProperties = clone;
					}
				}
				else {
					var iMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media previewpd  remote path --> '{0}'", newPath));
					iMedia.PreviewPDURLRemote = newPath;
				}
			}

			// Comes after both remaps, so an empty preview path takes the already remapped
			// LocalURL. For example, if PreviewPDURL is empty and LocalURL was remapped to X,
			// PreviewPDURL becomes X.
			if (PathToMap == PathType.LocalPath) {
				if (String.IsNullOrEmpty(media.PreviewPDURL)) {
					media.PreviewPDURL = media.LocalURL;
				}
			}
			else {
				// The same fallback applies on the remote side, copying LocalURLRemote into an
				// empty PreviewPDURLRemote. Only this branch logs the copy.
				var iMedia = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
				if (String.IsNullOrEmpty(iMedia.PreviewPDURLRemote)) {
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media previewpd remote path --> '{0}'", iMedia.LocalURLRemote));
					iMedia.PreviewPDURLRemote = iMedia.LocalURLRemote;
				}
			}
		}

		/// <summary>
		/// Remaps only the scene thumbnail, through the string form of RemapPath.
		/// </summary>
		public override void VisitScene(Scene scene)
		{
			string oldPath;
			if (SourcePath == PathType.LocalPath) {
				oldPath = scene.Thumbnail;
			}
			else {
				var iScene = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);
				oldPath = iScene.ThumbnailRemote;
			}

			string newPath;
			if (RemapPath(oldPath, out newPath)) {
				if (PathToMap == PathType.LocalPath) {
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping scene thumbnail local path --> '{0}'", newPath));
					scene.Thumbnail = newPath;
				}
				else {
					var iScene = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping scene thumbnail remote path --> '{0}'", newPath));
					iScene.ThumbnailRemote = newPath;
				}
			}
		}

		/// <summary>
		/// Remaps only the segment thumbnail, in the same way as scenes.
		/// </summary>
		public override void VisitSegment(Segment segment)
		{
			string oldPath;
			if (SourcePath == PathType.LocalPath) {
				oldPath = segment.Thumbnail;
			}
			else {
				var iSegment = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);
				oldPath = iSegment.ThumbnailRemote;
			}

			string newPath;
			if (RemapPath(oldPath, out newPath)) {
				if (PathToMap == PathType.LocalPath) {
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping segment thumbnail local path --> '{0}'", newPath));
					segment.Thumbnail = newPath;
				}
				else {
					var iSegment = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);
					Component.ReporterLib.LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping segment thumbnail remote path --> '{0}'", newPath));
					iSegment.ThumbnailRemote = newPath;
				}
			}
		}

		/// <summary>
		/// Empty overrides: device track properties and graphic overlays keep their paths
		/// unchanged. Because base is not called, any base handling for these items is skipped.
		/// </summary>
		public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
		{
		}

		public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
		{
		}
	}
}
