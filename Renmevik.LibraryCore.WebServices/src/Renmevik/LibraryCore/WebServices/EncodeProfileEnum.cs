namespace Renmevik.LibraryCore.WebServices
{
    /// <summary>
    /// The encoding profiles a channel gives to the uploader.
    /// </summary>
    public enum EncodeProfileEnum
    {
        PREVIEW,
        VideoAudioEncodingProfile
    }
}
