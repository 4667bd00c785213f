namespace Renmevik.ViewModel.Publisher
{
    using System;
    using System.ComponentModel;

    using Renmevik.Library.Base;
    using Renmevik.Library.Publishing;
    using Renmevik.Model.Presenter;
    using Renmevik.Model.Session;
    using Renmevik.ViewModel.Session;
    using Renmevik.Library.Synchronization;

    /// <summary>
    /// View Model for publishing a collection of sessions sharing the same properties (client, matches, scenes, segments)
    /// </summary>
    public interface IDocumentPublisherViewModel : IBasePublisherViewModel, IMainViewModel, IViewModelBase, Renmevik.Windows.Input.ICommandBinding, INotifyPropertyChanged, IDisposable
    {
        #region Public Methods and operators

        /// <summary>
        /// Sets the source document
        /// </summary>
        IPresenterItemMatch SourceDocument { set; }

        /// <summary>
        /// Sets the source documents
        /// </summary>
        IPresenterItemMatch[] SourceDocuments { set; }

        #endregion

    }
}
