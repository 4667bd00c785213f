/*
 * Extends the media-less publisher view model contract so callers can hand it a tagging template
 * as its source.
 */
namespace Renmevik.ViewModel.Publisher
{
    using System;
    using System.ComponentModel;

    using Renmevik.Model.Presenter;
    public interface ITaggingTemplatePublisherViewModel : IMedialessPublisherViewModel, IMainViewModel, IViewModelBase, Renmevik.Windows.Input.ICommandBinding, INotifyPropertyChanged, IDisposable
    {
        /// <summary>
        /// Write-only, so callers can supply the template but cannot read it back through this
        /// interface.
        /// </summary>
        IPresenterItemTaggingTemplate SourceTaggingTemplate { set; }
    }
}
