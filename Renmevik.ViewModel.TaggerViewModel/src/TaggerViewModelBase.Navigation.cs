using System.Collections.Generic;
using Renmevik.Component.Media;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// Presenting the current sector, playing all sectors in a row, and the growth of a smart
    /// playlist, as the base tagger does them (TaggerViewModel refines them).
    /// </summary>
    public partial class TaggerViewModelBase
    {
        /// <summary>
        /// Presents the selected sector again.
        /// </summary>
        public virtual void PresentCurrentSector(PlayModeEnum playMode)
        {
            if (CanPresentCurrentSector(playMode))
            {
                PresentSector(VideoPlayerViewModel.SpecialSector, playMode);
            }
        }

        public virtual bool CanPresentCurrentSector(PlayModeEnum playMode)
        {
            IPresenterItemSector sector = VideoPlayerViewModel != null ? VideoPlayerViewModel.SpecialSector : null;
            return sector != null && CanPresentSector(sector, playMode);
        }

        /// <summary>
        /// Plays the sectors (the events only, if asked) one after the other from the first one.
        /// </summary>
        public virtual void PlayAllSectors(bool eventsOnly)
        {
            if (!CanPlayAllSectors(eventsOnly))
            {
                return;
            }

            ISectorNavigationFilter filter = VideoPlayerViewModel;
            if (eventsOnly)
            {
                filter = new NonZeroDurationSectorNavigationFilter(filter);
            }
            IPresenterItemSector first = VideoPlayerViewModel.VideoPlayerInterfaceProvider.SectionNavigation.GetFirstSector(true, filter);
            if (first != null)
            {
                VideoPlayerViewModel.IsMultiPlay = true;
                GotoSector(first, PlayModeEnum.PLAY_MULTIPLE);
            }
        }

        public virtual bool CanPlayAllSectors(bool eventsOnly)
        {
            return VideoPlayerViewModel != null && VideoPlayerViewModel.VideoPlayerInterfaceProvider != null
                && VideoPlayerViewModel.VideoPlayerInterfaceProvider.SectionNavigation != null;
        }

        /// <summary>
        /// A smart playlist of the tagger got new sections.
        /// </summary>
        protected virtual void Playlist_Grown(ISmartPlaylist playlist, List<IPlaylistSection> newPlaylistSections, PlaylistGrowPosition growPosition)
        {
        }

        /// <summary>
        /// A smart playlist of the tagger could not grow.
        /// </summary>
        protected virtual void Playlist_GrowFailed(ISmartPlaylist playlist)
        {
        }
    }
}
