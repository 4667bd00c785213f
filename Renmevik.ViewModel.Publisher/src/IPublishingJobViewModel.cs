namespace Renmevik.ViewModel.Publisher
{
    using System;
    using System.ComponentModel;
    using System.Windows.Input;

    using Renmevik.Common;
    using Renmevik.Library.Publishing;

    /// <summary>
    /// View Model for publishing job
    /// </summary>
    public interface IPublishingJobViewModel : INotifyPropertyChanged, IDisposable, IAggregatedObject
    {

        #region Public Properties

        /// <summary>
        /// Gets the command link to ResumePublish
        /// </summary>
        ICommand ResumePublishCommand { get; }

        /// <summary>
        /// Gets the command link to SuspendPublish
        /// </summary>
        ICommand SuspendPublishCommand { get; }

        /// <summary>
        /// Gets the command link to CancelPublish
        /// </summary>
        ICommand CancelPublishCommand { get; }

        /// <summary>
        /// Resume the job
        /// </summary>
        void Resume();

        /// <summary>
        /// Suspend the job
        /// </summary>
        void Suspend();

        /// <summary>
        /// Cancel the job
        /// </summary>
        void Cancel();

        /// <summary>
        /// Gets/Sets the job being observed
        /// </summary>
        IPublishingJob PublishingJob { get; set; }

        /// <summary>
        /// Gets the phase description
        /// </summary>
        string Phase { get; }

        /// <summary>
        /// Gets the description
        /// </summary>
        string Description { get; }

        /// <summary>
        /// Gets any error
        /// </summary>
        Exception Error { get; }

        /// <summary>
        /// Gets the state
        /// </summary>
        BackgroundWorkerState State { get; }

        /// <summary>
        /// Gets the progress
        /// </summary>
        double Progress { get; }

        /// <summary>
        /// Gets a value indicating whether the upload can be resumed
        /// </summary>
        bool CanResume { get; }

        /// <summary>
        /// Gets a value indicating whether the upload can be suspended
        /// </summary>
        bool CanSuspend { get; }

        /// <summary>
        /// Gets a value indicating whether the upload can be cancelled
        /// </summary>
        bool CanCancel { get; }

        #endregion
    }

}
