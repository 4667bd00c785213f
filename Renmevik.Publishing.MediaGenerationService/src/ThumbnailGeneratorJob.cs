/*
 * Creates a thumbnail image for one segment as a background job. The manager builds the job with a
 * session id and a shared image creator; the Segment and MediaManager setters configure it and
 * move it to Ready once both are set. DoWorkInternal finds the scene's first video media and
 * resolves the target directory and file. It asks the image creator to extract the frame at the
 * segment's cue-in, then stores the result's relative path back on the segment. Failures are
 * logged, not rethrown, and Progress ends at 1.0 either way.
 */
using Renmevik.Common;
using Renmevik.Component.Media;
using Renmevik.Component.ReporterLib;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Model.Session;
using System;
using System.IO;
using System.Linq;

namespace Renmevik.Publishing.MediaGenerationService
{
    /// <summary>
    /// Represent a batch generation job
    /// </summary>
    public class ThumbnailGeneratorJob : BackgroundWorker, IMediaGenerationJob
    {
        /// <summary>
        /// segment showing where the file would be stored
        /// </summary>
        private Segment m_segment;
        /// <summary>
        /// component used to create image
        /// </summary>
        private IImageCreator m_imageCreator;

        /// <summary>
        /// Turns relative paths into full paths for the media root, thumbnail and media file, and
        /// turns the new thumbnail's full path back into the relative form stored on the segment.
        /// </summary>
        private IMediaManager m_mediaManager;

        /// <summary>
        /// separator between the parts of the thumbnail file name
        /// </summary>
        protected const string DEFAULT_NAME_SEPARATOR = "_";

        /// <summary>
        /// Passed with every logging call below.
        /// </summary>
        private const int skipFramesCount = 2;

        /// <summary>
        /// The image creator is not owned by the job: the manager shares one creator across all its
        /// jobs and disposes it when the last job is removed.
        /// </summary>
        public ThumbnailGeneratorJob(Guid sessionId, IImageCreator imageCreator) : base(sessionId)
        {
            m_imageCreator = imageCreator;
        }

        #region IMediaGenerationJob Members

        /// <summary>
        /// sets the segment for batch generation.
        /// </summary>
        public Segment Segment
        {
            set
            {
                // Configuration is refused while the worker is alive, so a running job never sees
                // its segment change mid-work.
                if (IsAlive)
                {
                    throw new InvalidOperationException(string.Format("Cannot configure SegmentThumbnailGeneratorJob while in state {0}", State));
                }
                m_segment = value;
                // The state is Ready only when both segment and media manager are non-null, so the
                // two setters may be called in either order; setting either to null drops back to
                // NotConfigured.
                if (m_segment != null && m_mediaManager != null)
                {
                    State = BackgroundWorkerState.Ready;
                }
                else
                {
                    State = BackgroundWorkerState.NotConfigured;
                }
            }
        }

        public IMediaManager MediaManager
        {
            set
            {
                if (IsAlive)
                {
                    throw new InvalidOperationException(string.Format("Cannot configure ThumbnailGeneratorJob while in state {0}", State));
                }
                m_mediaManager = value;
                // Same rule as the Segment setter: Ready needs both values.
                if (m_segment != null && m_mediaManager != null)
                {
                    State = BackgroundWorkerState.Ready;
                }
                else
                {
                    State = BackgroundWorkerState.NotConfigured;
                }
            }
        }

        /// <summary>
        /// logger for logging
        /// </summary>
        public IComponentLogger Logger
        {
            get;
            set;
        }

