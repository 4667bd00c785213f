/*
 * A file-backed library session with no database behind it. Documents are written to and read from
 * files at rooted paths through the concrete Document type, and clones are made by an in-memory
 * XML round trip. Match ids are handed out in memory, one per match UUID, and are lost when the
 * session object goes away. Synchronization, collection, search, locking and tagging-template
 * operations mostly throw NotSupportedException. A few return empty results or do nothing. The
 * factory setup calls all pass through to the shared Renmevik.Library.Factory.Document.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Renmevik.Common;
using Renmevik.Library;
using Renmevik.Library.Base;
using Renmevik.Library.Data;
using Renmevik.Model.Session;
using Document = Renmevik.Library.Data.Document;


namespace Renmevik.Model.LocalSession
{
	/// <summary>
	/// Use this session where no database exists. Callers must be ready for NotSupportedException
	/// from most sync and collection members.
	/// </summary>
	public class LibraryCoreSolleniaSession : ILibrarySession
	{
		/// <summary>
		/// Maps each match UUID to the id GetMatchId gave it. It lives only as long as this
		/// instance, so a new session starts numbering again.
		/// </summary>
		private Dictionary<Guid, Int64> m_sessionIds;
		/// <summary>
		/// Holds the last id given out. It starts at 0, so the first id is 1 and 0 is never
		/// assigned.
		/// </summary>
		private Int64 m_lastMatchId;
		private string m_documentBasePath;
		private string m_mediaBasePath;
		private string m_cachedMediaBasePath;
		private string m_dataCaptureTemplateBasePath;

		public LibraryCoreSolleniaSession()
		{
			this.m_sessionIds = new Dictionary<Guid, Int64>();
		}

		public string DocumentBasePath
		{
			get
			{
				return this.m_documentBasePath;
			}
			set
			{
				this.m_documentBasePath = value;
			}
		}

		public string MediaBasePath
		{
			get
			{
				return this.m_mediaBasePath;
			}
			set
			{
				this.m_mediaBasePath = value;
			}
		}

		public string CachedMediaBasePath
		{
			get
			{
				return this.m_cachedMediaBasePath;
			}
			set
			{
				this.m_cachedMediaBasePath = value;
			}
		}

		public string DataCaptureTemplateBasePath
		{
			get
			{
				return this.m_dataCaptureTemplateBasePath;
			}
			set
			{
				this.m_dataCaptureTemplateBasePath = value;
			}
		}

		/// <summary>
		/// Returns the same static factory that the InitializeFactoryFor methods and
		/// InitializeLogger configure, so setup done through this session affects every user of
		/// that factory.
		/// </summary>
		public IDocumentElementFactory Factory
		{
			get
			{
				return Renmevik.Library.Factory.Document;
			}
		}


		/// <summary>
		/// The path is built from the document's own media folder and Guid. For example,
		/// MediaRootDir "C:\m" and Guid g give "C:\m\g.dfp".
		/// </summary>
		public string SerializationFilePathFromDocument(IDocument document)
		{
			// Generate a serialization path
			return Path.Combine(document.MediaRootDir, document.Guid + ".dfp");
		}

		/// <summary>
		/// Does nothing; in this session, ids come from GetMatchId instead.
		/// </summary>
		public void AddMatch(IDocument document)
		{
		}


		public void AddSynchronizedMatch(Renmevik.Library.IDocument document, int accountId, List<long> collectionIds)
		{
			throw new NotSupportedException("AddSynchronizedMatch not allowed without DB");
		}

		public void AddSynchronizedMatch(Renmevik.Library.IDocument document, List<long> collectionIds)
		{
			throw new NotSupportedException("AddSynchronizedMatch not allowed without DB");
		}

		public int AddNewSynchronizedCollection(int accountId, object collectionFullSynchData)
		{
			throw new NotSupportedException("AddNewSynchronizedCollection not allowed without DB");
		}

		/// <summary>
		/// Uses SaveDocumentToFile, so a null document or an empty path throws, while a relative
		/// path writes nothing and raises no error.
		/// </summary>
		public void Commit(IDocument document, string serializationFile)
		{
			this.SaveDocumentToFile(document, serializationFile);
		}

		public void CommitWithSynchData(IDocument document, object uploadSynchData)
		{
			throw new NotSupportedException("CommitWithSynchData not allowed without DB");
		}

		/// <summary>
		/// The hint is ignored and a full save is done.
		/// </summary>
		public void FastCommit(IDocument document, DocumentFastUpdateHint hint, string serializationFile)
		{
			this.SaveDocumentToFile(document, serializationFile);
		}

		/// <summary>
		/// Makes a deep copy by writing the document as XML into memory and reading it into a new
		/// document. The casts throw InvalidCastException for an IDocument that is not a Document.
		/// </summary>
		public IDocument CloneDocument(IDocument theCloned)
		{
			using (MemoryStream tempStream = new MemoryStream())
			{
				Document doc = (Document)theCloned;
				// The writer is disposed before rewinding so that its buffered XML is flushed into
				// the stream.
				using (XmlWriter writer = XmlWriter.Create(tempStream))
				{
					doc.WriteXml(writer);
				}

				// Without rewinding, the reader would start at the end of the stream and find no
				// XML.
				tempStream.Seek(0, System.IO.SeekOrigin.Begin);

				var resultDoc = Renmevik.Library.Factory.Document.CreateDocument();
				// The variable is reused to reach ReadXml on the new document, and resultDoc, the
				// same object, is returned.
				doc = (Document)resultDoc;
				using (XmlReader reader = XmlReader.Create(tempStream))
				{
					doc.ReadXml(reader);
					return resultDoc;
				}
			}
		}

		public MatchBasic[] SearchMatches(SearchContext searchContext, Int64 startIndex, Int64 endIndex, bool includeLocal, int? accountId, int? collectionId)
		{
			throw new NotSupportedException("SearchMatches not allowed without DB");
		}

		/// <summary>
		/// matchId is not used; the document comes only from the file.
		/// </summary>
		public IDocument GetMatch(Int64 matchId, string serializationFile)
		{
			Guard.ArgumentNullOrEmpty("serializationFile", serializationFile);

			// A relative path returns null instead of throwing. Callers must pass a rooted path to
			// get a document.
			if (Path.IsPathRooted(serializationFile))
			{
				IDocument document = Renmevik.Library.Factory.Document.CreateDocument();

				// Try to load the document
				Document data = document as Document;
				// If the factory's product is not a Document, an empty new document is returned
				// without reading the file.
				if (data != null)
					data.ReadFromFile(serializationFile);

				return document;
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// The same UUID always gets the same id within one session. For example, UUID A gets 1,
		/// then B gets 2, and A asked again gets 1.
		/// </summary>
		public Int64 GetMatchId(DCPReference contentReference)
		{
			Guard.ArgumentNull("contentReference", contentReference);

			Int64 matchId = 0;

			if (!m_sessionIds.TryGetValue(contentReference.MatchUuid, out matchId))
			{
				// Pre-increment: the counter moves first, so the new id is one past the last one
				// given.
				matchId = ++m_lastMatchId;
				m_sessionIds.Add(contentReference.MatchUuid, matchId);
			}

			return matchId;
		}

		/// <summary>
		/// Does nothing; the UUID-to-id entry stays in m_sessionIds.
		/// </summary>
		public void RemoveMatch(Int64 matchId)
		{
		}

		/// <summary>
		/// Null and empty checks throw before any path test. After them, a relative path, or a
		/// document that is not a Document, is skipped without error.
		/// </summary>
		public void SaveDocumentToFile(IDocument document, string serializationFile)
		{
			Guard.ArgumentNull("document", document);
			Guard.ArgumentNullOrEmpty("serializationFile", serializationFile);

			if (Path.IsPathRooted(serializationFile))
			{
				Document data = document as Document;
				if (data != null)
					data.SaveToFile(serializationFile);
			}
			
		}

		public MatchBasic[] SearchMatches(SearchContext searchContext, Int64 startIndex, Int64 endIndex)
		{
			throw new NotSupportedException("SearchMatches not allowed without DB");
		}

		public void AddTaggingTemplate(ITaggingTemplate template)
		{
			throw new NotSupportedException();
		}

		public void Commit(ITaggingTemplate template, string serializationFile)
		{
			throw new NotSupportedException();
		}

		public ITaggingTemplate GetTaggingTemplate(DCPReference templateRef, string serializationFile)
		{
			throw new NotSupportedException();
		}

		public Int64 GetTaggingTemplateId(DCPReference templateRef)
		{
			throw new NotSupportedException();
		}

		public void RemoveTaggingTemplate(DCPReference templateRef)
		{
			throw new NotSupportedException();
		}

		public TaggingTemplateBasic[] SearchTaggingTemplates(SearchContext searchContext, Int32 startIndex, Int32 endIndex, TaggingTemplateKindEnum taggingTemplateKind)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// No connection is needed, so starting and stopping the session do nothing.
		/// </summary>
		public void StartSession()
		{

		}

		public void StopSession()
		{
		}

        /// <summary>
        /// Forwards to the shared factory, so the drawing factory set here is used by documents
        /// made through Factory.
        /// </summary>
        public void InitializeFactoryForDrawingDocument(IDrawingDocumentFactory drawingDocumentFactory)
        {
            Library.Factory.Document.InitializeFactoryForDrawingDocument(drawingDocumentFactory);
        }

        public void InitializeFactoryForDeviceTrackExtension(IDeviceTrackExtensionFactory deviceTrackExtensionFactory)
        {
            Library.Factory.Document.InitializeFactoryForDeviceTrackExtension(deviceTrackExtensionFactory);
        }

        public void InitializeFactoryForTaggingElements(ITaggingFactory taggingFactory)
        {
            Library.Factory.Document.InitializeFactoryForTaggingElements(taggingFactory);
        }
		
		public void InitializeLogger(IExternalLogger externalLogger)
		{
			Library.Factory.Document.InitializeLogger(externalLogger);
		}

		public IDocument CreateFreeDocumentFromCoreBaseString(string serializedDocument)
		{
			throw new NotSupportedException();
		}

		public List<ItemLocalSynchInfo> EvalLocalFullSynchStatus(int accountId, object snapshot)
		{
			throw new NotSupportedException("EvalLocalFullSynchStatus not allowed without DB");
		}

		public void MarkSynchronizationTimestamp(int accountId, object snapshot)
		{
			throw new NotSupportedException("MarkSynchronizationTimestamp not allowed without DB");
		}
		
		public DateTimeOffset SnapshotTimestamp
		{
			get
			{
				throw new NotSupportedException("MarkSynchronizationTimestamp not allowed without DB");
			}
			set
			{
				throw new NotSupportedException("MarkSynchronizationTimestamp not allowed without DB");
			}
		}
		public DateTimeOffset DocumentSnapshotTimestamp
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}
		public DateTimeOffset CollectionSnapshotTimestamp
		{
			get
			{
				throw new NotSupportedException();
			}
			set
			{
				throw new NotSupportedException();
			}
		}

        public bool TryLockDocument(Int64 matchId)
        {
            throw new NotSupportedException();
        }
        public void UnlockDocument(Int64 matchId)
        {
            throw new NotSupportedException();
        }
        /// <summary>
        /// Unlike TryLockDocument and UnlockDocument, this returns without error. Since those
        /// throw, no lock can exist to release.
        /// </summary>
        public void UnlockAllDocuments()
        {
        }
        /// <summary>
        /// Returns a new empty list for any account, so callers see no collections rather than an
        /// exception.
        /// </summary>
        public List<CollectionInfo> GetAllCollection(int accountId)
        {
            return new List<CollectionInfo>();
        }
        public IDictionary<Int64, int> GetRemoteCollIdsToLocalMap(ICollection<Int64> remoteIdList)
        {
            throw new NotSupportedException();
        }
        public IDictionary<int, Int64> GetLocalCollIdsToRemoteMap(ICollection<int> localIdList)
        {
            throw new NotSupportedException();
        }
        public CollectionInfo GetCollectionInfo(int accountId, Int64 collectionId)
        {
            throw new NotSupportedException();
        }
        public Renmevik.Library.ICollection GetCollection(Int64 collectionId)
        {
            throw new NotSupportedException();
        }
        public void UpdateCollection(Renmevik.Library.ICollection coll)
        {
            throw new NotSupportedException();

        }
		public void MoveLocalDocumentToSynchronizedCollection(Int64 matchId, Int64 collectionId)
		{
			throw new NotSupportedException();
		}
		
		/// <summary>
		/// Returns one entry, -1 to -1, whatever localDocumentId is passed.
		/// </summary>
		public Dictionary<Int64, Int64> GetCollectionIdMappingForDocument(Int64 localDocumentId)
		{
			// In local mode, no given collection id is mapped to another one.
			// And the unique id for document is alway -1
			return new Dictionary<Int64, Int64>() { { -1, -1 } };
		}

		public MatchBasic GetMatchExtendedInfoFromId(Int64 documentId)
		{
			throw new NotSupportedException();
		}

		public void UpdateDocumentWithSynchData(IDocument document, object uploadSynchData)
		{
			throw new NotSupportedException();
		}

		public void UpdateSynchronizedDocument(int documentId, IDocument documentToUpdate)
		{
			throw new NotSupportedException();
		}

		public void UpdateCollectionWithSynchData(int collectionId, DateTimeOffset remoteSyncTC, object uploadSynchData)
		{
			throw new NotSupportedException();
		}

		public void ModifyDocumentLinksToCollections(Int64 documentId, ICollection<Int64> collectionIdList)
		{
			throw new NotSupportedException();
		}

		public Int64 CreateNewSynchronizedCollection(int accountId, string collectionName)
		{
			throw new NotSupportedException();
		}

		public CollDocLinkSynchInfoSet EvalLocalCollDocLinksSynchStatus(int accountId, object snapshot)
		{
			throw new NotSupportedException();
		}

		public void UpdateLocalLinksWithSynchData(int accountId, CollDocLinkSynchInfoSet updateSynchData)
		{
			throw new NotSupportedException();
		}

		public void DeleteSynchronizedCollection(Int64 collectionId)
		{
			throw new NotSupportedException();
		}
		
		public void UpdateSynchronizedCollection(Int64 collectionId, object data)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Throws like the other database-only members; no documents can be listed across accounts
		/// here.
		/// </summary>
		public IEnumerable<MatchBasic> GetAllDocumentsForAllAccounts()
		{
			throw new NotSupportedException();
		}
	}
}
