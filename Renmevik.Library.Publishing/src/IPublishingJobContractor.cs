/*
 * Exposes how many sub contractors there are, which one is current, and its progress.
 */
using Renmevik.Common;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Library.Publishing
{
    public interface IPublishingJobContractor
    {
        int NbrOfContractors { get; }

        int CurrentContractor { get; }

        double CurrentContractorProgress { get; }
    }
}
