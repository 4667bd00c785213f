/*
 * Rewrites the file paths held by a session's model objects using the inherited RemapPath and
 * RemapPathAndProperties helpers, whose base is built from a media conversion manager, a media
 * manager and a session id. Each Visit method reads either the plain property or its Remote
 * counterpart, as SourcePath selects, and asks the helper for a replacement. When the helper
 * returns true, it writes the result to the plain or Remote property, as PathToMap selects. Remote
 * properties exist only on interfaces such as IMedia, so they are reached through
 * Guard.ArgumentNullOrWrongType casts. Both selectors must be set before the traversal, since
 * every Visit method reads them. VisitMedia can also replace VideoProperties, and VisitDocument
 * adjusts the document's overall media size when writing local paths.
 */
using System;
using Renmevik.Library.Base;
using Renmevik.Common;
using Renmevik.Model.Session;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Library.Publishing;

using LogHelper = Renmevik.Component.ReporterLib.LogHelper;

namespace Renmevik.Library.Synchronization.RemoteDocumentToCreate
{
    /// <summary>
    /// The two selectors are independent, so a pass can, for example, read ThumbnailRemote
    /// (SourcePath = RemotePath) and write the remapped value into Thumbnail (PathToMap =
    /// LocalPath).
    /// </summary>
    class ConversionRemapVisitor: ConversionRemapVisitorBase
    {
        /// <summary>
        /// Chooses, for every path pair handled below, whether the plain property (LocalPath) or
        /// its Remote counterpart on the model interface (RemotePath) is meant.
        /// </summary>
        public enum PathType
        {
            LocalPath,
            RemotePath
        }

        // By default both the source and destination url path types are local
        public ConversionRemapVisitor(IMediaConversionManager conversionManager, IMediaManager mediaManager, Guid sessionId)
            : base(conversionManager, mediaManager, sessionId)
        {
            SourcePath = PathType.LocalPath;
            PathToMap = PathType.LocalPath;
        }

        /// <summary>
        /// Selects which member of each pair is read as input to the remapping; RemotePath requires
        /// each visited object to implement the matching interface.
        /// </summary>
        public PathType SourcePath { get; set; }

        /// <summary>
        /// Selects which member of each pair receives the remapped value; it also gates the size
        /// adjustment in VisitDocument and decides which preview URL VisitMedia fills in when
        /// empty.
        /// </summary>
        public PathType PathToMap { get; set; }

