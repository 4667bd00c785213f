using System.ComponentModel;

namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// A view model whose items can be searched by a text.
    /// </summary>
    public interface ISearchViewModel : INotifyPropertyChanged
    {
        void Search(string stringToSearch);
    }
}
