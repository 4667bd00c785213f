/*
 * Extends the editing tool factory with setters for the video player view model and the tagger
 * mode.
 */
using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    public interface ITaggerEditingToolFactory : IEditingToolFactory
    {
        void SetVideoPlayerViewModel(IVideoPlayerViewModel videoPlayerViewModel);
        void SetTaggerMode(TaggerMode taggerMode);
    }
}
