using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Renmevik.Component.ReporterLib
{
    /// <summary>
    /// Null-tolerant logging through an IComponentLogger. Each entry is prefixed with the calling
    /// method, skipFrames frames above the caller of the helper.
    /// </summary>
    public static class LogHelper
    {
        public static void LogInfo(IComponentLogger logger, string message, int skipFrames = 0)
        {
            logger?.LogInfo(Format(message, skipFrames));
        }

        public static void LogWarning(IComponentLogger logger, string message, int skipFrames = 0)
        {
            logger?.LogWarning(Format(message, skipFrames));
        }

        public static void LogError(IComponentLogger logger, string message, int skipFrames = 0)
        {
            logger?.LogError(Format(message, skipFrames));
        }

        public static void LogVerbose(IComponentLogger logger, string message, int skipFrames = 0)
        {
            logger?.LogVerbose(Format(message, skipFrames));
        }

        public static void LogVerbose(IComponentLogger logger, string message, ReporterFlag flag)
        {
            logger?.LogVerbose(Format(message, 0));
        }

        public static void LogException(IComponentLogger logger, Exception exception, int skipFrames = 0)
        {
            logger?.LogException(Format(exception?.Message, skipFrames), exception);
        }

        public static void LogException(IComponentLogger logger, string message, Exception exception, int skipFrames = 0)
        {
            logger?.LogException(Format(message, skipFrames), exception);
        }

        public static void LogException(IComponentLogger logger, string message, Exception exception, ReporterFlag flag)
        {
            logger?.LogException(Format(message, 0), exception);
        }

        public static void LogAsyncArguments(IComponentLogger logger, string message, AsyncCompletedEventArgs e)
        {
            if (e == null)
            {
                return;
            }
            if (e.Error != null)
            {
                LogException(logger, message, e.Error, 1);
            }
            else if (e.Cancelled)
            {
                LogWarning(logger, message + " (cancelled)", 1);
            }
        }

        private static string Format(string message, int skipFrames)
        {
            var method = new StackFrame(skipFrames + 2, false).GetMethod();
            return method == null ? message : $"{method.DeclaringType?.Name}.{method.Name}: {message}";
        }
    }

    /// <summary>
    /// Builds the exceptions that components throw or report.
    /// </summary>
    public static class ExceptionFactory
    {
        public static Exception CreateException(string message)
        {
            return new Exception(message);
        }

        public static Exception CreateException(string message, int errorCode)
        {
            return new System.Runtime.InteropServices.ExternalException(message, errorCode);
        }
    }
}
