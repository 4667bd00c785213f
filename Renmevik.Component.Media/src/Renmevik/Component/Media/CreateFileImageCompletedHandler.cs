namespace Renmevik.Component.Media
{
    /// <summary>
    /// Called when an image asked of an image composer is written to its file.
    /// </summary>
    public delegate void CreateFileImageCompletedHandler(bool success, ICreateFileImageClientObject clientObject);
}
