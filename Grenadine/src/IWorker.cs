/*
 * Contracts for a worker run with an optional abort handle and a logger, and for progress
 * listeners.
 */
using System.Threading;
using Renmevik.Component.ReporterLib;

namespace Grenadine
{
    public interface IWorker
    {
        void Execute(EventWaitHandle abort, IComponentLogger logger);
    }

	public interface INotifyProgress
	{
		void OnProgress(NotifyProgressArgs args);
	}
}
