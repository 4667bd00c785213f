/*
 * Presents collections of the local library to the presenter model, backed by the local database
 * through TxManager and kept in step with remote synchronization. A collection whose Id is -1 is
 * the default local collection: it is shown under DefaultLocalCollectionNameStatic and is never
 * synchronized. Any other Id is a stored collection whose CollectionInfo is loaded lazily and
 * reloaded after renames or synchronization updates. Matches enter through AddChild or
 * InsertChild, which first save a match that has not been stored yet, and leave through
 * RemoveChild. UpdateSynchronizationLinks turns owner changes found in the presenter cache into
 * moves, adds and removes, and queues them on ExtendedDispatcher.
 */
namespace Renmevik.Model.LocalPresenter {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using System.Windows.Documents;

    using Renmevik.Common;
    using Renmevik.Component.ReporterLib;
    using Renmevik.DCPSecurity.Base;
    using Renmevik.Library;
    using Renmevik.Library.Base;
    using Renmevik.Model.Presenter;
    using Renmevik.Model.PresenterCommon;
    using Renmevik.Model.Session;

    /// <summary>
    /// Holds only PIMatch children; the list and its read-only wrapper are created on the first
    /// add, so a collection that never received a child has no list at all.
    /// </summary>
    public class PICollection : PresenterCommon.PICollection, IPresenterItemSynchronization {
        #region Public/Protected - Ctor

        internal PICollection() {

        }

        /// <summary>
        /// Builds a stored collection from its loaded info; the content reference carries the
        /// collection id, which Id then reads first. Setting m_contentAccessChecked makes
        /// GetContentAccessRight report true from the start.
        /// </summary>
        internal PICollection(CollectionInfo collectionInfo) {
            m_collectionInfo = Guard.ArgumentNull("collectionInfo", collectionInfo);
            m_contentReference = new DCPReference(-1L, collectionInfo.Id);
            m_contentAccessChecked = true;
        }

        #endregion

        #region Public/Protected - Invalidate

        /// <summary>
        /// A local collection is never refreshed from a CollectionBasic; it is refreshed from
        /// CollectionInfo through the overload below.
        /// </summary>
        public override bool IsInvalidateRequired(CollectionBasic collectionBasic) {
            return false;
        }

        public override void Invalidate(CollectionBasic collectionBasic) {
            throw new NotSupportedException("Update of PICollection from CollectionBasic not supported");
        }

        /// <summary>
        /// Replaces the cached info wholesale; only Name is re-raised, so other bindings read the
        /// new info on their next access.
        /// </summary>
        public void Invalidate(CollectionInfo collectionInfo) {
            m_collectionInfo = collectionInfo;
            RaisePropertyChanged("Name");
        }

        #endregion

        #region Public/Protected - PICollection container

        /// <summary>
        /// A negative Id marks a match that is not yet stored. Id is read before DoAddChild because
        /// DoAddChild saves such a match and updates its references, so checking afterwards would
        /// miss it. Only these new matches raise the added notification here.
        /// </summary>
        public override void AddChild(IPresenterItem item) {
            var pIMatch = item as PIMatch;
            bool sendNotify = false;
            if (item.Id < 0) {
                sendNotify = true;
            }
            DoAddChild(pIMatch);
            if (sendNotify) {
                NotifyPresenterItemAdded(pIMatch);
            }
        }

        /// <summary>
        /// The target gains the match before this collection loses it, so the match keeps at least
        /// one owner throughout the move. The move is announced only when a global cache is
        /// attached.
        /// </summary>
        public void MoveChildTo(IPresenterItem item, PICollection toCollection) {
            toCollection.DoAddChild(item as PIMatch);
            bool ok;
            DoRemoveChild(item as PIMatch, out ok);
            if (this.CommonPresenterDataGlobalCache != null) {
                this.CommonPresenterDataGlobalCache.NotifyPresenterItemMatchMovedTo(item as PIMatch, this, toCollection);
            }
        }

        /// <summary>
        /// Translates remote collection ids into local ones through the library session of
        /// TxManager.
        /// </summary>
        public static IDictionary<long, int> GetRemoteCollIdsToLocalMap(ICollection<long> remoteIdList) {
            return TxManager.Instance.LibrarySession.GetRemoteCollIdsToLocalMap(remoteIdList);
        }

