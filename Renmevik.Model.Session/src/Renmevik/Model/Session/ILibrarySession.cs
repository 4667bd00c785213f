using System;
using System.Collections.Generic;
using Renmevik.Library;
using Renmevik.Library.Base;

namespace Renmevik.Model.Session
{
    /// <summary>
    /// A session on a library store: its documents (matches), tagging templates, collections,
    /// document locks and synchronisation state. The synchronisation data of the cloud library
    /// service travel as object.
    /// </summary>
    public interface ILibrarySession
    {
        string DocumentBasePath { get; set; }
        string MediaBasePath { get; set; }
        string CachedMediaBasePath { get; set; }
        string DataCaptureTemplateBasePath { get; set; }
        IDocumentElementFactory Factory { get; }

        string SerializationFilePathFromDocument(IDocument document);
        void AddMatch(IDocument document);
        void AddSynchronizedMatch(IDocument document, int accountId, List<long> collectionIds);
        int AddNewSynchronizedCollection(int accountId, object collectionFullSynchData);
        void Commit(IDocument document, string serializationFile);
        void UpdateDocumentWithSynchData(IDocument document, object uploadSynchData);
        void UpdateSynchronizedDocument(int documentId, IDocument documentToUpdate);
        void UpdateCollectionWithSynchData(int collectionId, DateTimeOffset remoteSyncTC, object uploadSynchData);
        void FastCommit(IDocument document, DocumentFastUpdateHint hint, string serializationFile);
        IDocument GetMatch(long matchId, string serializationFile);
        long GetMatchId(DCPReference contentReference);
        void RemoveMatch(long matchId);
        IDocument CloneDocument(IDocument theCloned);
        void SaveDocumentToFile(IDocument document, string serializationFile);
        MatchBasic[] SearchMatches(SearchContext searchContext, long startIndex, long endIndex, bool includeLocal, int? accountId, int? collectionId);
        IEnumerable<MatchBasic> GetAllDocumentsForAllAccounts();

        void AddTaggingTemplate(ITaggingTemplate taggingTemplate);
        void Commit(ITaggingTemplate template, string serializationFile);
        ITaggingTemplate GetTaggingTemplate(DCPReference templateRef, string serializationFile);
        long GetTaggingTemplateId(DCPReference templateRef);
        void RemoveTaggingTemplate(DCPReference templateRef);
        TaggingTemplateBasic[] SearchTaggingTemplates(SearchContext searchContext, int startIndex, int endIndex, TaggingTemplateKindEnum taggingTemplateKind);

        void StartSession();
        void StopSession();

        void InitializeFactoryForDrawingDocument(IDrawingDocumentFactory drawingDocumentFactory);
        void InitializeFactoryForDeviceTrackExtension(IDeviceTrackExtensionFactory deviceTrackExtensionFactory);
        void InitializeFactoryForTaggingElements(ITaggingFactory taggingFactory);
        void InitializeLogger(IExternalLogger externalLogger);
        IDocument CreateFreeDocumentFromCoreBaseString(string serializedDocument);

        List<ItemLocalSynchInfo> EvalLocalFullSynchStatus(int accountId, object snapshot);
        void MarkSynchronizationTimestamp(int accountId, object snapshot);
        DateTimeOffset DocumentSnapshotTimestamp { get; set; }
        DateTimeOffset CollectionSnapshotTimestamp { get; set; }
        bool TryLockDocument(long matchId);
        void UnlockDocument(long matchId);
        void UnlockAllDocuments();

        List<CollectionInfo> GetAllCollection(int accountId);
        IDictionary<long, int> GetRemoteCollIdsToLocalMap(ICollection<long> remoteIdList);
        IDictionary<int, long> GetLocalCollIdsToRemoteMap(ICollection<int> localIdList);
        CollectionInfo GetCollectionInfo(int accountId, long collectionId);
        Library.ICollection GetCollection(long collectionId);
        void UpdateCollection(Library.ICollection coll);
        void MoveLocalDocumentToSynchronizedCollection(long matchId, long collectionId);
        Dictionary<long, long> GetCollectionIdMappingForDocument(long localDocumentId);
        void ModifyDocumentLinksToCollections(long documentId, ICollection<long> collectionIdList);
        long CreateNewSynchronizedCollection(int accountId, string collectionName);
        MatchBasic GetMatchExtendedInfoFromId(long documentId);
        CollDocLinkSynchInfoSet EvalLocalCollDocLinksSynchStatus(int accountId, object snapshot);
        void UpdateLocalLinksWithSynchData(int accountId, CollDocLinkSynchInfoSet updateSynchData);
        void DeleteSynchronizedCollection(long collectionId);
        void UpdateSynchronizedCollection(long collectionId, object data);
    }
}
