namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// A view model that works (retrieves its data) only while it is activated.
    /// </summary>
    public interface IServiceViewModel
    {
        void Activate(bool activate);
    }
}
