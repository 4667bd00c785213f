namespace Renmevik.Component.Media
{
    /// <summary>
    /// What a positioning does to the transport: leave it, pause before it or play after it.
    /// </summary>
    public enum SetPositionPlayMode
    {
        NoChange = 0,
        None = NoChange,
        Pause = 1,
        Play = 2
    }
}
