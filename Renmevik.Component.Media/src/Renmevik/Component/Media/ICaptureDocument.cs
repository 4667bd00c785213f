namespace Renmevik.Component.Media
{
    /// <summary>
    /// What a recorder captures.
    /// </summary>
    public interface ICaptureDocument
    {
    }
}
