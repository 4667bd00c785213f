/*
 * Stand-in for the cloud library service: the synchronisation of a local library with the user's
 * channel, answered from the stand-in's records. Only a paid channel synchronises (else the fault
 * PaymentRequired, "31"). The synchronised documents are those that the channel's collections hold;
 * one that leaves its last collection leaves the channel. Writes take the time that the caller
 * stamps them with (its pass's snapshot time); a document's body carries its id ("fi") and its
 * modified date ("md").
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using Renmevik.DCPSecurity.Base;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Stubs.CloudLibraryServer
{
    public partial class CloudLibraryService
    {
        #region Snapshots and collections
        public SynchSnapshot GetLibraryItemSynchInfo(long channelId, int itemType, string securityToken)
        {
            lock (Records.Lock)
            {
                ChannelRecord channel = SynchronizedChannel(UserOf(securityToken), channelId);
                SynchItemInfo[] items;
                if (itemType == SynchSnapshot.CollectionItemType)
                {
                    items = Records.Collections.Values.Where(c => c.ChannelId == channel.Id)
                        .Select(c => new SynchItemInfo { RemoteDBId = c.Id, ModifiedDate = c.ModifiedUTC }).ToArray();
                }
                else if (itemType == SynchSnapshot.DocumentItemType)
                {
                    items = Records.Documents.Values.Where(d => d.ChannelId == channel.Id && d.CollectionIds.Count != 0)
                        .Select(d => new SynchItemInfo { RemoteDBId = d.Id, ModifiedDate = d.ModifiedUTC, CollectionIds = d.CollectionIds.ToArray() }).ToArray();
                }
                else
                {
                    throw Fault(RenmevikErrorCode.Unknown);
                }
                return new SynchSnapshot { ItemType = itemType, SynchUTCTSRemote = DateTimeOffset.UtcNow, Items = items };
            }
        }

        /// <summary>The collections of those ids that the user's channel holds.</summary>
        public CollectionFullSynchData[] GetCollectionForSynchronization(long[] collectionIds, string securityToken)
        {
            lock (Records.Lock)
            {
                UserRecord user = UserOf(securityToken);
                ChannelRecord channel = SynchronizedChannel(user, user.PersonalChannelId);
                return collectionIds.Where(id => Records.Collections.ContainsKey(id) && Records.Collections[id].ChannelId == channel.Id)
                    .Select(id => Records.Collections[id]).Select(c => new CollectionFullSynchData
                {
                    RemoteDBId = c.Id, Name = c.Name, Description = c.Description, CreationDate = c.CreatedUTC, ModifiedDate = c.ModifiedUTC
                }).ToArray();
            }
        }

        public CollUploadUpdateSynchData AddSynchronizedCollection(long channelId, CollUploadSynchData collectionSynchData, string securityToken)
        {
            lock (Records.Lock)
            {
                ChannelRecord channel = SynchronizedChannel(UserOf(securityToken), channelId);
                CollectionRecord collection = new CollectionRecord
                {
                    Id = Records.NewId(), ChannelId = channel.Id, Name = collectionSynchData.Name, Description = collectionSynchData.Description,
                    AccessType = CollectionAccessTypeEnum.PrivateAccess, CreatedUTC = Utc(collectionSynchData.CreationDate), ModifiedUTC = Utc(collectionSynchData.ModifiedDate)
                };
                Records.Collections.Add(collection.Id, collection);
                return new CollUploadUpdateSynchData { RemoteDBId = collection.Id, ModifiedDate = collection.ModifiedUTC };
            }
        }

        public void SynchronizeCollection(long collectionId, CollUploadSynchData collectionSynchData, string securityToken)
        {
            lock (Records.Lock)
            {
                CollectionRecord collection = SynchronizedCollection(UserOf(securityToken), collectionId);
                collection.Name = collectionSynchData.Name;
                collection.Description = collectionSynchData.Description;
                collection.ModifiedUTC = Utc(collectionSynchData.ModifiedDate);
            }
        }

        public void DeleteSynchronizedCollection(long collectionId, string securityToken, DateTime documentsModifiedUTC)
        {
            lock (Records.Lock)
            {
                CollectionRecord collection = SynchronizedCollection(UserOf(securityToken), collectionId);
                Records.Collections.Remove(collection.Id);
                DateTime stamp = Utc(documentsModifiedUTC);
                foreach (DocumentRecord document in Records.Documents.Values.Where(d => d.CollectionIds.Contains(collection.Id)).ToList())
                {
                    Unlink(document, collection.Id, stamp);
                }
                Deleted(Records.Channels[collection.ChannelId], stamp);
            }
        }

        private CollectionRecord SynchronizedCollection(UserRecord user, long collectionId)
        {
            CollectionRecord collection = Collection(collectionId);
            SynchronizedChannel(user, collection.ChannelId);
            return collection;
        }
        #endregion

        #region Documents
        public DocUploadUpdateSynchData AddDocumentToCollectionsWithSynch(long[] collectionIds, string serializedDocument, string securityToken, bool directMediaUpload)
        {
            lock (Records.Lock)
            {
                UserRecord user = UserOf(securityToken);
                if (collectionIds == null || collectionIds.Length == 0)
                {
                    throw Fault(RenmevikErrorCode.Unknown);
                }
                List<CollectionRecord> collections = collectionIds.Distinct().Select(id => SynchronizedCollection(user, id)).ToList();
                if (collections.Any(c => c.ChannelId != collections[0].ChannelId))
                {
                    throw Fault(RenmevikErrorCode.DCPInvalidToken);
                }
                XDocument body = ParseBody(serializedDocument);
                DateTime modified = BodyModifiedUTC(body);
                DocumentRecord document = AddDocument(collections[0].ChannelId, collections[0].Id, directMediaUpload ? LinkMediaToStorage(serializedDocument) : serializedDocument);
                document.CollectionIds.AddRange(collections.Skip(1).Select(c => c.Id));
                document.ModifiedUTC = modified;
                return UploadAnswer(document, body);
            }
        }

        /// <summary>
        /// The elements of a body that name a file, each to its twin that names the file in the
        /// cloud (parent/name to twin): a synchronisation downloads from these.
        /// </summary>
        private static readonly Dictionary<string, string> s_remoteLinks = new Dictionary<string, string>
        {
            { "dd/th", "to" }, { "dd/tl", "ai" }, { "m/th", "tr" }, { "m/lo", "lor" }, { "m/pd", "pdr" },
            { "sc/th", "tr" }, { "se/th", "tr" }, { "dw/iu", "ur" }, { "ac/u", "ur" }, { "fd/u", "dr" }
        };

        /// <summary>
        /// The body of a document, with its id and modified date; its media folder and its files
        /// stored in the cloud are named by their cloud twins too (only, for the files).
        /// </summary>
        public string GetDocumentForSynchronization(long documentId, string securityToken)
        {
            lock (Records.Lock)
            {
                DocumentRecord document = SynchronizedDocument(UserOf(securityToken), documentId);
                XDocument body = ParseBody(document.Body);
                XNamespace ns = body.Root.Name.Namespace;
                XElement modified = body.Root.Element(ns + "md");
                if (modified == null)
                {
                    body.Root.AddFirst(modified = new XElement(ns + "md"));
                }
                modified.SetValue(XmlConvert.ToString(document.ModifiedUTC, XmlDateTimeSerializationMode.RoundtripKind));
                XElement id = body.Root.Element(ns + "fi");
                if (id == null)
                {
                    body.Root.AddFirst(id = new XElement(ns + "fi"));
                }
                id.SetValue(document.Id);
                XElement folder = body.Root.Element(ns + "mr");
                if (folder != null && body.Root.Element(ns + "mrr") == null)
                {
                    folder.AddAfterSelf(new XElement(ns + "mrr", folder.Value));
                }
                foreach (XElement link in body.Root.Descendants().Where(e => !e.HasElements && e.Parent != null).ToList())
                {
                    string twin;
                    if (link.Parent != null && s_remoteLinks.TryGetValue(link.Parent.Name.LocalName + "/" + link.Name.LocalName, out twin) && Uri.IsWellFormedUriString(link.Value, UriKind.Absolute))
                    {
                        link.Parent.Element(ns + twin)?.Remove();
                        link.Name = ns + twin;
                    }
                }
                return body.ToString(SaveOptions.DisableFormatting);
            }
        }

        /// <summary>The document is the one whose id its body holds; its collections stay.</summary>
        public DocUploadUpdateSynchData SynchronizeDocument(string serializedDocument, string securityToken, bool directMediaUpload)
        {
            lock (Records.Lock)
            {
                UserRecord user = UserOf(securityToken);
                XDocument body = ParseBody(serializedDocument);
                XElement id = body.Root.Element(body.Root.Name.Namespace + "fi");
                long documentId;
                if (id == null || !long.TryParse(id.Value, out documentId))
                {
                    throw Fault(RenmevikErrorCode.DCPInvalidToken);
                }
                DocumentRecord document = SynchronizedDocument(user, documentId);
                string stored = directMediaUpload ? LinkMediaToStorage(serializedDocument) : serializedDocument;
                Records.Channels[document.ChannelId].StoredBytes += stored.Length - document.Body.Length;
                document.Body = stored;
                document.ModifiedUTC = BodyModifiedUTC(body);
                return UploadAnswer(document, body);
            }
        }

        /// <summary>Refused (Unknown) when the document changed after the caller's snapshot.</summary>
        public void DeleteDocumentInPool(long documentId, string securityToken, DateTime snapshotUTC)
        {
            lock (Records.Lock)
            {
                DocumentRecord document = SynchronizedDocument(UserOf(securityToken), documentId);
                DateTime stamp = Utc(snapshotUTC);
                if (document.ModifiedUTC > stamp)
                {
                    throw Fault(RenmevikErrorCode.Unknown);
                }
                Remove(document, stamp);
            }
        }

        /// <summary>
        /// Links first created, then deleted (so that a move keeps the document); a document or
        /// collection that the channel no longer holds is passed over.
        /// </summary>
        public void SynchronizeDocumentCollectionLinks(CollDocLinksUpdateSynchInfo linksUpdate, string securityToken)
        {
            lock (Records.Lock)
            {
                UserRecord user = UserOf(securityToken);
                ChannelRecord channel = SynchronizedChannel(user, user.PersonalChannelId);
                DateTime stamp = Utc(linksUpdate.LastSynchTSRemoteUtc);
                foreach (KeyValuePair<long, List<long>> links in linksUpdate.LinksToCreate ?? new Dictionary<long, List<long>>())
                {
                    DocumentRecord document;
                    if (Records.Documents.TryGetValue(links.Key, out document) && document.ChannelId == channel.Id && document.CollectionIds.Count != 0)
                    {
                        CollectionRecord collection;
                        foreach (long collectionId in links.Value.Where(c => !document.CollectionIds.Contains(c)))
                        {
                            if (Records.Collections.TryGetValue(collectionId, out collection) && collection.ChannelId == channel.Id)
                            {
                                document.CollectionIds.Add(collectionId);
                                Touch(document, stamp);
                            }
                        }
                    }
                }
                foreach (KeyValuePair<long, List<long>> links in linksUpdate.LinksToDelete ?? new Dictionary<long, List<long>>())
                {
                    DocumentRecord document;
                    if (Records.Documents.TryGetValue(links.Key, out document) && document.ChannelId == channel.Id)
                    {
                        foreach (long collectionId in links.Value.Where(document.CollectionIds.Contains).ToList())
                        {
                            Unlink(document, collectionId, stamp);
                        }
                    }
                }
            }
        }

        private DocumentRecord SynchronizedDocument(UserRecord user, long documentId)
        {
            DocumentRecord document;
            if (!Records.Documents.TryGetValue(documentId, out document) || document.CollectionIds.Count == 0)
            {
                throw Fault(RenmevikErrorCode.DCPInvalidToken);
            }
            SynchronizedChannel(user, document.ChannelId);
            return document;
        }

        /// <summary>The document leaves the collection; with none left, it leaves the channel.</summary>
        private void Unlink(DocumentRecord document, long collectionId, DateTime stamp)
        {
            document.CollectionIds.Remove(collectionId);
            Touch(document, stamp);
            if (document.CollectionIds.Count == 0)
            {
                Remove(document, stamp);
            }
        }

        private void Remove(DocumentRecord document, DateTime stamp)
        {
            Records.Documents.Remove(document.Id);
            ChannelRecord channel = Records.Channels[document.ChannelId];
            channel.StoredBytes -= document.Body.Length;
            Deleted(channel, stamp);
        }

        private static void Touch(DocumentRecord document, DateTime stamp)
        {
            document.ModifiedUTC = stamp > document.ModifiedUTC ? stamp : document.ModifiedUTC;
        }

        private static void Deleted(ChannelRecord channel, DateTime stamp)
        {
            channel.DeletedUTC = stamp > channel.DeletedUTC ? stamp : channel.DeletedUTC;
        }

        private static XDocument ParseBody(string body)
        {
            try
            {
                return XDocument.Parse(body);
            }
            catch (XmlException)
            {
                throw Fault(RenmevikErrorCode.Unknown);
            }
        }

        private static DateTime BodyModifiedUTC(XDocument body)
        {
            XElement modified = body.Root.Element(body.Root.Name.Namespace + "md");
            return modified == null ? DateTime.UtcNow : Utc(XmlConvert.ToDateTime(modified.Value, XmlDateTimeSerializationMode.RoundtripKind));
        }

        /// <summary>The document's id, modified date and media folder ("mr") with its address in the storage.</summary>
        private DocUploadUpdateSynchData UploadAnswer(DocumentRecord document, XDocument body)
        {
            string folder = (string)body.Root.Element(body.Root.Name.Namespace + "mr");
            return new DocUploadUpdateSynchData
            {
                RemoteDBId = document.Id, ModifiedDate = document.ModifiedUTC,
                MediaRootDir = folder, MediaRootDirUrl = string.IsNullOrEmpty(folder) ? null : MediaFolderUri(folder).AbsoluteUri
            };
        }

        /// <summary>A time that came without a kind is taken as UTC.</summary>
        private static DateTime Utc(DateTime time)
        {
            return time.Kind == DateTimeKind.Unspecified ? DateTime.SpecifyKind(time, DateTimeKind.Utc) : time.ToUniversalTime();
        }
        #endregion
    }
}
