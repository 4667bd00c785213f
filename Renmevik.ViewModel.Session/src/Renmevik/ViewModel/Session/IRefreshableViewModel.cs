namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// A view model that can be put back as it was made, to be filled again.
    /// </summary>
    public interface IRefreshableViewModel
    {
        void Reset();
    }
}
