namespace Renmevik.ViewModel
{
    /// <summary>
    /// Settings of a view model.
    /// </summary>
    public interface ISettings
    {
    }
}
