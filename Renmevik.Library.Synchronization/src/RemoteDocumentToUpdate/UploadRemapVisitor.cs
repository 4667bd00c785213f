/*
 * Rewrites the file paths held by a session's model objects using the inherited Remap helper,
 * whose base is built from a background transfer manager, a media manager and a session id. Each
 * Visit method reads the plain property or its Remote counterpart, as SourcePath selects, and
 * remaps it. On success it writes the result to the plain or Remote property, as PathToMap
 * selects, reaching Remote properties through interface casts with Guard.ArgumentNullOrWrongType.
 * Unlike ConversionRemapVisitor, no media properties are carried along. Instead, when writing
 * local paths, VisitDocument copies the remote media root directory into MediaRootDir. Both
 * selectors must be set before the traversal.
 */
using System;
using Renmevik.Library.Base;
using Renmevik.Common;
using Renmevik.Model.Session;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Library.Publishing;

using LogHelper = Renmevik.Component.ReporterLib.LogHelper;

namespace Renmevik.Library.Synchronization.RemoteDocumentToUpdate
{
    /// <summary>
    /// Defaults to reading and writing the plain properties. Setting SourcePath to RemotePath and
    /// PathToMap to LocalPath, for example, copies remapped remote URLs into the local properties.
    /// </summary>
    public class UploadRemapVisitor : UploadRemapVisitorBase
    {
        /// <summary>
        /// A separate enum from ConversionRemapVisitor.PathType even though the members match, so a
        /// value of one cannot be assigned to the other without a cast.
        /// </summary>
        public enum PathType
        {
            LocalPath,
            RemotePath
        }

        // By default both the source and destination url path types are local
        public UploadRemapVisitor(IBackgroundTransferManager transferManager, IMediaManager mediaManager, Guid sessionId)
            : base(transferManager, mediaManager, sessionId)
        {
            SourcePath = PathType.LocalPath;
            PathToMap = PathType.LocalPath;
        }

        /// <summary>
        /// Read by every Visit method to choose the input property; RemotePath needs each visited
        /// object to implement the matching interface.
        /// </summary>
        public PathType SourcePath { get; set; }

        /// <summary>
        /// Chooses the output property; it also decides whether VisitDocument replaces MediaRootDir
        /// and which preview URL VisitMedia backfills.
        /// </summary>
        public PathType PathToMap { get; set; }

        /// <summary>
        /// Remaps the audio URI through the Uri overload of Remap; the log shows OriginalString so
        /// the value appears as supplied.
        /// </summary>
        public override void VisitAudioComment(AudioComment comment)
        {
            Uri local;

            // Stores in the DCP either a local URI or a remote URI
            if (SourcePath == PathType.LocalPath)
                local = comment.AudioURL;
            else
            {
                // AudioURLRemote is only on IAudioComment, hence the Guard cast before the read.
                var commentInterface = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
                local = commentInterface.AudioURLRemote;
            }

            // A false result from Remap leaves both audio properties as they were.
            Uri remapped;
            // remaps the local and remote to the destination path type
            if (Remap(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger, String.Format("UploadRemapVisitor: Mapping audio local path --> '{0}'",
                                                            remapped.OriginalString));
                    comment.AudioURL = remapped;
                }
                else
                {
                    var commentInterface = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
                    LogHelper.LogInfo(Logger, String.Format("UploadRemapVisitor: Mapping audio remote path --> '{0}'",
                                                            remapped.OriginalString));
                    commentInterface.AudioURLRemote = remapped;
                }
            }
        }

        /// <summary>
        /// Remaps the thumbnail, then, when writing local paths, replaces MediaRootDir even if the
        /// thumbnail was not remapped.
        /// </summary>
        public override void VisitDocument(Document document)
        {
            String local;

            if (SourcePath == PathType.LocalPath)
                local = document.Thumbnail;
            else
            {
                var docInterface = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);
                local = docInterface.ThumbnailRemote;
            }

