using System;
using System.ComponentModel;

using Renmevik.Math;

using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    public interface IVideoTrackViewModel : IDisposable, INotifyPropertyChanged, IViewModelBase
    {
        // the start position within the composition
        long CompositionStart { get; }


        // the end position within the composition
        long CompositionEnd { get; }


        // the start position of the video track
        long Start { get; }


        // the end position of the video track
        long End { get; }


        // ACTIONS

        void ModifyStart(int deltaFrames);
    }
}
