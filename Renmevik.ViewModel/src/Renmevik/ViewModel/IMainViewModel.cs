using System;
using System.ComponentModel;
using Renmevik.Windows.Input;

namespace Renmevik.ViewModel
{
    /// <summary>
    /// The view model of a screen: it works only while it is active.
    /// </summary>
    public interface IMainViewModel : IViewModelBase, ICommandBinding, INotifyPropertyChanged, IDisposable
    {
        bool IsActive { get; }

        void Activate(bool activate);
    }
}
