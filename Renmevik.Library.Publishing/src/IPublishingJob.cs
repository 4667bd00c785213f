/*
 * Base publishing job: a background worker that adds a logger, a network requirement and an
 * end-of-chain flag.
 */
using Renmevik.Common;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Library.Publishing
{
    public interface IPublishingJob : IBackgroundWorker
    {
        bool RequiresNetwork { get; }

        bool IsEndOfChain { get; set; }

        IComponentLogger Logger { get; set; }
    }
}
