namespace Renmevik.ViewModel.Organizer
{
    /// <summary>
    /// Lists matches in the organizer; dcp's native half holds one.
    /// </summary>
    public interface IPresenterItemMatchListerViewModel
    {
    }
}
