using System;

namespace Renmevik.Model.Session
{
    /// <summary>
    /// A library's data could not be read.
    /// </summary>
    public class DataRetrieverException : Exception
    {
        public DataRetrieverException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }

    /// <summary>
    /// A library's data could not be written.
    /// </summary>
    public class DataUpdaterException : Exception
    {
        public DataUpdaterException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
