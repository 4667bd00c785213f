namespace Renmevik.Model.Data
{
    /// <summary>
    /// Holds the data sources of a scene (captured sensor data shown by data graphs).
    /// </summary>
    public interface IDataSourceManager
    {
        /// <summary>
        /// Shifts the time of the data against the video by deltaOffset (reference time).
        /// </summary>
        void ModifyOffset(long deltaOffset);
    }
}
