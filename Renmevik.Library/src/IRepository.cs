using System;
using System.Collections.Generic;
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Library
{
	/// <summary>
	/// The database of the local library: documents with int ids, the collections of each account
	/// (the local collection, -1, holds the documents linked to none), tagging templates and
	/// document locks, and the bookkeeping of their synchronisation with the cloud library.
	/// </summary>
	public interface IRepository
	{
		string MediaRootDirBasePath { get; }
		void InitializeAndOpenSession(TimeSpan timeout);
		void InitializeAndOpenSessionExtended(TimeSpan timeout, string documentBasePath);
		void CloseSession();

		void AddNewDocument(IDocument document, string serializedDocument);
		void AddNewSynchronizedDocument(IDocument document, int accountId, List<int> collectionIds);
		void UpdateDocument(IDocument document);
		void UpdateSynchronizedDocument(int documentId, IDocument document);
		void FastUpdateDocument(IDocument document, DocumentFastUpdateHint hint);
		IDocument GetDocument(int documentId, bool readOnly);
		void DeleteDocument(int documentId, bool keepMedia);
		IDocument CreateFreeDocumentFromCoreBaseString(string serializedDocument);
		MatchBasic[] SearchDocuments(SearchContext searchContext, int startIndex, int endIndex, bool includeLocal, int? accountId, int? collectionId);
		List<RGMatchExtended> GetAllDocumentsForAllAccounts();
		MatchBasic GetMatchExtendedInfoFromId(int documentId);

		bool TryLockDocument(int documentId);
		void UnlockDocument(int documentId);
		void UnlockAllDocuments();

		void AddNewTaggingTemplate(ITaggingTemplate taggingTemplate, string serializedTemplate);
		void UpdateTaggingTemplate(ITaggingTemplate taggingTemplate);
		ITaggingTemplate GetTaggingTemplate(DCPReference templateRef, bool readOnly);
		void DeleteTaggingTemplate(DCPReference templateRef);
		TaggingTemplateBasic[] SearchTaggingTemplates(SearchContext searchContext, int startIndex, int endIndex, TaggingTemplateKindEnum taggingTemplateKind);

		long AddNewCollection(int accountId, string collectionName);
		List<CollectionInfo> GetAllCollections(int accountId);
		CollectionInfo GetCollection(int accountId, int collectionId);
		ICollection GetCollection(int collectionId);
		void UpdateCollection(ICollection collection);
		void DeleteSynchronizedCollection(int collectionId);
		IDictionary<long, int> GetRemoteCollIdsToLocalMap(ICollection<long> remoteIdList);
		IDictionary<int, long> GetLocalCollIdsToRemoteMap(ICollection<int> localIdList);
		void MoveLocalDocumentToSynchronizedCollection(int documentId, int collectionId);
		void ModifyDocumentLinksToCollections(int documentId, List<int> collectionIdList);
		Dictionary<int, long> GetCollectionIdMappingForDocument(int documentId);
		void UpdateLocalLinksWithSynchData(int accountId, CollDocLinkSynchInfoSet updateSynchData);

		int AddNewSynchronizedCollection(int accountId, CollectionFullSynchData collectionFullSynchData);
		void UpdateSynchronizedCollection(int collectionId, CollectionFullSynchData collectionFullSynchData);
		void UpdateCollectionWithUploadSynchData(int collectionId, DateTimeOffset remoteSyncTC, CollUploadUpdateSynchData uploadSynchData);
		void UpdateDocumentWithUploadSynchData(IDocument document, DocUploadUpdateSynchData uploadSynchData);
		List<ItemLocalSynchInfo> EvalLocalFullSynchStatus(int accountId, SynchSnapshot snapshot);
		void MarkSynchronizationTimestamp(int accountId, SynchSnapshot snapshot);
		CollDocLinkSynchInfoSet EvalLocalCollDocLinksSynchStatus(int accountId, SynchSnapshot snapshot);
	}
}
