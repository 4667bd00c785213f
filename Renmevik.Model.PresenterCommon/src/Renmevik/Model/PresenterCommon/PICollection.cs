using System.Collections.Generic;
using System.Collections.ObjectModel;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.PresenterCommon
{
    /// <summary>
    /// Base of the presenter's collections: the matches they hold and the user's rights; the
    /// library-specific class reads them.
    /// </summary>
    public abstract class PICollection : PresenterItem, IPresenterItemCollection
    {
        protected ObservableCollection<IPresenterItem> m_presenterItems;
        protected ReadOnlyObservableCollection<IPresenterItem> m_readOnlyPresenterItems;
        protected bool? m_hasPublicReadAccess;
        protected UserCollectionRights m_userCollectionBond;
        protected string m_limitedSharingUrl;
        protected List<string> m_seatedMemberList;
        protected List<long> m_promotionalMatchIdList;
        protected bool? m_contentAccessChecked;

        public ReadOnlyObservableCollection<IPresenterItem> MatchList
        {
            get { return m_readOnlyPresenterItems; }
        }

        public UserCollectionRights UserCollectionBond
        {
            get { return GetUserCollectionBond() ? m_userCollectionBond : null; }
            protected set
            {
                m_userCollectionBond = value;
                RaisePropertyChanged("UserCollectionBond");
            }
        }

        public override int GetChildCount()
        {
            return m_presenterItems == null ? 0 : m_presenterItems.Count;
        }

        public override IPresenterItem GetChild(int index)
        {
            return index >= 0 && index < GetChildCount() ? m_presenterItems[index] : null;
        }

        public abstract bool IsInvalidateRequired(CollectionBasic collectionBasic);
        public abstract void Invalidate(CollectionBasic collectionBasic);
        public abstract bool IsCommentable { get; set; }
        public abstract bool IsDownloadable { get; set; }
        public abstract bool IsEmbeddable { get; set; }
        public abstract bool IsSubscribable { get; set; }
        public abstract bool IsSynchronized { get; }
        public abstract void AquireLock();
        public abstract void ReleaseLock();
        public abstract bool IsLocked { get; set; }
        public abstract void DeleteCollection();
        protected abstract bool GetHasPublicReadAccess();
        protected abstract bool GetUserCollectionBond();
        protected abstract bool GetLimitedSharingUrl();
        protected abstract bool GetSeatedMemberList();
        protected abstract bool GetPromotionalMatchIdList();
        protected abstract bool GetContentAccessRight();
    }
}
