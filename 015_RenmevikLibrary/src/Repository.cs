/*
 * The local library's database: an embedded SQLite file (Library.db) in the document folder.
 * Each document and tagging template is stored whole, as the XML of its data class, next to the
 * columns that listings and searches read. A document belongs to the collections it is linked to;
 * a document linked to none is in the local collection (-1). Every statement takes its values as
 * parameters. One connection serves the session; calls are serialized on it.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Xml;
using Mono.Data.Sqlite;
using Renmevik.Library.Base;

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
			"Description TEXT, Thumbnail TEXT, Kind INTEGER, CreationDate INTEGER, ModifiedDate INTEGER, Body TEXT);";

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
				Execute("DELETE FROM DocumentLinks WHERE DocumentId = @id; DELETE FROM Documents WHERE Id = @id", "@id", documentId);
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
				Execute("DELETE FROM DocumentLinks WHERE CollectionId = @id; DELETE FROM Collections WHERE Id = @id", "@id", collectionId);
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
