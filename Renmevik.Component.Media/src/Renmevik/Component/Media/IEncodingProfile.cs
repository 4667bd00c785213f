namespace Renmevik.Component.Media
{
    /// <summary>
    /// How a media is encoded.
    /// </summary>
    public interface IEncodingProfile
    {
        string Id { get; }

        string Name { get; }

        MediaContainerType MediaContainerType { get; set; }
    }
}
