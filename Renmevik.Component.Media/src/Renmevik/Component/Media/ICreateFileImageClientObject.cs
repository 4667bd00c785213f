namespace Renmevik.Component.Media
{
    /// <summary>
    /// What the caller of an image request gets back with its completion.
    /// </summary>
    public interface ICreateFileImageClientObject
    {
    }
}
