using System.IO;
using System.Linq;

namespace Renmevik.Common
{
    /// <summary>
    /// Writes rows of comma-separated values to a text writer; fields holding a comma, a quote or
    /// a line break are quoted, with quotes doubled.
    /// </summary>
    public class CsvWriter
    {
        private readonly TextWriter m_writer;

        public CsvWriter(TextWriter writer)
        {
            m_writer = writer;
        }

        public void WriteRow(params string[] fields)
        {
            m_writer.WriteLine(string.Join(",", fields.Select(Quote)));
        }

        private static string Quote(string field)
        {
            if (field == null || field.IndexOfAny(new[] { ',', '"', '\r', '\n' }) < 0)
            {
                return field;
            }

            return "\"" + field.Replace("\"", "\"\"") + "\"";
        }
    }
}
