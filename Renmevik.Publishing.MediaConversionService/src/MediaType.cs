namespace Renmevik.Publishing.MediaConversionService
{
    /// <summary>
    /// What a conversion job converts. VideoType and Video are one kind, as are ImageType and
    /// Thumbnail.
    /// </summary>
    public enum MediaType
    {
        Video = 0,
        VideoType = Video,
        ImageType = 1,
        Thumbnail = ImageType,
        AudioType = 2
    }
}
