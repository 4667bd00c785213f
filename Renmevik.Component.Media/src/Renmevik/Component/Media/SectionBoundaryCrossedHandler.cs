namespace Renmevik.Component.Media
{
    /// <summary>
    /// Raised when playback crosses the boundary of a section: the composer position and the
    /// section index.
    /// </summary>
    public delegate void SectionBoundaryCrossedHandler(object sender, long composerPosition, int sectionIndex);
}
