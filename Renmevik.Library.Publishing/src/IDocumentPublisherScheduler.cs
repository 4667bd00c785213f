/*
 * Declares a scheduler for document publishing jobs that exposes its State and job list with
 * change notification, raises completion and failure events, and can reschedule a job or clear the
 * list.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

using Renmevik.Library.Base;

namespace Renmevik.Library.Publishing
{
    public enum SchedulerState
    {
        Resuming = 0,
        Running = 1,
        Paused = 2,
        Cancelled = 3,
        Idle = 4,
        /// <summary>
        /// NotRunning has the same value as Idle, so the two compare equal and a switch cannot list
        /// both.
        /// </summary>
        NotRunning = Idle
    }

    public interface IDocumentPublisherScheduler : INotifyPropertyChanged
    {
        event PublishingJobCompletedHandler PublishingJobCompleted;
        event PublishingJobFailedHandler PublishingJobFailed;

        SchedulerState State { get; }
        IReadOnlyList<PublishingJobItem> PublishingJobs { get; }
        Guid SchedulePublishingFor(Document document, long collectionId, long channelId, KeywordList keywords);
        void Reschedule(PublishingJobItem jobItem);
        void Clear();
    }
}
