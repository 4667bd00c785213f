/*
 * Declares a paging view model over presenter items. It exposes the current and next editor view
 * models, the page count, whether there are several sections, the selected item and a lookup of an
 * item by page index. Page changes are announced through PageChanged.
 */
using System;
using System.ComponentModel;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.ViewModel.Tagger
{
	#region Delegate


	#endregion Delegate

	public interface IPresenterItemEditorPageControlViewModel : IViewModelBase, IDisposable, INotifyPropertyChanged
    {
        #region Events

        event PageChangedEventHandler PageChanged;

        #endregion Events

        // View Models

        IPresenterItemEditorViewModel CurrentPresenterItemEditorViewModel { get; }
        IPresenterItemEditorViewModel NextPresenterItemEditorViewModel { get; }

        int PageCount { get; }
        bool IsMultiSection { get; }

        // Model Objects

        IPresenterItem SelectedPresenterItem { get; }
        IPresenterItem GetPresenterItemForIndex(int index);
    }
}
