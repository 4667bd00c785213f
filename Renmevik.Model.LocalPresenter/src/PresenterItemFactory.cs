/*
 * Creates presenter items for channels, collections, matches, tagging templates, scenes and
 * segments, either empty, from a content reference, or from library content objects. Each creation
 * stamps the item with the shared presenter context and attaches an extension when asked and when
 * an extension factory is set. The temporary creators add a backing library object from
 * TxManager.Instance.LibrarySession and a default name. For matches and tagging templates they
 * also mark the item dirty and create a Guid-named media folder. Load, save, clone, segment and
 * single-scene operations build on these creators.
 */
using Renmevik.Common;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Model.Presenter;
using Renmevik.Model.PresenterCommon;
using Renmevik.Model.Session;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Renmevik.Model.LocalPresenter
{
    public class PresenterItemFactory : ICommonPresenterItemFactory
    {
        #region Members

        /// <summary>
        /// May be null; every creator then skips the extension even when one is requested.
        /// </summary>
        IPresenterItemExtensionFactory m_presenterItemExtensionFactory;
        /// <summary>
        /// Assigned to every item created here and used for the media manager and the global cache;
        /// nothing checks it for null.
        /// </summary>
        IPresenterContext m_presenterContext;

        #endregion Members
        #region Constructor

        internal PresenterItemFactory(IPresenterItemExtensionFactory presenterItemExtensionFactory, IPresenterContext presenterContext)
        {
            this.m_presenterItemExtensionFactory = presenterItemExtensionFactory;
            this.m_presenterContext = presenterContext;
        }

        #endregion Constructor

        #region IPresenterItemFactory implementation

        #region IPresenterItemFactory - Create PresenterItem from content reference

        /// <summary>
        /// Same as the three-argument overload with no item context.
        /// </summary>
        public IPresenterItem CreatePresenterItem(DCPReference contentReference, bool bCreateExtension)
        {
            return this.CreatePresenterItem(contentReference, bCreateExtension, null);
        }

        /// <summary>
        /// Returns null for a null reference. Kinds are tested in a fixed order: pool, collection,
        /// match, tagging template, scene, segment. A reference flagged as more than one kind takes
        /// the first matching branch. itemContext is used only for scenes and segments, and only
        /// when it is the matching library interface; otherwise the item stays empty.
        /// </summary>
        public IPresenterItem CreatePresenterItem(DCPReference contentReference, bool bCreateExtension, object itemContext)
        {
            IPresenterItem ipiItem = null;

            if (contentReference != null)
            {
                if (contentReference.IsPool)
                {
                    ipiItem = this.CreateChannel(bCreateExtension);
                }
                else if (contentReference.IsCollection)
                {
                    ipiItem = this.CreateCollection(bCreateExtension);
                }
                else if (contentReference.IsMatch)
                {
                    ipiItem = this.CreateMatch(bCreateExtension);
                }
                else if (contentReference.IsTaggingTemplate)
                {
                    ipiItem = this.CreateTaggingTemplate(bCreateExtension);
                }
                else if (contentReference.IsScene)
                {
                    ipiItem = this.CreateScene(bCreateExtension);
                    Renmevik.Library.IScene scene = itemContext as Renmevik.Library.IScene;
                    if (scene != null)
                    {
                        (ipiItem as PIScene).Scene = scene;
                    }
                }
                else if (contentReference.IsSegment)
                {
                    ipiItem = this.CreateSegment(bCreateExtension);
                    Renmevik.Library.ISegment segment = itemContext as Renmevik.Library.ISegment;
                    if (segment != null)
                    {
                        (ipiItem as PISegment).Segment = segment;
                    }
                }
                else if (contentReference.PoolId == -1 && contentReference.CollectionId == -1 && !contentReference.IsMatch && !contentReference.IsScene && !contentReference.IsSegment)
                {
                    //fake reference
                    //it should never happens,
                    ipiItem = this.CreateCollection(bCreateExtension);
                }
                else
                {
                    // Reached when the reference matches no kind and does not have both pool and
                    // collection ids at -1; a reference with both ids at -1 became an empty
                    // collection in the branch above.
                    throw new ArgumentException("Unsupported contentReference in PresenterItemFactory.CreatePresenterItem");
                }

                // Every branch that does not throw has set ipiItem, so the reference is attached
                // to whichever item was made.
                ipiItem.ContentReference = contentReference;
            }

            return ipiItem;
        }

        public IPresenterItem CreatePresenterItem(ContentBase contentBase, bool bCreateExtension)
        {
            IPresenterItem ipiItem = null;
            // A null contentBase fails every is test and ends in the ArgumentException.
            // Collections are routed to CreateCollection(CollectionBasic, bool), which throws
            // NotSupportedException.
            if (contentBase is MatchBasic)
            {
                ipiItem = this.CreateMatch(contentBase as MatchBasic, bCreateExtension);
            }
            else if (contentBase is CollectionBasic)
            {
                ipiItem = this.CreateCollection(contentBase as CollectionBasic, bCreateExtension);
            }
            else if (contentBase is ChannelBasic)
            {
                ipiItem = this.CreateChannel(contentBase as ChannelBasic, bCreateExtension);
            }
            else if (contentBase is TaggingTemplateBasic)
            {
                ipiItem = this.CreateTaggingTemplate(contentBase as TaggingTemplateBasic, bCreateExtension);
            }
            else
            {
                throw new ArgumentException(@"Cannot CreatePresenterItem for contentBase 
          different than match/collection/channel/taggingTemplate. Argument are misssing.");
            }

            return ipiItem;
        }

        #endregion IPresenterItemFactory - Create PresenterItem from content reference

        #region IPresenterItemFactory - Create PI by contentBase

        /// <summary>
        /// Wraps the given channel; the same context-then-extension steps repeat in every creator
        /// below.
        /// </summary>
        public IPresenterItemChannel CreateChannel(ChannelBasic channelBasic, bool bCreateExtension)
        {
            PIChannel pics = new PIChannel(channelBasic);

            pics.PresenterContext = m_presenterContext;

            // The extension is built after the context is assigned, so the extension factory is
            // handed an item whose context is already set.
            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(pics);
                pics.Extension = pies;
            }
            return pics;
        }

        /// <summary>
        /// Always throws; collections are made empty, from a content reference, or from a
        /// CollectionInfo through CreateTempCollection.
        /// </summary>
        public IPresenterItemCollection CreateCollection(CollectionBasic collectionBasic, bool bCreateExtension)
        {
            //unused path
            throw new NotSupportedException("Creation of PICollection from CollectionBasic not supported");
        }

        public IPresenterItemMatch CreateMatch(MatchBasic matchBasic, bool bCreateExtension)
        {
            PIMatch pims = new PIMatch(matchBasic);

            pims.PresenterContext = m_presenterContext;


            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(pims);
                pims.Extension = pies;
            }

            return pims;
        }

        public IPresenterItemTaggingTemplate CreateTaggingTemplate(TaggingTemplateBasic taggingTemplateBasic, bool bCreateExtension)
        {
            PITaggingTemplate pitamp = new PITaggingTemplate(taggingTemplateBasic);
            pitamp.PresenterContext = m_presenterContext;

            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(pitamp);
                pitamp.Extension = pies;
            }

            return pitamp;

        }

        /// <summary>
        /// The pool, collection and match ids go straight to the PIScene constructor along with the
        /// scene data.
        /// </summary>
        public IPresenterItemScene CreateScene(SceneBasic sceneBasic, long poolId, long collectionId, long matchId, bool bCreateExtension)
        {
            PIScene piSce = new PIScene(sceneBasic, poolId, collectionId, matchId);

            piSce.PresenterContext = m_presenterContext;

            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(piSce);
                piSce.Extension = pies;
            }

            return piSce;
        }

        public IPresenterItemSegment CreateSegment(SegmentBasic segmentBasic, long poolId, long collectionId, bool bCreateExtension)
        {
            PISegment piSeg = new PISegment(segmentBasic, poolId, collectionId);

            piSeg.PresenterContext = m_presenterContext;

            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(piSeg);
                piSeg.Extension = pies;
            }

            return piSeg;
        }

        #endregion IPresenterItemFactory - Create PI by contentBase

        #region IPresenterItemFactory - Create Empty PresenterItem
        /// <summary>
        /// Create a PIChannel empty
        /// </summary>
        /// <param name="bCreateExtension">if true, create a new extension and link to the resulting PI</param>
        /// <returns>IPresenterItemChannel</returns>
        public IPresenterItemChannel CreateChannel(bool bCreateExtension)
        {
            PIChannel pics = new PIChannel();

            pics.PresenterContext = m_presenterContext;


            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(pics);
                pics.Extension = pies;
            }

            return pics;
        }

        /// <summary>
        /// Create a PICollection empty
        /// </summary>
        /// <param name="bCreateExtension">if true, create a new extension and link to the resulting PI</param>
        /// <returns>IPresenterItemCollection</returns>
        public IPresenterItemCollection CreateCollection(bool bCreateExtension)
        {
            PICollection picol = new PICollection();

            picol.PresenterContext = m_presenterContext;


            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(picol);
                picol.Extension = pies;
            }

            return picol;
        }

        /// <summary>
        /// Private overload used by CreateTempCollection to wrap a collection that already exists
        /// in the library session.
        /// </summary>
        private IPresenterItemCollection CreateCollection(bool bCreateExtension, CollectionInfo collectionInfo)
        {
            PICollection picol = new PICollection(collectionInfo);

            picol.PresenterContext = m_presenterContext;


            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(picol);
                picol.Extension = pies;
            }

            return picol;
        }

        /// <summary>
        /// Create a PIMatch empty
        /// </summary>
        /// <param name="bCreateExtension">if true, create a new extension and link to the resulting PI</param>
        /// <returns>IPresenterItemMatch</returns>
        public IPresenterItemMatch CreateMatch(bool bCreateExtension)
        {
            PIMatch pims = new PIMatch();

            pims.PresenterContext = m_presenterContext;


            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(pims);
                pims.Extension = pies;
            }

            return pims;
        }

        /// <summary>
        /// Create a PIScene empty
        /// </summary>
        /// <param name="bCreateExtension">if true, create a new extension and link to the resulting PI</param>
        /// <returns>IPresenterItemScene</returns>
        public IPresenterItemScene CreateScene(bool bCreateExtension)
        {
            PIScene piSce = new PIScene();

            piSce.PresenterContext = m_presenterContext;


            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(piSce);
                piSce.Extension = pies;
            }

            return piSce;
        }

        /// <summary>
        /// Create a PISegment empty
        /// </summary>
        /// <param name="bCreateExtension">if true, create a new extension and link to the resulting PI</param>
        /// <returns>IPresenterItemSegment</returns>
        public IPresenterItemSegment CreateSegment(bool bCreateExtension)
        {
            PISegment piSeg = new PISegment();

            piSeg.PresenterContext = m_presenterContext;


            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(piSeg);
                piSeg.Extension = pies;
            }

            return piSeg;
        }

        #endregion IPresenterItemFactory - Create Empty PresenterItem

        #region IPresenterItemFactory - Create TaggingTemplate

        public IPresenterItemTaggingTemplate CreateTaggingTemplate(bool bCreateExtension)
        {
            PITaggingTemplate piTagTemp = new PITaggingTemplate();

            piTagTemp.PresenterContext = m_presenterContext;

            if (bCreateExtension && m_presenterItemExtensionFactory != null)
            {
                IAggregatedObject pies = m_presenterItemExtensionFactory.CreateExtension(piTagTemp);
                piTagTemp.Extension = pies;
            }

            return piTagTemp;
        }

        #endregion IPresenterItemFactory - Create TaggingTemplate

        #region IPresenterItemFactory - DefaultName Setter/Checker

        /// <summary>
        /// Optional naming delegates installed by callers. CreateSegment reads the segment setter
        /// from the factory reached through the scene's context; a null setter means no name is
        /// computed there.
        /// </summary>
        public Func<IPresenterItemMatch, string> DefaultNameSetterForPIMatch { get; set; }
        public Func<IPresenterItemMatch, bool> DefaultNameCheckerForPIMatch { get; set; }

        public Func<IPresenterItemTaggingTemplate, string> DefaultNameSetterForPITaggingTemplate { get; set; }
        public Func<IPresenterItemTaggingTemplate, bool> DefaultNameCheckerForPITaggingTemplate { get; set; }

        public Func<IPresenterItemScene, string> DefaultNameSetterForPIScene { get; set; }
        public Func<IPresenterItemScene, bool> DefaultNameCheckerForPIScene { get; set; }

        public Func<IPresenterItemSegment, string> DefaultNameSetterForPISegment { get; set; }
        public Func<IPresenterItemSegment, bool> DefaultNameCheckerForPISegment { get; set; }
        #endregion IPresenterItemFactory - DefaultName Setter/Checker

        #endregion IPresenterItemFactory implementation

        #region IPresenterItemExtensionFactory member
        /// <summary>
        /// Setting null turns extension creation off for later calls; items created earlier keep
        /// their extensions.
        /// </summary>
        public IPresenterItemExtensionFactory PresenterItemExtensionFactory
        {
            get { return this.m_presenterItemExtensionFactory; }
            set { this.m_presenterItemExtensionFactory = value; }
        }
        #endregion

        #region IPresenterItemTaggingTemplateFactory implementation

        /// <summary>
        /// Defaults to the current UTC time and, through the next overload, collection id -1, so
        /// CreateTempMatch(true) ends with collectionIds {-1}.
        /// </summary>
        public IPresenterItemMatch CreateTempMatch(bool bCreateExtension)
        {
            return this.CreateTempMatch(bCreateExtension, DateTimeOffset.UtcNow);
        }

        public IPresenterItemMatch CreateTempMatch(bool bCreateExtension, DateTimeOffset createdDate)
        {
            return this.CreateTempMatch(bCreateExtension, createdDate, -1);
        }

        public IPresenterItemMatch CreateTempMatch(bool bCreateExtension, DateTimeOffset createdDate, long collectionId)
        {
            return this.CreateTempMatch(bCreateExtension, createdDate, new[] { collectionId });
        }

        /// <summary>
        /// Builds a new unsaved match in this order: library document, date, dirty registration,
        /// default name, content reference, media folder, serialization path and owner collections.
        /// Only the first id goes into the content reference, while all ids become owner
        /// collections. Example: ids {7, 9} give DCPReference(-1, 7) and owner collections 7 and 9.
        /// </summary>
        public IPresenterItemMatch CreateTempMatch(bool bCreateExtension, DateTimeOffset createdDate, System.Collections.Generic.IEnumerable<long> collectionIds)
        {
            Guard.ArgumentNull("collectionIds", collectionIds);
            // A null or empty sequence throws before anything is created, so no dirty entry or
            // folder is left behind.
            if (collectionIds.Count() == 0)
            {
                throw new PresenterModelException("collectionIds should at least contains 1 id");
            }

            // The cast holds because CreateMatch(bool) always builds a PIMatch.
            PIMatch pims = (PIMatch)this.CreateMatch(bCreateExtension);

            pims.Match = TxManager.Instance.LibrarySession.Factory.CreateDocument();
            // Stored as the UTC DateTime of the offset; 12:00 at +02:00 becomes 10:00 UTC.
            pims.Match.Date = createdDate.UtcDateTime;

            TxManager.Instance.IsDirty(pims, DBChange.CreateMatch);

            //name have to be set after date is initialized
            pims.SetDefaultName();

            //contentReference
            pims.ContentReference = new DCPReference(-1, collectionIds.ElementAt(0));
            // Links the reference to the document's Guid, the same Guid that names the media
            // folder below.
            pims.ContentReference.MatchUuid = pims.Match.Guid;

            //creation of the folder that will contain media of this asset
            string guidDirPath = m_presenterContext.MediaManager.CachedMediaDirBasePath;
            // The base directory is created on demand. The Guid subfolder is then created
            // unconditionally, since Directory.CreateDirectory does nothing when the directory
            // already exists.
            if (!System.IO.Directory.Exists(guidDirPath)) 
            {
                System.IO.Directory.CreateDirectory(guidDirPath);
            }
            string guidSubDirPath = System.IO.Path.Combine(guidDirPath, pims.Match.Guid.ToString());
            System.IO.Directory.CreateDirectory(guidSubDirPath);
            // MediaRootDir keeps the path relative to the media manager, not the absolute
            // subfolder path.
            string relativeFolder= m_presenterContext.MediaManager.GetRelativePath(guidSubDirPath);
            pims.Match.MediaRootDir = relativeFolder;

            //update
            pims.ExternalSerialization = TxManager.Instance.LibrarySession.SerializationFilePathFromDocument(pims.Match);

            // Every id is recorded as an owner collection, not just the first one used in the
            // content reference.
            pims.InitOwnerCollectionList(collectionIds);

            return pims;
        }

        public IPresenterItemScene CreateTempScene(bool bCreateExtension)
        {
            // The scene gets a library scene and a default name. Unlike matches and tagging
            // templates, it gets no dirty registration, content reference or media folder here.
            PIScene pis = (PIScene)this.CreateScene(bCreateExtension);

            pis.Scene = TxManager.Instance.LibrarySession.Factory.CreateScene();

            //set the name
            pis.SetDefaultName();

            return pis;
        }

        public IPresenterItemSegment CreateTempSegment(bool bCreateExtension)
        {
            // Same steps as CreateTempScene, using a library segment.
            PISegment pis = (PISegment)this.CreateSegment(bCreateExtension);

            pis.Segment = TxManager.Instance.LibrarySession.Factory.CreateSegment();

            //set the name
            pis.SetDefaultName();

            return pis;
        }

        public IPresenterItemCollection CreateTempCollection(bool bCreateExtension, string collectionName)
        {
            // Writes to the library session at once: creates a synchronized collection for the
            // current account with the given name, then reads its CollectionInfo back by the
            // returned id.
            long newCollectionId = TxManager.Instance.LibrarySession.CreateNewSynchronizedCollection(TxManager.Instance.AccountId, collectionName);

            CollectionInfo newCollectionInfo = TxManager.Instance.GetCollectionInfo(newCollectionId);

            return this.CreateCollection(bCreateExtension, newCollectionInfo);
        }

        public IPresenterItemTaggingTemplate CreateTempTaggingTemplate(bool bCreateExtension)
        {
            // Follows the match steps: library object, dirty registration and default name. Then a
            // content reference and a media folder are both derived from the template's Guid.
            PITaggingTemplate pitamt = (PITaggingTemplate)this.CreateTaggingTemplate(bCreateExtension);

            pitamt.TaggingTemplate = TxManager.Instance.LibrarySession.Factory.CreateTaggingTemplate();
            TxManager.Instance.IsDirty(pitamt, DBChange.CreateTaggingTemplate);

            //set the name
            pitamt.SetDefaultName();

            //contentReference
            pitamt.ContentReference = DCPReference.CreateTaggingTemplateReference(pitamt.TaggingTemplate.Guid);

            //creation of the folder that will contain media of this asset
            string guidDirPath = m_presenterContext.MediaManager.CachedMediaDirBasePath;
            if (!System.IO.Directory.Exists(guidDirPath))
            {
                System.IO.Directory.CreateDirectory(guidDirPath);
            }
            string guidSubDirPath = System.IO.Path.Combine(guidDirPath, pitamt.TaggingTemplate.Guid.ToString());
            System.IO.Directory.CreateDirectory(guidSubDirPath);
            string relativeFolder = m_presenterContext.MediaManager.GetRelativePath(guidSubDirPath);
            pitamt.TaggingTemplate.MediaRootDir = relativeFolder;


            return pitamt;
        }

        #endregion IPresenterItemTaggingTemplateFactory implementation

        #region IPresenterItemStoryboardFactory implementation
        /// <summary>
        /// Throws through Guard for a null container; the storyboard is built from the container
        /// alone, with no context or extension set here.
        /// </summary>
        public IStoryboard CreateStoryboard(IPresenterItemMatch container, bool bCreateExtension)
        {
            Guard.ArgumentNull("container", container);

            return new PIStoryboard(container);
        }

        public IDirectStoryboard CreateDirectStoryboard(bool bCreateExtension)
        {
            // Gets the factory's presenter context through an object initializer; no extension is
            // attached.
            return new PIDirectStoryboard() { PresenterContext = m_presenterContext };
        }

        #endregion IPresenterItemStoryboardFactory implementation

        #region IPresenterItemDocument implementation
        /// <summary>
        /// Clones the library document of the given match, which must be a PIMatch or the cast
        /// throws, and fills a fresh temporary match from the clone. The fresh match comes from
        /// CreateTempMatch(false), so it has no extension, collection id -1, a dirty registration
        /// and its own media folder. It is not added to the global cache.
        /// </summary>
        public IPresenterItemMatch CloneMatch_NoGlobalCache(IPresenterItemMatch document)
        {
            Guard.ArgumentNull("document", document);

            IDocument doc = TxManager.Instance.LibrarySession.CloneDocument(((PIMatch)document).Match);

            IPresenterItemMatch pidocument = CreateTempMatch(false);
            ((PIMatch)pidocument).CreateFromLibraryDocument(doc, false);

            return pidocument;
        }

        public void SaveMatch(IPresenterItemMatch document, string serializationFile)
        {
            Guard.ArgumentNull<IPresenterItemMatch>("document", document);
            Guard.ArgumentNullOrEmpty("serializationFile", serializationFile);

            // Only rooted paths are written; a relative path, or a document that is not a PIMatch,
            // returns without saving and without an error.
            if (System.IO.Path.IsPathRooted(serializationFile))
            {
                PIMatch pimatch = document as PIMatch;
                if (pimatch != null)
                {
                    TxManager.Instance.LibrarySession.SaveDocumentToFile(pimatch.Match, serializationFile);
                }
            }
        }

        /// <summary>
        /// If a match with this serialization file is already in the presenter data cache, that
        /// instance is returned and bCreateExtension has no effect. Otherwise a new match with an
        /// empty library document gets the file as its ExternalSerialization before LoadMatch is
        /// called. The new match is not added to the cache here.
        /// </summary>
        public IPresenterItemMatch LoadMatch(string serializationFile, bool bCreateExtension)
        {
            Guard.ArgumentNullOrEmpty("serializationFile", serializationFile);

            //pipeline is as followed
            //1. try to load the document based on the serialization file name in the PDG
            //2. if not found, load it directly from disk

            PIMatchSerializationFileVisitor visitor = new PIMatchSerializationFileVisitor(serializationFile);
            m_presenterContext.GlobalCacheManager.PresenterDataGlobalCache.VisitTree(visitor);

            PIMatch pimatch = visitor.FoundLoadedMatch;
            if (pimatch == null)
            {
                pimatch = (PIMatch)this.CreateMatch(bCreateExtension);
                pimatch.Match = TxManager.Instance.LibrarySession.Factory.CreateDocument();

                pimatch.ExternalSerialization = serializationFile;

                pimatch.LoadMatch();
            }

            return pimatch;
        }

        #endregion IPresenterItemDocument implementation

        #region IPresenterItemSegmentFactory implementation

        /// <summary>
        /// The segment is always created with an extension, whatever the caller wants. Cue points
        /// are set before AddSegment, and the name is chosen afterwards. A non-empty name wins;
        /// next comes the segment naming delegate of the factory reached through the scene's
        /// context, which may not be this factory. Failing both, the default name from
        /// CreateTempSegment remains.
        /// </summary>
        public IPresenterItemSegment CreateSegment(IPresenterItemScene scene, long cueIn, long cueOut, string name)
        {
            Guard.ArgumentNull<IPresenterItemScene>("scene", scene);

            IPresenterItemSegment piseg = this.CreateTempSegment(true);
            piseg.CueIn = cueIn;
            piseg.CueOut = cueOut;
            scene.AddSegment(piseg); //will set the segment into the segment collection, set mediainfo, and the dates

            //set the name at the end, PIInfo needs temporal information to be set

            if (!string.IsNullOrEmpty(name))
            {
                piseg.Name = name;
            }
            else if (scene.PresenterContext.GlobalCacheManager.PresenterItemFactory.DefaultNameSetterForPISegment != null)
            {
                piseg.Name = scene.PresenterContext.GlobalCacheManager.PresenterItemFactory.DefaultNameSetterForPISegment(piseg);
            }

            return piseg;
        }

        #endregion IPresenterItemSegmentFactory implementation


        #region IPresenterItemSceneDocumentFactory implementation

        public IPresenterItemMatch CreateSingleSceneDocument()
        {
            // Both shorthand overloads use the current UTC time; this one also uses collection id
            // -1.
            return this.CreateSingleSceneDocument(DateTimeOffset.UtcNow, -1);
        }

        public IPresenterItemMatch CreateSingleSceneDocument(long collectionId)
        {
            return CreateSingleSceneDocument(DateTimeOffset.UtcNow, collectionId);
        }

        /// <summary>
        /// Both the match and the scene are created with extensions, and the scene is added to the
        /// match. Unlike the other creators, the resulting match is registered in the global
        /// presenter data cache.
        /// </summary>
        public IPresenterItemMatch CreateSingleSceneDocument(DateTimeOffset createdDate, long collectionId)
        {
            IPresenterItemMatch pimatch = this.CreateTempMatch(true, createdDate, collectionId);

            IPresenterItemScene piscene = this.CreateTempScene(true);

            pimatch.AddScene(piscene);
            // Naming happens after AddScene, using the scene's CreatedDate as it stands once the
            // scene is in the match.
            piscene.Name = DataFormatter.CreateUniversalSortableNameFromDateTime(piscene.CreatedDate);

            m_presenterContext.GlobalCacheManager.PresenterDataGlobalCache.AddPresenterItem(pimatch, true);

            return pimatch;
        }

        #endregion IPresenterItemSceneDocumentFactory implementation


    }
}
