/*
 * Declares the entry point for reconciliation: start it, cancel it, ask whether it is running, and
 * hear through events of either completion, with an error flag and a time, or failure, with the
 * exception. It also sets whether a matched item is available offline.
 */
using Renmevik.Library.Base;
using System;
using System.ComponentModel;

namespace Renmevik.Library.Synchronization
{
    public delegate void ReconciliationCompletedHandler(bool withErrors, DateTime reconciliationTime);
    public delegate void ReconciliationFailedHandler(Exception e);

    public interface ISynchronizationManager : INotifyPropertyChanged
    {
        event ReconciliationCompletedHandler ReconciliationCompleted;
        event ReconciliationFailedHandler ReconciliationFailed;

        bool IsReconciliating { get; }

        void Reconciliate();
        void CancelReconciliation();

        void SetAvailableOffLine(Model.Presenter.IPresenterItemMatch matchModified, bool available);
    }
}
