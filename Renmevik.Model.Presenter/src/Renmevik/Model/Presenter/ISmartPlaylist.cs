using System.Collections.Generic;
using Renmevik.Library.Base;

namespace Renmevik.Model.Presenter
{
    public enum PlaylistGrowPosition
    {
        None,
        Beginning,
        End
    }

    public delegate void PlaylistGrownHandler(ISmartPlaylist playlist, List<IPlaylistSection> newSections, PlaylistGrowPosition growPosition);
    public delegate void PlaylistGrowFailedHandler(ISmartPlaylist playlist);

    /// <summary>
    /// A playlist built from a query of a library, which grows by more of its results.
    /// </summary>
    public interface ISmartPlaylist : IPresenterItemDocument
    {
        bool IsGrowable { get; }
        int TotalItemsCount { get; }
        bool CanGrow(PlaylistGrowPosition growPosition);
        void GrowAsync(PlaylistGrowPosition growPosition);
        IPresenterItemSector FindPlaylistSectorFromContentReference(DCPReference contentReference);
        event PlaylistGrownHandler Grown;
        event PlaylistGrowFailedHandler GrowFailed;
    }

    /// <summary>
    /// A section of a smart playlist.
    /// </summary>
    public interface IPlaylistSection : IPresenterItemSection
    {
    }

    /// <summary>
    /// A sector of a storyboard: it shows an item of a match.
    /// </summary>
    public interface IStoryboardSector : IPresenterItemSector
    {
        IPresenterItem PresenterItem { get; }
    }

    /// <summary>
    /// An item edited in the cloud library: it must be put in edit mode first.
    /// </summary>
    public interface IPresenterItemRemotePersist
    {
        void EnterEditMode();
    }
}
