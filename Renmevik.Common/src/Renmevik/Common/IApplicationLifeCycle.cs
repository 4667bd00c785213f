using System.ComponentModel;

namespace Renmevik.Common
{
    /// <summary>
    /// The application's state as long-running work sees it: whether it runs in the background,
    /// and whether the device must not go to sleep. Changes are raised through PropertyChanged.
    /// </summary>
    public interface IApplicationLifeCycle : INotifyPropertyChanged
    {
        bool IsInBackground { get; }

        bool PreventDeviceSleep { get; set; }
    }
}
