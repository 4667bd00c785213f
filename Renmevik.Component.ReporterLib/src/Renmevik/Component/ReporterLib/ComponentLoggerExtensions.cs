using System;

namespace Renmevik.Component.ReporterLib
{
    /// <summary>
    /// Logs an exception on a logger that may be null.
    /// </summary>
    public static class ComponentLoggerExtensions
    {
        public static void LogError(this IComponentLogger logger, Exception exception)
        {
            logger?.LogException(exception?.Message, exception);
        }

        public static void LogError(this IComponentLogger logger, string message, Exception exception)
        {
            logger?.LogException(message, exception);
        }
    }
}
