using System.ComponentModel;

namespace Renmevik.ViewModel
{
    /// <summary>
    /// A view model whose property changes can also be announced from outside.
    /// </summary>
    public interface IViewModelBase : INotifyPropertyChanged
    {
        void RaisePropertyChangedEx(string propertyName);
    }
}