        public static IDictionary<int, long> GetLocalCollIdsToRemoteMap(ICollection<int> localIdList) {
            return TxManager.Instance.LibrarySession.GetLocalCollIdsToRemoteMap(localIdList);
        }

        /// <summary>
        /// Applies link changes from a synchronization to the local presenter tree; nothing is done
        /// when there is no data or no link to create or delete.
        /// </summary>
        public static void UpdateSynchronizationLinks(IPresenterContext localPresenterContext, CollDocLinkSynchInfoSet linkSynchronizationData) {
            if (linkSynchronizationData == null) {
                return;
            }
            if (linkSynchronizationData.LocalToCreate.Count == 0 && linkSynchronizationData.LocalToDelete.Count == 0) {
                return;
            }
            // find PICollection with a reference of type DcpChannelManagementInfo (i.e not synchronized)
            PIMatchUpdateOwnerVisitor visitor = new PIMatchUpdateOwnerVisitor(linkSynchronizationData);

            // The visitor walks the whole cached tree and gathers one owner action per match and
            // collection in visitor.Result; the actions are applied later on the dispatcher, not
            // during the walk.
            localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.VisitTree(visitor);
            Renmevik.Common.ExtendedDispatcher.Dispatcher.BeginInvoke(new Action(() => {
                // iterate over the returned data to update..
                //  - have to move PIMatch from "local" PICollection to real PICollection
                //  - The same PIMatch maybe in several "local" collection
                foreach (PIMatchUpdateOwnerAction action in visitor.Result) {
                    // An Add becomes a move only when it is the sole Add for its match and exactly
                    // one Remove exists for it. Example: match M removed from local L and added to
                    // S gives one Add and one Remove, so M moves from L to S. If M is also removed
                    // from L2, there are two Removes, so the Add branch only adds M to S.
                    if (action.OwnerAction == OwnerAction.Add) {
                        // find possible delete action ..
                        Predicate<PIMatchUpdateOwnerAction> findRemoved = delegate(PIMatchUpdateOwnerAction obj) {
                            return obj.OwnerAction == OwnerAction.Remove && object.ReferenceEquals(obj.PIMatch, action.PIMatch);
                        };
                        Predicate<PIMatchUpdateOwnerAction> findAdded = delegate(PIMatchUpdateOwnerAction obj) {
                            return obj.OwnerAction == OwnerAction.Add && object.ReferenceEquals(obj.PIMatch, action.PIMatch) && !object.ReferenceEquals(obj, action);
                        };

                        // FindAll returns every Remove action for the same match instance;
                        // reference equality is used, so two distinct PIMatch objects for the same
                        // match are not paired.
                        List<PIMatchUpdateOwnerAction> removedActionList = visitor.Result.FindAll(findRemoved);

                        if (visitor.Result.FindIndex(findAdded) == -1 &&
                            removedActionList != null &&
                            removedActionList.Count == 1) {

                            removedActionList[0].PICollection.MoveChildTo(action.PIMatch, action.PICollection);
                        } else {
                            action.PICollection.AddChild(action.PIMatch);
                        }
                    } else {
                        // find possible create action ..
                        Predicate<PIMatchUpdateOwnerAction> findAdded = delegate(PIMatchUpdateOwnerAction obj) {
                            return obj.OwnerAction == OwnerAction.Add && object.ReferenceEquals(obj.PIMatch, action.PIMatch);
                        };
                        Predicate<PIMatchUpdateOwnerAction> findRemoved = delegate(PIMatchUpdateOwnerAction obj) {
                            return obj.OwnerAction == OwnerAction.Remove && object.ReferenceEquals(obj.PIMatch, action.PIMatch) && !object.ReferenceEquals(obj, action);
                        };
                        List<PIMatchUpdateOwnerAction> addedActionList = visitor.Result.FindAll(findAdded);
                        // A Remove is skipped only when exactly one Add and no other Remove exist
                        // for its match, because the Add branch then performs it as a move.
                        // Example: M removed from L and L2 and added to S gives two Removes, so
                        // each one removes M from its collection.
                        if (visitor.Result.FindIndex(findRemoved) != -1 || addedActionList == null || addedActionList.Count != 1) {
                            action.PICollection.RemoveChild(action.PIMatch);
                        }
                    }
                }
            }));
        }

