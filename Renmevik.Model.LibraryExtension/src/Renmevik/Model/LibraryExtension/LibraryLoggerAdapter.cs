using System;
using Renmevik.Component.ReporterLib;
using Renmevik.Library;

namespace Renmevik.Model.LibraryExtension
{
    /// <summary>
    /// Hands the library's log to the program's component logger.
    /// </summary>
    public class LibraryLoggerAdapter : IExternalLogger
    {
        public IComponentLogger ComponentLogger { get; set; }

        public LoggingLevel Level
        {
            get { return ComponentLogger == null ? LoggingLevel.None : LoggingLevel.Verbose; }
        }

        public void LogError(Exception exception, string format, params object[] args)
        {
            LogHelper.LogException(ComponentLogger, Format(format, args), exception);
        }

        public void LogWarning(string format, params object[] args)
        {
            LogHelper.LogWarning(ComponentLogger, Format(format, args));
        }

        public void LogVerbose(string format, params object[] args)
        {
            LogHelper.LogVerbose(ComponentLogger, Format(format, args));
        }

        public void LogInfo(string format, params object[] args)
        {
            LogHelper.LogInfo(ComponentLogger, Format(format, args));
        }

        private static string Format(string format, object[] args)
        {
            return format == null ? string.Empty : (args == null || args.Length == 0 ? format : string.Format(format, args));
        }
    }
}
