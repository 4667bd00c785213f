namespace Renmevik.ViewModel.Presenter
{
    /// <summary>
    /// Lists the collections of a library; dcp's native half holds one.
    /// </summary>
    public class PresenterItemCollectionListerViewModel
    {
    }
}
