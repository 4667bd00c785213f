namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// A lister that retrieves its content page by page.
    /// </summary>
    public interface IContentListerWithPagingViewModel : IContentListerViewModel
    {
        PagingViewModel PagingViewModel { get; set; }
    }
}
