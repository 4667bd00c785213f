/*
 * Exposes one IPublishingJob to the UI. The job's name, description, state, progress and error
 * appear as properties that fall back to empty or default values while no job is attached, and the
 * constructor binds the resume, suspend and cancel commands from PublisherCommands locally.
 * Assigning PublishingJob detaches the event handlers from the previous job, attaches them to the
 * new one and raises change notifications so bindings re-read everything. After that, the job's
 * modified and failed events drive the notifications, and a State change also refreshes the
 * commands' CanExecute and the CanResume, CanSuspend and CanCancel properties. Disposing detaches
 * from the job.
 */
using Renmevik.Common;
using Renmevik.Library.Publishing;
using System;
using System.Windows.Input;

namespace Renmevik.ViewModel.Publisher
{
    public class PublishingJobViewModel : DisposableViewModelBase, IPublishingJobViewModel
    {
        #region Private Members

        /// <summary>
        /// The job currently shown; it may be null, and every getter checks for that before
        /// touching it.
        /// </summary>
        private IPublishingJob m_publishingJob;

        #endregion

        #region Construction

        public PublishingJobViewModel()
        {
            // Bindings are added once per instance, before any job is attached, so the commands
            // work for whatever job is assigned later.
            InitCommandBindings();
        }

        #endregion

        #region Public Properties

        public IPublishingJob PublishingJob
        {
            get
            {
                return m_publishingJob;
            }

            set
            {
                // Unregister runs while the field still holds the old job, so the handlers come
                // off that job. If the order were swapped they would stay on the old job and keep
                // this view model reachable from it.
                Unregister();
                m_publishingJob = value;
                Register();
                // A new job changes every derived value at once, so all five properties are
                // announced and the three commands re-query CanExecute; this also covers assigning
                // null.
                RaisePropertyChanged(@"Phase");
                RaisePropertyChanged(@"Description");
                RaisePropertyChanged(@"State");
                RaisePropertyChanged(@"Progress");
                RaisePropertyChanged(@"Error");
                RaiseCanExecuteChanged(PublisherCommands.ResumePublishCommand);
                RaiseCanExecuteChanged(PublisherCommands.SuspendPublishCommand);
                RaiseCanExecuteChanged(PublisherCommands.CancelPublishCommand);
            }
        }

        public string Phase
        {
            get
            {
                if (PublishingJob == null)
                {
                    return string.Empty;
                }

                return PublishingJob.Name;
            }
        }

        public string Description
        {
            get
            {
                if (PublishingJob == null)
                {
                    return string.Empty;
                }

                return PublishingJob.Description;
            }
        }

        public Exception Error
        {
            get
            {
                if (PublishingJob == null)
                {
                    return null;
                }

                return PublishingJob.Error;
            }
        }

        public BackgroundWorkerState State
        {
            get
            {
                if (PublishingJob == null)
                {
                    // With no job attached the view reports Initialized, progress 0.0, no error
                    // and empty text instead of throwing.
                    return BackgroundWorkerState.Initialized;
                }

                return PublishingJob.State;
            }
        }

        public double Progress
        {
            get
            {
                if (PublishingJob == null)
                {
                    return 0.0;
                }

                return PublishingJob.Progress;
            }
        }

        public ICommand ResumePublishCommand
        {
            get
            {
                return PublisherCommands.ResumePublishCommand;
            }
        }

        public ICommand SuspendPublishCommand
        {
            get
            {
                return PublisherCommands.SuspendPublishCommand;
            }
        }

        public ICommand CancelPublishCommand
        {
            get
            {
                return PublisherCommands.CancelPublishCommand;
            }
        }

        #endregion

        #region Public Methods

        public void Resume()
        {
            if (PublishingJob == null)
            {
                // A missing job and a job that refuses to resume both raise
                // InvalidOperationException, so callers should check CanResume first;
                // Resume_Execute calls this directly.
                throw new InvalidOperationException();
            }

            if (!CanResume)
            {
                throw new InvalidOperationException();
            }

            PublishingJob.Resume();
        }

        public bool CanResume
        {
            get
            {
                if (PublishingJob == null)
                {
                    return false;
                }

                // The job itself decides whether it can resume, unlike suspend and cancel, which
                // are decided here from State.
                return PublishingJob.CanResume;
            }
        }

        public void Suspend()
        {
            if (PublishingJob == null)
            {
                throw new InvalidOperationException();
            }

            if (!CanSuspend)
            {
                throw new InvalidOperationException();
            }

            PublishingJob.Suspend();
        }

