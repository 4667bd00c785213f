/*
 * Describes the tagger screen layout: it holds a tagger view model and a layout info provider,
 * both settable, and exposes the video aspect ratio and orientation along with one read-only
 * rectangle per view area, with the parameterless Update as its only method.
 */
using Renmevik.Math;

namespace Renmevik.ViewModel.Tagger
{
    public interface ITaggerLayoutViewModel
    {
        ITaggerViewModel TaggerViewModel { get; set; }

        ITaggerLayoutInfoProvider TaggerLayoutInfoProvider { get; set; }

        double VideoAspectRatio { get; }

        bool IsVideoLandscape { get; }

        Rect2 TaggerViewRect { get; }

        Rect2 PlaybackViewRect { get; }

        Rect2 PlaybackControlRect { get; }

        Rect2 CompositionViewRect { get; }

        Rect2 MatchNavigatorViewRect { get; }

        Rect2 SearchViewRect { get; }

        Rect2 DocumentEditorRect { get; }

        Rect2 EditKeyPositionViewRect { get; }

        Rect2 TextPropertyEditorRect { get; }

        Rect2 NavigationBarRect { get; }

        Rect2 DrawingToolbarRect { get; }

        Rect2 PresenterItemInfoViewRect { get; }


        void Update();
    }
}
