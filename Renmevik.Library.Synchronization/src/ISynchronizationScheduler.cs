/*
 * Declares the top-level synchronization scheduler, which exposes the manager and job scheduler,
 * settings such as cellular use, startup synchronization and automatic cloud change detection, and
 * state such as outdated marking, the last reconciliation time and the preconditions not yet met.
 */
using Renmevik.Common;
using Renmevik.Library.Base;
using System;

using System.ComponentModel;
using Renmevik.Model.Session;

namespace Renmevik.Library.Synchronization
{
    /// <summary>
    /// Each member is a distinct bit, so several unmet conditions can be combined in one value; for
    /// example Network | Initialized is 4 | 64 = 68, and each flag can be tested separately.
    /// </summary>
    [Flags]
    public enum Precondition
    {
        Idle = 1,
        UserLoggedIn = 1 << 1,
        Network = 1 << 2,
        WiFiOrDataEnabled = 1 << 3,
        UserSubscription = 1 << 4,
        UserValidSubscription = 1 << 5,
        Initialized = 1 << 6,
        ConnectedToSubscription = 1 << 7
    }

    public interface ISynchronizationScheduler : INotifyPropertyChanged
    {
        ISynchronizationManager SynchronizationManager { get; }
        ISynchronizationJobScheduler SynchronizationJobScheduler { get; }
        ImyRenmevikSubscription myRenmevikSubscription { get; }
        
        bool AllowOnCellularData { get; set; }
        bool Enabled { get; set; }
        bool IsSynchronizing { get; }
        bool CanSynchronize { get; }

        void Synchronize();
        void ScheduleSynchronization();
        bool IsSynchronizationScheduled { get; }
        void MarkOutdated();
        bool IsOutdated { get; }

        void ScheduleCloudChangeDetection();
        bool AutoCloudChangeDetection { get; set; }
        int AutoCloudChangeDetectionInterval { get; set; }
        bool SynchronizeOnStartup { get; set; }

        DateTime LastReconciliationTime { get; }

        Precondition MissingPrecondition { get; }
    }
}
