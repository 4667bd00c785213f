namespace Renmevik.Component.Media
{
    /// <summary>
    /// Records a data source.
    /// </summary>
    public interface IDataSourceRecorder
    {
    }
}