        /// <summary>
        /// Looks the collection up in the global cache by collection id and reloads its info;
        /// nothing happens if the context is null or no such PICollection is cached.
        /// </summary>
        public static void UpdateSynchronizedCollection(IPresenterContext localPresenterContext, long collectionId) {
            if (localPresenterContext != null) {
                var pICollection = localPresenterContext.GlobalCacheManager.PresenterDataGlobalCache.FindPresenterItem(new DCPReference(-1L, collectionId)) as PICollection;
                if (pICollection != null) {
                    pICollection.DoRefreshSynchronizedCollection();
                }
            }
        }

        /// <summary>
        /// Moves only between two PICollection instances and does nothing otherwise; as in
        /// MoveChildTo the target gains the match first, and the move is announced through the
        /// target's cache.
        /// </summary>
        public static void MoveToCollection(IPresenterItem item, IPresenterItemCollection fromCollection, IPresenterItemCollection toCollection) {
            var pIMatch = item as PIMatch;
            var fromPICollection = fromCollection as PICollection;
            var toPICollection = toCollection as PICollection;
            if (fromPICollection != null && toPICollection != null) {
                toPICollection.DoAddChild(pIMatch);
                bool ok;
                fromPICollection.DoRemoveChild(pIMatch, out ok);
                toPICollection.CommonPresenterDataGlobalCache.NotifyPresenterItemMatchMovedTo(pIMatch, fromCollection, toCollection);
            }
        }

        /// <summary>
        /// Attaches a match to this collection, saving it first when needed; unlike AddChild it
        /// raises no added notification.
        /// </summary>
        private void DoAddChild(PIMatch piMatch) {
            if (piMatch == null) {
                throw new PresenterModelException("PICollection.AddChild: PIMatch expected");
            }
            // if this is new PICollection
            if (m_presenterItems == null) {
                m_presenterItems = new ObservableCollection<IPresenterItem>();
                m_readOnlyPresenterItems = new ReadOnlyObservableCollection<IPresenterItem>(m_presenterItems);
            }
            // if this PIMatch is new (local PIMatch => content reference have been set ..)
            if (piMatch.ContentReference != null && piMatch.ContentReference.MatchId < 0) {
                try {
                    TxManager.Instance.StartSession();
                    TxManager.Instance.AddMatch(piMatch);
                    piMatch.UpdateContentReferences(true);
                }
                catch (Exception ex) {
                    throw new DataUpdaterException(ex.Message, ex);
                }
            }
            piMatch.AddOwner(this);
            // The lookup runs on a snapshot taken before the add. An item with the same Id is
            // replaced, and the incoming match always ends at the end of the list. Adding before
            // removing means that when the same instance is already present, its earlier entry is
            // the one removed.
            var foundPresenterItem = m_presenterItems.ToList().Find(x => x.Id == piMatch.Id);
            m_presenterItems.Add(piMatch);
            if (foundPresenterItem != null) {
                m_presenterItems.Remove(foundPresenterItem);
            }
        }

        /// <summary>
        /// Same storage and owner steps as DoAddChild, but places the match at the given index,
        /// skips the same-Id replacement and always raises the added notification.
        /// </summary>
        public override void InsertChild(int index, IPresenterItem item) {
            var pIMatch = item as PIMatch;
            if (pIMatch == null) {
                throw new PresenterModelException("PICollection.InsertChild: PIMatch expected");
            }
            // if this is new PICollection
            if (m_presenterItems == null) {
                m_presenterItems = new ObservableCollection<IPresenterItem>();
                m_readOnlyPresenterItems = new ReadOnlyObservableCollection<IPresenterItem>(m_presenterItems);
            }
            // if this PIMatch is new (local PIMatch => content reference have been set ..)
            if (pIMatch.ContentReference != null && pIMatch.ContentReference.MatchId < 0) {
                try {
                    TxManager.Instance.StartSession();
                    TxManager.Instance.AddMatch(pIMatch);
                    pIMatch.UpdateContentReferences(true);
                }
                catch (Exception ex) {
                    throw new DataUpdaterException(ex.Message, ex);
                }
            }
            pIMatch.AddOwner(this);
            m_presenterItems.Insert(index, pIMatch);
            NotifyPresenterItemAdded(pIMatch);
        }