        #endregion
        #region impl. BackgroundWorker
        /// <summary>
        /// Every step sits inside one try block, so any exception, including the one raised when
        /// image creation fails, is logged and swallowed; callers see completion with Progress 1.0,
        /// not an error.
        /// </summary>
        protected override void DoWorkInternal()
        {
            try
            {
                // A null segment throws here and lands in the catch below.
                LogInfo(string.Format("Creating thumbnail for segment at {0}", m_segment.CueIn));

                Scene scene = m_segment.Scene;

                // With no video media the whole block is skipped and the job just completes.
                Media mediaOfScene = GetVideoMediaOfScene(scene);
                
                // stop early if the scene does not contain video.
                if (mediaOfScene != null)
                {
                    string destinationDirectory;

                    // calculate extra directory path
                    if (scene is IScene)
                    {
                        // Scenes that are not IScene reach their Document through two Parent
                        // levels; if that chain is not a Document the null reference is caught
                        // below.
                        destinationDirectory = (scene as IScene).Document.MediaRootDir;
                    }
                    else
                    {
                        destinationDirectory = (scene.Parent.Parent as Document).MediaRootDir;
                    }

                    // A relative media root is made absolute via the media manager before any file
                    // name is built from it.
                    if (!Path.IsPathRooted(destinationDirectory))
                    {
                        destinationDirectory = m_mediaManager.GetFullPath(destinationDirectory); 
                    }

                    ThumbnailDescriptor thumbnailDescriptor = new ThumbnailDescriptor();

                    thumbnailDescriptor.Position = m_segment.CueIn;

                    // MaxSize also becomes the last part of a new file name.
                    thumbnailDescriptor.MaxSize = 480;
                    thumbnailDescriptor.Quality = 0.8;

                    // determine whether to overwrite existing thumbnail or create a new path
                    if (String.IsNullOrEmpty(m_segment.Thumbnail))
                    {
                        // A new name joins three parts with "_": a sortable UTC time string, the
                        // cue-in position and the max size, e.g. time, cue-in, then 480, with
                        // ".jpg" added by BuildMediaFileName.
                        string fileName;

                        // part1: concat current time
                        fileName = DataFormatter.CreateUniversalSortableNameFromDateTime(DateTime.UtcNow);

                        // part2: concat position of image
                        fileName = fileName + DEFAULT_NAME_SEPARATOR + m_segment.CueIn.ToString();

                        // part3: concat max size
                        fileName = fileName + DEFAULT_NAME_SEPARATOR + ((int)thumbnailDescriptor.MaxSize).ToString();

                        // build the file name based on this time
                        thumbnailDescriptor.DestPath = MediaHelper.BuildMediaFileName(destinationDirectory,
                                                                                      fileName,
                                                                                      ".jpg",
                                                                                      true);
                    }
                    else
                    {
                        string thumbnailPath = m_segment.Thumbnail;
                        // An existing thumbnail path is reused; only a value that is neither a
                        // rooted path nor an absolute URI is resolved through the media manager,
                        // otherwise it is passed on unchanged.
                        if (!Path.IsPathRooted(thumbnailPath)
                            && !new Uri(thumbnailPath, UriKind.RelativeOrAbsolute).IsAbsoluteUri)
                        {
                            thumbnailPath = m_mediaManager.GetFullPath(thumbnailPath);
                        }
                        // This Uri constructor needs an absolute value, which the resolution above
                        // provides for relative paths.
                        thumbnailDescriptor.DestPath = new Uri(thumbnailPath);
                    }

                    LogInfo(string.Format("Segment thumbnail will be created as {0}", thumbnailDescriptor.DestPath));

                    Uri mediaUri = GetMediaUri(mediaOfScene);

                    // Frame rate and orientation both come from the media's video properties and
                    // are handed to the image creator with the descriptor.
                    FrameRate mediaFramerate = new FrameRate(mediaOfScene.VideoProperties);
                    VideoOrientationEnum orientation = VideoOrientation.GetVideoOrientationFromTransformedSize(mediaOfScene.VideoProperties.Width,
                                                                                                              mediaOfScene.VideoProperties.Height);

                    // A false result is logged here and then thrown, so the catch logs the failure
                    // a second time with the exception.
                    if (!m_imageCreator.CreateFileImage(mediaUri, mediaFramerate, orientation, thumbnailDescriptor))
                    {
                        string message = string.Format("An error occured while attempting to extract thumbnail from {0} ay position {1}", mediaUri, thumbnailDescriptor.Position);
                        LogError(message);
                        throw new Exception(message);
                    }


                    // update new thumbnail path and remote path
                    m_segment.Thumbnail = m_mediaManager.GetRelativePath(thumbnailDescriptor.DestPath.LocalPath);

                    // After the local relative path is stored, the remote thumbnail field is
                    // cleared, for ISegment instances only.
                    if (m_segment is ISegment)
                    {
                        (m_segment as ISegment).ThumbnailRemote = string.Empty;
                    }
                }
            }
            catch (Exception exc)
            {
                string message = "Failed creating thumbnail in ThumbnailGeneratorJob. See below for details.";
                LogError(message, exc);
            }
            // Set after success and after a caught failure; a session's progress averages this
            // value over its jobs.
            Progress = 1.0;
        }

