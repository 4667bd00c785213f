using System;
using Renmevik.Component.ReporterLib;

namespace Renmevik.ViewModel
{
    /// <summary>
    /// What the view models need from the program around them: its log, its error report and
    /// its message boxes.
    /// </summary>
    public interface ISystemUIHandler : IComponentLogger
    {
        ILocalShellHandler LocalShellHandler { get; }

        void ReportException(Exception exception);

        void LogError(Exception exception);
    }
}