        /// <summary>
        /// The removal notification carries the match's former index and is raised only when the
        /// match was actually in the list.
        /// </summary>
        public override bool RemoveChild(IPresenterItem item) {
            var pIMatch = item as IPresenterItemMatch;
            bool ok;
            int index = DoRemoveChild(pIMatch, out ok);
            if (ok) {
                NotifyPresenterItemRemoved(item, index);
            }
            return ok;
        }

        /// <summary>
        /// Returns the index the match had before removal, or -1 with ok false when it was absent
        /// or when no list was ever created. The index is read before Remove because it is needed
        /// for the notification.
        /// </summary>
        private int DoRemoveChild(IPresenterItemMatch piMatch, out bool ok) {
            if (piMatch == null) {
                throw new PresenterModelException("PICollection.AddChild: PIMatch expected");
            }
            if (m_presenterItems == null) {
                // A collection that never received a child has no list; this case is logged and
                // reported as not removed instead of throwing.
                LogHelper.LogInfo(TxManager.Instance.ComponentLogger, String.Format("PICollection.DoRemoveChild: m_presenterItems == null: {0}, {1}, piMatch={2}, {3}", Name, ContentReference, piMatch.Name, piMatch.ContentReference));
                ok = false;
                return -1;
            }
            piMatch.RemoveOwner(this);
            int oldIndex = m_presenterItems.IndexOf(piMatch);
            ok = m_presenterItems.Remove(piMatch);
            return oldIndex;
        }

        public override bool MoveChild(IPresenterItem item, int newIndex) {
            throw new NotImplementedException();
        }

        public override void AddChild(IPresenterItem item, bool updateDB) {
            throw new NotImplementedException("PICollection.AddChild(DB)");
        }

        public override bool RemoveChild(IPresenterItem item, bool updateDB) {
            throw new NotImplementedException("PICollection.RemoveChild(DB)");
        }

        public override bool MoveChild(IPresenterItem item, int newIndex, bool updateDB) {
            throw new NotImplementedException("PICollection.MoveChild(DB)");
        }

        #endregion

        #region Public/Protected - IPresenterItem implementation

        /// <summary>
        /// Dropping the cached rights makes the next call to GetUserCollectionBond rebuild them.
        /// </summary>
        public override void InvalidateData(PresenterItemInvalidateEnum invalidateFlags) {
            if ((invalidateFlags & PresenterItemInvalidateEnum.UserCollectionRight) != 0) {
                this.UserCollectionBond = null;
            }
        }

        public override string WebUrl {
            get {
                return null;
            }
        }

        #endregion

        #region Public/Protected - IPresenterItemCollection implementation

