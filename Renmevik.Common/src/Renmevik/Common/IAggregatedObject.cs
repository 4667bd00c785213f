namespace Renmevik.Common
{
    /// <summary>
    /// An object that extends another one (a worker's Extension).
    /// </summary>
    public interface IAggregatedObject
    {
    }
}
