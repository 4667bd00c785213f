/*
 * Supplies device orientation and the rectangles of the tagger area and navigation bar.
 */
using Renmevik.Math;

namespace Renmevik.ViewModel.Tagger
{
    public interface ITaggerLayoutInfoProvider
    {
        bool IsDeviceLandscape { get; }

        Rect2 TaggerRect { get; }

        Rect2 NavigationBarRect { get; }
    }
}