        /// <summary>
        /// Remaps the audio URI held by the comment through the Uri overload of RemapPath; the log
        /// prints OriginalString so the value appears as it was supplied.
        /// </summary>
        public override void VisitAudioComment(AudioComment comment)
        {
            Uri local;

            // Stores in the DCP either a local URI or a remote URI
            if (SourcePath == PathType.LocalPath)
                local = comment.AudioURL;
            else
            {
                // AudioURLRemote is only reachable on IAudioComment, so the comment is cast
                // through Guard before the read.
                var commentInterface = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
                local = commentInterface.AudioURLRemote;
            }

            // Filled by RemapPath; when that returns false, the comment is left untouched in both
            // properties.
            Uri remapped;
            // remaps the local and remote to the destination path type
            if (RemapPath(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping audio local path --> '{0}'",
                                                            remapped.OriginalString));
                    comment.AudioURL = remapped;
                }
                else
                {
                    var commentInterface = Guard.ArgumentNullOrWrongType<IAudioComment>("AudioComment", comment);
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping audio remote path --> '{0}'",
                                                            remapped.OriginalString));
                    commentInterface.AudioURLRemote = remapped;
                }
            }
        }

        /// <summary>
        /// Remaps the document thumbnail, then, only when writing local paths, applies
        /// MediaSizeDifferential to the stored media total whether or not the thumbnail changed.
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

            String remapped;
            // String overload of the remapping; a false result skips both writes below.
            if (RemapPath(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping document thumbnail local path --> '{0}'",
                                                            remapped));
                    document.Thumbnail = remapped;

                }
                else
                {
                    var documentInterface = Guard.ArgumentNullOrWrongType<IDocument>("Document", document);
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping document thumbnail remote path --> '{0}'",
                                                            remapped));
                    documentInterface.ThumbnailRemote = remapped;
                }
            }

            // The media size has decreased now because of the transformations required to upload media.
            if (PathToMap == PathType.LocalPath)
            {
                // The differential is added as returned, so its sign sets the direction: a total
                // of 5,000,000 with a differential of -1,200,000 becomes 3,800,000. Writing remote
                // paths leaves the total as it was.
                var sizeDiff = MediaSizeDifferential();

                document.OveralMediaSizeInBytes += sizeDiff;

                LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Reducing document media size by {0} bytes", sizeDiff));
            }
        }

        /// <summary>
        /// Same read-remap-write sequence as the audio comment, applied to the drawing's image URI,
        /// with IDrawing supplying the remote side.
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
            if (RemapPath(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping drawing local path --> '{0}'",
                                                            remapped.OriginalString));
                    drawing.ImageUri = remapped;

                }
                else
                {
                    var drawingInterface = Guard.ArgumentNullOrWrongType<IDrawing>("Drawing", drawing);
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping drawing remote path --> '{0}'",
                                                            remapped.OriginalString));
                    drawingInterface.ImageUriRemote = remapped;
                }
            }
        }

        /// <summary>
        /// Remaps an attachment's download URL; the remote counterpart lives on IAttachedFile, and
        /// a false result leaves both values unchanged.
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
            if (RemapPath(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping file attachment local path --> '{0}'",
                                                            remapped));
                    fileDescItem.DownloadURL = remapped;

                }
                else
                {
                    var fileInterface = Guard.ArgumentNullOrWrongType<IAttachedFile>("FileDescriptionItem", fileDescItem);
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping file attachment remote path --> '{0}'",
                                                            remapped));
                    fileInterface.DownloadURLRemote = remapped;
                }
            }
        }

        /// <summary>
        /// Handles three path pairs in turn (thumbnail, LocalURL, PreviewPDURL), then fills an
        /// empty preview URL from the local URL on the side PathToMap selects. The order matters,
        /// because the fallback at the end must see the already remapped values.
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

            // Shared by all three blocks; each remapping call overwrites it through its out
            // parameter, so no earlier value carries into a later block.
            String remapped;
            if (RemapPath(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media thumbnail local path --> '{0}'",
                                                            remapped));
                    media.Thumbnail = remapped;

                }
                else
                {
                    var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media thumbnail remote path --> '{0}'",
                                                            remapped));
                    mediaInterface.ThumbnailRemote = remapped;
                }
            }

            {
                // The local-file URL goes through RemapPathAndProperties, which can also hand back
                // media properties for the remapped file.
                if (SourcePath == PathType.LocalPath)
                    local = media.LocalURL;
                else
                {
                    var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                    local = mediaInterface.LocalURLRemote;
                }

                // Stays null unless the remapping supplies properties, and null leaves
                // VideoProperties as it is.
                MediaProperties props = null;
                if (RemapPathAndProperties(local, out remapped, out props))
                {
                    if (PathToMap == PathType.LocalPath)
                    {
                        LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media local url local path --> '{0}'",
                                                                remapped));
                        media.LocalURL = remapped;

                        // remapped VideoProperties in case a video file was transcoded
                        if (props != null && media.VideoProperties != props)
                        {
                            // Reference set by the remapping, make a deep copy though
                            MediaProperties copy = new MediaProperties();
                            // The reference comparison skips the copy when the same instance is
                            // already assigned; otherwise a new MediaProperties receives the
                            // values, so the media ends up holding its own instance rather than
                            // the one the remapping returned.
                            props.DeepCopyTo(copy);
                            media.VideoProperties = copy;
                        }
                    }
                    else
                    {
                        // Only the URL is written on the remote side; any returned properties are
                        // not used there.
                        var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                        LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media local url remote path --> '{0}'",
                                                                remapped));
                        mediaInterface.LocalURLRemote = remapped;
                    }
                }
            }

            {
                if (SourcePath == PathType.LocalPath)
                    local = media.PreviewPDURL;
                else
                {
                    var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                    local = mediaInterface.PreviewPDURLRemote;
                }

                // The preview URL is remapped the same way as LocalURL, with its own props
                // variable.
                MediaProperties props = null;
                if (RemapPathAndProperties(local, out remapped, out props))
                {
                    if (PathToMap == PathType.LocalPath)
                    {
                        LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media previewpd  local path --> '{0}'",
                                                                remapped));
                        media.PreviewPDURL = remapped;

                        if (props != null && media.VideoProperties != props)
                        {
                            // Reference set by the remapping, make a deep copy though
                            MediaProperties copy = new MediaProperties();
                            // This block runs after the LocalURL block, so properties returned
                            // here replace any set there; when both return properties, the
                            // preview's values are the ones kept.
                            props.DeepCopyTo(copy);
                            media.VideoProperties = copy;
                        }
                    }
                    else
                    {
                        var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                        LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media previewpd  remote path --> '{0}'",
                                                                remapped));
                        mediaInterface.PreviewPDURLRemote = remapped;
                    }
                }
            }

            // Case of only a local url locally

            if (PathToMap == PathType.LocalPath)
            {
                // Local case: a media with LocalURL 'a.mp4' and an empty PreviewPDURL ends with
                // PreviewPDURL 'a.mp4' too, while a non-empty preview is kept. This runs whether
                // or not any remapping succeeded.
                if (String.IsNullOrEmpty(media.PreviewPDURL))
                {
                    media.PreviewPDURL = media.LocalURL;
                }
            }
            else
            {
                // Remote case does the same with LocalURLRemote and logs the copy; an empty
                // LocalURLRemote simply leaves the preview empty.
                var mediaInterface = Guard.ArgumentNullOrWrongType<IMedia>("Media", media);
                if (String.IsNullOrEmpty(mediaInterface.PreviewPDURLRemote))
                {
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping media previewpd remote path --> '{0}'",
                                                            mediaInterface.LocalURLRemote));
                    mediaInterface.PreviewPDURLRemote = mediaInterface.LocalURLRemote;
                }
            }
        }

        /// <summary>
        /// Scene thumbnail, with IScene supplying the remote side; the scene is unchanged when the
        /// remapping returns false.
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

            String remapped;
            if (RemapPath(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping scene thumbnail local path --> '{0}'",
                                                            remapped));
                    scene.Thumbnail = remapped;

                }
                else
                {
                    var sceneInterface = Guard.ArgumentNullOrWrongType<IScene>("Scene", scene);
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping scene thumbnail remote path --> '{0}'",
                                                            remapped));
                    sceneInterface.ThumbnailRemote = remapped;
                }
            }
        }

        /// <summary>
        /// Segment thumbnail, same pattern through ISegment.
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

            String remapped;
            if (RemapPath(local, out remapped))
            {
                if (PathToMap == PathType.LocalPath)
                {
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping segment thumbnail local path --> '{0}'",
                                                            remapped));
                    segment.Thumbnail = remapped;

                }
                else
                {
                    var segmentInterface = Guard.ArgumentNullOrWrongType<ISegment>("Segment", segment);
                    LogHelper.LogInfo(Logger, String.Format("ConversionRemapVisitor: Mapping segment thumbnail remote path --> '{0}'",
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
