using Renmevik.Common;

namespace Renmevik.Model.Data
{
    /// <summary>
    /// Captured data attached to a scene; it writes itself as CSV rows.
    /// </summary>
    public interface IDataSource
    {
        DataSourceInfo DataSourceInfo { get; }

        void WriteData(CsvWriter writer);
    }

    /// <summary>
    /// Description of a data source; Tag names its kind and its file.
    /// </summary>
    public class DataSourceInfo
    {
        public string Tag { get; set; }
    }
}
