namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// The part of the view that is busy while a lister retrieves its data.
    /// </summary>
    public enum FreezeContext
    {
        Channel,
        UploadDestinationPanel
    }
}
