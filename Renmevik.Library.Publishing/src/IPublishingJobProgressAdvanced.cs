/*
 * Exposes detailed progress, as a JobProgress, for jobs that report it.
 */
namespace Renmevik.Library.Publishing
{
    public interface IPublishingJobProgressAdvanced
    {
        JobProgress JobProgress { get; }
    }
}
