using System;
using Renmevik.Component.ReporterLib;
namespace Renmevik.Tests.Publishing
{
    internal class DebugLogger : IComponentLogger
    {
        public void LogInfo(string m) { Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " I " + m); }
        public void LogWarning(string m) { Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " W " + m); }
        public void LogError(string m) { Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " E " + m); }
        public void LogVerbose(string m) { Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " V " + m); }
        public void LogException(string m, Exception e) { Console.Error.WriteLine(DateTime.Now.ToString("HH:mm:ss.fff") + " X " + m + " " + e); }
    }
}
