/*
 * Provides the shared machinery for visitors that turn document nodes into media conversion jobs
 * within one conversion session. A subclass's Visit method typically calls IsJobScheduledFor to
 * skip sources that already have a job, then GetEncodingProfileFor to choose a profile by node and
 * media type, then CreateJobFor to register the job with its source and a collision-free target
 * file. All these calls share the session id, the conversion manager and the media manager given
 * to the constructor. DestinationFolder, plus the profile or thumbnail settings, must be assigned
 * before visiting starts.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Renmevik.Publishing.MediaConversionService;
using Renmevik.Library.Base;
using System.Windows;
using Renmevik.Component.Media;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Component.ReporterLib;
using Renmevik.Model.Session;

namespace Renmevik.Library.Publishing
{
    public abstract class MediaConversionVisitorBase : ILocalVisitor
    {
        protected IMediaConversionManager m_conversionJobManager;
        protected IMediaManager m_mediaManager;
        /// <summary>
        /// Created lazily by GetEncodingProfileFor, only when no video profile can be obtained from
        /// the properties.
        /// </summary>
        protected PublishEncodingProfileEnumerator m_videoEncodingProfileEnumerator;

        /// <summary>
        /// By default thumbnails are skipped and videos are converted; callers switch these through
        /// the two properties below.
        /// </summary>
        public MediaConversionVisitorBase(IMediaConversionManager conversionManager, IMediaManager mediaManager, Guid sessionId)
        {
            m_sessionId = sessionId;
            m_conversionJobManager = conversionManager;
            m_mediaManager = mediaManager;

            //Set default values            
            ConvertThumbnails = false;
            ConvertVideos = true;
        }

        #region Properties

        /// <summary>
        /// Must be set before CreateJobFor runs, because a null folder makes Path.Combine throw
        /// ArgumentNullException.
        /// </summary>
        public string DestinationFolder
        {
            private get;
            set;
        }

        public bool ConvertThumbnails
        {
            get;
            set;
        }

        public bool ConvertVideos
        {
            get;
            set;
        }


        /// <summary>
        /// When set, GetEncodingProfileFor returns this same object after forcing its container and
        /// audio format, so the instance held here is itself modified.
        /// </summary>
        public IVideoAudioEncodingProfile VideoAudioEncodingProfile
        {
            get;
            set;
        }

        /// <summary>
        /// The Copyright signature to overlay on the media, in our case we will use the full version signature of Coach/Analyzer
        /// </summary>
        public string SoftwareCopyrightSignature
        {
            get;
            set;
        }

        /// <summary>
        /// The encoding profiles to use when no VideoAudioEncodingProfile is set
        /// </summary>
        public EncodingProfiles EncodingProfiles
        {
            private get;
            set;
        }

        /// <summary>
        /// The thumbnail sizes and qualities to use
        /// </summary>
        public ThumbnailSettings ThumbnailSettings
        {
            private get;
            set;
        }

        public IComponentLogger Logger { get; set; }

        protected Guid m_sessionId = Guid.Empty;
        #endregion

        #region Protected methods

        protected virtual IMediaConversionJob CreateJobFor(Uri source, MediaType mediaType)
        {
            IMediaConversionJob job = m_conversionJobManager.CreateJobInSession(m_sessionId, mediaType);
            
            if (!source.IsAbsoluteUri)
                source = m_mediaManager.GetAbsoluteUri(source);
            //Note: Add a unique id to the file in the target folder
            string fileName = Path.GetFileName(source.LocalPath);
            string filePath = Path.Combine(DestinationFolder, fileName);

            job.Source = source;
            job.Target = new Uri(GetUniqueFilePath(filePath));

            return job;
        }

        /// <summary>
        /// A rooted path such as D:\media\clip.mov becomes a file URI directly. A relative path is
        /// first expanded by the media manager.
        /// </summary>
        protected virtual IMediaConversionJob CreateJobFor(string source, MediaType mediaType)
        {
            //Note: This is a hack caused by the false implementaion of Dcp media class
            //where the path is returned as an invalid URI instead of a valid FilePath
            if (!Path.IsPathRooted(source))
                source = m_mediaManager.GetFullPath(source);

            Uri sourceUri = new Uri(source);
            return CreateJobFor(sourceUri, mediaType);
        }

        /// <summary>
        /// Does a linear scan over every job in the session, matching the normalized source against
        /// each job's Source. It returns true on the first match.
        /// </summary>
        protected virtual bool IsJobScheduledFor(string source)
        {
            //Note: This is a hack caused by the false implementaion of Dcp media class
            //where the path is returned as an invalid URI instead of a valid FilePath
            if (!Path.IsPathRooted(source))
                source = m_mediaManager.GetFullPath(source);

            IList<IMediaConversionJob> jobs = m_conversionJobManager.GetJobsInSession(m_sessionId);
            foreach (IMediaConversionJob job in jobs)
            {
                // Uri's equality operator compares values, so a file URI built from the same
                // absolute path matches even when it is a different instance.
                if (job.Source == new Uri(source))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Converts the URI to its local path and delegates, so both overloads compare sources in
        /// the same normalized form.
        /// </summary>
        protected virtual bool IsJobScheduledFor(Uri source)
        {
            if (!source.IsAbsoluteUri)
                source = m_mediaManager.GetAbsoluteUri(source);

            return IsJobScheduledFor(source.LocalPath);
        }

        /// <summary>
        /// Keeps the extension and inserts a counter before it, trying 1, 2 and so on until a name
        /// is free. Example: if a.png and a(1).png both exist, the result is a(2).png. A path with
        /// no extension gets the counter at the end, as in name(1).
        /// </summary>
        protected virtual string GetUniqueFilePath(string filepath)
        {
            if (!File.Exists(filepath))
                return filepath;

            string extension = Path.GetExtension(filepath);
            string newPath = filepath.Substring(0, filepath.Length - extension.Length);

            int uniqueId = 1;
            while (true)
            {
                string path = string.Format("{0}({1}){2}", newPath, uniqueId, extension);
                if (!File.Exists(path))
                    return path;

                uniqueId++;
            }
        }

        /// <summary>
        /// Returns true when the media manager lists no unsupported extensions or the extension
        /// cannot be determined.
        /// </summary>
        protected virtual bool IsMediaTypeSupported(string url)
        {
            //NOTE: Considering that is not our power to convert unsupported media formats,
            //we need to ignore this media files. In the future we should create a warning to the
            //end user about them.
            string[] unsupportedMediaExtensions = m_mediaManager.UnsupportedExtensions;

            //NOTE: using System.IO.Path.GetExtensions because is more robust under multiple '.' appearances
            string extension = Path.GetExtension(url);

            if (unsupportedMediaExtensions == null || extension == null)
                return true;

            foreach (string format in unsupportedMediaExtensions)
            {
                // The test is a case-insensitive substring match, not an exact comparison. An
                // entry WMV therefore rejects .wmv, and an entry mp would also reject .mp4.
                if (extension.ToLower().Contains(format.ToLower()))
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns null whenever no suitable profile exists; the visitor subclasses then create no
        /// job.
        /// </summary>
        protected virtual IEncodingProfile GetEncodingProfileFor(Type nodeType, MediaType mediaType)
        {
            switch (mediaType)
            {
                case MediaType.VideoType:
                    IEncodingProfile videoEncodingProfile = VideoAudioEncodingProfile;
                    if (videoEncodingProfile == null)
                    {
                        EncodingProfiles encodingProfiles = EncodingProfiles;
                        if (encodingProfiles != null && encodingProfiles.ContainsKey(EncodeProfileEnum.VideoAudioEncodingProfile))
                        {
                            videoEncodingProfile = Renmevik.Component.Media.VideoAudioEncodingProfile.CreateFromXml(encodingProfiles[EncodeProfileEnum.VideoAudioEncodingProfile], true,
                        SoftwareCopyrightSignature);
                        }                        
                    }

                    // Only a profile from the first two sources is forced to the QuickTime960x540
                    // container and, if it also handles audio, to AAC.
                    if (videoEncodingProfile != null)
                    {
                        videoEncodingProfile.MediaContainerType = MediaContainerType.QuickTime960x540;
                        IAudioEncodingProfile audioProfile = videoEncodingProfile as IAudioEncodingProfile;
                        if (audioProfile != null)
                        {
                            audioProfile.AudioFormatType = AudioFormatType.Aac;
                        }
                    }

                    // The fallback uses index 0 of the built-in list, which is the Medium Quality
                    // profile. It is returned without the container or audio overrides above.
                    if (videoEncodingProfile == null)
                    {
                        if (m_videoEncodingProfileEnumerator == null)
                        {
                            m_videoEncodingProfileEnumerator = new PublishEncodingProfileEnumerator();
                        }
                        if (m_videoEncodingProfileEnumerator.EncodingProfiles.Count > 0)
                        {
                            videoEncodingProfile = m_videoEncodingProfileEnumerator.EncodingProfiles[0];
                        }
                    }

                    return videoEncodingProfile;

                case MediaType.ImageType:
                    //NOTE: Thumbnail generation for images is done natively by the DCP library
                    int width, height, offset;
                    double thumbQuality;
                    // Without ThumbnailSettings no image profile can be built, so image conversion
                    // is skipped.
                    if (ThumbnailSettings != null)
                    {
                        // Checks Segment, Scene, Drawing, Document and Media in that order; the
                        // first type equal to nodeType or a base class of it wins. Any other node
                        // type yields null.
                        if (nodeType.Equals(typeof(Segment)) || nodeType.IsSubclassOf(typeof(Segment)))
                        {
                            width = ThumbnailSettings.ThumbnailSegmentSizeWidth;
                            height = ThumbnailSettings.ThumbnailSegmentSizeHeight;
                            offset = width;
                            // Settings hold quality as a percentage, which is turned into a
                            // fraction; for example, 75 becomes 0.75. The offset is always set to
                            // the width.
                            thumbQuality = ThumbnailSettings.ThumbnailSegmentQuality / 100.0;
                        }
                        else
                            if (nodeType.Equals(typeof(Scene)) || nodeType.IsSubclassOf(typeof(Scene)))
                            {
                                width = ThumbnailSettings.ThumbnailSceneSizeWidth;
                                height = ThumbnailSettings.ThumbnailSceneSizeHeight;
                                offset = width;
                                thumbQuality = ThumbnailSettings.ThumbnailSceneQuality / 100.0;
                            }
                            else
                                if (nodeType.Equals(typeof(Drawing)) || nodeType.IsSubclassOf(typeof(Drawing)))
                                {
                                    width = ThumbnailSettings.ThumbnailPrintWidth;
                                    height = ThumbnailSettings.ThumbnailPrintHeight;
                                    offset = width;
                                    thumbQuality = ThumbnailSettings.ThumbnailPrintQuality / 100.0;
                                }
                                else
                                    if (nodeType.Equals(typeof(Document)) || nodeType.IsSubclassOf(typeof(Document)))
                                    {
                                        width = ThumbnailSettings.ThumbnailMatchSizeWidth;
                                        height = ThumbnailSettings.ThumbnailMatchSizeHeight;
                                        offset = width;
                                        thumbQuality = ThumbnailSettings.ThumbnailMatchQuality / 100.0;
                                    }
                                    else
                                        if (nodeType.Equals(typeof(Media)) || nodeType.IsSubclassOf(typeof(Media)))
                                        {
                                            width = ThumbnailSettings.ThumbnailMediaSizeWidth;
                                            height = ThumbnailSettings.ThumbnailMediaSizeHeight;
                                            offset = width;
                                            thumbQuality = ThumbnailSettings.ThumbnailMediaQuality / 100.0;
                                        }
                                        else
                                            return null;
                    }
                    else
                        return null;

                    // The two empty strings are passed as the profile's first two arguments, so
                    // the image profile carries no id or name.
                    return new ImageEncodingProfile("", "", width, height, offset, false, thumbQuality);

                // Audio does not depend on the node type; a new profile with the same fixed id and
                // name is built on every call.
                case MediaType.AudioType:
                    //NOTE: Conversion of Audio to MP3 with fixed settings:
                    //      Sample Rate = 22050, Bitrate = 32, Mono = true
                    return new AudioEncodingProfile("EAC8A947-D112-4AA3-9879-2E6F94BAA097", "Audio 32kbps 22050 Mono", MediaContainerType.MP3, AudioFormatType.MP3,
                                32, 22050, 2);

                default:
                    return null;
            }
        }

        #endregion

        #region ILocalVisitor Members

        public abstract void VisitAudioComment(AudioComment comment);

        public abstract void VisitDocument(Renmevik.Library.Base.Document document);

        public abstract void VisitDrawing(Drawing drawing);

        public abstract void VisitFileDescriptionItem(FileDescriptionItem fileDescItem);

        public abstract void VisitGraphicDataOverlay(GraphicDataOverlay go);

        public abstract void VisitMedia(Media media);

        public abstract void VisitScene(Scene scene);

        public abstract void VisitSegment(Segment segment);

        public abstract void VisitDeviceTrackProperty(DeviceTrackProperty dtp);

        #endregion
    }
}
