using Renmevik.Component.ReporterLib;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// How a program wants failed queries of the cloud library reported: whether it wants the
    /// notifications synchronously, and where errors and logs go.
    /// </summary>
    public class QueryRetryStrategy
    {
        private static readonly QueryRetryStrategy s_instance = new QueryRetryStrategy();

        public static QueryRetryStrategy Instance
        {
            get { return s_instance; }
        }

        public bool WantSynchronousNotifications { get; set; }

        public IComponentLogger ErrorReporter { get; set; }

        public IComponentLogger ComponentLogger { get; set; }
    }
}
