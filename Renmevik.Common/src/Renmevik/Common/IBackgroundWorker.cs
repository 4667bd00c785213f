using System;

namespace Renmevik.Common
{
    public delegate void WorkCompletedHandler(IBackgroundWorker worker);
    public delegate void WorkFailedHandler(IBackgroundWorker worker);
    public delegate void WorkModifiedHandler(IBackgroundWorker worker, string propertyName);

    /// <summary>
    /// A unit of work run on its own thread that can be suspended, resumed and cancelled, and that
    /// reports its state and progress through events.
    /// </summary>
    public interface IBackgroundWorker
    {
        Guid Id { get; }
        Guid SessionId { get; }
        string Name { get; set; }
        string Description { get; set; }
        BackgroundWorkerState State { get; }
        bool IsRunning { get; }
        bool IsAlive { get; }
        double Progress { get; }
        float WorkLoad { get; set; }
        Exception Error { get; }
        bool CanResume { get; }
        IAggregatedObject Extension { get; set; }

        void Resume();
        void Suspend();
        void Cancel();
        void Clear(bool nuke);

        event WorkCompletedHandler BackgroundWorkCompleted;
        event WorkFailedHandler BackgroundWorkFailed;
        event WorkModifiedHandler BackgroundWorkModified;
    }
}
