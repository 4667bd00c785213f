/*
 * Declares a disposable, property-notifying view model that exposes a single audio annotation
 * node.
 */
using System.ComponentModel;
using Renmevik.Model.Drawing;

namespace Renmevik.ViewModel.Tagger
{
    public interface IAudioAnnotationViewModel : IViewModelBase, System.IDisposable, INotifyPropertyChanged
    {
        IAudioAnnotationNode AudioAnnotationNode { get; }
    }
}
