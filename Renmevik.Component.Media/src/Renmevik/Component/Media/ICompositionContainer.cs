namespace Renmevik.Component.Media
{
    /// <summary>
    /// The window that a composition is shown in.
    /// </summary>
    public interface ICompositionContainer
    {
    }
}
