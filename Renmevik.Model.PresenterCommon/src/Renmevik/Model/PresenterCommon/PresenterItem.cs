using System;
using Renmevik.Common;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.PresenterCommon
{
    /// <summary>
    /// Base of the presenter's items: content reference, context, parent, extension, and the
    /// notifications of the tree, which the global cache hands on.
    /// </summary>
    public abstract class PresenterItem : BindableObject, IPresenterItem
    {
        protected DCPReference m_contentReference;
        protected IPresenterContext m_presenterContext;
        protected IPresenterItem m_parent;
        private IAggregatedObject m_extension;

        public virtual DCPReference ContentReference
        {
            get { return m_contentReference; }
            set
            {
                m_contentReference = value;
                RaisePropertyChanged("ContentReference");
            }
        }

        public IPresenterContext PresenterContext
        {
            get { return m_presenterContext; }
            set { m_presenterContext = value; }
        }

        /// <summary>
        /// The cache of the tree this item belongs to; null before the item has a context.
        /// </summary>
        public ICommonPresenterDataGlobalCache CommonPresenterDataGlobalCache
        {
            get
            {
                var globalCacheManager = m_presenterContext == null ? null : m_presenterContext.GlobalCacheManager as ICommonGlobalCacheManager;
                return globalCacheManager == null ? null : globalCacheManager.CommonPresenterDataGlobalCache;
            }
        }

        public virtual IPresenterItem Parent
        {
            get { return m_parent; }
            set
            {
                m_parent = value;
                RaisePropertyChanged("Parent");
            }
        }

        public IAggregatedObject Extension
        {
            get { return m_extension; }
            set
            {
                m_extension = value;
                if (m_extension != null)
                {
                    m_extension.InitAggregate(this);
                }
            }
        }

        public virtual long Id
        {
            get { throw new NotSupportedException(); }
            set { throw new NotSupportedException(); }
        }

        public abstract string Name { get; set; }
        public abstract string Description { get; set; }
        public abstract string Thumbnail { get; set; }

        public virtual string WebUrl
        {
            get { return null; }
            set { throw new NotSupportedException(); }
        }

        public abstract PresenterItemStateEnum State { get; }
        public abstract bool IsUpdatingData { get; }

        public virtual DateTime CreatedDate
        {
            get { return DateTime.MinValue; }
        }

        public virtual bool IsEditable
        {
            get { return false; }
        }

        /// <summary>
        /// An item the user is still making, not yet in the library.
        /// </summary>
        public virtual bool IsTemporary
        {
            get { return false; }
        }

        public virtual bool IsRetrieved
        {
            get { return true; }
            set { }
        }

        #region Children

        public virtual int GetChildCount()
        {
            return 0;
        }

        public virtual IPresenterItem GetChild(int index)
        {
            return null;
        }

        public virtual void AddChild(IPresenterItem item)
        {
            throw new NotSupportedException(GetType().Name + " has no children");
        }

        public virtual void InsertChild(int index, IPresenterItem item)
        {
            throw new NotSupportedException(GetType().Name + " has no children");
        }

        public virtual bool RemoveChild(IPresenterItem item)
        {
            throw new NotSupportedException(GetType().Name + " has no children");
        }

        public virtual bool MoveChild(IPresenterItem item, int newIndex)
        {
            throw new NotSupportedException(GetType().Name + " has no children");
        }

        public virtual void AddChild(IPresenterItem item, bool updateDB)
        {
            AddChild(item);
        }

        public virtual bool RemoveChild(IPresenterItem item, bool updateDB)
        {
            return RemoveChild(item);
        }

        public virtual bool MoveChild(IPresenterItem item, int newIndex, bool updateDB)
        {
            return MoveChild(item, newIndex);
        }

        #endregion

        public virtual void InvalidateData(PresenterItemInvalidateEnum invalidateFlags)
        {
        }

        public virtual void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination)
        {
            if (presenterItemPropertyEnumCombination != PresenterItemPropertyEnum.None)
            {
                NotifyPresenterItemUpdated(this);
            }
        }

        public virtual void UpdateDB(PresenterItemPropertyEnum presenterItemPropertyEnumCombination, IDocumentFastUpdateHint hint)
        {
            UpdateDB(presenterItemPropertyEnumCombination);
        }

        /// <summary>
        /// Visits this item, then its children.
        /// </summary>
        public void Accept(IPresenterItemVisitor visitor)
        {
            visitor.Visit(this);
            int count = GetChildCount();
            for (int i = 0; i < count; i++)
            {
                IPresenterItem child = GetChild(i);
                if (child != null)
                {
                    child.Accept(visitor);
                }
            }
        }

        /// <summary>
        /// Copies the presenter's data of this item to target, an item of the same kind.
        /// </summary>
        public virtual void DeepCopyTo(IPresenterItem target)
        {
            target.ContentReference = m_contentReference == null ? null : new DCPReference(m_contentReference);
        }

        #region Notifications

        protected void NotifyPresenterItemAdded(IPresenterItem item)
        {
            CommonPresenterDataGlobalCache?.NotifyPresenterItemAdded(item);
        }

        protected void NotifyPresenterItemRemoved(IPresenterItem item, int index)
        {
            CommonPresenterDataGlobalCache?.NotifyPresenterItemRemoved(item, index);
        }

        protected void NotifyPresenterItemMoved(IPresenterItem item, int oldIndex, int newIndex)
        {
            CommonPresenterDataGlobalCache?.NotifyPresenterItemMoved(item, oldIndex, newIndex);
        }

        protected void NotifyPresenterItemUpdated(IPresenterItem item)
        {
            CommonPresenterDataGlobalCache?.NotifyPresenterItemUpdated(item);
        }

        #endregion
    }
}
