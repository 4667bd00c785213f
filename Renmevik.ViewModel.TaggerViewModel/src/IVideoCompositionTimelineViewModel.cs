namespace Renmevik.ViewModel.Tagger
{
    public interface IVideoCompositionTimelineViewModel
    {
        // the composition's start (beginning of track with minimal start)
        long Start { get; }


        // the composition's end (end of track with maximal end)
        long End { get; }


        // the start position of the playback range
        long PlayRangeStart { get; }


        // the end position of the playback range
        long PlayRangeEnd { get; }


        // GENERIC METHODS/PROPERTIES

        long GetTrackStart(int trackIndex);


        long GetTrackEnd(int trackIndex);


        void ModifyTrackStart(int trackIndex, int deltaFrames);


        void ModifyTrackStart(int trackIndex, long newStart);
    }
}
