using Renmevik.Model.Presenter;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// Which sectors a navigation from sector to sector stops at.
    /// </summary>
    public interface ISectorNavigationFilter
    {
        bool IsNavigable(IPresenterItemSector sector);
    }
}