        /// <summary>
        /// The content reference set by the CollectionInfo constructor takes precedence over the
        /// info; with neither present the collection has no identity and reading Id throws.
        /// </summary>
        public override long Id {
            get {
                if (m_contentReference != null) {
                    return m_contentReference.CollectionId;
                } else if (m_collectionInfo != null) {
                    return m_collectionInfo.Id;
                } else {
                    throw new PresenterModelException("PICollection.Id: No data");
                }
            }
            set {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Stored collections take their name from the lazily loaded info; the collection with Id
        /// -1 has no info and shows the default local name. Any other collection whose info cannot
        /// be loaded yields null.
        /// </summary>
        public override string Name {
            get {
                if (GetCollectionInfo()) {
                    return m_collectionInfo.Name;
                } else if (Id == -1L) {
                    return DefaultLocalCollectionNameStatic;
                }
                return null;
            }
            // Empty or null names are ignored without notification. For a collection whose Id is
            // not -1 the rename goes to the database and the info is reloaded, so the getter
            // returns the stored name.
            set {
                // Normally the name should not be null or empty.
                if (!string.IsNullOrEmpty(value)) {
                    // Only modify the database, in addition to the SessionModel, if it is a local collection
                    if (Id != -1L) {
                        try {
                            TxManager.Instance.RenameCollection(this, value);
                            DoRefreshSynchronizedCollection();
                        }
                        catch (Exception ex) {
                            throw new DataUpdaterException(ex.Message, ex);
                        }
                    }
                    RaisePropertyChanged("Name");
                }
            }
        }

        public override string Description {
            get {
                return null;
            }
            set {
                throw new NotImplementedException();
            }
        }

        public override string Thumbnail {
            get {
                return null;
            }
            set {
                throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Reports complete data only while info is cached; the Id -1 collection, which never loads
        /// info, stays DataIncomplete.
        /// </summary>
        public override PresenterItemStateEnum State {
            get {
                return (m_collectionInfo != null) ? PresenterItemStateEnum.DataOk : PresenterItemStateEnum.DataIncomplete;
            }
        }

        public override bool IsUpdatingData {
            get {
                return false;
            }
        }

        public override bool IsCommentable {
            get {
                return false;
            }
            set {
                throw new NotSupportedException();
            }
        }

        public override bool IsDownloadable {
            get {
                return false;
            }
            set {
                throw new NotSupportedException();
            }
        }

        public override bool IsEmbeddable {
            get {
                return false;
            }
            set {
                throw new NotSupportedException();
            }
        }

        public override bool IsSubscribable {
            get {
                return false;
            }
            set {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Only the default local collection, Id -1, is reported as not synchronized; every other
        /// Id counts as synchronized, which also allows GetCollectionInfo to load it.
        /// </summary>
        public override bool IsSynchronized {
            get {
                if (Id == -1L) {
                    return false;
                } else {
                    return true;
                }
            }
        }

        /// <summary>
        /// Locking only flips the flag and raises IsLocked for bindings; no other code path in this
        /// class checks it.
        /// </summary>
        public override void AquireLock() {
            IsLocked = true;
        }

        public override void ReleaseLock() {
            IsLocked = false;
        }

        public override bool IsLocked {
            get {
                return m_isLocked;
            }
            set {
                m_isLocked = value;
                RaisePropertyChanged("IsLocked");
            }
        }

        /// <summary>
        /// Each match owned here loses this owner. A match whose last owner was this collection is
        /// deleted, so matches shared with other collections survive. The collection is then
        /// deleted through TxManager and dropped from the global cache.
        /// </summary>
        public override void DeleteCollection() {
            if (MatchList != null) {
                foreach (IPresenterItemMatch pIMatch in MatchList) {
                    PIMatch pluginPIMatch = pIMatch as PIMatch;
                    if (pluginPIMatch != null && pluginPIMatch.OwnerCollectionList != null && pluginPIMatch.OwnerCollectionList.Contains(this)) {
                        // If:
                        // - This collection is the only collection referencing the PIMatch, the PIMatch must be deleted in the database
                        // OR
                        // - It is already deleted in the database
                        if (pluginPIMatch.OwnerCollectionList.Count == 1) {
                            // GetMatch is called while this collection is still the match's only
                            // owner, before RemoveOwner takes that owner away.
                            pluginPIMatch.GetMatch();
                        }
                        pluginPIMatch.RemoveOwner(this);
                        if (pluginPIMatch.OwnerCollectionList == null || pluginPIMatch.OwnerCollectionList.Count == 0) {
                            pluginPIMatch.DeleteMatch();
                        }
                    }
                }
            }
            TxManager.Instance.DeleteCollection(this);
            m_presenterContext.GlobalCacheManager.PresenterDataGlobalCache.RemovePresenterItem(this);
        }

        /// <summary>
        /// Each Get method below reports whether its cached value is available. There is no source
        /// for public access, sharing url, members or promotional ids, so these are false unless a
        /// field was already set elsewhere.
        /// </summary>
        protected override bool GetHasPublicReadAccess() {
            if (m_hasPublicReadAccess != null) return true;
            // THERE is currently not public collection from the DB
            return false;
        }

        /// <summary>
        /// Builds a fixed rights set once and caches it through UserCollectionBond. Only editing a
        /// match is allowed; copying, downloading, removing, promoting, commenting and subscribing
        /// are all refused.
        /// </summary>
        protected override bool GetUserCollectionBond() {
            if (m_userCollectionBond != null) return true;
            UserCollectionRights userCollectionBond = new UserCollectionRights();
            userCollectionBond.CanCopyMatch = false;
            userCollectionBond.CanDownload = false;
            userCollectionBond.CanEditMatch = true;
            userCollectionBond.CanEditMyComment = false;
            userCollectionBond.CanPromoteMatch = false;
            userCollectionBond.CanRemoveMatch = false;
            userCollectionBond.CanSubscribe = false;
            userCollectionBond.IsSubscribed = false;
            this.UserCollectionBond = userCollectionBond;
            return true;
        }

        protected override bool GetLimitedSharingUrl() {
            if (m_limitedSharingUrl != null) return true;
            return false;
        }

        protected override bool GetSeatedMemberList() {
            if (m_seatedMemberList != null) return true;
            // THERE is currently not public collection from the DB
            return false;
        }

        protected override bool GetPromotionalMatchIdList() {
            if (m_promotionalMatchIdList != null) return true;
            // THERE is currently not public collection from the DB
            return false;
        }

        /// <summary>
        /// Set to true in the CollectionInfo constructor, so collections built from info always
        /// report access as checked.
        /// </summary>
        protected override bool GetContentAccessRight() {
            if (m_contentAccessChecked != null) return true;
            // THERE is currently no right management in the DB
            return false;
        }

        #endregion

        #region Public/Protected - IPresenterItemSynchronization implementation ..

        /// <summary>
        /// Loads info on demand only for synchronized collections; for Id -1 it never queries and
        /// returns false unless info was set directly.
        /// </summary>
        bool GetCollectionInfo() {
            if (IsSynchronized && m_collectionInfo == null) {
                m_collectionInfo = TxManager.Instance.GetCollectionInfo(Id);
            }
            return m_collectionInfo != null;
        }

        public static long DefaultRemoteDBId {
            get {
                return -1L;
            }
        }

        /// <summary>
        /// The remote id comes from the collection info; without info it falls back to -1.
        /// </summary>
        public long RemoteDBId {
            get {
                if (GetCollectionInfo()) {
                    return m_collectionInfo.RemoteDbId;
                }
                return DefaultRemoteDBId;
            }
        }

        public long RemoteChannelId {
            get {
                return TxManager.Instance.PersonalChannelId;
            }
        }

        public bool IsInSyncCollection {
            get {
                return false;
            }
        }

        /// <summary>
        /// Both -1 and 0 mean the collection has no remote counterpart. Example: RemoteDbId 0 gives
        /// false, while 42 gives true.
        /// </summary>
        public bool HasBeenSynchronized {
            get {
                return RemoteDBId != DefaultRemoteDBId
                    && RemoteDBId != 0;
            }
        }

        /// <summary>
        /// Pairs the personal channel of TxManager with the remote id; it is null until the
        /// collection has been synchronized.
        /// </summary>
        public DCPReference RemoteContentReference {
            get {
                if (!HasBeenSynchronized) {
                    return null;
                }
                return new DCPReference(RemoteChannelId, RemoteDBId);
            }
        }

        public Object CollectionFullSynchData {
            get;
            set;
        }

        /// <summary>
        /// Writes the synchronization data through the library session, then reloads the info so
        /// Name and RemoteDBId reflect the stored result.
        /// </summary>
        public void UpdateSynchronizedCollection(Object data) {
            TxManager.Instance.LibrarySession.UpdateSynchronizedCollection(Id, data);
            DoRefreshSynchronizedCollection();
        }

        /// <summary>
        /// Clears and reloads the cached info, then re-raises the properties that depend on it. For
        /// the Id -1 collection the info simply stays null, so Name falls back to the default local
        /// name.
        /// </summary>
        private void DoRefreshSynchronizedCollection() {
            m_collectionInfo = null;
            GetCollectionInfo();
            RaisePropertyChanged("Name");
            RaisePropertyChanged("RemoteDBId");
        }

        #endregion

        #region Public/Protected - fields
        /// <summary>
        /// Name shown for the collection with Id -1; the field is public and writable, so changing
        /// it affects every instance.
        /// </summary>
        static public string DefaultLocalCollectionNameStatic = "Local";
        #endregion

        #region Private/Internal - fields

        /// <summary>
        /// Cached info of a stored collection; it is set by the constructor and by Invalidate, and
        /// it is cleared and reloaded by DoRefreshSynchronizedCollection.
        /// </summary>
        internal CollectionInfo m_collectionInfo;

        private bool m_isLocked;


        #endregion

    }
}
