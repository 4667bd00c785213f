using System.Collections.Generic;
using System.Collections.Specialized;
using Renmevik.Library.Base;

namespace Renmevik.Library
{
    public interface ISceneList : IList<IScene>, ILibraryEntityVisitable
    {
    }

    public interface ISegmentList : IList<ISegment>, ILibraryEntityVisitable
    {
    }

    public interface IMediaList : IList<IMedia>
    {
    }

    public interface IKeywordListList : IList<IKeywordList>
    {
        void Sort();
    }

    public interface IAudioCommentList : IList<IAudioComment>, INotifyCollectionChanged
    {
    }

    public interface IAttachedFileList : IList<IAttachedFile>
    {
        void Add(FileDescriptionItem item);
        bool Remove(FileDescriptionItem item);
    }

    public interface IDeviceTrackList : IList<IDeviceTrack>
    {
        IDeviceTrack GetOrCreateLegacyTrack();
        void SetMediaToLegacyTrack(IMedia media);
        void AddTracks(int count);
    }

    public interface IDeviceTrackPropertyList : IList<IDeviceTrackProperty>
    {
        IDeviceTrackProperty FindPropertyByTrackIndex(int trackIndex);
        IDeviceTrackProperty FindOrCreatePropertyForTrackIndex(int trackIndex);
    }

    public interface ITrimmedMediaList : IList<ITrimmedMedia>
    {
    }
}
