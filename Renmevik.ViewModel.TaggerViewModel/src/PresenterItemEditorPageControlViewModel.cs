/*
 * Supplies page data for a presenter item editor, based on a navigator view model. It owns two
 * editor view models, one for the current page and one for the next, created in the constructor
 * and disposed with this object. It listens to the navigator and turns list changes into PageCount
 * notifications. It turns sector additions, deletions and context changes into PageChanged events,
 * each carrying a page index. Disposal detaches these handlers before dropping the navigator
 * reference.
 */
using System;

using Renmevik.Common;
using Renmevik.Model.Presenter;
using Renmevik.ViewModel.Media;

namespace Renmevik.ViewModel.Tagger
{
    public class PresenterItemEditorPageControlViewModel : DisposableViewModelBase, IPresenterItemEditorPageControlViewModel
    {
        private IPresenterItemNavigatorViewModel m_presenterItemNavigatorViewModel;
        private IPresenterItemEditorViewModel m_currentPresenterItemEditorViewModel;
        private IPresenterItemEditorViewModel m_nextPresenterItemEditorViewModel;

        /// <summary>
        /// Raised with a page index whenever the navigator adds or deletes a sector or switches
        /// context.
        /// </summary>
        public event PageChangedEventHandler PageChanged;

        #region Constructor

        public PresenterItemEditorPageControlViewModel(IPresenterItemNavigatorViewModel presenterItemNavigatorViewModel, IAutoCompletionSettings autoCompletionSettings)
            : base()
        {
            m_presenterItemNavigatorViewModel = presenterItemNavigatorViewModel;
            RegisterPresenterItemNavigatorViewModelPropertiesChanged();
            // Both editors share the same auto-completion settings and are owned here;
            // DisposeDerived disposes them.
            m_currentPresenterItemEditorViewModel = new PresenterItemEditorViewModel(autoCompletionSettings);
            m_nextPresenterItemEditorViewModel = new PresenterItemEditorViewModel(autoCompletionSettings);
        }

        #endregion

        #region IDisposable Implementation

        protected override void DisposeDerived()
        {
            // Runs before the navigator field is cleared, because the unregister method returns
            // early when the field is null.
            UnRegisterSectorNavigatorViewModelPropertiesChanged();

            if (m_presenterItemNavigatorViewModel != null)
            {
                m_presenterItemNavigatorViewModel = null;
            }

            if (m_currentPresenterItemEditorViewModel != null)
            {
                m_currentPresenterItemEditorViewModel.Dispose();
                m_currentPresenterItemEditorViewModel = null;
            }

            if (m_nextPresenterItemEditorViewModel != null)
            {
                m_nextPresenterItemEditorViewModel.Dispose();
                m_nextPresenterItemEditorViewModel = null;
            }
        }

        #endregion IDisposable Implementation

        #region IPresenterItemEditorPageControlViewModel Implementation

        public IPresenterItemEditorViewModel CurrentPresenterItemEditorViewModel
        {
            get
            {
                return m_currentPresenterItemEditorViewModel;
            }
        }

        public IPresenterItemEditorViewModel NextPresenterItemEditorViewModel
        {
            get
            {
                return m_nextPresenterItemEditorViewModel;
            }
        }

        /// <summary>
        /// Returns the navigator's item count, or 0 without a navigator.
        /// </summary>
        public int PageCount
        {
            get
            {
                if (m_presenterItemNavigatorViewModel != null)
                {
                    return m_presenterItemNavigatorViewModel.PresenterItemList.Count;
                }

                return 0;
            }
        }
        public bool IsMultiSection
        {
            get
            {
                return (m_presenterItemNavigatorViewModel != null && m_presenterItemNavigatorViewModel.IsMultiSection);
            }
        }

        public IPresenterItem SelectedPresenterItem
        {
            get
            {
                if (m_presenterItemNavigatorViewModel != null)
                {
                    return m_presenterItemNavigatorViewModel.SelectedPresenterItem;
                }

                return null;
            }
        }
        #endregion IPresenterItemEditorPageControlViewModel Implementation

