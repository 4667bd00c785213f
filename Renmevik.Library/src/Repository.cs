/*
 * The local library's database: an embedded SQLite file (Library.db) in the document folder.
 * Each document and tagging template is stored whole, as the XML of its data class, next to the
 * columns that listings and searches read. A document belongs to the collections it is linked to;
 * a document linked to none is in the local collection (-1). Every statement takes its values as
 * parameters. One connection serves the session; calls are serialized on it.
 * Synchronisation: an item (document or collection of an account) is in step with its cloud copy
 * (same RemoteId) unless one side changed after the account's last synchronisation of that item
 * type (SynchState, the server's time of the snapshot of the last pass without error; each sync job
 * stamps what it writes with that time). A synchronised item deleted here is remembered
 * (DeletedItems) until the cloud no longer holds it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Mono.Data.Sqlite;
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Library
{
	public class Repository : IRepository
	{
		private const string DATABASE_FILE_NAME = "Library.db";

		private const string SCHEMA =
			"CREATE TABLE IF NOT EXISTS Documents (Id INTEGER PRIMARY KEY AUTOINCREMENT, Uuid TEXT NOT NULL, Name TEXT, " +
			"Description TEXT, Thumbnail TEXT, ThumbnailRemote TEXT, Trailer TEXT, Date INTEGER, ModifiedDate INTEGER, " +
			"AnnotationCount INTEGER, SceneCount INTEGER, SegmentCount INTEGER, MediaSize INTEGER, VideoDuration INTEGER, " +
			"RemoteId INTEGER, Locked INTEGER NOT NULL DEFAULT 0, Body TEXT);" +
			"CREATE TABLE IF NOT EXISTS Collections (Id INTEGER PRIMARY KEY AUTOINCREMENT, AccountId INTEGER, Name TEXT, " +
			"ModifiedDate INTEGER, RemoteId INTEGER NOT NULL DEFAULT -1);" +
			"CREATE TABLE IF NOT EXISTS DocumentLinks (DocumentId INTEGER NOT NULL, CollectionId INTEGER NOT NULL, " +
			"PRIMARY KEY (DocumentId, CollectionId));" +
			"CREATE TABLE IF NOT EXISTS TaggingTemplates (Id INTEGER PRIMARY KEY AUTOINCREMENT, Uuid TEXT NOT NULL, Name TEXT, " +
			"Description TEXT, Thumbnail TEXT, Kind INTEGER, CreationDate INTEGER, ModifiedDate INTEGER, Body TEXT);" +
			"CREATE TABLE IF NOT EXISTS SynchState (AccountId INTEGER NOT NULL, ItemType INTEGER NOT NULL, SynchTS INTEGER NOT NULL, " +
			"PRIMARY KEY (AccountId, ItemType));" +
			"CREATE TABLE IF NOT EXISTS DeletedItems (ItemType INTEGER NOT NULL, RemoteId INTEGER NOT NULL, PRIMARY KEY (ItemType, RemoteId));";

		private const string DOCUMENT_COLUMNS =
			"Id, Name, Description, Thumbnail, ThumbnailRemote, Trailer, Date, ModifiedDate, AnnotationCount, SceneCount, " +
			"SegmentCount, MediaSize, VideoDuration, Body, " +
			"(SELECT MIN(CollectionId) FROM DocumentLinks WHERE DocumentId = Documents.Id) AS CollectionId";

		private readonly object m_lock = new object();
		private SqliteConnection m_connection;

		public Repository()
		{
			MediaRootDirBasePath = Path.Combine(
				Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Renmevik", "Renmevik6.1", "Library");
		}

		/// <summary>
		/// The default folder of the documents and of the database.
		/// </summary>
		public string MediaRootDirBasePath { get; private set; }

		#region Session

		public void InitializeAndOpenSession(TimeSpan timeout)
		{
			InitializeAndOpenSessionExtended(timeout, MediaRootDirBasePath);
		}

		/// <summary>
		/// Opens (creating it if needed) the database of the folder; waits at most timeout for
		/// another user of the file to let it go.
		/// </summary>
		public void InitializeAndOpenSessionExtended(TimeSpan timeout, string documentBasePath)
		{
			lock (m_lock)
			{
				if (m_connection != null)
				{
					return;
				}
				Directory.CreateDirectory(documentBasePath);
				var connection = new SqliteConnection("Data Source=" + Path.Combine(documentBasePath, DATABASE_FILE_NAME) + ";Version=3;");
				connection.Open();
				try
				{
					using (var command = connection.CreateCommand())
					{
						command.CommandText = "PRAGMA busy_timeout = " + (int)timeout.TotalMilliseconds + ";" + SCHEMA;
						command.ExecuteNonQuery();
					}
				}
				catch
				{
					connection.Dispose();
					throw;
				}
				m_connection = connection;
			}
		}

		public void CloseSession()
		{
			lock (m_lock)
			{
				if (m_connection != null)
				{
					m_connection.Dispose();
					m_connection = null;
				}
			}
		}

		#endregion

		#region Documents

		public void AddNewDocument(IDocument document, string serializedDocument)
		{
			AddNewSynchronizedDocument(document, 0, null);
		}

		public void AddNewSynchronizedDocument(IDocument document, int accountId, List<int> collectionIds)
		{
			lock (m_lock)
			{
				using (var transaction = Connection.BeginTransaction())
				{
					long id = Scalar("INSERT INTO Documents (Uuid) VALUES (@uuid); SELECT last_insert_rowid();",
						"@uuid", document.Guid.ToString());
					((Document)document).SetDatabaseId(id);
					WriteDocument(document);
					foreach (int collectionId in collectionIds ?? new List<int>())
					{
						Execute("INSERT OR IGNORE INTO DocumentLinks (DocumentId, CollectionId) VALUES (@d, @c)", "@d", id, "@c", collectionId);
					}
					transaction.Commit();
				}
			}
		}

		public void UpdateDocument(IDocument document)
		{
			lock (m_lock)
			{
				WriteDocument(document);
			}
		}

		public void UpdateSynchronizedDocument(int documentId, IDocument document)
		{
			lock (m_lock)
			{
				((Document)document).SetDatabaseId(documentId);
				WriteDocument(document);
			}
		}

		/// <summary>
		/// The document is stored whole: the hint tells what changed, the row is rewritten.
		/// </summary>
		public void FastUpdateDocument(IDocument document, DocumentFastUpdateHint hint)
		{
			UpdateDocument(document);
		}

		public IDocument GetDocument(int documentId, bool readOnly)
		{
			lock (m_lock)
			{
				string body = (string)ScalarObject("SELECT Body FROM Documents WHERE Id = @id", "@id", documentId);
				if (body == null)
				{
					return null;
				}
				IDocument document = ReadDocument(body);
				((Document)document).SetDatabaseId(documentId);
				return document;
			}
		}

		public void DeleteDocument(int documentId, bool keepMedia)
		{
			lock (m_lock)
			{
				Execute("INSERT OR IGNORE INTO DeletedItems (ItemType, RemoteId) SELECT @type, RemoteId FROM Documents WHERE Id = @id AND RemoteId > 0; " +
					"DELETE FROM DocumentLinks WHERE DocumentId = @id; DELETE FROM Documents WHERE Id = @id",
					"@type", SynchSnapshot.DocumentItemType, "@id", documentId);
			}
		}

		/// <summary>
		/// A document read from its XML, which is not in the database.
		/// </summary>
		public IDocument CreateFreeDocumentFromCoreBaseString(string serializedDocument)
		{
			IDocument document = ReadDocument(serializedDocument);
			((Document)document).SetDatabaseId(0);
			return document;
		}

		/// <summary>
		/// The documents of a collection (collectionId), and, when includeLocal, those of the local
		/// collection; with no collection, those of every collection too. The results from
		/// startIndex to endIndex (both included; endIndex below startIndex: to the last).
		/// </summary>
		public MatchBasic[] SearchDocuments(SearchContext searchContext, int startIndex, int endIndex, bool includeLocal, int? accountId, int? collectionId)
		{
			string linked = collectionId.HasValue
				? "Id IN (SELECT DocumentId FROM DocumentLinks WHERE CollectionId = @collection)"
				: "Id IN (SELECT DocumentId FROM DocumentLinks)";
			string where = includeLocal
				? "(" + linked + " OR Id NOT IN (SELECT DocumentId FROM DocumentLinks))"
				: linked;
			string order;
			switch (searchContext != null && searchContext.SortingContext != null ? searchContext.SortingContext.SortOrder : SortingContext.SortOrderEnum.ByModifiedDateTime)
			{
				case SortingContext.SortOrderEnum.ByName:
					order = "Name COLLATE NOCASE, Id";
					break;
				case SortingContext.SortOrderEnum.ByAddDateTime:
					order = "Id DESC";
					break;
				default:
					order = "ModifiedDate DESC, Id DESC";
					break;
			}
			int limit = endIndex >= startIndex ? endIndex - startIndex + 1 : -1;
			lock (m_lock)
			{
				return ReadMatches("SELECT " + DOCUMENT_COLUMNS + " FROM Documents WHERE " + where + " ORDER BY " + order + " LIMIT @limit OFFSET @offset",
					"@collection", collectionId ?? 0, "@limit", limit, "@offset", Math.Max(startIndex, 0)).ToArray();
			}
		}

		public List<RGMatchExtended> GetAllDocumentsForAllAccounts()
		{
			lock (m_lock)
			{
				return ReadMatches("SELECT " + DOCUMENT_COLUMNS + " FROM Documents ORDER BY Id");
			}
		}

		public MatchBasic GetMatchExtendedInfoFromId(int documentId)
		{
			lock (m_lock)
			{
				return ReadMatches("SELECT " + DOCUMENT_COLUMNS + " FROM Documents WHERE Id = @id", "@id", documentId).FirstOrDefault();
			}
		}

		#endregion

		#region Locks

		/// <summary>
		/// Takes the document's lock; false when someone holds it.
		/// </summary>
		public bool TryLockDocument(int documentId)
		{
			lock (m_lock)
			{
				return Execute("UPDATE Documents SET Locked = 1 WHERE Id = @id AND Locked = 0", "@id", documentId) == 1;
			}
		}

		public void UnlockDocument(int documentId)
		{
			lock (m_lock)
			{
				Execute("UPDATE Documents SET Locked = 0 WHERE Id = @id", "@id", documentId);
			}
		}

		public void UnlockAllDocuments()
		{
			lock (m_lock)
			{
				Execute("UPDATE Documents SET Locked = 0");
			}
		}

		#endregion

		#region Tagging templates

		public void AddNewTaggingTemplate(ITaggingTemplate taggingTemplate, string serializedTemplate)
		{
			lock (m_lock)
			{
				long id = Scalar("INSERT INTO TaggingTemplates (Uuid) VALUES (@uuid); SELECT last_insert_rowid();",
					"@uuid", taggingTemplate.Guid.ToString());
				((TaggingTemplate)taggingTemplate).SetDatabaseId(id);
				WriteTaggingTemplate(taggingTemplate);
			}
		}

		public void UpdateTaggingTemplate(ITaggingTemplate taggingTemplate)
		{
			lock (m_lock)
			{
				WriteTaggingTemplate(taggingTemplate);
			}
		}

		/// <summary>
		/// The template named by its local id, or else by its uuid; null when there is none.
		/// </summary>
		public ITaggingTemplate GetTaggingTemplate(DCPReference templateRef, bool readOnly)
		{
			lock (m_lock)
			{
				using (var command = Command("SELECT Id, Body FROM TaggingTemplates WHERE Id = @id OR (@id <= 0 AND Uuid = @uuid)",
					"@id", templateRef.TaggingTemplateId, "@uuid", templateRef.TaggingTemplateUuid.ToString()))
				using (var reader = command.ExecuteReader())
				{
					if (!reader.Read())
					{
						return null;
					}
					var template = (TaggingTemplate)DocumentFactory.Instance.CreateTaggingTemplate();
					using (var xmlReader = XmlReader.Create(new StringReader(reader.GetString(1))))
					{
						template.ReadXml(xmlReader);
					}
					template.SetDatabaseId(reader.GetInt64(0));
					return template;
				}
			}
		}

		public void DeleteTaggingTemplate(DCPReference templateRef)
		{
			lock (m_lock)
			{
				Execute("DELETE FROM TaggingTemplates WHERE Id = @id OR (@id <= 0 AND Uuid = @uuid)",
					"@id", templateRef.TaggingTemplateId, "@uuid", templateRef.TaggingTemplateUuid.ToString());
			}
		}

		/// <summary>
		/// The templates of that kind, sorted as the search asks, from startIndex to endIndex.
		/// </summary>
		public TaggingTemplateBasic[] SearchTaggingTemplates(SearchContext searchContext, int startIndex, int endIndex, TaggingTemplateKindEnum taggingTemplateKind)
		{
			string order = searchContext != null && searchContext.SortingContext != null && searchContext.SortingContext.SortOrder == SortingContext.SortOrderEnum.ByName
				? "Name COLLATE NOCASE, Id"
				: "ModifiedDate DESC, Id DESC";
			int limit = endIndex >= startIndex ? endIndex - startIndex + 1 : -1;
			var templates = new List<TaggingTemplateBasic>();
			lock (m_lock)
			{
				using (var command = Command("SELECT Id, Name, Description, Thumbnail, Kind, CreationDate, ModifiedDate FROM TaggingTemplates " +
					"WHERE Kind = @kind ORDER BY " + order + " LIMIT @limit OFFSET @offset",
					"@kind", (int)taggingTemplateKind, "@limit", limit, "@offset", Math.Max(startIndex, 0)))
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						templates.Add(new TaggingTemplateBasic
						{
							Id = reader.GetInt64(0),
							Name = GetString(reader, 1),
							Description = GetString(reader, 2),
							Thumbnail = GetString(reader, 3),
							Kind = (TaggingTemplateKindEnum)reader.GetInt32(4),
							CreationDate = new DateTimeOffset(reader.GetInt64(5), TimeSpan.Zero),
							ModifiedDate = new DateTimeOffset(reader.GetInt64(6), TimeSpan.Zero)
						});
					}
				}
			}
			return templates.ToArray();
		}

		#endregion

		#region Collections

		public long AddNewCollection(int accountId, string collectionName)
		{
			lock (m_lock)
			{
				return Scalar("INSERT INTO Collections (AccountId, Name, ModifiedDate) VALUES (@account, @name, @date); SELECT last_insert_rowid();",
					"@account", accountId, "@name", collectionName, "@date", DateTime.UtcNow.Ticks);
			}
		}

		public List<CollectionInfo> GetAllCollections(int accountId)
		{
			lock (m_lock)
			{
				return ReadCollections("SELECT Id, Name, RemoteId, ModifiedDate FROM Collections WHERE AccountId = @account ORDER BY Id",
					"@account", accountId);
			}
		}

		public CollectionInfo GetCollection(int accountId, int collectionId)
		{
			lock (m_lock)
			{
				return ReadCollections("SELECT Id, Name, RemoteId, ModifiedDate FROM Collections WHERE AccountId = @account AND Id = @id",
					"@account", accountId, "@id", collectionId).FirstOrDefault();
			}
		}

		public ICollection GetCollection(int collectionId)
		{
			lock (m_lock)
			{
				CollectionInfo info = ReadCollections("SELECT Id, Name, RemoteId, ModifiedDate FROM Collections WHERE Id = @id",
					"@id", collectionId).FirstOrDefault();
				return info == null ? null : new Collection { Id = info.Id, Name = info.Name, ModifiedDate = info.ModifiedDate };
			}
		}

		public void UpdateCollection(ICollection collection)
		{
			var stored = (Collection)collection;
			lock (m_lock)
			{
				Execute("UPDATE Collections SET Name = @name, ModifiedDate = @date WHERE Id = @id",
					"@name", stored.Name, "@date", stored.ModifiedDate.Ticks, "@id", stored.Id);
			}
		}

		/// <summary>
		/// Deletes the collection; its documents stay, without the link to it.
		/// </summary>
		public void DeleteSynchronizedCollection(int collectionId)
		{
			lock (m_lock)
			{
				Execute("INSERT OR IGNORE INTO DeletedItems (ItemType, RemoteId) SELECT @type, RemoteId FROM Collections WHERE Id = @id AND RemoteId > 0; " +
					"DELETE FROM DocumentLinks WHERE CollectionId = @id; DELETE FROM Collections WHERE Id = @id",
					"@type", SynchSnapshot.CollectionItemType, "@id", collectionId);
			}
		}

		public IDictionary<long, int> GetRemoteCollIdsToLocalMap(ICollection<long> remoteIdList)
		{
			var map = new Dictionary<long, int>();
			lock (m_lock)
			{
				foreach (long remoteId in remoteIdList)
				{
					object id = ScalarObject("SELECT Id FROM Collections WHERE RemoteId = @remote", "@remote", remoteId);
					if (id != null)
					{
						map[remoteId] = Convert.ToInt32(id);
					}
				}
			}
			return map;
		}

		public IDictionary<int, long> GetLocalCollIdsToRemoteMap(ICollection<int> localIdList)
		{
			var map = new Dictionary<int, long>();
			lock (m_lock)
			{
				foreach (int localId in localIdList)
				{
					object remoteId = ScalarObject("SELECT RemoteId FROM Collections WHERE Id = @id", "@id", localId);
					if (remoteId != null)
					{
						map[localId] = Convert.ToInt64(remoteId);
					}
				}
			}
			return map;
		}

		public void MoveLocalDocumentToSynchronizedCollection(int documentId, int collectionId)
		{
			lock (m_lock)
			{
				Execute("INSERT OR IGNORE INTO DocumentLinks (DocumentId, CollectionId) VALUES (@d, @c)", "@d", documentId, "@c", collectionId);
			}
		}

		/// <summary>
		/// Links the document to those collections only (-1 and unknown ids: none).
		/// </summary>
		public void ModifyDocumentLinksToCollections(int documentId, List<int> collectionIdList)
		{
			lock (m_lock)
			{
				using (var transaction = Connection.BeginTransaction())
				{
					Execute("DELETE FROM DocumentLinks WHERE DocumentId = @d", "@d", documentId);
					foreach (int collectionId in collectionIdList)
					{
						Execute("INSERT OR IGNORE INTO DocumentLinks (DocumentId, CollectionId) SELECT @d, Id FROM Collections WHERE Id = @c",
							"@d", documentId, "@c", collectionId);
					}
					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// The local ids of the document's collections to their cloud ids; the local collection
		/// (-1 to -1) for a document linked to none.
		/// </summary>
		public Dictionary<int, long> GetCollectionIdMappingForDocument(int documentId)
		{
			var map = new Dictionary<int, long>();
			lock (m_lock)
			{
				using (var command = Command("SELECT Collections.Id, Collections.RemoteId FROM DocumentLinks JOIN Collections " +
					"ON Collections.Id = DocumentLinks.CollectionId WHERE DocumentLinks.DocumentId = @d", "@d", documentId))
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						map[reader.GetInt32(0)] = reader.GetInt64(1);
					}
				}
			}
			if (map.Count == 0)
			{
				map[-1] = -1;
			}
			return map;
		}

		/// <summary>
		/// Applies the links that a synchronisation found: documents join the collections of the
		/// cloud ids of LocalToCreate and leave those of LocalToDelete.
		/// </summary>
		public void UpdateLocalLinksWithSynchData(int accountId, CollDocLinkSynchInfoSet updateSynchData)
		{
			foreach (KeyValuePair<int, ICollection<long>> toCreate in updateSynchData.LocalToCreate)
			{
				foreach (int collectionId in GetRemoteCollIdsToLocalMap(toCreate.Value).Values)
				{
					MoveLocalDocumentToSynchronizedCollection(toCreate.Key, collectionId);
				}
			}
			lock (m_lock)
			{
				foreach (KeyValuePair<int, List<int>> toDelete in updateSynchData.LocalToDelete)
				{
					foreach (int collectionId in toDelete.Value)
					{
						Execute("DELETE FROM DocumentLinks WHERE DocumentId = @d AND CollectionId = @c", "@d", toDelete.Key, "@c", collectionId);
					}
				}
			}
		}

		#endregion

		#region Synchronisation

		/// <summary>
		/// A collection of the account made from its cloud copy; answers its local id.
		/// </summary>
		public int AddNewSynchronizedCollection(int accountId, CollectionFullSynchData collectionFullSynchData)
		{
			lock (m_lock)
			{
				return (int)Scalar("INSERT INTO Collections (AccountId, Name, ModifiedDate, RemoteId) VALUES (@account, @name, @date, @remote); " +
					"SELECT last_insert_rowid();", "@account", accountId, "@name", collectionFullSynchData.Name,
					"@date", UtcTicks(collectionFullSynchData.ModifiedDate), "@remote", collectionFullSynchData.RemoteDBId);
			}
		}

		/// <summary>
		/// The collection takes the name and modified date of its cloud copy.
		/// </summary>
		public void UpdateSynchronizedCollection(int collectionId, CollectionFullSynchData collectionFullSynchData)
		{
			lock (m_lock)
			{
				Execute("UPDATE Collections SET Name = @name, ModifiedDate = @date, RemoteId = @remote WHERE Id = @id",
					"@name", collectionFullSynchData.Name, "@date", UtcTicks(collectionFullSynchData.ModifiedDate),
					"@remote", collectionFullSynchData.RemoteDBId, "@id", collectionId);
			}
		}

		/// <summary>
		/// The collection was sent to the cloud at remoteSyncTC: it takes that time as modified date,
		/// and the id of its new cloud copy when there is one (uploadSynchData, null for an update).
		/// </summary>
		public void UpdateCollectionWithUploadSynchData(int collectionId, DateTimeOffset remoteSyncTC, CollUploadUpdateSynchData uploadSynchData)
		{
			lock (m_lock)
			{
				Execute("UPDATE Collections SET ModifiedDate = @date, RemoteId = COALESCE(@remote, RemoteId) WHERE Id = @id",
					"@date", remoteSyncTC.UtcTicks, "@remote", uploadSynchData != null ? (object)uploadSynchData.RemoteDBId : null, "@id", collectionId);
			}
		}

		/// <summary>
		/// The document was sent to the cloud: it takes the id, the modified date and the media folder
		/// of its copy there; its links to its files there (named in that folder) become addresses.
		/// </summary>
		public void UpdateDocumentWithUploadSynchData(IDocument document, DocUploadUpdateSynchData uploadSynchData)
		{
			var stored = (Document)document;
			stored.ForeignCBSId = uploadSynchData.RemoteDBId;
			stored.ModifiedDate = uploadSynchData.ModifiedDate;
			stored.MediaRootDirRemote = uploadSynchData.MediaRootDir;
			if (!string.IsNullOrEmpty(uploadSynchData.MediaRootDirUrl))
			{
				new DocumentMediaProcessor().RemapRemoteMedia(stored, uploadSynchData.MediaRootDirUrl);
			}
			lock (m_lock)
			{
				WriteDocument(document);
			}
		}

		/// <summary>
		/// What each side must do with the items of the snapshot's type: an item held on one side only
		/// is to be created on the other, or deleted where it is left when the other side deleted it (a
		/// deletion here gives way to a cloud edit made after the last synchronisation); an item held on
		/// both sides and changed on one or both after the last synchronisation is to be updated.
		/// The account's items are its collections and the documents they hold.
		/// </summary>
		public List<ItemLocalSynchInfo> EvalLocalFullSynchStatus(int accountId, SynchSnapshot snapshot)
		{
			var result = new List<ItemLocalSynchInfo>();
			lock (m_lock)
			{
				long lastSynch = LastSynchronizationTicks(accountId, snapshot.ItemType);
				List<LocalSynchItem> localItems = ReadLocalSynchItems(accountId, snapshot.ItemType);
				var deleted = new HashSet<long>(ReadColumn<long>("SELECT RemoteId FROM DeletedItems WHERE ItemType = @type", "@type", snapshot.ItemType));
				SynchItemInfo[] remoteItems = snapshot.Items ?? new SynchItemInfo[0];
				foreach (SynchItemInfo remote in remoteItems)
				{
					LocalSynchItem local = localItems.FirstOrDefault(i => i.RemoteId == remote.RemoteDBId);
					bool remoteChanged = UtcTicks(remote.ModifiedDate) > lastSynch;
					ItemLocalSynchInfo.SynchStatusEnum status;
					if (local == null)
					{
						status = deleted.Contains(remote.RemoteDBId) && !remoteChanged
							? ItemLocalSynchInfo.SynchStatusEnum.RemoteMustBeDeleted
							: ItemLocalSynchInfo.SynchStatusEnum.NotLocal;
					}
					else if (remoteChanged)
					{
						status = local.ModifiedTicks > lastSynch
							? ItemLocalSynchInfo.SynchStatusEnum.LocalAndRemoteBothEdited
							: ItemLocalSynchInfo.SynchStatusEnum.LocalMustBeUpdated;
					}
					else if (local.ModifiedTicks > lastSynch)
					{
						status = ItemLocalSynchInfo.SynchStatusEnum.RemoteMustBeUpdated;
					}
					else
					{
						continue;
					}
					result.Add(NewSynchInfo(local == null ? 0 : local.Id, remote.RemoteDBId, status,
						local == null ? remote.CollectionIds : local.RemoteCollectionIds));
				}
				var remoteIds = new HashSet<long>(remoteItems.Select(i => i.RemoteDBId));
				foreach (LocalSynchItem local in localItems.Where(i => i.IsOfAccount && !remoteIds.Contains(i.RemoteId)))
				{
					result.Add(local.RemoteId > 0
						? NewSynchInfo(local.Id, local.RemoteId, ItemLocalSynchInfo.SynchStatusEnum.LocalMustBeDeleted, local.RemoteCollectionIds)
						: NewSynchInfo(local.Id, 0, ItemLocalSynchInfo.SynchStatusEnum.NotRemote, local.RemoteCollectionIds));
				}
			}
			return result;
		}

		/// <summary>
		/// The pass of the snapshot ended without error: its time becomes the account's last
		/// synchronisation of that item type, and deleted items that the cloud no longer holds are
		/// forgotten.
		/// </summary>
		public void MarkSynchronizationTimestamp(int accountId, SynchSnapshot snapshot)
		{
			lock (m_lock)
			{
				using (var transaction = Connection.BeginTransaction())
				{
					Execute("INSERT OR REPLACE INTO SynchState (AccountId, ItemType, SynchTS) VALUES (@account, @type, @ts)",
						"@account", accountId, "@type", snapshot.ItemType, "@ts", snapshot.SynchUTCTSRemote.UtcTicks);
					var remoteIds = new HashSet<long>((snapshot.Items ?? new SynchItemInfo[0]).Select(i => i.RemoteDBId));
					foreach (long remoteId in ReadColumn<long>("SELECT RemoteId FROM DeletedItems WHERE ItemType = @type", "@type", snapshot.ItemType))
					{
						if (!remoteIds.Contains(remoteId))
						{
							Execute("DELETE FROM DeletedItems WHERE ItemType = @type AND RemoteId = @remote", "@type", snapshot.ItemType, "@remote", remoteId);
						}
					}
					transaction.Commit();
				}
			}
		}

		/// <summary>
		/// Where the links between the documents held on both sides and the account's synchronised
		/// collections differ, the cloud's links win when its copy of the document changed after the
		/// last synchronisation, else the local links do.
		/// </summary>
		public CollDocLinkSynchInfoSet EvalLocalCollDocLinksSynchStatus(int accountId, SynchSnapshot snapshot)
		{
			var set = new CollDocLinkSynchInfoSet { SynchUTCTSRemote = snapshot.SynchUTCTSRemote };
			lock (m_lock)
			{
				long lastSynch = LastSynchronizationTicks(accountId, SynchSnapshot.DocumentItemType);
				List<LocalSynchItem> localItems = ReadLocalSynchItems(accountId, SynchSnapshot.DocumentItemType);
				Dictionary<long, int> localCollectionIds = ReadCollectionIdsByRemoteId(accountId);
				foreach (SynchItemInfo remote in snapshot.Items ?? new SynchItemInfo[0])
				{
					LocalSynchItem local = localItems.FirstOrDefault(i => i.RemoteId == remote.RemoteDBId);
					if (local == null)
					{
						continue;
					}
					bool remoteWins = UtcTicks(remote.ModifiedDate) > lastSynch;
					long[] remoteLinks = remote.CollectionIds ?? new long[0];
					List<long> localLinks = local.RemoteCollectionIds.Where(id => id > 0).ToList();
					foreach (long collectionId in remoteLinks.Except(localLinks))
					{
						if (remoteWins)
						{
							AddLink(set.LocalToCreate, local.Id, collectionId, () => new List<long>());
						}
						else
						{
							AddLink(set.RemoteToDelete, remote.RemoteDBId, collectionId, () => new List<long>());
						}
					}
					foreach (long collectionId in localLinks.Except(remoteLinks))
					{
						if (remoteWins)
						{
							AddLink(set.LocalToDelete, local.Id, localCollectionIds[collectionId], () => new List<int>());
						}
						else
						{
							AddLink(set.RemoteToCreate, remote.RemoteDBId, collectionId, () => new List<long>());
						}
					}
				}
			}
			return set;
		}

		/// <summary>
		/// A document or collection as the synchronisation compares it: whether it belongs to the
		/// account (a collection of it, or a document that one holds) and the cloud ids of the
		/// account's collections that hold it.
		/// </summary>
		private class LocalSynchItem
		{
			public int Id;
			public long RemoteId;
			public long ModifiedTicks;
			public bool IsOfAccount;
			public List<long> RemoteCollectionIds = new List<long>();
		}

		private List<LocalSynchItem> ReadLocalSynchItems(int accountId, int itemType)
		{
			var items = new Dictionary<int, LocalSynchItem>();
			string sql = itemType == SynchSnapshot.CollectionItemType
				? "SELECT Id, RemoteId, ModifiedDate, AccountId = @account FROM Collections"
				: "SELECT Id, RemoteId, ModifiedDate, EXISTS (SELECT 1 FROM DocumentLinks JOIN Collections ON Collections.Id = DocumentLinks.CollectionId " +
					"WHERE DocumentLinks.DocumentId = Documents.Id AND Collections.AccountId = @account) FROM Documents";
			using (var command = Command(sql, "@account", accountId))
			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					var item = new LocalSynchItem
					{
						Id = reader.GetInt32(0),
						RemoteId = reader.IsDBNull(1) ? 0 : reader.GetInt64(1),
						ModifiedTicks = reader.IsDBNull(2) ? 0 : reader.GetInt64(2),
						IsOfAccount = reader.GetInt32(3) != 0
					};
					items[item.Id] = item;
				}
			}
			if (itemType == SynchSnapshot.DocumentItemType)
			{
				using (var command = Command("SELECT DocumentLinks.DocumentId, Collections.RemoteId FROM DocumentLinks JOIN Collections " +
					"ON Collections.Id = DocumentLinks.CollectionId WHERE Collections.AccountId = @account", "@account", accountId))
				using (var reader = command.ExecuteReader())
				{
					while (reader.Read())
					{
						items[reader.GetInt32(0)].RemoteCollectionIds.Add(reader.GetInt64(1));
					}
				}
			}
			return items.Values.ToList();
		}

		private Dictionary<long, int> ReadCollectionIdsByRemoteId(int accountId)
		{
			var ids = new Dictionary<long, int>();
			using (var command = Command("SELECT RemoteId, Id FROM Collections WHERE AccountId = @account AND RemoteId > 0", "@account", accountId))
			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					ids[reader.GetInt64(0)] = reader.GetInt32(1);
				}
			}
			return ids;
		}

		/// <summary>
		/// The server's time (UTC ticks) of the account's last synchronisation of that item type; 0 if none.
		/// </summary>
		private long LastSynchronizationTicks(int accountId, int itemType)
		{
			object ticks = ScalarObject("SELECT SynchTS FROM SynchState WHERE AccountId = @account AND ItemType = @type",
				"@account", accountId, "@type", itemType);
			return ticks == null ? 0 : Convert.ToInt64(ticks);
		}

		private List<T> ReadColumn<T>(string sql, params object[] parameters)
		{
			var values = new List<T>();
			using (var command = Command(sql, parameters))
			using (var reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					values.Add((T)Convert.ChangeType(reader.GetValue(0), typeof(T)));
				}
			}
			return values;
		}

		private static ItemLocalSynchInfo NewSynchInfo(int localId, long remoteId, ItemLocalSynchInfo.SynchStatusEnum status, IEnumerable<long> remoteCollectionIds)
		{
			return new ItemLocalSynchInfo
			{
				LocalDBId = localId,
				RemoteDBId = remoteId,
				SynchStatus = status,
				CollectionLinks = (remoteCollectionIds ?? new long[0]).Select(id => new ItemLocalSynchInfo.CollectionLink { RemoteCollectionId = id }).ToList()
			};
		}

		private static void AddLink<TKey, TValue, TList>(IDictionary<TKey, TList> links, TKey documentId, TValue collectionId, Func<TList> create)
			where TList : ICollection<TValue>
		{
			TList list;
			if (!links.TryGetValue(documentId, out list))
			{
				list = create();
				links.Add(documentId, list);
			}
			list.Add(collectionId);
		}

		private static long UtcTicks(DateTime date)
		{
			return date.Kind == DateTimeKind.Local ? date.ToUniversalTime().Ticks : date.Ticks;
		}

		#endregion

		#region Implementation

		private class Collection : ICollection
		{
			public long Id { get; set; }
			public string Name { get; set; }
			public DateTime ModifiedDate { get; set; }
		}

		private SqliteConnection Connection
		{
			get
			{
				if (m_connection == null)
				{
					throw new InvalidOperationException("The library session is not open.");
				}
				return m_connection;
			}
		}

		private SqliteCommand Command(string sql, params object[] parameters)
		{
			SqliteCommand command = Connection.CreateCommand();
			command.CommandText = sql;
			for (int i = 0; i < parameters.Length; i += 2)
			{
				command.Parameters.AddWithValue((string)parameters[i], parameters[i + 1] ?? DBNull.Value);
			}
			return command;
		}

		private int Execute(string sql, params object[] parameters)
		{
			using (SqliteCommand command = Command(sql, parameters))
			{
				return command.ExecuteNonQuery();
			}
		}

		private object ScalarObject(string sql, params object[] parameters)
		{
			using (SqliteCommand command = Command(sql, parameters))
			{
				object value = command.ExecuteScalar();
				return value is DBNull ? null : value;
			}
		}

		private long Scalar(string sql, params object[] parameters)
		{
			return Convert.ToInt64(ScalarObject(sql, parameters));
		}

		private static string GetString(IDataRecord record, int index)
		{
			return record.IsDBNull(index) ? null : record.GetString(index);
		}

		/// <summary>
		/// Stores the document's XML and the columns that listings read.
		/// </summary>
		private void WriteDocument(IDocument document)
		{
			var data = (Base.Document)document;
			var text = new StringWriter();
			using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				data.WriteXml(writer);
			}
			long duration = data.Scenes.Sum(s => s.CueOut - s.CueIn);
			Execute("UPDATE Documents SET Name = @name, Description = @description, Thumbnail = @thumbnail, " +
				"ThumbnailRemote = @thumbnailRemote, Trailer = @trailer, Date = @date, ModifiedDate = @modified, " +
				"AnnotationCount = @annotations, SceneCount = @scenes, SegmentCount = @segments, MediaSize = @size, " +
				"VideoDuration = @duration, RemoteId = @remote, Body = @body WHERE Id = @id",
				"@name", document.Name, "@description", document.CommentDescription, "@thumbnail", document.Thumbnail,
				"@thumbnailRemote", document.ThumbnailRemote, "@trailer", document.Trailer, "@date", document.Date.Ticks,
				"@modified", document.ModifiedDate.Ticks, "@annotations", data.TextComments.Count, "@scenes", data.Scenes.Count,
				"@segments", data.Segments.Count, "@size", document.OveralMediaSizeInBytes, "@duration", duration,
				"@remote", document.RemoteDBId, "@body", text.ToString(), "@id", document.Id);
		}

		private static IDocument ReadDocument(string body)
		{
			var document = (Document)DocumentFactory.Instance.CreateDocument();
			using (XmlReader reader = XmlReader.Create(new StringReader(body)))
			{
				document.ReadXml(reader);
			}
			return document;
		}

		/// <summary>
		/// The document of a listed row; null when its XML cannot be read (the listing still shows
		/// the row, LibraryCleaner finds it when it loads it).
		/// </summary>
		private static IDocument ReadListedDocument(string body)
		{
			try
			{
				return ReadDocument(body);
			}
			catch (XmlException)
			{
				return null;
			}
		}

		private void WriteTaggingTemplate(ITaggingTemplate taggingTemplate)
		{
			var data = (Base.TaggingTemplate)taggingTemplate;
			var text = new StringWriter();
			using (XmlWriter writer = XmlWriter.Create(text, new XmlWriterSettings { OmitXmlDeclaration = true }))
			{
				data.WriteXml(writer);
			}
			DateTime created = data.Signature != null ? data.Signature.CreationDate : DateTime.UtcNow;
			DateTime modified = data.Signature != null ? data.Signature.ModifiedDate : created;
			Execute("UPDATE TaggingTemplates SET Name = @name, Description = @description, Thumbnail = @thumbnail, Kind = @kind, " +
				"CreationDate = @created, ModifiedDate = @modified, Body = @body WHERE Id = @id",
				"@name", data.Name, "@description", data.Description, "@thumbnail", data.Thumbnail, "@kind", (int)data.Kind,
				"@created", created.Ticks, "@modified", modified.Ticks, "@body", text.ToString(), "@id", taggingTemplate.Id);
		}

		private List<RGMatchExtended> ReadMatches(string sql, params object[] parameters)
		{
			var matches = new List<RGMatchExtended>();
			using (SqliteCommand command = Command(sql, parameters))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					IDocument body = reader.IsDBNull(13) ? null : ReadListedDocument(reader.GetString(13));
					matches.Add(new RGMatchExtended
					{
						Id = reader.GetInt64(0),
						Name = GetString(reader, 1),
						Description = GetString(reader, 2),
						Thumbnail = GetString(reader, 3),
						ThumbnailRemote = GetString(reader, 4),
						Trailer = GetString(reader, 5),
						Date = new DateTime(reader.IsDBNull(6) ? 0 : reader.GetInt64(6), DateTimeKind.Utc),
						ModifiedDate = new DateTime(reader.IsDBNull(7) ? 0 : reader.GetInt64(7), DateTimeKind.Utc),
						AnnotationCount = reader.IsDBNull(8) ? 0 : reader.GetInt32(8),
						SceneCount = reader.IsDBNull(9) ? 0 : reader.GetInt32(9),
						SegmentCount = reader.IsDBNull(10) ? 0 : reader.GetInt32(10),
						OverallMediaSizeInBytes = reader.IsDBNull(11) ? 0 : reader.GetInt64(11),
						OverallVideoDuration = reader.IsDBNull(12) ? 0 : reader.GetInt64(12),
						Keywords = body == null ? null : ((Base.Document)body).Keywords,
						CollectionId = reader.IsDBNull(14) ? 0 : reader.GetInt32(14)
					});
				}
			}
			return matches;
		}

		private List<CollectionInfo> ReadCollections(string sql, params object[] parameters)
		{
			var collections = new List<CollectionInfo>();
			using (SqliteCommand command = Command(sql, parameters))
			using (SqliteDataReader reader = command.ExecuteReader())
			{
				while (reader.Read())
				{
					collections.Add(new CollectionInfo
					{
						Id = reader.GetInt64(0),
						Name = GetString(reader, 1),
						RemoteDbId = reader.GetInt64(2),
						ModifiedDate = new DateTime(reader.IsDBNull(3) ? 0 : reader.GetInt64(3), DateTimeKind.Utc)
					});
				}
			}
			return collections;
		}

		#endregion
	}
}
