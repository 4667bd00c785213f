/*
 * Holds a list of navigation tree definitions and exposes it as bindable properties, along with
 * its first entry and a header built from that entry. The constructor copies the given list into a
 * fresh one and fills in missing tree names. The protected setter does the same naming and raises
 * change notifications for every property derived from the list. Retrieval and update requests
 * load and store nothing here: unless a retrieval is flagged as running, each one raises the
 * matching error event with a plain Exception. The Retrieved and Updated events are raised only
 * through the protected Notify methods.
 */
using Renmevik.Common;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.Session;
using System;

namespace Renmevik.Model.LocalPresenter
{
    public class NavigationSettings : BindableObject, INavigationSettings
    {
        protected IPresenterContext m_presenterContext = null;
        protected NavigationTreeDefinitionList m_navigationTreeDefinitionList;
        protected NavigationTreeDefinitionList m_pendingNavigationTreeDefinitionListToUpdate;

        /// <summary>
        /// Backing field for IsRetrievingNavigationDefinitionTreeList; while it is true,
        /// GetNavigationTreeDefinitionList and RetrieveNavigationTreeDefinitionList return early
        /// without raising any event.
        /// </summary>
        bool m_isRetrievingNavigationTreeDefinitionList = false;

        public event NavigationTreeDefinitionListUpdatedHandler NavigationTreeDefinitionListUpdated;
        public event DataAccessorErrorHandler NavigationTreeDefinitionListUpdateError;
        public event NavigationTreeDefinitionListRetrievedHandler NavigationTreeDefinitionListRetrieved;
        public event DataAccessorErrorHandler NavigationTreeDefinitionListRetrieveError;

        /// <summary>
        /// The caller's entries are copied into a new list, so later adds or removes on the
        /// caller's list do not show here. The entries themselves are shared and get their names
        /// filled in place; a null argument leaves an empty list.
        /// </summary>
        public NavigationSettings(IPresenterContext presenterContext, NavigationTreeDefinitionList navigationTreeDefinitionList)
        {
            m_presenterContext = presenterContext;
            m_navigationTreeDefinitionList = null;
            m_pendingNavigationTreeDefinitionListToUpdate = null;

            //fill local navigationTreeDefinitionList
            m_navigationTreeDefinitionList = new NavigationTreeDefinitionList();
            if (navigationTreeDefinitionList != null)
            {
                m_navigationTreeDefinitionList.AddRange(navigationTreeDefinitionList);

                InitNavigationTreeListDefaultName();
            }
        }

        #region INavigationSettings implementation

        public NavigationTreeDefinitionList NavigationTreeDefinitionList
        {
            // Returns the field when GetNavigationTreeDefinitionList reports it present, otherwise
            // null. The constructor and the setter never leave the field null, so null comes back
            // only if a derived class clears the protected field.
            get
            {
                if (GetNavigationTreeDefinitionList())
                {
                    return m_navigationTreeDefinitionList;
                }
                else
                {
                    return null;
                }
            }
            protected set
            {
                // A null value is replaced by an empty list, so later reads get an empty list
                // rather than starting a retrieval.
                m_navigationTreeDefinitionList = value;
                if (m_navigationTreeDefinitionList == null)
                {
                    m_navigationTreeDefinitionList = new NavigationTreeDefinitionList();
                }
                InitNavigationTreeListDefaultName();

                // The other three properties are all computed from this list, so each needs its
                // own notification for bound views to refresh.
                RaisePropertyChanged("NavigationTreeDefinitionList");
                RaisePropertyChanged("HasNavigationTreeDefinitionList");
                RaisePropertyChanged("DefaultNavigationTreeDefinition");
                RaisePropertyChanged("DefaultNavigationHeader");
            }
        }

        public bool HasNavigationTreeDefinitionList
        {
            // A null list and an empty list both give false; the two default properties below use
            // this as their guard.
            get { return this.NavigationTreeDefinitionList != null && (this.NavigationTreeDefinitionList.Count > 0); }
        }

        public NavigationTreeDefinition DefaultNavigationTreeDefinition
        {
            get
            {
                if (this.HasNavigationTreeDefinitionList)
                {
                    // The default is the first definition; with definitions [A, B] it is A.
                    return this.NavigationTreeDefinitionList[0];
                }
                else
                {
                    return null;
                }
            }
        }

        public Renmevik.Library.Base.NavigationHeader DefaultNavigationHeader
        {
            get
            {
                if (this.HasNavigationTreeDefinitionList)
                {
                    return Renmevik.Library.Base.NavigationHeader.CreateDefaultNavigationHeader(this.DefaultNavigationTreeDefinition);
                }
                return null;
            }
        }

        public bool IsRetrievingNavigationDefinitionTreeList
        {
            get
            {
                return m_isRetrievingNavigationTreeDefinitionList;
            }
            private set
            {
                if (value == m_isRetrievingNavigationTreeDefinitionList)
                    return;
                m_isRetrievingNavigationTreeDefinitionList = value;
                RaisePropertyChanged("IsRetrievingNavigationDefinitionTreeList");
            }
        }
        /// <summary>
        /// Returns true when the list is present. When it is absent and no retrieval is flagged,
        /// calls RetrieveNavigationTreeDefinitionList and still returns false, so this read yields
        /// null.
        /// </summary>
        protected bool GetNavigationTreeDefinitionList()
        {
            if (m_navigationTreeDefinitionList != null)
                return true;
            if (this.IsRetrievingNavigationDefinitionTreeList)
                return false;

            //not yet retrieved
            RetrieveNavigationTreeDefinitionList();

            return false;
        }

        public void RetrieveNavigationTreeDefinitionList()
        {
            if (this.IsRetrievingNavigationDefinitionTreeList)
                return;

            // Raises the error event with an empty Exception; no retrieval is started and the flag
            // is left as it is.
            if (this.NavigationTreeDefinitionListRetrieveError != null)
            {
                this.NavigationTreeDefinitionListRetrieveError(new Exception());
            }
        }

        protected void NotifyNavigationTreeDefinitionListRetrieved()
        {
            if (this.NavigationTreeDefinitionListRetrieved != null)
            {
                this.NavigationTreeDefinitionListRetrieved(this.NavigationTreeDefinitionList);
            }
        }

        public void UpdateNavigationTreeDefinitionList(NavigationTreeDefinitionList navigationTree)
        {
            // The supplied list is not applied: subscribers to the update error event receive an
            // empty Exception, and the stored list stays as it was.
            if (this.NavigationTreeDefinitionListUpdateError != null)
            {
                this.NavigationTreeDefinitionListUpdateError(new Exception());
            }
        }

        protected void NotifyNavigationTreeDefinitionListUpdated()
        {
            if (this.NavigationTreeDefinitionListUpdated != null)
            {
                this.NavigationTreeDefinitionListUpdated();
            }
        }

        private void InitNavigationTreeListDefaultName()
        {
            if (m_navigationTreeDefinitionList != null)
            {
                foreach (NavigationTreeDefinition navTree in m_navigationTreeDefinitionList)
                {
                    // A tree is named only when it has no name and at least one level; the first
                    // level's Level value, as text, becomes its name. Trees that already have a
                    // name are left untouched.
                    if (string.IsNullOrEmpty(navTree.Name) && navTree.Levels.Count > 0)
                    {
                        navTree.Name = navTree.Levels[0].Level.ToString();
                    }
                }
            }
        }

        #endregion INavigationSettings implementation
    }
}
