/*
 * Adds a settable expanded state to the search filter mask view model.
 */
using Renmevik.ViewModel.Session;

namespace Renmevik.ViewModel.Tagger
{
    public interface IExpandableSearchViewModel : ISearchFilterMaskViewModel
    {
        bool IsSearchExpanded { get; set; }
    }
}
