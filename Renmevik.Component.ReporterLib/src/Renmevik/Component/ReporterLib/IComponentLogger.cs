using System;

namespace Renmevik.Component.ReporterLib
{
    /// <summary>
    /// Where a component writes its log; LogHelper is the way callers reach it.
    /// </summary>
    public interface IComponentLogger
    {
        void LogInfo(string message);
        void LogWarning(string message);
        void LogError(string message);
        void LogVerbose(string message);
        void LogException(string message, Exception exception);
    }

    /// <summary>
    /// Subject of a log entry.
    /// </summary>
    public enum ReporterFlag
    {
        None,
        Session
    }
}
