using System.ComponentModel;

namespace Renmevik.ViewModel.Session
{
    /// <summary>
    /// Lists content that it retrieves (DisplayContent) and holds until cleared.
    /// </summary>
    public interface IContentListerViewModel : INotifyPropertyChanged
    {
        bool HasContentData { get; }

        int ContentCount { get; }

        void DisplayContent();

        void ClearContent();
    }
}
