/*
 * Acts as the single process-wide gateway between presenter items and the library session, and
 * records which matches and tagging templates still have to be written. The session must first be
 * set once through SetLibrarySession. StartSession then starts it and registers the factories and
 * the logger adapter. Add and remove operations change the library at once and also queue the item
 * in a dirty list. Commit, FastCommit and CommitAll later write the queued items through DoCommit
 * or DoFastCommit, and Rollback and RollbackAll take them out of the queue. Most members forward
 * straight to the session without starting it; only LibrarySession and the collection methods that
 * use it start it on demand.
 */
namespace Renmevik.Model.LocalPresenter
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using Renmevik.Common;
    using Renmevik.Component.ReporterLib;
    using Renmevik.Library;
    using Renmevik.Library.Base;
    using Renmevik.Model.LibraryExtension;
    using Renmevik.Model.PresenterCommon;
    using Renmevik.Model.Session;
    using Renmevik.Model.Presenter;

    /// <summary>
    /// The object in charge to manage the modification notification.
    /// </summary>
    public sealed class TxManager
    {
        /// <summary>
        /// List of item which are dirty.
        /// </summary>
        private List<IPresenterItemMatch> m_dirtyList;

        /// <summary>
        /// Tagging templates awaiting commit, kept apart from matches so that CommitAll can write
        /// them in a second pass; IsDirty keeps each template in it at most once.
        /// </summary>
        private List<IPresenterItemTaggingTemplate> m_dirtyTemplateList;

        /// <summary>
        /// True only after every step of StartSession has succeeded; it makes StartSession and
        /// StopSession repeatable and decides whether a new ComponentLogger is passed on to the
        /// adapter.
        /// </summary>
        private bool m_isSessionStarted;

        /// <summary>
        /// Set exactly once through SetLibrarySession; it must be set before any member that
        /// forwards to it is called, because those members read the field directly.
        /// </summary>
        private Renmevik.Model.Session.ILibrarySession m_librarySession;

        /// <summary>
        /// Created in StartSession and handed to the session's logger; it is kept here so that a
        /// later ComponentLogger change can reach the library.
        /// </summary>
        private LibraryLoggerAdapter m_libraryLoggerAdapter;

        /// <summary>
        /// The logger used to report error in this component.
        /// </summary>
        private IComponentLogger m_componentLogger;

        /// <summary>
        /// Private Constructor
        /// </summary>
        private TxManager()
        {
            // AccountId starts at 0 and scopes synchronized adds, match searches and collection
            // queries made through this instance.
            this.AccountId = 0;
            this.PersonalChannelId = -1;
            // Both dirty lists start empty and live as long as the singleton, so items queued and
            // not committed stay queued across calls.
            this.m_dirtyList    = new List<IPresenterItemMatch>();
            this.m_dirtyTemplateList = new List<IPresenterItemTaggingTemplate>();
        }
        
        /// <summary>
        /// Gets the static instance
        /// </summary>
        public static TxManager Instance
        {
            // The instance is created on the first read of this property, because the nested class
            // is only initialized when it is first touched.
            get { return Nested.s_instance; }
        }
        
        /// <summary>
        /// Gets or sets the account id
        /// </summary>
        public int AccountId { get; set; }

        public long PersonalChannelId { get; set; }

        /// <summary>
        /// Gets or sets the logger for the component.
        /// </summary>
        public IComponentLogger ComponentLogger
        {
            get
            {
                return m_componentLogger; 
            }
            set
            {
                m_componentLogger = value;
                // Before the session has started there is no adapter yet; StartSession then copies
                // the current logger into the new adapter, so the order of setting the logger and
                // starting the session does not matter.
                if (m_isSessionStarted && m_libraryLoggerAdapter != null)
                {
                    m_libraryLoggerAdapter.ComponentLogger = m_componentLogger;
                }
            }
        }

        /// <summary>
        /// Gets or sets the media manager for the sesssion initialization
        /// </summary>
        public IMediaManager MediaManager { get; set; }

        /// <summary>
        /// Gets the document base path
        /// </summary>
        public string DocumentBasePath
        {
            // Reads from the session without starting it, so SetLibrarySession must already have
            // been called; the same holds for the two path properties below.
            get { return this.m_librarySession.DocumentBasePath; }
        }

        /// <summary>
        /// Gets the media base path
        /// </summary>
        public string MediaBasePath
        {
            get { return this.m_librarySession.MediaBasePath; }
        }

        /// <summary>
        /// Gets the cached media base path
        /// </summary>
        public string CachedMediaBasePath
        {
            get { return this.m_librarySession.CachedMediaBasePath; }
        }

        /// <summary>
        /// Get the librarySession
        /// </summary>
        public Renmevik.Model.Session.ILibrarySession LibrarySession
        {
            get
            {
                // Starts the session on demand; after the first successful start StartSession
                // returns at once, so repeated reads are cheap.
                this.StartSession();
                return m_librarySession;
            }
        }

        /// <summary>
        /// Marks the match as dirty.
        /// </summary>
        /// <param name="match"></param>
        public void IsDirty(IPresenterItemMatch match, DBChange change)
        {
            // The change is logged on every call, including calls for an item that is already
            // queued.
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB change: " + change.ToString(), 0);

            // A match already in the list is not added again, so CommitAll writes it once however
            // many changes were reported.
            if (!this.m_dirtyList.Contains(match))
            {
                this.m_dirtyList.Add(match);
            }
        }

        /// <summary>
        /// Marks the template as dirty.
        /// </summary>
        /// <param name="template"></param>
        public void IsDirty(IPresenterItemTaggingTemplate template, DBChange change)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB change: " + change.ToString(), 0);

            if (!this.m_dirtyTemplateList.Contains(template))
            {
                this.m_dirtyTemplateList.Add(template);
            }
        }

        /// <summary>
        /// Sets the library session.
        /// </summary>
        /// <param name="librarySession">The library session</param>
        public void SetLibrarySession(Renmevik.Model.Session.ILibrarySession librarySession)
        {
            // Once a session is set it cannot be replaced, even by the same instance; the second
            // call throws NotSupportedException.
            if (this.m_librarySession != null)
            {
                throw new NotSupportedException("Couldn't change the session on-the-fly");
            }
            
            // Guard.ArgumentNull checks the argument and hands it back, so the check and the
            // assignment happen in one step; the same pattern is used in the commit methods.
            this.m_librarySession = Guard.ArgumentNull("librarySession", librarySession);
        }

        /// <summary>
        /// Adds a match to the library.
        /// </summary>
        /// <param name="match">The match.</param>
        public void AddMatch(Renmevik.Model.Presenter.IPresenterItemMatch match)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB AddMatch", 0);
            // Only PIMatch items reach the library here, but every match, whatever its type, is
            // still queued by the IsDirty call at the end.
            PIMatch localMatch = match as PIMatch;

            if (localMatch != null)
            {
                // Handle synchronized collection
                if (match.ContentReference != null && match.ContentReference.CollectionId != -1)
                {
                    List<long> collectionIdList = new List<long>();
                    collectionIdList.Add(match.ContentReference.CollectionId);
                    // A default name is given only on the synchronized path and only when the
                    // match has no name yet; a plain add keeps an empty name.
                    if (string.IsNullOrEmpty(localMatch.Match.Name))
                    {
                        localMatch.SetDefaultName();
                    }
                    m_librarySession.AddSynchronizedMatch(localMatch.Match, AccountId, collectionIdList);
                }
                else
                {
                    m_librarySession.AddMatch(localMatch.Match);
                }
            }
            // Queuing the match lets a later Commit or CommitAll write its content through
            // DoCommit after the add.
            IsDirty(match, DBChange.AddMatch);
        }

        /// <summary>
        /// Removes a match from the library.
        /// </summary>
        /// <param name="match"></param>
        public void RemoveMatch(Renmevik.Model.Presenter.IPresenterItemMatch match)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB RemoveMatch", 0);
            PIMatch localMatch = match as PIMatch;

            if (localMatch != null)
            {
                // The library row is found through the MatchId of the content reference, not
                // through the match object itself.
                m_librarySession.RemoveMatch(localMatch.ContentReference.MatchId);
            }
            // The removed match is still queued, so a later Commit or CommitAll also hands it to
            // DoCommit.
            IsDirty(match, DBChange.RemoveMatch);
        }

       
        /// <summary>
        /// Removes by id alone: nothing is queued, so there is nothing for a later commit to pick
        /// up.
        /// </summary>
        public void RemoveMatch(long matchId)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB RemoveMatch(id)", 0);
            m_librarySession.RemoveMatch(matchId);
        }

        /// <summary>
        /// Works like AddMatch without the synchronized collection branch: non-PITaggingTemplate
        /// items are only queued.
        /// </summary>
        public void AddTaggingTemplate(Renmevik.Model.Presenter.IPresenterItemTaggingTemplate template)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB AddTaggingTemplate", 0);
            PITaggingTemplate localTemplate = template as PITaggingTemplate;

            if (localTemplate != null)
            {
                m_librarySession.AddTaggingTemplate(localTemplate.TaggingTemplate);
            }
            IsDirty(template, DBChange.AddTaggingTemplate);
        }

        public void RemoveTaggingTemplate(Renmevik.Model.Presenter.IPresenterItemTaggingTemplate template)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB RemoveTaggingTemplate", 0);
            PITaggingTemplate localTemplate = template as PITaggingTemplate;

            if (localTemplate != null)
            {
                // Templates are removed through their content reference rather than through a
                // numeric id.
                m_librarySession.RemoveTaggingTemplate(localTemplate.ContentReference);
            }
            IsDirty(template, DBChange.RemoveTaggingTemplate);
        }

        /// <summary>
        /// Goes through the LibrarySession property, which starts the session if needed; the
        /// deletion is immediate and nothing is queued.
        /// </summary>
        public void DeleteCollection(IPresenterItemCollection collection)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB DeleteCollection", 0);
            PICollection localCollection = collection as PICollection;

            if (localCollection != null)
            {
                Instance.LibrarySession.DeleteSynchronizedCollection(localCollection.Id);
            }
        }
                
        /// <summary>
        /// Fetches the library collection, sets the new name and a UTC modified time, and writes it
        /// straight back with UpdateCollection; no commit step is involved.
        /// </summary>
        public void RenameCollection(IPresenterItemCollection collection, string name)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB RenameCollection", 0);

                PICollection localCollection = collection as PICollection;

                if (localCollection != null)
                {
                    Renmevik.Library.ICollection tmpCollection = Instance.LibrarySession.GetCollection(localCollection.Id);
                    tmpCollection.Name = name;
                    tmpCollection.ModifiedDate = System.DateTime.UtcNow;
                    Instance.LibrarySession.UpdateCollection(tmpCollection);
                }
        }
        /// <summary>
        /// Commit an item to the database.
        /// </summary>
        /// <param name="match">The item to commit.</param>
        public void Commit(Renmevik.Model.Presenter.IPresenterItemMatch match)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB commit", 0);
            // A null match throws through Guard before the lookup; a match that is not queued is
            // ignored, so a second Commit in a row does nothing.
            if (this.m_dirtyList.Contains(Guard.ArgumentNull("match", match)))
            {
                // The match leaves the queue before it is written, so if DoCommit throws, the
                // match is no longer queued.
                this.m_dirtyList.Remove(match);
                this.DoCommit(match);
            }
        }

        /// <summary>
        /// Writes only the part named by the hint, and keeps the match queued unless the hint
        /// covers the whole match. For example, a segment-added hint leaves the match queued so
        /// that a later full Commit still writes it, while a match-modify hint removes it; a null
        /// hint keeps it queued and is passed on as null.
        /// </summary>
        public void FastCommit(Renmevik.Model.Presenter.IPresenterItemMatch match, DocumentFastUpdateHint hint)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB fast commit", 0);
            if (this.m_dirtyList.Contains(Guard.ArgumentNull("match", match)))
            {
                if (hint != null && hint.Element == DocumentFastUpdateHint.UpdatedElementKind.Match)
                {
                    this.m_dirtyList.Remove(match);
                }

                this.DoFastCommit(match, hint);
            }
        }

        public void Commit(Renmevik.Model.Presenter.IPresenterItemTaggingTemplate template)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB commit", 0);
            // Same rules as the match Commit: null throws, an unqueued template is ignored, and
            // the template leaves the queue before DoCommit runs.
            if (this.m_dirtyTemplateList.Contains(Guard.ArgumentNull("template", template)))
            {
                this.m_dirtyTemplateList.Remove(template);
                this.DoCommit(template);
            }
        }

        /// <summary>
        /// Commit all the dirty items.
        /// </summary>
        public void CommitAll()
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB commit", 0);
            // Every queued match is written and the list is cleared only afterwards; if one write
            // throws, Clear is not reached and all matches stay queued, including those already
            // written.
            this.m_dirtyList.ForEach(x => this.DoCommit(x));
            this.m_dirtyList.Clear();

            // Templates are written only after all matches have been written successfully.
            this.m_dirtyTemplateList.ForEach(x => this.DoCommit(x));
            this.m_dirtyTemplateList.Clear();
        }

        /// <summary>
        /// Resets all the item modifications.
        /// </summary>
        /// <param name="match"></param>
        public void Rollback(Renmevik.Model.Presenter.IPresenterItemMatch match)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager Rollback", 0);

            // A null match throws; otherwise the match leaves the queue only if it was queued, and
            // then DoRollback is called for it.
            if (this.m_dirtyList.Contains(Guard.ArgumentNull("match", match)))
            {
                this.m_dirtyList.Remove(match);
                this.DoRollback(match);
            }
        }

        /// <summary>
        /// Resets all the item modifications.
        /// </summary>
        public void RollbackAll()
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager RollbackAll", 0);
            // Only matches are handled here; queued templates stay in their list.
            this.m_dirtyList.ForEach(x => this.DoRollback(x));
            this.m_dirtyList.Clear();
        }

        /// <summary>
        /// Start a session to the library.
        /// </summary>
        public void StartSession()
        {
            // If any step below throws, the flag stays false, so the next call runs the whole
            // sequence again from the session start.
            if (this.m_isSessionStarted == false)
            {
                try
                {
                    // The session is started before any factory or logger is registered with it.
                    this.m_librarySession.StartSession();

                    this.m_librarySession.InitializeFactoryForDrawingDocument(new DrawingDocumentWrapperFactory());
                    // The data overlay factory is set on the library's Document factory class
                    // rather than on the session.
                    Renmevik.Library.Factory.Document.InitializeFactoryForDataOverlay(new DrawingDocumentWrapperFactory());
                    // The media manager is read at this moment, so MediaManager has to be set
                    // before the session is started.
                    this.m_librarySession.InitializeFactoryForDeviceTrackExtension(new DeviceTrackExtensionFactory(this.MediaManager));
                    this.m_librarySession.InitializeFactoryForTaggingElements(new TaggingPanelWrapperFactory());
                    // The adapter takes the logger current at start-up; the ComponentLogger setter
                    // passes on later changes.
                    this.m_libraryLoggerAdapter = new LibraryLoggerAdapter() { ComponentLogger = this.ComponentLogger };
                    this.m_librarySession.InitializeLogger(this.m_libraryLoggerAdapter);
                    // Unlocking every document is the last step, after the session is fully set
                    // up.
                    this.m_librarySession.UnlockAllDocuments();
                }
                catch (Exception exception)
                {
                    // Wrap the exception in a known error
                    throw new PresenterModelException(exception.Message, exception);
                }

                // The flag is set only after every step above has succeeded.
                this.m_isSessionStarted = true;
            }
        }

        /// <summary>
        /// Ends a session to the library.
        /// </summary>
        public void StopSession()
        {
            // Calling this when no session has started does nothing; if the library stop throws,
            // the flag stays true, so the call can be retried.
            if (this.m_isSessionStarted)
            {
                try
                {
                    this.m_librarySession.StopSession();
                }
                catch (Exception exception)
                {
                    // Wrap the exception in a known error
                    throw new PresenterModelException(exception.Message, exception);
                }

                this.m_isSessionStarted = false;
            }
        }


        /// <summary>
        /// Returns null for items that are not PIMatch. Otherwise the document is loaded from an
        /// external file when the match has one, and by its library id when it does not.
        /// </summary>
        public Renmevik.Library.IDocument GetMatch(Renmevik.Model.Presenter.IPresenterItemMatch match)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB GetMatch", 0);

            Renmevik.Library.IDocument matchDoc = null;

            PIMatch localMatch = match as PIMatch;

            if (localMatch != null)
            {
                string externalSerialization = localMatch.ExternalSerialization;

                if (!string.IsNullOrEmpty(externalSerialization))
                {
                    // Don't re-qualify the document path if it's already fully qualified 
                    if (!Path.IsPathRooted(externalSerialization))
                    {
                        // A rooted path such as C:\docs\a.xml is kept as it is, while a relative
                        // one such as docs\a.xml is turned into a full path by the media manager
                        // of the match's presenter context.
                        externalSerialization = localMatch.PresenterContext.MediaManager.GetFullDocumentPath(externalSerialization);
                    }

                    // Pass -1 for the document Id so when can recover in case of a failure to load from the corrupted extenal document
                    matchDoc = m_librarySession.GetMatch(-1, externalSerialization);
                }
                else
                {
                    // Without an external file, the match is loaded by the MatchId of its content
                    // reference, and the empty or null path is passed through unchanged.
                    matchDoc = m_librarySession.GetMatch(localMatch.ContentReference.MatchId, externalSerialization);
                }
            }

            return matchDoc;
        }

        public Renmevik.Library.IDocument GetMatch(long matchId)
        {
            // Loads by id only, passing null as the external path.
            return m_librarySession.GetMatch(matchId, null);
        }

        public MatchBasic GetMatchExtendedInfoFromId(long matchId)
        {
            return m_librarySession.GetMatchExtendedInfoFromId(matchId);
        }

        public MatchBasic[] SearchMatches(Renmevik.Model.Session.ISessionManager sessionManager, SearchContext searchContext, long startIndex, long endIndex, bool includeLocal, long? collectionId)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB SearchMatches", 0);


            // Narrows the optional collection id to int while keeping null as null; for example,
            // 5L becomes 5, and the cast is unchecked by default, so a value above int.MaxValue
            // wraps around.
            int? tmpCollectionId = collectionId == null ? null : (int?)collectionId.Value;

            // The search is limited to the current AccountId, and the range is passed to the
            // session as given.
            return m_librarySession.SearchMatches(searchContext, startIndex, endIndex, includeLocal, AccountId, tmpCollectionId);
        }


        public IEnumerable<MatchBasic> GetAllDocumentsForAllAccounts()
        {
            return m_librarySession.GetAllDocumentsForAllAccounts();
        }

        public long GetMatchId(DCPReference contentReference)
        {
            return m_librarySession.GetMatchId(contentReference);
        }


        /// <summary>
        /// Returns null for items that are not PITaggingTemplate; otherwise the template is loaded
        /// through its content reference, together with the resolved external path when there is
        /// one.
        /// </summary>
        public ITaggingTemplate GetTaggingTemplate(IPresenterItemTaggingTemplate template)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB GetTemplate", 0);

            Renmevik.Library.ITaggingTemplate taggingTemplate = null;

            PITaggingTemplate localTemplate = template as PITaggingTemplate;

            if (localTemplate != null)
            {
                string externalSerialization = localTemplate.ExternalSerialization;

                if (!string.IsNullOrEmpty(externalSerialization))
                {
                    // Don't re-qualify the document path if it's already fully qualified 
                    if (!Path.IsPathRooted(externalSerialization))
                    {
                        externalSerialization = localTemplate.PresenterContext.MediaManager.GetFullDocumentPath(externalSerialization);
                    }

                    // Both branches make the same call; they differ only in whether the path was
                    // first made absolute.
                    taggingTemplate = m_librarySession.GetTaggingTemplate(localTemplate.ContentReference, externalSerialization);
                }
                else
                {
                    taggingTemplate = m_librarySession.GetTaggingTemplate(localTemplate.ContentReference, externalSerialization);
                }
            }

            return taggingTemplate;
        }

        public long GetTaggingTemplateId(DCPReference contentReference)
        {
            return m_librarySession.GetTaggingTemplateId(contentReference);
        }


        public TaggingTemplateBasic[] SearchTaggingTemplates(SearchContext searchContext, int startIndex, int endIndex, TaggingTemplateKindEnum taggingTemplateKind)
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB SearchTaggingTemplates", 0);

            return m_librarySession.SearchTaggingTemplates(searchContext, startIndex, endIndex, taggingTemplateKind);
        }

        public List<CollectionInfo> GetAllCollection()
        {
            LogHelper.LogVerbose(this.ComponentLogger, "TxManager DB GetAllCollection", 0);

            // Only collections of the current AccountId are listed.
            return m_librarySession.GetAllCollection(AccountId);
        }

        public Renmevik.Library.CollectionInfo GetCollectionInfo(long collectionId)
        {
            // The lookup is scoped to the current AccountId as well as the collection id.
            return m_librarySession.GetCollectionInfo(AccountId, collectionId);           
        }

        public Dictionary<long, long> GetCollectionIdMappingForDocument(long localDocumentId)
        {
            return m_librarySession.GetCollectionIdMappingForDocument(localDocumentId);
        }

        public void MoveLocalDocumentToSynchronizedCollection(long matchId, long collectionId)
        {
            m_librarySession.MoveLocalDocumentToSynchronizedCollection(matchId, collectionId);
        }

        public void ModifyDocumentLinksToCollections(long documentId, ICollection<long> collectionIdList)
        {
            m_librarySession.ModifyDocumentLinksToCollections(documentId, collectionIdList);
        }

        /// <summary>
        /// Commits an item to the library.
        /// </summary>
        /// <param name="match">The match to commit</param>
        private void DoCommit(Model.Presenter.IPresenterItemMatch match)
        {
            // Non-PIMatch items are skipped silently, so queued items of other types are simply
            // dropped when the queue is cleared.
            PIMatch localMatch = match as PIMatch;

            if (localMatch != null)
            {
                // Get external serialization
                string externalSerialization = localMatch.ExternalSerialization;

                // A relative external path is made absolute with the same rule as in GetMatch; an
                // empty or null path is passed to the session unchanged.
                if (!string.IsNullOrEmpty(externalSerialization))
                {
                    // Don't re-qualify the document path if it's already fully qualified 
                    if (!Path.IsPathRooted(externalSerialization))
                    {
                        externalSerialization = localMatch.PresenterContext.MediaManager.GetFullDocumentPath(externalSerialization);
                    }
                }

                m_librarySession.Commit(localMatch.Match, externalSerialization);
            }
        }

        private void DoFastCommit(Model.Presenter.IPresenterItemMatch match, DocumentFastUpdateHint hint)
        {
            PIMatch localMatch = match as PIMatch;

            if (localMatch != null)
            {
                string externalSerialization = localMatch.ExternalSerialization;

                if (!string.IsNullOrEmpty(externalSerialization))
                {
                    // Don't re-qualify the document path if it's already fully qualified 
                    if (!Path.IsPathRooted(externalSerialization))
                    {
                        externalSerialization = localMatch.PresenterContext.MediaManager.GetFullDocumentPath(externalSerialization);
                    }
                }

                // The hint goes to the library as given, null included, together with the resolved
                // external path.
                m_librarySession.FastCommit(localMatch.Match, hint, externalSerialization);
            }
        }

        private void DoCommit(Model.Presenter.IPresenterItemTaggingTemplate template)
        {
            PITaggingTemplate localTemplate = template as PITaggingTemplate;

            if (localTemplate != null)
            {
                // Get external serialization
                string externalSerialization = localTemplate.ExternalSerialization;

                // Same path rule as for matches: only a non-empty relative path is resolved
                // through the template's media manager.
                if (!string.IsNullOrEmpty(externalSerialization))
                {
                    // Don't re-qualify the document path if it's already fully qualified 
                    if (!Path.IsPathRooted(externalSerialization))
                    {
                        externalSerialization = localTemplate.PresenterContext.MediaManager.GetFullDocumentPath(externalSerialization);
                    }
                }

                m_librarySession.Commit(localTemplate.TaggingTemplate, externalSerialization);
            }
        }

        /// <summary>
        /// Reset the modification of a match
        /// </summary>
        /// <param name="match"></param>
        private void DoRollback(IPresenterItemMatch match)
        {
        }

        /// <summary>
        /// Definition of a singleton using the nested class pattern
        /// </summary>
        private class Nested
        {
            /// <summary>
            /// The unique instance.
            /// </summary>
            internal static readonly TxManager s_instance = new TxManager();

            /// <summary>
            /// The empty static constructor keeps the compiler from marking the class
            /// beforefieldinit, so s_instance is created only when Nested is first accessed.
            /// </summary>
            static Nested()
            {
            }
        }
    }
}
