using System;
using Grenadine;
using Renmevik.ViewModel;

namespace Renmevik.Start
{
    /// <summary>
    /// The program's UI handler, log and progress on the console: the view models and the workers
    /// report through it. A console program shows no message boxes: alerts are written, and
    /// questions are answered with the cancel choice.
    /// </summary>
    public class ConsoleUIHandler : ISystemUIHandler, ILocalShellHandler, INotifyProgress
    {
        public ILocalShellHandler LocalShellHandler
        {
            get { return this; }
        }

        public void LogInfo(string message)
        {
            Write("INFO", message);
        }

        public void LogWarning(string message)
        {
            Write("WARNING", message);
        }

        public void LogError(string message)
        {
            Write("ERROR", message);
        }

        public void LogVerbose(string message)
        {
            Write("VERBOSE", message);
        }

        public void LogException(string message, Exception exception)
        {
            Write("ERROR", message + ": " + exception);
        }

        public void LogError(Exception exception)
        {
            LogException(exception.Message, exception);
        }

        public void ReportException(Exception exception)
        {
            LogError(exception);
        }

        public void Alert(string message)
        {
            Write("ALERT", message);
        }

        public void Alert(string message, Exception exception)
        {
            Write("ALERT", message + ": " + exception.Message);
        }

        public bool Confirm(string message, string confirmText, string cancelText)
        {
            Write("QUESTION", message + " -> " + cancelText);
            return false;
        }

        public void OnProgress(NotifyProgressArgs args)
        {
            Write("PROGRESS", args.Total != 0 ? string.Format("{0}% ({1}/{2} bytes)", args.Percent, args.Current, args.Total) : args.Percent + "%");
        }

        private static void Write(string level, string message)
        {
            Console.WriteLine("{0:HH:mm:ss} {1} {2}", DateTime.Now, level, message);
        }
    }
}
