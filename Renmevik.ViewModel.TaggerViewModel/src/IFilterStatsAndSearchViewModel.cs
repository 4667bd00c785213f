namespace Renmevik.ViewModel.Tagger
{
    /// <summary>
    /// The keyword filters of the navigator together with its search.
    /// </summary>
    public interface IFilterStatsAndSearchViewModel : IFilterStatsViewModel, IExpandableSearchViewModel
    {
    }
}
