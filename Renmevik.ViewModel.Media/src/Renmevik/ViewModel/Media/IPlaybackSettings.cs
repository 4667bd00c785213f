namespace Renmevik.ViewModel.Media
{
    /// <summary>
    /// The program's playback settings, handed to the players it makes.
    /// </summary>
    public interface IPlaybackSettings
    {
    }
}
