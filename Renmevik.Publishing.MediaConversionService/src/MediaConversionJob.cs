using System;
using System.IO;
using System.Threading.Tasks;
using Renmevik.Component.Media;

namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// Converts a sound (through a video converter) or an image (through an image converter).
    /// Setting the profile or the target gives the target the extension of the profile's format.
    /// Suspend stops the conversion, which Resume starts again from its beginning.
    /// </summary>
    public class MediaConversionJob : IMediaConversionJob
    {
        private readonly IVideoComponentFactory m_videoComponentFactory;
        private readonly object m_lock = new object();
        private IVideoConverter m_converter;
        private Uri m_target;
        private IEncodingProfile m_encodingProfile;
        private string m_displayName;
        private string m_description;
        private ConversionJobState m_state;
        private MediaProgress m_progress;
        private bool m_isSuspending;

        public MediaConversionJob(Guid sessionId, MediaType mediaType, IVideoComponentFactory videoComponentFactory)
        {
            SessionId = sessionId;
            MediaType = mediaType;
            m_videoComponentFactory = videoComponentFactory;
            m_state = ConversionJobState.New;
        }

        public Guid SessionId { get; private set; }

        public MediaType MediaType { get; private set; }

        public Uri Source { get; set; }

        public Uri Target
        {
            get { return m_target; }
            set
            {
                m_target = value;
                Retarget();
            }
        }

        public IEncodingProfile EncodingProfile
        {
            get { return m_encodingProfile; }
            set
            {
                m_encodingProfile = value;
                Retarget();
            }
        }

        public string DisplayName
        {
            get { return m_displayName; }
            set
            {
                m_displayName = value;
                RaiseModified("DisplayName");
            }
        }

        public string Description
        {
            get { return m_description; }
            set
            {
                m_description = value;
                RaiseModified("Description");
            }
        }

        public ConversionJobState State
        {
            get { return m_state; }
        }

        public Exception Error { get; private set; }

        public MediaProgress Progress
        {
            get { return m_progress; }
        }

        public event ConversionJobCompletedHandler ConversionJobCompleted;

        public event ConversionJobFailedHandler ConversionJobFailed;

        public event ConversionJobModifiedHandler ConversionJobModified;

        public void Resume()
        {
            lock (m_lock)
            {
                if (m_state == ConversionJobState.Running || m_state == ConversionJobState.Completed)
                {
                    return;
                }
                Error = null;
                m_isSuspending = false;
                m_progress = new MediaProgress(0.0);
                m_state = ConversionJobState.Running;
            }
            RaiseModified("State");
            if (MediaType == MediaType.ImageType)
            {
                Task.Run(new Action(ConvertImage));
            }
            else
            {
                IVideoConverter converter = m_videoComponentFactory.CreateVideoConverter();
                converter.StateChanged += Converter_StateChanged;
                converter.ProgressChanged += Converter_ProgressChanged;
                lock (m_lock)
                {
                    m_converter = converter;
                }
                converter.Start(new ConversionDocument { InputPath = Source, OutputPath = Target, EncodingProfile = EncodingProfile });
            }
        }

        public void Suspend()
        {
            lock (m_lock)
            {
                if (m_state != ConversionJobState.Running || m_converter == null)
                {
                    return;
                }
                m_isSuspending = true;
                m_converter.Cancel();
            }
        }

        public void Cancel()
        {
            IVideoConverter converter;
            lock (m_lock)
            {
                converter = m_state == ConversionJobState.Running ? m_converter : null;
                if (converter == null)
                {
                    if (m_state == ConversionJobState.Completed || m_state == ConversionJobState.Cancelled)
                    {
                        return;
                    }
                    m_state = ConversionJobState.Cancelled;
                }
                m_isSuspending = false;
            }
            if (converter != null)
            {
                converter.Cancel();
                return;
            }
            RaiseModified("State");
            RaiseCompleted();
        }

        /// <summary>
        /// Stops a running conversion; the manager calls it when it drops the job.
        /// </summary>
        internal void Release()
        {
            lock (m_lock)
            {
                if (m_state == ConversionJobState.Running && m_converter != null)
                {
                    m_isSuspending = false;
                    m_converter.Cancel();
                }
            }
        }

        /// <summary>
        /// Called on success, before the job is reported completed.
        /// </summary>
        protected virtual void OnConverted()
        {
        }

        protected IVideoComponentFactory VideoComponentFactory
        {
            get { return m_videoComponentFactory; }
        }

        private void ConvertImage()
        {
            try
            {
                using (IImageConverter imageConverter = m_videoComponentFactory.CreateImageConverter())
                {
                    if (!imageConverter.Convert(Source, Target, EncodingProfile as ImageEncodingProfile))
                    {
                        throw new IOException(string.Format("Image conversion of {0} failed", Source));
                    }
                }
                Finish(MediaConverterState.Completed, null);
            }
            catch (Exception exception)
            {
                Finish(MediaConverterState.Failed, exception);
            }
        }

        private void Converter_ProgressChanged(IMediaConverter converter)
        {
            m_progress = converter.Progress;
            RaiseModified("Progress");
        }

        private void Converter_StateChanged(IMediaConverter converter, IConversionDocument conversionDocument, MediaConverterState oldState, MediaConverterState newState)
        {
            if (newState == MediaConverterState.Completed || newState == MediaConverterState.Cancelled || newState == MediaConverterState.Failed)
            {
                Finish(newState, converter.Error);
                Task.Run(() => ReleaseConverter((IVideoConverter)converter));
            }
        }

        private void Finish(MediaConverterState converterState, Exception error)
        {
            if (converterState == MediaConverterState.Completed)
            {
                try
                {
                    OnConverted();
                }
                catch (Exception exception)
                {
                    converterState = MediaConverterState.Failed;
                    error = exception;
                }
            }
            lock (m_lock)
            {
                if (converterState == MediaConverterState.Completed)
                {
                    m_progress = new MediaProgress(1.0);
                    m_state = ConversionJobState.Completed;
                }
                else if (converterState == MediaConverterState.Cancelled)
                {
                    m_state = m_isSuspending ? ConversionJobState.Suspended : ConversionJobState.Cancelled;
                }
                else
                {
                    Error = error ?? new IOException(string.Format("Conversion of {0} failed", Source));
                    m_state = ConversionJobState.Failed;
                }
            }
            RaiseModified("State");
            if (m_state == ConversionJobState.Failed)
            {
                ConversionJobFailedHandler failed = ConversionJobFailed;
                if (failed != null)
                {
                    failed(this);
                }
            }
            else if (m_state != ConversionJobState.Suspended)
            {
                RaiseCompleted();
            }
        }

        private void ReleaseConverter(IVideoConverter converter)
        {
            lock (m_lock)
            {
                if (m_converter == converter)
                {
                    m_converter = null;
                }
            }
            converter.StateChanged -= Converter_StateChanged;
            converter.ProgressChanged -= Converter_ProgressChanged;
            converter.Reset();
            converter.Dispose();
        }

        private void RaiseCompleted()
        {
            ConversionJobCompletedHandler completed = ConversionJobCompleted;
            if (completed != null)
            {
                completed(this);
            }
        }

        private void RaiseModified(string propertyName)
        {
            ConversionJobModifiedHandler modified = ConversionJobModified;
            if (modified != null)
            {
                modified(this, propertyName);
            }
        }

        private void Retarget()
        {
            if (m_target == null || m_encodingProfile == null || !m_target.IsAbsoluteUri)
            {
                return;
            }
            string extension = m_encodingProfile is ImageEncodingProfile ? ".jpg" : m_encodingProfile.MediaContainerType == MediaContainerType.MP3 ? ".mp3" : ".mp4";
            m_target = new Uri(Path.ChangeExtension(m_target.LocalPath, extension));
        }
    }
}