            string remapped;
            if (Remap(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping document thumbnail local path --> '{0}'",
                                                    remapped));
                    document.Thumbnail = remapped;

                }
                else
                {
                    var docinterface = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping document thumbnail remote path --> '{0}'",
                                                    remapped));
                    docinterface.ThumbnailRemote = remapped;
                }
            }

            // Remap media root directory
            if (PathToMap == PathType.LocalPath)
            {
                // Kept only for the log line, which shows the old and new root directory side by
                // side.
                var originalMediaRootDir = document.MediaRootDir;

                // MediaRootDirRemote is copied as is, without going through Remap; a document not
                // implementing IDocument keeps its MediaRootDir unchanged.
                if (document is IDocument)
                {
                    document.MediaRootDir = (document as IDocument).MediaRootDirRemote;
                    LogHelper.LogInfo(Logger,
                                      String.Format(
                                          "UploadRemapVisitor: Remapping Media root dir '{0}' --> '{1}'",
                                          originalMediaRootDir,
                                          document.MediaRootDir));

                }
            }
        }

        /// <summary>
        /// Drawing image URI, same read-remap-write sequence, with IDrawing supplying the remote
        /// side.
        /// </summary>
        public override void VisitDrawing(Drawing drawing)
        {
            Uri local;

            if (SourcePath == PathType.LocalPath)
                local = drawing.ImageUri;
            else
            {
                var drawingInterface = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);
                local = drawingInterface.ImageUriRemote;
            }

            Uri remapped;
            if (Remap(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping drawing local path --> '{0}'",
                                                    remapped.OriginalString));
                    drawing.ImageUri = remapped;

                }
                else
                {
                    var drawingInterface = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping drawing remote path --> '{0}'",
                                                    remapped.OriginalString));
                    drawingInterface.ImageUriRemote = remapped;
                }
            }
        }

        /// <summary>
        /// Attachment download URL, with IAttachedFile supplying the remote counterpart; a false
        /// Remap leaves both values untouched.
        /// </summary>
        public override void VisitFileDescriptionItem(FileDescriptionItem fileDescItem)
        {
            string local;

            if (SourcePath == PathType.LocalPath)
                local = fileDescItem.DownloadURL;
            else
            {
                var fileInterface = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);
                local = fileInterface.DownloadURLRemote;
            }

            string remapped;
            if (Remap(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger,
                                      String.Format(
                                          "UploadRemapVisitor: Mapping document thumbnail local path --> '{0}'",
                                          remapped));
                    fileDescItem.DownloadURL = remapped;

                }
                else
                {
                    var fileInterface = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);
                    LogHelper.LogInfo(Logger,
                                      String.Format(
                                          "UploadRemapVisitor: Mapping document thumbnail remote path --> '{0}'",
                                          remapped));
                    fileInterface.DownloadURLRemote = remapped;
                }
            }
        }

        /// <summary>
        /// Remaps the thumbnail, LocalURL and PreviewPDURL in that order, then backfills an empty
        /// preview URL. Unlike ConversionRemapVisitor, remapping LocalURL or the preview never
        /// changes VideoProperties.
        /// </summary>
        public override void VisitMedia(Media media)
        {
            string local;

            if (SourcePath == PathType.LocalPath)
                local = media.Thumbnail;
            else
            {
                var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                local = mediaInterface.ThumbnailRemote;
            }

            string remapped;

            if (Remap(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping media thumbnail local path --> '{0}'",
                                                    remapped));
                    media.Thumbnail = remapped;

                }
                else
                {
                    var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping media thumbnail remote path --> '{0}'",
                                                    remapped));
                    mediaInterface.ThumbnailRemote = remapped;
                }
            }

            // The local and out variables are reused from the thumbnail step; both are reassigned
            // before use, so nothing carries over.
            if (SourcePath == PathType.LocalPath)
                local = media.LocalURL;
            else
            {
                var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                local = mediaInterface.LocalURLRemote;
            }

            // Plain Remap, so the media keeps its existing VideoProperties whatever file the URL
            // now names.
            if (Remap(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping media local url local path --> '{0}'",
                                                    remapped));
                    media.LocalURL = remapped;

                }
                else
                {
                    var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping media local url remote path --> '{0}'",
                                                    remapped));
                    mediaInterface.LocalURLRemote = remapped;
                }
            }

            if (SourcePath == PathType.LocalPath)
                local = media.PreviewPDURL;
            else
            {
                var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                local = mediaInterface.PreviewPDURLRemote;
            }

            // Preview URL remap; it runs before the fallback so the fallback checks the remapped
            // value.
            if (Remap(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping media previewpd  local path --> '{0}'",
                                                    remapped));
                    media.PreviewPDURL = remapped;

                }
                else
                {
                    var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping media previewpd  remote path --> '{0}'",
                                                    remapped));
                    mediaInterface.PreviewPDURLRemote = remapped;
                }
            }

            // Case of only a local url locally

            if (PathToMap == PathType.LocalPath)
            {
                // Local case: with LocalURL 'b.mp4' and an empty PreviewPDURL, the preview becomes
                // 'b.mp4', while a non-empty preview is left alone. This runs whether or not any
                // remapping succeeded.
                if (String.IsNullOrEmpty(media.PreviewPDURL))
                {
                    media.PreviewPDURL = media.LocalURL;
                }
            }
            else
            {
                // Remote case mirrors this with LocalURLRemote and logs the copy; an empty
                // LocalURLRemote leaves the preview empty.
                var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                if (String.IsNullOrEmpty(mediaInterface.PreviewPDURLRemote))
                {
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping media previewpd remote path --> '{0}'",
                                                    mediaInterface.LocalURLRemote));

                    mediaInterface.PreviewPDURLRemote = mediaInterface.LocalURLRemote;
                }
            }
        }

        /// <summary>
        /// Scene thumbnail, with IScene supplying the remote side; unchanged when Remap returns
        /// false.
        /// </summary>
        public override void VisitScene(Scene scene)
        {
            String local;

            if (SourcePath == PathType.LocalPath)
                local = scene.Thumbnail;
            else
            {
                var sceneInterface = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);
                local = sceneInterface.ThumbnailRemote;
            }

            string remapped;
            if (Remap(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping scene thumbnail local path --> '{0}'",
                                                    remapped));
                    scene.Thumbnail = remapped;

                }
                else
                {
                    var sceneInterface = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping scene thumbnail remote path --> '{0}'",
                                                    remapped));
                    sceneInterface.ThumbnailRemote = remapped;
                }
            }
        }

        /// <summary>
        /// Segment thumbnail, with ISegment supplying the remote side; unchanged when Remap returns
        /// false.
        /// </summary>
        public override void VisitSegment(Segment segment)
        {
            String local;

            if (SourcePath == PathType.LocalPath)
                local = segment.Thumbnail;
            else
            {
                var segmentInterface = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);
                local = segmentInterface.ThumbnailRemote;
            }

            string remapped;
            if (Remap(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping segment thumbnail local path --> '{0}'",
                                                    remapped));
                    segment.Thumbnail = remapped;

                }
                else
                {
                    var segmentInterface = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);
                    LogHelper.LogInfo(Logger,
                                      String.Format("UploadRemapVisitor: Mapping segment thumbnail remote path --> '{0}'",
                                                    remapped));
                    segmentInterface.ThumbnailRemote = remapped;
                }
            }
        }

        /// <summary>
        /// Empty overrides let the traversal pass these types without changing them.
        /// </summary>
        public override void VisitDeviceTrackProperty(DeviceTrackProperty dtp)
        {
            /* No paths in this type */
        }

        public override void VisitGraphicDataOverlay(GraphicDataOverlay go)
        {
            /* No paths in this type */
        }
    }
}