        public bool CanSuspend
        {
            get
            {
                if (PublishingJob == null)
                {
                    return false;
                }

                // Suspending is allowed in any state except Suspended, Cancelled and Completed;
                // for example a Busy or Ready job gives true and a Completed one gives false.
                return PublishingJob.State != BackgroundWorkerState.Suspended && PublishingJob.State != BackgroundWorkerState.Cancelled && PublishingJob.State != BackgroundWorkerState.Completed;
            }
        }

        public void Cancel()
        {
            if (PublishingJob == null)
            {
                throw new InvalidOperationException();
            }

            if (!CanCancel)
            {
                throw new InvalidOperationException();
            }

            PublishingJob.Cancel();
        }

        public bool CanCancel
        {
            get
            {
                if (PublishingJob == null)
                {
                    return false;
                }

                // Cancel is refused only for a job that is already Cancelled, so a Completed or
                // Suspended job still reports true.
                return PublishingJob.State != BackgroundWorkerState.Cancelled;
            }
        }

        protected override void DisposeDerived()
        {
            // Detaching from the job's events stops the job from calling back into a disposed view
            // model.
            Unregister();
        }

        #endregion

        #region IAggregatedObject Members

        public IAggregatedObject Clone()
        {
            // The clone gets the same job reference and, through the PublishingJob setter,
            // registers its own handlers on it. Both instances then receive the job's events, and
            // each must be disposed to detach.
            return new PublishingJobViewModel()
            {
                PublishingJob = m_publishingJob,

            };
        }

        public virtual void InitAggregate(object aggregatingObject)
        {
            // The as cast turns anything that is not an IPublishingJob into null, which detaches
            // the current job.
            PublishingJob = aggregatingObject as IPublishingJob;
        }

        #endregion

        #region Private Methods

        private void Register()
        {
            // Register and Unregister both do nothing for a null job, so assigning null or
            // disposing with no job attached raises nothing.
            if (PublishingJob == null)
            {
                return;
            }

            PublishingJob.BackgroundWorkCompleted += OnJobCompleted;
            PublishingJob.BackgroundWorkModified += OnJobModified;
            PublishingJob.BackgroundWorkFailed += OnJobFailed;
        }

        private void Unregister()
        {
            if (PublishingJob == null)
            {
                return;
            }

            PublishingJob.BackgroundWorkCompleted -= OnJobCompleted;
            PublishingJob.BackgroundWorkModified -= OnJobModified;
            PublishingJob.BackgroundWorkFailed -= OnJobFailed;
        }

        private void Resume_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Resume();
            // Marking the event handled stops the routed command from travelling further once this
            // view model has acted; an exception from Resume propagates before this line.
            e.Handled = true;
        }

        private void Resume_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanResume;
        }

        private void Suspend_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Suspend();
            e.Handled = true;
        }

        private void Suspend_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanSuspend;
        }

        private void Cancel_Execute(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            Cancel();
            e.Handled = true;
        }

        private void Cancel_CanExecute(object sender, System.Windows.Input.CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanCancel;
        }

        private void InitCommandBindings()
        {
            AddLocalCommandBinding(PublisherCommands.ResumePublishCommand, Resume_Execute, Resume_CanExecute);
            AddLocalCommandBinding(PublisherCommands.SuspendPublishCommand, Suspend_Execute, Suspend_CanExecute);
            AddLocalCommandBinding(PublisherCommands.CancelPublishCommand, Cancel_Execute, Cancel_CanExecute);
        }

        private void OnJobFailed(IBackgroundWorker job)
        {
            RaisePropertyChanged(@"Error");
        }

        private void OnJobModified(IBackgroundWorker job, string propertyName)
        {
            // The job's Name property is surfaced here as Phase; property names not listed below
            // are ignored.
            if (propertyName == @"Name")
            {
                RaisePropertyChanged(@"Phase");
            }
            else if (propertyName == @"Description")
            {
                RaisePropertyChanged(@"Description");
            }
            else if (propertyName == @"Progress")
            {
                RaisePropertyChanged(@"Progress");
            }
            else if (propertyName == @"State")
            {
                // Only a State change can alter which of resume, suspend and cancel are allowed,
                // so each command's CanExecute and its matching Can property are refreshed
                // together.
                RaisePropertyChanged(@"State");

                RaiseCanExecuteChanged(PublisherCommands.ResumePublishCommand);
                RaisePropertyChanged(@"CanResume");

                RaiseCanExecuteChanged(PublisherCommands.SuspendPublishCommand);
                RaisePropertyChanged(@"CanSuspend");

                RaiseCanExecuteChanged(PublisherCommands.CancelPublishCommand);
                RaisePropertyChanged(@"CanCancel");
            }
        }

        private void OnJobCompleted(IBackgroundWorker job)
        {
        }

        #endregion
    }
}
