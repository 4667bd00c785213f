using Renmevik.Component.ReporterLib;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// How a program wants failed queries of the cloud library reported: which failures (a timeout,
    /// a network error, an invalid token) it wants retried and whether the user is asked first,
    /// whether it wants the notifications synchronously, and where errors and logs go.
    /// </summary>
    public class QueryRetryStrategy
    {
        private static readonly QueryRetryStrategy s_instance = new QueryRetryStrategy();

        public static QueryRetryStrategy Instance
        {
            get { return s_instance; }
        }

        public bool DoRetryOnTimeout { get; set; }

        public bool DoRetryOnNetworkError { get; set; }

        public bool DoRetryOnInvalidToken { get; set; }

        public bool AskUserBeforeRetry { get; set; }

        public bool WantSynchronousNotifications { get; set; }

        public IComponentLogger ErrorReporter { get; set; }

        public IComponentLogger ComponentLogger { get; set; }
    }
}
