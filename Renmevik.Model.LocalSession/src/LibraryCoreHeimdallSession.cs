/*
 * Adapts the session interface onto one Repository object, to which most members forward,
 * narrowing long ids to the int ids the repository takes and casting untyped synchronization
 * payloads to web-service data types. The constructor creates the repository and derives the
 * default paths. StartSession opens the repository session, using the plain or the extended
 * opening depending on whether DocumentBasePath still equals the repository's media root, and
 * StopSession closes it. Document creation, cloning and file reading go through the shared Library
 * factory, which the factory initialization methods configure for every user of that factory.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml;

using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Model.Session;

namespace Renmevik.Model.LocalSession
{
    /// <summary>
    /// LibraryCore implementation of the ILibrarySession interface.
    /// </summary>
    public class LibraryCoreHeimdallSession : ILibrarySession
    {

        #region Fields

        /// <summary>
        /// Created once in the constructor and used by every document, template, collection and
        /// synchronization member below.
        /// </summary>
        private Library.IRepository m_repository;

        // PATH FIELDS
        private String m_mediaBasePath;
        /// <summary>
        /// Derived under the local application data folder; no member of this class reads it apart
        /// from its property.
        /// </summary>
        private String m_cachedMediaBasePath;
        /// <summary>
        /// Starts as the repository's media root; StartSession compares it against that root to
        /// choose how to open the session.
        /// </summary>
        private String m_documentBasePath;
        /// <summary>
        /// Derived under the roaming application data folder; no member of this class reads it
        /// apart from its property.
        /// </summary>
        private String m_dataCaptureTemplateBasePath;

        // SNAPSHOTS TIMESTAMPS
        private DateTimeOffset m_documentSnaphotTimestamp = DateTimeOffset.MinValue;
        /// <summary>
        /// Both snapshot timestamps start at DateTimeOffset.MinValue and are only stored and
        /// returned here; no member of this class updates them.
        /// </summary>
        private DateTimeOffset m_collectionSnaphotTimestamp = DateTimeOffset.MinValue;
        #endregion


       #region Construction
       // ////////////////////////////////////////////////
        public LibraryCoreHeimdallSession()
       {
            // The repository has to exist first because the document base path on the next line is
            // read from it.
            m_repository = new Repository();
            // The document base path comes from the repository, while the media path is computed
            // separately under the user's videos folder, so the two need not match.
            m_documentBasePath = m_repository.MediaRootDirBasePath;
            m_mediaBasePath = ComputeMediaRootDir();
            m_cachedMediaBasePath = ComputeCachedMediaDir();
            m_dataCaptureTemplateBasePath = ComputeDataCaptureTemplateDir(); 
        }

        #endregion Construction

       #region Path Management

      // ////////////////////////////////////////
        public string DocumentBasePath
        {
            // Changing this after construction takes effect only when StartSession runs, because
            // that is where it is compared with the repository's media root.
            get { return m_documentBasePath; }
            set { m_documentBasePath = value; }
        
        }

      // ///////////////////////////////////////
      public string MediaBasePath
        {
        // The setter only stores the value; nothing in this class recomputes or checks it.
        get { return m_mediaBasePath; }
        set { m_mediaBasePath = value; }
        
        }

       // ////////////////////////////////////////
        public string CachedMediaBasePath
        {
        get { return m_cachedMediaBasePath; }
        set { m_cachedMediaBasePath = value; }
        
        }

       // ////////////////////////////////////////
        public string DataCaptureTemplateBasePath
        {
            get { return m_dataCaptureTemplateBasePath; }
            set { m_dataCaptureTemplateBasePath = value; }

        }

        #endregion Path Management

       #region Factory
       // /////////////////////////////////////////
        public IDocumentElementFactory Factory 
        { 
            get 
            { 
                // Returns the process-wide factory, the same object the factory initialization
                // methods configure and that GetMatch and CloneDocument use to create documents.
                return Renmevik.Library.Factory.Document; 
            } 
        }
        #endregion factory

       #region Document Handling
       // ////////////////////////////////////////
        public string SerializationFilePathFromDocument(IDocument document)
        {
            return null;  
        

        }

       // ////////////////////////////////////////
       public void AddMatch(IDocument document)
        {
            // A null document is ignored; otherwise it is added with a null second argument.
            if (document != null)
            {
                m_repository.AddNewDocument(document, null);
            }
        }

        // ////////////////////////////////////////
        // The collectionIds is an IEnumareble<long> and not an IEnumerable<int>
        public void AddSynchronizedMatch(IDocument document, int accountId, List<Int64> collectionIds)
        {
            if (document != null)
            {
                // We need to convert the list of int64 to int 
                List<int> convertedList = new List<int>();

                // A null collectionIds list throws here once the document is non-null; an empty
                // list adds the document with no collection links.
                foreach (long id in collectionIds)
                {
                    // Each long id is narrowed to int because the repository takes int collection
                    // ids.
                    convertedList.Add((int)id);
                } 

                m_repository.AddNewSynchronizedDocument(document, accountId, convertedList);
            }
        }

        // ////////////////////////////////////////
        public int AddNewSynchronizedCollection(int accountId,
                                                object collectionFullSynchData)
        {
            // The 'as' cast means a payload of any other type, or null, falls through to the -1
            // result instead of throwing.
            Renmevik.LibraryCore.WebServices.CollectionFullSynchData webSynchData = collectionFullSynchData as Renmevik.LibraryCore.WebServices.CollectionFullSynchData;
            if (webSynchData != null)
            {
                return m_repository.AddNewSynchronizedCollection(accountId, webSynchData);
            }
            return -1;
        }


        // ////////////////////////////////////////
        public void Commit(IDocument document, string serializationFile)
        {
            // Only documents that already have a positive id are updated; new documents with id 0
            // go through AddMatch instead, and the serializationFile argument is not used.
            if (document != null && document.Id > 0)
            {
                m_repository.UpdateDocument(document); 
            }
        }

        public void UpdateDocumentWithSynchData(IDocument document, object uploadSynchData)
        {
            // This direct cast runs before the document check, so a payload of another type throws
            // InvalidCastException even when the document would be skipped; null passes the cast.
            Renmevik.LibraryCore.WebServices.DocUploadUpdateSynchData cURes = (Renmevik.LibraryCore.WebServices.DocUploadUpdateSynchData)uploadSynchData;
            if (document != null && document.Id > 0)
            {
                m_repository.UpdateDocumentWithUploadSynchData(document, cURes);
            }
        }


        // ////////////////////////////////////////
        public void UpdateSynchronizedDocument(int documentId, IDocument documentToUpdate)
        {
            // The id to update is taken from documentId, not from the document object, and must be
            // positive.
            if (documentToUpdate != null && documentId > 0)
            {
                m_repository.UpdateSynchronizedDocument(documentId, documentToUpdate); 
            }
        }

        // ////////////////////////////////////////
        public void UpdateCollectionWithSynchData(int collectionId, DateTimeOffset remoteSyncTC, object uploadSynchData)
        {
            // As in UpdateDocumentWithSynchData, the cast happens before the id check and throws
            // for a payload of another type.
            Renmevik.LibraryCore.WebServices.CollUploadUpdateSynchData cURes = (Renmevik.LibraryCore.WebServices.CollUploadUpdateSynchData)uploadSynchData;
            if (collectionId > 0)
            {
                m_repository.UpdateCollectionWithUploadSynchData(collectionId, remoteSyncTC, cURes);
            }
        }

        // ////////////////////////////////////////
        public void FastCommit(IDocument document, DocumentFastUpdateHint hint, string serializationFile)
        {
            // The hint is passed through so the repository can update only part of the document;
            // documents without a positive id are skipped.
            if (document != null && document.Id > 0)
            {
                m_repository.FastUpdateDocument(document,hint);
            }
            
        }

        // ////////////////////////////////////////
        public IDocument GetMatch(long matchId, string serializationFile)
        {
            // Stays null when neither branch applies, for example matchId 0 with an empty or
            // relative path.
            IDocument fetchedDocument = null;

            // A positive id wins over the file path: GetMatch(12, "C:\\a.xml") loads document 12
            // from the repository and ignores the file.
            if (matchId > 0)
            {
                // The false flag is passed unchanged to the repository; the id is narrowed to int
                // for it.
                fetchedDocument = m_repository.GetDocument((int)matchId, false);
            }
            else if (!string.IsNullOrEmpty(serializationFile) && Path.IsPathRooted(serializationFile))
            {
                // Only rooted paths are read: with matchId 0, "C:\\docs\\a.xml" is loaded into a
                // fresh factory document, while "docs\\a.xml" yields null.
                fetchedDocument = Renmevik.Library.Factory.Document.CreateDocument();
                ((Library.Data.Document)fetchedDocument).ReadFromFile(serializationFile);
            }

            return fetchedDocument;
        }

        // ////////////////////////////////////////
        public long GetMatchId(Renmevik.Library.Base.DCPReference contentReference)
        {
            // Reads the id straight from the reference; a null reference throws.
            return contentReference.MatchId;
        }

       

        // ////////////////////////////////////////
        public void RemoveMatch(long matchId)
        {
            // Any non-zero id, negative ones included, is passed on for deletion; zero is ignored.
            if (matchId != 0)
                m_repository.DeleteDocument((int)matchId, false);
        }

        // ////////////////////////////////////////
        public IDocument CloneDocument(IDocument theCloned)
        {
            // Copies a document by writing it to XML in memory and reading that XML into a new
            // factory document, so the copy shares no object references with the source.
            IDocument document;
            using (MemoryStream bufferStream = new MemoryStream())
            {
                // Both the source and the new factory document must be Library.Data.Document,
                // otherwise these casts throw InvalidCastException.
                Library.Data.Document source = (Library.Data.Document)theCloned;
                using (XmlWriter xw = XmlWriter.Create(bufferStream))
                {
                    // Disposing the writer at the end of this block flushes its output into the
                    // stream; the stream stays open for reading because XmlWriter.Create does not
                    // close it by default.
                    source.WriteXml(xw);
                }
                // Rewinding is needed because writing left the position at the end, where the
                // reader would find no XML.
                bufferStream.Seek(0, SeekOrigin.Begin);
                // The new document comes from the shared factory, so it has the same concrete type
                // as documents from GetMatch.
                document = Renmevik.Library.Factory.Document.CreateDocument();
                Library.Data.Document destination = (Library.Data.Document)document;
                using (XmlReader xr = XmlReader.Create(bufferStream))
                {
                    destination.ReadXml(xr);
                }
            };

            // The stream is disposed at this point, but the document has already been fully read
            // from it.
            return document;
        }

      

        // ////////////////////////////////////////
        public void SaveDocumentToFile(IDocument document, string serializationFile)
        {
            // Documents of any other type, and null, are silently not saved.
            Library.Data.Document doc = document as Library.Data.Document;
            if (doc != null)
                doc.SaveToFile(serializationFile);
        }

        // ////////////////////////////////////////
        public MatchBasic[] SearchMatches(SearchContext searchContext,
                                      long startIndex,
                                      long endIndex,
                                      bool includeLocal,
                                      int? accountId,
                                      int? collectionId)
        {
           
            // The start and end indexes are narrowed to int; the account and collection filters
            // are passed through unchanged, null included.
            MatchBasic[] Matches = m_repository.SearchDocuments(searchContext, (int)startIndex, (int)endIndex, includeLocal,accountId, collectionId);  
            return Matches;
        }


        // ////////////////////////////////////////
        public IEnumerable<MatchBasic> GetAllDocumentsForAllAccounts()
        {
            // Returns null rather than an empty sequence when the repository returns null.
            List<RGMatchExtended> docsFroAllAccounts = m_repository.GetAllDocumentsForAllAccounts();
            if (docsFroAllAccounts != null)
            {
                // Cast is evaluated lazily, so each element is converted only when the caller
                // enumerates the result.
                return docsFroAllAccounts.Cast<MatchBasic>();
            }
            return null;
        }


        #endregion  document_handling

       #region Tagging Template Handling
       // ////////////////////////////////////////
        public void AddTaggingTemplate(ITaggingTemplate taggingTemplate)
        {
            // Like AddMatch, a null template is ignored and the template is added with a null
            // second argument.
            if (taggingTemplate != null)
            {
                m_repository.AddNewTaggingTemplate(taggingTemplate, null);
            }
        }

      // ////////////////////////////////////////

        public void Commit(ITaggingTemplate template, string serializationFile)
        { 
            // Only templates with a positive id are updated; the serializationFile argument is not
            // used.
            if(template != null && template.Id > 0)
            {
                m_repository.UpdateTaggingTemplate(template); 
            }
        }

        /// <summary>
        /// Templates are always looked up through the repository; serializationFile is not used
        /// here.
        /// </summary>
        public ITaggingTemplate GetTaggingTemplate(DCPReference templateRef, string serializationFile)
        {
            if (templateRef != null)
            {
               // The false flag is passed unchanged to the repository.
               return m_repository.GetTaggingTemplate(templateRef,false);
           
            }
            // A null reference yields null instead of a repository call.
            return null;
        }


        // ////////////////////////////////////////
        public long GetTaggingTemplateId(DCPReference templateRef)
        {
            // Unlike GetTaggingTemplate, a null reference throws here.
            return templateRef.TaggingTemplateId;
        }


        //********************************************

        public void RemoveTaggingTemplate(DCPReference templateRef)
        {
            if (templateRef != null)
            {
               // Deletion is keyed by the whole reference, not by a numeric id.
               m_repository.DeleteTaggingTemplate(templateRef); 
            }
        }

        // ********************************
        public TaggingTemplateBasic[] SearchTaggingTemplates(SearchContext searchContext,
                                      int startIndex,
                                      int endIndex,
                                      TaggingTemplateKindEnum taggingTemplateKind)
        {
            // The index range and kind are passed through without checks.
            return m_repository.SearchTaggingTemplates( searchContext, startIndex, endIndex, taggingTemplateKind);     
        }

        #endregion Tagging Template Handling


        #region Session Control
        // ////////////////////////////////////////
        public void StartSession()
        {
            // When DocumentBasePath was not changed since construction, the session opens at the
            // repository's own root; otherwise the extended call opens it at the custom path.
            if (m_documentBasePath == m_repository.MediaRootDirBasePath)
            {
                // Both openings pass the same five-second timeout.
                m_repository.InitializeAndOpenSession(TimeSpan.FromSeconds(5));
            }
            else
            {
                m_repository.InitializeAndOpenSessionExtended(TimeSpan.FromSeconds(5), m_documentBasePath);
            }
        
        }

        // ////////////////////////////////////////
       public void StopSession()
       {
           // Called without any state check, so it does not matter here whether StartSession ran
           // first.
           m_repository.CloseSession();
       }


        #endregion Session Control

        #region Factory Initialization

        // ////////////////////////////////////////
       public void InitializeFactoryForDrawingDocument(IDrawingDocumentFactory drawingDocumentFactory)
        {
            // These factory initialization methods configure the process-wide factory, so their
            // effect reaches every session and caller using Factory.Document, not only this
            // instance.
            Renmevik.Library.Factory.Document.InitializeFactoryForDrawingDocument(drawingDocumentFactory); 
        }

      // ////////////////////////////////////////
        public void InitializeFactoryForDeviceTrackExtension(IDeviceTrackExtensionFactory deviceTrackExtensionFactory)
        {
            Renmevik.Library.Factory.Document.InitializeFactoryForDeviceTrackExtension(deviceTrackExtensionFactory);
        }


       // ////////////////////////////////////////
        public void InitializeFactoryForTaggingElements(ITaggingFactory taggingFactory)
        {
             Renmevik.Library.Factory.Document.InitializeFactoryForTaggingElements(taggingFactory);
        }

       // ////////////////////////////////////////
        public void InitializeLogger(IExternalLogger externalLogger)
        {
           
            // Passing the logger here lets the factory and the documents it builds report through
            // the caller's logger.
            Renmevik.Library.Factory.Document.InitializeLogger(externalLogger);


        }

       // ////////////////////////////////////////
       public IDocument CreateFreeDocumentFromCoreBaseString(string serializedDocument)
        {
            // The repository builds the document from the string; nothing is stored or added to
            // the library by this class.
            return m_repository.CreateFreeDocumentFromCoreBaseString(serializedDocument);
        }

        #endregion Factory Initialization


        #region  GENERIC SYNCHRO MECHANISM  

        #region  document_synchro_methods 
       // ////////////////////////////////////////
        public List<Library.ItemLocalSynchInfo> EvalLocalFullSynchStatus(int accountId, object snapshot)
        {
            // Snapshot payloads are cast directly, so an object of another type throws
            // InvalidCastException; the repository's list is returned as is.
            Renmevik.LibraryCore.WebServices.SynchSnapshot cSnapshot = (Renmevik.LibraryCore.WebServices.SynchSnapshot)snapshot;
            List<ItemLocalSynchInfo> localSynchInfoList = m_repository.EvalLocalFullSynchStatus(accountId, cSnapshot); 
            return localSynchInfoList; 
        }

       // ////////////////////////////////////////
        public void MarkSynchronizationTimestamp(int accountId, object snapshot)
        {
            // Uses the same snapshot type as EvalLocalFullSynchStatus for the same account.
            Renmevik.LibraryCore.WebServices.SynchSnapshot cSnapshot = (Renmevik.LibraryCore.WebServices.SynchSnapshot)snapshot;
            m_repository.MarkSynchronizationTimestamp(accountId, cSnapshot);
        }
        // ////////////////////////////////////////
        public DateTimeOffset DocumentSnapshotTimestamp
        {
            // Stored value only; the synchronization methods in this class do not read or set it.
            get { return m_documentSnaphotTimestamp; }
            set { m_documentSnaphotTimestamp = value; }
        }
        // ////////////////////////////////////////
        public DateTimeOffset CollectionSnapshotTimestamp
        {
            get { return m_collectionSnaphotTimestamp; }
            set { m_collectionSnaphotTimestamp = value; }
        }
        
       // ////////////////////////////////////////
        public bool TryLockDocument(long matchId)
        {
            // Returns the repository's answer as is; a true result is paired with UnlockDocument
            // for the same id.
            return  m_repository.TryLockDocument((int)matchId);
        }
       
        // ////////////////////////////////////////
        public void UnlockDocument(long matchId)
        {
            m_repository.UnlockDocument((int)matchId);
        }
        // ////////////////////////////////////////
        public void UnlockAllDocuments()
        {
            // Releases every lock at once through the repository.
            m_repository.UnlockAllDocuments();
        }
       #endregion document_synchronization

        #region  collection_management_methods 
       // ////////////////////////////////////////
        public List<CollectionInfo> GetAllCollection(int accountId)
        {
            // Returns the repository's list as is.
            return m_repository.GetAllCollections(accountId);
        }

       // ////////////////////////////////////////
        public IDictionary<long, int> GetRemoteCollIdsToLocalMap(ICollection<long> remoteIdList)
        {
            // Maps remote long collection ids to local int ids; the reverse map is
            // GetLocalCollIdsToRemoteMap.
            return m_repository.GetRemoteCollIdsToLocalMap(remoteIdList);

        }

       // ////////////////////////////////////////
        public IDictionary<int, long> GetLocalCollIdsToRemoteMap(ICollection<int> localIdList)
        {
           // Local int ids map back to remote long ids.
           return m_repository.GetLocalCollIdsToRemoteMap(localIdList);
        }

        // ////////////////////////////////////////
        public CollectionInfo GetCollectionInfo(int accountId, long collectionId)
        {
             // This overload takes an account and returns a CollectionInfo, while the
             // single-argument overload returns the collection object itself.
             return m_repository.GetCollection( accountId, (int)collectionId);
        }
        // ////////////////////////////////////////
         public Library.ICollection GetCollection(long collectionId)
        {
             // The id is narrowed to int for the repository.
             return m_repository.GetCollection((int)collectionId);
        }

        // ////////////////////////////////////////
        public void UpdateCollection(Library.ICollection coll)
         {
             // Passed through without any null or id check.
             m_repository.UpdateCollection(coll);
         }


       // ////////////////////////////////////////
        public void MoveLocalDocumentToSynchronizedCollection( long matchId,long collectionId)
        {
             // Both ids are narrowed to int; the repository performs the move.
             m_repository.MoveLocalDocumentToSynchronizedCollection((int)matchId, (int)collectionId);
        }

        // ////////////////////////////////////////
        public Dictionary<long, long> GetCollectionIdMappingForDocument(long localDocumentId)
        {
            // Always returns a dictionary, empty when the repository returns null, so callers need
            // no null check.
            Dictionary<long,long> collIdToCollIdMapping =  new Dictionary<long,long>();

            // Keys come back as int local collection ids and are widened to long when copied
            // below.
            Dictionary<int, long> mapping = m_repository.GetCollectionIdMappingForDocument((int)localDocumentId);

            if (mapping != null)
            {
                // Keys are unique in the source map, so Add cannot meet a duplicate key here.
                foreach (KeyValuePair<int, long> pair in mapping)
                { collIdToCollIdMapping.Add(pair.Key, pair.Value); }
            }

            return collIdToCollIdMapping;
        }

       // ////////////////////////////////////////
        public void ModifyDocumentLinksToCollections(long documentId, ICollection<long> collectionIdList)
        {
            // We need to convert our collection of long to a collection of int. 
            // We use a list here. 
            List<int> collectionIdIntList = new List<int>();

            // Each id is narrowed to int; a null collection list throws here, and an empty list
            // passes an empty set of links.
            foreach (var item in collectionIdList) collectionIdIntList.Add( (int)item); 
            // The document id is narrowed the same way before the call.
            m_repository.ModifyDocumentLinksToCollections((int)documentId, collectionIdIntList);
        }

        // ////////////////////////////////////////
        public long CreateNewSynchronizedCollection(int accountId, string collectionName)
        {
            // The new collection's id is returned widened to long.
            return m_repository.AddNewCollection(accountId,collectionName);
        }


        // ////////////////////////////////////////
        public MatchBasic GetMatchExtendedInfoFromId(long documentId)
        {
            // The repository result is returned as MatchBasic; the id is narrowed to int.
            return m_repository.GetMatchExtendedInfoFromId((int)documentId);
        }
      #endregion collection_management_methods

        #region collection_document_link_management 
       // ////////////////////////////////////////
        public CollDocLinkSynchInfoSet EvalLocalCollDocLinksSynchStatus(int accountId, object snapshot)
        {
            // The same direct snapshot cast as the document synchronization methods, throwing for
            // another payload type.
            Renmevik.LibraryCore.WebServices.SynchSnapshot cSnapshot = (Renmevik.LibraryCore.WebServices.SynchSnapshot)snapshot;
            return m_repository.EvalLocalCollDocLinksSynchStatus(accountId, cSnapshot); 
            
        }


       // ////////////////////////////////////////
        public void UpdateLocalLinksWithSynchData(int accountId, CollDocLinkSynchInfoSet updateSynchData)
        {
            // The link set is passed through unchanged.
            m_repository.UpdateLocalLinksWithSynchData(accountId, updateSynchData);
            
        }
       #endregion collection_document_link_management

      #region collection_synchro_management
      // ////////////////////////////////////////
       public void DeleteSynchronizedCollection(long collectionId)
        {
            // The id is narrowed to int for the repository.
            m_repository.DeleteSynchronizedCollection((int)collectionId);
        }

      // ////////////////////////////////////////
        public void UpdateSynchronizedCollection(long collectionId, object data)
        {
            // A direct cast, unlike AddNewSynchronizedCollection, so a payload of another type
            // throws instead of being ignored.
            Renmevik.LibraryCore.WebServices.CollectionFullSynchData cFull = (Renmevik.LibraryCore.WebServices.CollectionFullSynchData)data;

            // Updates the existing collection with the full data.
            m_repository.UpdateSynchronizedCollection((int)collectionId, cFull);

        }

        #endregion collection_synchro_management

        #endregion  GENERIC SYNCHRO MECHANISM 

        #region  PRIVATE HELPERS  
        // ///////////////////////////////////////////////////////
        // PATH COMPUTATION METHODS 
        // ////////////////////////////////////////
       private String ComputeMediaRootDir()
       {
       _ =  String.Empty; 
       // Gives the default for MediaBasePath: a Renmevik folder under the user's videos folder.
       return System.IO.Path.Combine( Environment.GetFolderPath(Environment.SpecialFolder.MyVideos),"Renmevik");
       }
        // ////////////////////////////////////////
        private String ComputeCachedMediaDir()
        {
        _ =  String.Empty; 
         // Nests the cache under Renmevik, then Renmevik6.1, then DocumentCache inside local
         // application data.
         return System.IO.Path.Combine(
                                       Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                                       "Renmevik",
                                       "Renmevik6.1",
                                       "DocumentCache");
        }

      // ////////////////////////////////////////
      private String ComputeDataCaptureTemplateDir()
      {
          _ = String.Empty;
          // A DataCaptureTemplates folder directly under roaming application data.
          return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "DataCaptureTemplates");
      }
      #endregion
    }

}
