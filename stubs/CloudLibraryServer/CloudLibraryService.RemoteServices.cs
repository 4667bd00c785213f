/*
 * Stand-in for the cloud library service: the SOAP services that RemoteLibrary's proxies call (login, library
 * accessor, upload notifier), answered from the stand-in's records. A pool is a channel, a match a
 * document of a collection. Sign-in accepts as CreateSecurityToken does; nothing here says paid.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Stubs.CloudLibraryServer.RemoteServices;

namespace Renmevik.Stubs.CloudLibraryServer
{
    /// <summary>An upload notification received by the stand-in.</summary>
    public class UploadNotificationRecord
    {
        public string UserName;
        public long ContentPoolId;
        public string GameName;
        public UploadStatus Status;
        public string Message;
    }

    public partial class CloudLibraryService : ILogin, IUploadNotifier, ICBSAccessor
    {
        /// <summary>
        /// Where the host answers each service, under its base address (the accessor not under
        /// WebServiceClient.ServicePath, whose listener would take its requests).
        /// </summary>
        public const string LoginPath = "Renmevik/SecurityServices/Login";
        public const string UploadNotifierPath = "Renmevik/SecurityServices/UploadNotifier";
        public const string AccessorPath = "CBSAccessor";

        /// <summary>Notifications received, and zip download addresses of matches; under Records.Lock.</summary>
        public readonly List<UploadNotificationRecord> UploadNotifications = new List<UploadNotificationRecord>();
        public readonly Dictionary<long, string> ZipFileDownloadUrls = new Dictionary<long, string>();

        #region ILogin and IUploadNotifier
        public CBSAccessInfo GetCBSAccessInfo(string userName, string password)
        {
            CreateSecurityTokenResult result = CreateSecurityToken(userName, password, null);
            return result.OperationStatus != (int)CreateSecurityTokenOperationStatusEnum.Successful ? null : new CBSAccessInfo { SecurityToken = result.SecurityToken.ToString() };
        }

        /// <summary>Records a notification about a pool of the named user.</summary>
        public void Notify(string userName, string password, long contentPoolId, string gameName, UploadStatus status, UploadNotificationContent content)
        {
            lock (Records.Lock)
            {
                UserRecord user;
                if (userName == null || !Records.Users.TryGetValue(userName, out user))
                {
                    throw Fault(RenmevikErrorCode.TokenInvalid);
                }
                OwnChannel(user, contentPoolId);
                UploadNotifications.Add(new UploadNotificationRecord { UserName = user.UserName, ContentPoolId = contentPoolId, GameName = gameName, Status = status, Message = content?.Message });
            }
        }
        #endregion

        #region ICBSAccessor
        public bool IsTokenStillValid(SessionSecurityToken token)
        {
            Guid id;
            lock (Records.Lock)
            {
                return token != null && Guid.TryParse(token.Id, out id) && Records.Tokens.ContainsKey(id);
            }
        }

        public void DeleteMatch(long matchId, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                DocumentRecord match = OwnMatch(UserOf(token?.Id), matchId);
                Records.Documents.Remove(matchId);
                Records.Channels[match.ChannelId].StoredBytes -= match.Body.Length;
                Records.Collections[match.CollectionId].ModifiedUTC = DateTime.UtcNow;
            }
        }

        /// <summary>Moves a match to another collection of its pool.</summary>
        public void AssignMatchToCollection(long collectionId, long matchId, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                DocumentRecord match = OwnMatch(UserOf(token?.Id), matchId);
                if (Collection(collectionId).ChannelId != match.ChannelId)
                {
                    throw Fault(RenmevikErrorCode.DCPInvalidToken);
                }
                match.CollectionId = collectionId;
                match.ModifiedUTC = DateTime.UtcNow;
            }
        }

        /// <summary>
        /// An upload context of the media server for the pool: its folder's address and the context's
        /// token. The stand-in has no zip or BITS management service to hand out.
        /// </summary>
        public UploadParams GetUploadParams(long poolId, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                UserRecord user = UserOf(token?.Id);
                UploadContextRecord context = NewUploadContextRecord(Guid.NewGuid(), null);
                context.ChannelId = OwnChannel(user, poolId).Id;
                string folder = new Uri(m_host.BaseAddress, "DFUploadService/" + context.RootFolder + "/").ToString();
                return new UploadParams { MediaBaseUploadUri = folder, ThumbnailBaseUploadUri = folder + "thumbnails/", UploadAccount = user.UserName, UploadPassword = context.Token.ToString("N") };
            }
        }

        public void SetZipFileDownloadURL(long matchId, string zipFileURL, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                OwnMatch(UserOf(token?.Id), matchId);
                ZipFileDownloadUrls[matchId] = zipFileURL;
            }
        }

        /// <summary>Answers null when the pool holds no tagging template.</summary>
        public KeywordTemplatesUploaderInfo GetKeywordTemplateForPool(long poolId, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                return KeywordTemplateOf(OwnChannel(UserOf(token?.Id), poolId).Id);
            }
        }

        public KeywordTemplatesUploaderInfo GetKeywordTemplateForCollection(long collectionId, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                return KeywordTemplateOf(ReadableCollection(UserOf(token?.Id), collectionId).ChannelId);
            }
        }

        private KeywordTemplatesUploaderInfo KeywordTemplateOf(long channelId)
        {
            return Records.Documents.Values.Any(d => d.ChannelId == channelId && d.CollectionId == -1) ? new KeywordTemplatesUploaderInfo() : null;
        }

        /// <summary>The web address of a match, as AddDocumentToCollection answers it.</summary>
        public string CreateDCPRedirectLink(long collectionId, long matchId, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                CollectionRecord collection = ReadableCollection(UserOf(token?.Id), collectionId);
                DocumentRecord match;
                if (!Records.Documents.TryGetValue(matchId, out match) || match.CollectionId != collectionId)
                {
                    throw Fault(RenmevikErrorCode.DCPInvalidToken);
                }
                return WebUrl(new Renmevik.Library.Base.DCPReference(collection.ChannelId, collectionId, matchId));
            }
        }

        public UploaderSettings GetUploaderSettings(long poolId, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                OwnChannel(UserOf(token?.Id), poolId);
                return new UploaderSettings();
            }
        }

        /// <summary>The matches of the named collection of the user's named pool.</summary>
        public MatchInfo[] GetMatchesInfo(string contentPoolName, string inCollection, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                ChannelRecord pool = OwnPool(UserOf(token?.Id), contentPoolName);
                CollectionRecord collection = Records.Collections.Values.FirstOrDefault(c => c.ChannelId == pool.Id && string.Equals(c.Name, inCollection, StringComparison.OrdinalIgnoreCase));
                if (collection == null)
                {
                    throw Fault(RenmevikErrorCode.DCPInvalidToken);
                }
                return Matches(d => d.CollectionId == collection.Id, null);
            }
        }

        /// <summary>The matches of the user's named pool whose name holds the filter, if one is given.</summary>
        public MatchInfo[] GetAnyMatchesInfo(string contentPoolName, string optionalFilter, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                ChannelRecord pool = OwnPool(UserOf(token?.Id), contentPoolName);
                return Matches(d => d.ChannelId == pool.Id && d.CollectionId != -1, optionalFilter);
            }
        }

        private MatchInfo[] Matches(Func<DocumentRecord, bool> where, string filter)
        {
            return Records.Documents.Values.Where(where).OrderBy(d => d.Id)
                .Select(d => new MatchInfo { Id = d.Id, Name = DocumentName(d.Body) })
                .Where(m => string.IsNullOrEmpty(filter) || (m.Name ?? string.Empty).IndexOf(filter, StringComparison.OrdinalIgnoreCase) >= 0)
                .ToArray();
        }

        /// <summary>The name of a published document (element n of its dd element).</summary>
        private static string DocumentName(string body)
        {
            XElement name = XDocument.Parse(body).Root.DescendantsAndSelf("dd").Elements("n").FirstOrDefault();
            return name?.Value;
        }

        /// <summary>Exceeded once the pool stores more megabytes than its quota, as GetChannelStatus counts them.</summary>
        public bool IsMediaSizeQuotaExceeded(long poolId, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                ChannelRecord pool = OwnChannel(UserOf(token?.Id), poolId);
                return (pool.StoredBytes + 1024 * 1024 - 1) / (1024 * 1024) > pool.MaximalQuotaInMB;
            }
        }

        public int CountUploadableContentPoolInfo(SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                return OwnPools(UserOf(token?.Id)).Count();
            }
        }

        /// <summary>The user's pools from startIndex up to, not including, endIndex.</summary>
        public ContentPoolUploadInfo[] GetUploadableContentPoolList(int startIndex, int endIndex, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                return OwnPools(UserOf(token?.Id)).Skip(startIndex).Take(endIndex - startIndex)
                    .Select(c => new ContentPoolUploadInfo { Id = c.Id, Name = c.Name }).ToArray();
            }
        }

        public CollectionInfo GetCollectionInfoFromId(long collectionId, SessionSecurityToken securityToken)
        {
            lock (Records.Lock)
            {
                CollectionRecord collection = ReadableCollection(UserOf(securityToken?.Id), collectionId);
                return new CollectionInfo { Id = collection.Id, Name = collection.Name };
            }
        }

        public int CountPoolCollectionUploadInfo(long[] poolIdList, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                return PoolCollections(UserOf(token?.Id), poolIdList).Count();
            }
        }

        /// <summary>The collections of the listed pools from startIndex up to, not including, endIndex.</summary>
        public PoolCollectionUploadInfo[] GetPoolCollectionUploadInfo(long[] poolIdList, int startIndex, int endIndex, SessionSecurityToken token)
        {
            lock (Records.Lock)
            {
                return PoolCollections(UserOf(token?.Id), poolIdList).Skip(startIndex).Take(endIndex - startIndex)
                    .Select(c => new PoolCollectionUploadInfo { Id = c.Id, Name = c.Name }).ToArray();
            }
        }
        #endregion

        private IEnumerable<ChannelRecord> OwnPools(UserRecord user)
        {
            return Records.Channels.Values.Where(c => c.OwnerAccountId == user.AccountId).OrderBy(c => c.Id);
        }

        private ChannelRecord OwnPool(UserRecord user, string name)
        {
            ChannelRecord pool = OwnPools(user).FirstOrDefault(c => string.Equals(c.Name, name, StringComparison.OrdinalIgnoreCase));
            if (pool == null)
            {
                throw Fault(RenmevikErrorCode.DCPInvalidToken);
            }
            return pool;
        }

        private IEnumerable<CollectionRecord> PoolCollections(UserRecord user, long[] poolIds)
        {
            return Records.Collections.Values
                .Where(c => poolIds != null && poolIds.Contains(c.ChannelId) && Records.Channels[c.ChannelId].OwnerAccountId == user.AccountId)
                .OrderBy(c => c.Id);
        }

        /// <summary>A match of one of the user's pools.</summary>
        private DocumentRecord OwnMatch(UserRecord user, long matchId)
        {
            DocumentRecord match;
            if (!Records.Documents.TryGetValue(matchId, out match) || match.CollectionId == -1)
            {
                throw Fault(RenmevikErrorCode.DCPInvalidToken);
            }
            OwnChannel(user, match.ChannelId);
            return match;
        }

        /// <summary>An own collection, or one that is not private (as GetDocumentFromCollection reads).</summary>
        private CollectionRecord ReadableCollection(UserRecord user, long collectionId)
        {
            CollectionRecord collection = Collection(collectionId);
            if (collection.AccessType == CollectionAccessTypeEnum.PrivateAccess)
            {
                OwnChannel(user, collection.ChannelId);
            }
            return collection;
        }
    }
}
