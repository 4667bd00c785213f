namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// The program's settings of the sign-in, handed to the login view model.
    /// </summary>
    public interface ILoginSettings : ISettings
    {
    }
}