        /// <summary>
        /// Returns null outside the list's bounds. For example, with 4 items, index 4 or -1 gives
        /// null.
        /// </summary>
        public IPresenterItem GetPresenterItemForIndex(int index)
        {
            if (index >= 0 && index < m_presenterItemNavigatorViewModel.PresenterItemList.Count)
            {
                return m_presenterItemNavigatorViewModel.PresenterItemList[index];
            }

            return null;
        }

        #region Change Events Registering

		private void RegisterPresenterItemNavigatorViewModelPropertiesChanged()
		{
			if(m_presenterItemNavigatorViewModel != null)
			{
				m_presenterItemNavigatorViewModel.PropertyChanged += new System.ComponentModel.PropertyChangedEventHandler(m_sectorNavigatorViewModel_PropertyChanged);
                m_presenterItemNavigatorViewModel.SectorAdded += new SectorAddedEventHandler(HandleSectorAdded);
                m_presenterItemNavigatorViewModel.SectorDeleted += new SectorDeletedEventHandler(HandleSectorDeleted);
                m_presenterItemNavigatorViewModel.PresenterItemContextChanged += new PresenterItemContextChangedEventHandler(HandleContextChanged);
			}
		}



		private void UnRegisterSectorNavigatorViewModelPropertiesChanged()
		{
			if(m_presenterItemNavigatorViewModel != null)
			{
                m_presenterItemNavigatorViewModel.PropertyChanged -= new System.ComponentModel.PropertyChangedEventHandler(m_sectorNavigatorViewModel_PropertyChanged);
                m_presenterItemNavigatorViewModel.SectorAdded -= new SectorAddedEventHandler(HandleSectorAdded);
                m_presenterItemNavigatorViewModel.SectorDeleted -= new SectorDeletedEventHandler(HandleSectorDeleted);
                m_presenterItemNavigatorViewModel.PresenterItemContextChanged -= new PresenterItemContextChangedEventHandler(HandleContextChanged);
            }
		}



		void m_sectorNavigatorViewModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// A SelectedPresenterItem change raises nothing. Only list and multi-section changes
			// are forwarded as notifications.
			if(sender.IsProperty(e, "SelectedPresenterItem"))
			{
			}
			else if (sender.IsProperty(e, "PresenterItemList"))
			{
				RaisePropertyChanged("PageCount");
			}
            else if(sender.IsProperty(e, "IsMultiSection"))
            {
                RaisePropertyChanged("IsMultiSection");
            }
		}
        #endregion

        #region EventHandlers

        private void HandleSectorDeleted(object sender, SectorEventArgs e)
        {
            if (PageChanged != null)
            {
                // Reports the page just before the deleted sector's index. Deleting index 3
                // reports page 2, and deleting index 0 reports -1.
                PageChanged(this, new PageChangedEventArgs(e.Index-1));
            }
        }


        private void HandleSectorAdded(object sender, SectorEventArgs e)
        {
            if (PageChanged != null)
            {
                // Reports the added sector's own index as the new page.
                PageChanged(this, new PageChangedEventArgs(e.Index));
            }
        }

        private void HandleContextChanged(object sender, PresenterItemContextChangedEventArgs e)
        {
            System.Console.WriteLine("IPresenterItemEditorPageControlViewModel HandleContextChanged");
            if (PageChanged != null)
            {
                IPresenterItem presenterItem = e.PresentertItemContext;
                if( presenterItem != null)
                {
                    // PageChanged is raised only when the new context item is non-null and appears
                    // in the navigator's list. An item not found in the list raises nothing.
                    int index = m_presenterItemNavigatorViewModel.PresenterItemList.IndexOf(presenterItem);
                    if (index != -1)
                    {
                        PageChanged(this, new PageChangedEventArgs(index));
                    }
                }
           }
        }

        #endregion EventHandlers
    }
}