        private void DoWorkForSegment(Segment segment)
        {

        }

        /// <summary>
        /// gets a video media from a scene. returns null if there is no video media in the given scene
        /// </summary>
        /// <param name="scene">the scene we are interested in</param>
        /// <returns>the media or null</returns>
        private Media GetVideoMediaOfScene(Scene scene)
        {
            Media res = null;

            // Returns the first media of the first non-null track whose Kind is Guid.Empty and
            // whose media list is non-empty; later tracks and media are ignored, and null is
            // returned when no track qualifies.
            if (scene != null && scene.DeviceTracks != null && scene.DeviceTracks.Count != 0)
            {
                foreach(DeviceTrack track in scene.DeviceTracks)
                {
                    // this is a media track (media with GUID of empty is a media track)
                    if (track != null && track.Kind == Guid.Empty && track.MediaList != null && track.MediaList.Count != 0)
                    {
                        res = track.MediaList[0].Media;
                        break;
                    }
                }
            }

            return res;
        }

        /// <summary>
        /// gets the uri of a media
        /// </summary>
        private Uri GetMediaUri(Media media)
        {
            string mediaUri;
            Uri uri;
            // Determine location of media
            if ((string.IsNullOrEmpty(media.LocalURL)) &&
                (string.IsNullOrEmpty(media.PreviewPDURL)))
            {
                // With neither LocalURL nor PreviewPDURL set, only an IMedia that reports remote
                // media can continue; anything else throws, which DoWorkInternal catches.
                IMedia iMedia = media as IMedia;
                if (null == iMedia
                    || false == iMedia.HasRemoteMedia)
                {
                    throw new Exception("Document has no media neither local nor remote");
                }

                // LocalURLRemote is preferred; PreviewPDURLRemote is used only when it is empty.
                mediaUri = string.IsNullOrEmpty(iMedia.LocalURLRemote) ?
                                               iMedia.PreviewPDURLRemote
                                               : iMedia.LocalURLRemote;

                uri = new Uri(mediaUri);
            }
            else
            {
                // LocalURL is preferred over PreviewPDURL; the value is first parsed as
                // relative-or-absolute only to test whether it needs resolving.
                mediaUri = string.IsNullOrEmpty(media.LocalURL) ? media.PreviewPDURL : media.LocalURL;
                uri = new Uri(mediaUri, UriKind.RelativeOrAbsolute);
                // Check to see if media stored is local
                if (false == Path.IsPathRooted(mediaUri)
                    && false == uri.IsAbsoluteUri)
                {
                    mediaUri = m_mediaManager.GetFullPath(mediaUri);
                }

                // The resolved value is parsed again as an absolute Uri for the image creator.
                uri = new Uri(mediaUri);
            }

            return uri;
        }
        #endregion
        #region logging
        /// <summary>
        /// All logging overrides route through LogHelper with this job's Logger and the same frame
        /// count.
        /// </summary>
        protected override void LogError(Exception ex)
        {
            LogHelper.LogException(Logger, ex, skipFramesCount);
        }
        protected override void LogError(string msg, Exception ex)
        {
            LogHelper.LogException(Logger, msg, ex, skipFramesCount);
        }
        protected override void LogError(string msg)
        {
            LogHelper.LogError(Logger, msg, skipFramesCount);
        }        
        protected override void LogWarning(string msg)
        {
            LogHelper.LogWarning(Logger, msg, skipFramesCount);
        }
        protected override void LogInfo(string msg)
        {
            LogHelper.LogInfo(Logger, msg, skipFramesCount);
        }
        protected override void LogVerbose(string msg)
        {
            LogHelper.LogVerbose(Logger, msg, skipFramesCount);
        }
        #endregion
    }
}
