namespace Renmevik.ViewModel.Organizer
{
    /// <summary>
    /// Lists presenter items in the organizer; dcp's native half holds one.
    /// </summary>
    public interface IPresenterItemListerViewModel
    {
    }
}
