using System.Collections.Generic;
using System.Collections.ObjectModel;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;

namespace Renmevik.Model.PresenterCommon
{
    /// <summary>
    /// Base of the presenter's pools (channels): their collections and tagging templates, and
    /// the user's rights; the library-specific class reads them.
    /// </summary>
    public abstract class PIChannel : PresenterItem, IPresenterItemChannel
    {
        protected ChannelBasic m_channelBasic;
        protected ChannelExtended m_channelExtended;
        protected bool? m_hasPublicReadAccess;
        protected UserChannelRights m_userChannelBond;
        private readonly ObservableCollection<IPresenterItem> m_collections = new ObservableCollection<IPresenterItem>();
        private readonly List<IPresenterItemTaggingTemplate> m_taggingTemplates = new List<IPresenterItemTaggingTemplate>();

        protected PIChannel()
        {
            CollectionList = new ReadOnlyObservableCollection<IPresenterItem>(m_collections);
        }

        protected PIChannel(ChannelBasic channelBasic)
            : this()
        {
            m_channelBasic = channelBasic;
            m_contentReference = new DCPReference(channelBasic.Id);
        }

        public ReadOnlyObservableCollection<IPresenterItem> CollectionList { get; private set; }

        public IList<IPresenterItemTaggingTemplate> TaggingTemplateList
        {
            get { return m_taggingTemplates; }
        }

        protected ChannelBasic ChannelBasic
        {
            get { return m_channelBasic; }
            set { m_channelBasic = value; }
        }

        protected ChannelExtended ChannelExtended
        {
            get { return m_channelExtended; }
            set { m_channelExtended = value; }
        }

        public UserChannelRights UserChannelBond
        {
            get { return GetUserChannelBond() ? m_userChannelBond : null; }
            protected set
            {
                m_userChannelBond = value;
                RaisePropertyChanged("UserChannelBond");
            }
        }

        public override long Id
        {
            get { return ContentReference.PoolId; }
        }

        public override string Name
        {
            get { return GetChannelBasic() ? m_channelBasic.Name : null; }
            set { }
        }

        public override string Description
        {
            get { return GetChannelBasic() ? m_channelBasic.Description : null; }
            set { }
        }

        public override string Thumbnail
        {
            get { return GetChannelBasic() ? m_channelBasic.Thumbnail : null; }
            set { }
        }

        #region Children: the collections (and matches opened alone), then the tagging templates

        public override int GetChildCount()
        {
            return m_collections.Count + m_taggingTemplates.Count;
        }

        public override IPresenterItem GetChild(int index)
        {
            if (index < 0 || index >= GetChildCount())
            {
                return null;
            }
            return index < m_collections.Count ? m_collections[index] : m_taggingTemplates[index - m_collections.Count];
        }

        public override void AddChild(IPresenterItem item)
        {
            InsertChild(GetChildCount(), item);
        }

        public override void InsertChild(int index, IPresenterItem item)
        {
            var template = item as IPresenterItemTaggingTemplate;
            if (template != null)
            {
                m_taggingTemplates.Insert(System.Math.Max(0, System.Math.Min(index - m_collections.Count, m_taggingTemplates.Count)), template);
            }
            else
            {
                m_collections.Insert(System.Math.Min(index, m_collections.Count), item);
            }
            // A match opened alone (out of any collection) is held by the pool, which does not own it.
            if (!(item is IPresenterItemMatch))
            {
                item.Parent = this;
            }
            NotifyPresenterItemAdded(item);
        }

        public override bool RemoveChild(IPresenterItem item)
        {
            int index = m_collections.IndexOf(item);
            bool removed = index >= 0 ? m_collections.Remove(item) : RemoveTemplate(item, out index);
            if (removed)
            {
                if (!(item is IPresenterItemMatch))
                {
                    item.Parent = null;
                }
                NotifyPresenterItemRemoved(item, index);
            }
            return removed;
        }

        private bool RemoveTemplate(IPresenterItem item, out int index)
        {
            var template = item as IPresenterItemTaggingTemplate;
            index = template == null ? -1 : m_taggingTemplates.IndexOf(template);
            if (index < 0)
            {
                return false;
            }
            m_taggingTemplates.RemoveAt(index);
            index += m_collections.Count;
            return true;
        }

        #endregion

        protected abstract bool GetChannelBasic();
        protected abstract bool GetChannelExtended();
        protected abstract bool GetHasPublicReadAccess();
        protected abstract bool GetUserChannelBond();
        protected abstract void AddHeadlineDerived(string shareCode);
    }
}
