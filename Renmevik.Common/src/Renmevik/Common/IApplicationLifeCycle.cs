using System.ComponentModel;

namespace Renmevik.Common
{
    /// <summary>
    /// The application's life cycle as the schedulers see it: whether it runs in the background,
    /// with a PropertyChanged notice ("IsInBackground") when that changes, and whether the device
    /// must not go to sleep while work runs. The program's start hands it in.
    /// </summary>
    public interface IApplicationLifeCycle : INotifyPropertyChanged
    {
        bool IsInBackground { get; }

        bool PreventDeviceSleep { get; set; }
    }
}
