namespace Renmevik.Component.Media
{
    /// <summary>
    /// Which media a player shows: the original, or its preview where one is needed.
    /// </summary>
    public enum PreviewSource
    {
        Original,
        IfNeeded
    }
}
