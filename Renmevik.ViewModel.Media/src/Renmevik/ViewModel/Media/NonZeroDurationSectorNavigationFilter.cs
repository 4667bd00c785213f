using Renmevik.Component.Media;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Media
{
    /// <summary>
    /// Keeps the events (sectors with a duration) among the sectors that another filter keeps.
    /// </summary>
    public class NonZeroDurationSectorNavigationFilter : ISectorNavigationFilter
    {
        private readonly ISectorNavigationFilter m_filter;

        public NonZeroDurationSectorNavigationFilter(ISectorNavigationFilter filter)
        {
            m_filter = filter;
        }

        public bool IsNavigable(IPresenterItemSector sector)
        {
            return sector.IsDurationNotZero && (m_filter == null || m_filter.IsNavigable(sector));
        }
    }
}
