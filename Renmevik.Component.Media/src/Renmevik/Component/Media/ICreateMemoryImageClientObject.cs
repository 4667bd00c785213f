namespace Renmevik.Component.Media
{
    /// <summary>
    /// What the caller of a memory image request gets back with its completion.
    /// </summary>
    public interface ICreateMemoryImageClientObject
    {
    }
}
