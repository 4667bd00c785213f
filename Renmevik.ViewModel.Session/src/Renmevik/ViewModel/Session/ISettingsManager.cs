namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// Keeps the user's settings of the application; dcp's native half holds one.
    /// </summary>
    public interface ISettingsManager
    {
    }
}
