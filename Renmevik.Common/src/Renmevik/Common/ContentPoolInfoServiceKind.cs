namespace Renmevik.Common
{
    /// <summary>
    /// What a channel (content pool) is listed for: posting media, tagging templates, or anything.
    /// </summary>
    public enum ContentPoolInfoServiceKind
    {
        All,
        PostMedia,
        TaggingTemplate
    }
}
