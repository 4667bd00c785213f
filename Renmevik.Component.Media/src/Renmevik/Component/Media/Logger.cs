using Renmevik.Component.ReporterLib;

namespace Renmevik.Component.Media
{
    /// <summary>
    /// The log of the media component and of its view models: entries go to the logger the
    /// program gives (none, no log).
    /// </summary>
    public static class Logger
    {
        public static IComponentLogger ComponentLogger { get; set; }

        public static void LogInfo(string message)
        {
            LogHelper.LogInfo(ComponentLogger, message, 1);
        }
    }
}
