namespace Renmevik.Component.Media
{
    /// <summary>
    /// The transport of a player on its timeline (composer positions).
    /// </summary>
    public interface IVideoPlayerTransportBasic
    {
        TransportState TransportState { get; }

        TransportState LastPlayPauseState { get; }

        bool IsReady { get; }

        long ComposerPosition { get; }

        long VideoDuration { get; }

        void Play();

        void Pause();

        /// <summary>
        /// Pauses and goes back to the start of the play range, or of the timeline.
        /// </summary>
        void Stop();

        bool SetVideoPosition(long videoPosition, SetPositionPlayMode playMode, PositioningMode positioningMode, VideoPositionRoundingMode vprm);

        long RoundVideoPosition(long videoPosition, VideoPositionRoundingMode vprm);

        void SetPlayRange(long start, long end);

        void GetPlayRange(ref long start, ref long end);
    }
}
