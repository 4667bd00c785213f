namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// Whether a new page replaces the items listed (Paged) or adds to them (Incremental).
    /// </summary>
    public enum PagingMode
    {
        Paged,
        Incremental
    }
}
