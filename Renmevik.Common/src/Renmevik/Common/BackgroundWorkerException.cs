using System;

namespace Renmevik.Common
{
    /// <summary>
    /// Thrown on a worker's thread to end its work when the user cancels it.
    /// </summary>
    public class BackgroundWorkerException : Exception
    {
        public BackgroundWorkerException(string message)
            : base(message)
        {
        }

        public static bool IsUserCancelException(Exception exception)
        {
            return exception is BackgroundWorkerException;
        }
    }
}
