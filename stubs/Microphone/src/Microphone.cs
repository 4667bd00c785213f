/*
 * Stand-in for the microphone (a device) behind the media component's capture factory: what the
 * program hands to the tagger (TaggerViewModelConfiguration.CaptureComponentFactory) to record
 * audio annotations. A recording lasts from Start to Stop; on Stop, Debian's ffmpeg writes a
 * silent audio file of that length (anullsrc) to the destination.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using Renmevik.Component.Media;
using Renmevik.Component.MiriRia;

namespace Microphone
{
    /// <summary>
    /// The media component's capture factory with a microphone: it makes audio annotation recorders.
    /// </summary>
    public class MicrophoneCaptureComponentFactory : CaptureComponentFactory
    {
        public override IAudioAnnotationRecorder CreateAudioAnnotationRecorder(ICaptureDocument captureDocument)
        {
            return new MicrophoneRecorder();
        }
    }

    /// <summary>
    /// Records from Start to Stop; the file is written on Stop, or the recording fails with
    /// DestinationCanNotBeCreated.
    /// </summary>
    public class MicrophoneRecorder : IAudioAnnotationRecorder
    {
        private readonly Stopwatch m_stopwatch = new Stopwatch();
        private Uri m_destination;

        public RecorderState State { get; private set; }

        /// <summary>
        /// The length recorded so far, in reference time (100 ns units).
        /// </summary>
        public long RecordedDuration
        {
            get { return m_stopwatch.Elapsed.Ticks; }
        }

        public event RecorderStateChangedHandler StateChanged;

        public void Start(Uri destination)
        {
            m_destination = destination;
            m_stopwatch.Restart();
            SetState(RecorderState.Started, null);
        }

        public void Stop()
        {
            m_stopwatch.Stop();
            string arguments = string.Format(CultureInfo.InvariantCulture, "-nostdin -v error -y -f lavfi -i anullsrc=r=44100:cl=mono -t {0:0.000} \"{1}\"", m_stopwatch.Elapsed.TotalSeconds, m_destination.LocalPath);
            using (Process ffmpeg = Process.Start(new ProcessStartInfo("ffmpeg", arguments) { UseShellExecute = false, RedirectStandardError = true }))
            {
                ffmpeg.StandardError.ReadToEnd();
                ffmpeg.WaitForExit();
                SetState(RecorderState.Idle, ffmpeg.ExitCode == 0 ? null : new MediaRecorderException(MediaRecorderErrorType.DestinationCanNotBeCreated));
            }
        }

        public void Dispose()
        {
        }

        private void SetState(RecorderState state, Exception error)
        {
            RecorderState oldState = State;
            State = state;
            if (StateChanged != null)
            {
                StateChanged(this, oldState, state, error);
            }
        }
    }
}
