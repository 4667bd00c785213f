using System;
using System.Linq;
using System.ServiceModel;
using System.Xml.Linq;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Base;
using Renmevik.Library.Web;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.WebSession;

namespace Renmevik.Stubs.CloudLibraryServer
{
    /// <summary>
    /// The stand-in's answers, worked out from the request and its records.
    /// </summary>
    [ServiceBehavior(InstanceContextMode = InstanceContextMode.Single, ConcurrencyMode = ConcurrencyMode.Multiple)]
    public partial class CloudLibraryService : ICloudLibraryService, IUploadContextService, IUploadFileService
    {
        private readonly CloudLibraryHost m_host;
        private readonly string m_storageFolder;

        public CloudLibraryService(CloudLibraryHost host, string storageFolder)
        {
            m_host = host;
            m_storageFolder = storageFolder;
            Records = new Records();
        }

        public Records Records { get; private set; }

        #region Sign-in
        /// <summary>Accepts any user name; the first sign-in of a name opens its account and personal channel.</summary>
        public CreateSecurityTokenResult CreateSecurityToken(string userName, string password, ClientAppInfo clientAppInfo)
        {
            if (string.IsNullOrWhiteSpace(userName))
            {
                return new CreateSecurityTokenResult { OperationStatus = (int)CreateSecurityTokenOperationStatusEnum.InvalidCredentials };
            }
            lock (Records.Lock)
            {
                return NewToken(OpenAccount(userName, Guid.NewGuid().ToString("N")));
            }
        }

        /// <summary>The account of a user name, opened with its personal channel and that automatic login id if it has none.</summary>
        public UserRecord OpenAccount(string userName, string automaticLoginId)
        {
            lock (Records.Lock)
            {
                UserRecord user;
                if (!Records.Users.TryGetValue(userName, out user))
                {
                    user = new UserRecord { AccountId = (int)Records.NewId(), UserName = userName, AutomaticLoginId = automaticLoginId };
                    ChannelRecord channel = new ChannelRecord { Id = Records.NewId(), Name = userName, OwnerAccountId = user.AccountId };
                    Records.Channels.Add(channel.Id, channel);
                    user.PersonalChannelId = channel.Id;
                    Records.Users.Add(userName, user);
                }
                return user;
            }
        }

        /// <summary>Accepts only an automatic login id that the stand-in gave to a user.</summary>
        public CreateSecurityTokenResult CreateAutomaticSecurityToken(AutomaticLoginInfo automaticLoginInfo)
        {
            lock (Records.Lock)
            {
                UserRecord user = Records.Users.Values.FirstOrDefault(u => automaticLoginInfo != null && u.AutomaticLoginId == automaticLoginInfo.AutomaticLoginId);
                if (user == null)
                {
                    return new CreateSecurityTokenResult { OperationStatus = (int)CreateSecurityTokenOperationStatusEnum.InvalidAutomaticLoginId };
                }
                return NewToken(user);
            }
        }

        public void DeleteSecurityToken(string securityToken)
        {
            lock (Records.Lock)
            {
                UserOf(securityToken);
                Records.Tokens.Remove(new Guid(securityToken));
            }
        }

        private CreateSecurityTokenResult NewToken(UserRecord user)
        {
            Guid token = Guid.NewGuid();
            Records.Tokens.Add(token, user);
            return new CreateSecurityTokenResult
            {
                OperationStatus = (int)CreateSecurityTokenOperationStatusEnum.Successful,
                SecurityToken = token,
                UserInfo = new UserInfo { AccountId = user.AccountId, PersonalChannelId = user.PersonalChannelId, UserName = user.UserName, AutomaticLoginId = user.AutomaticLoginId }
            };
        }

        /// <summary>The user of a token; a fault TokenInvalid if there is none.</summary>
        private UserRecord UserOf(string securityToken)
        {
            Guid token;
            UserRecord user;
            if (!Guid.TryParse(securityToken, out token) || !Records.Tokens.TryGetValue(token, out user))
            {
                throw Fault(RenmevikErrorCode.TokenInvalid);
            }
            return user;
        }

        internal static FaultException Fault(RenmevikErrorCode code)
        {
            return new FaultException<RenmevikLibraryServiceFault>(new RenmevikLibraryServiceFault { ErrorCode = (int)code }, new FaultReason(((int)code).ToString()));
        }
        #endregion

        #region Channels and collections
        private ChannelRecord OwnChannel(UserRecord user, long channelId)
        {
            ChannelRecord channel;
            if (!Records.Channels.TryGetValue(channelId, out channel) || channel.OwnerAccountId != user.AccountId)
            {
                throw Fault(RenmevikErrorCode.DCPInvalidToken);
            }
            return channel;
        }

        /// <summary>
        /// A channel without a paid subscription has expired and may not synchronise; a paid one is
        /// valid for a year from its creation, unless its storage is over quota.
        /// </summary>
        public ChannelStatus GetChannelStatus(long channelId, string securityToken)
        {
            lock (Records.Lock)
            {
                UserRecord user = UserOf(securityToken);
                ChannelRecord channel = OwnChannel(user, channelId);
                long currentQuotaInMB = (channel.StoredBytes + 1024 * 1024 - 1) / (1024 * 1024);
                ChannelStatusStateEnum state = !channel.Paid ? ChannelStatusStateEnum.Expired
                    : currentQuotaInMB > channel.MaximalQuotaInMB ? ChannelStatusStateEnum.Overflow : ChannelStatusStateEnum.OK;
                return new ChannelStatus
                {
                    State = state,
                    ChannelType = channel.Paid ? ChannelTypeEnum.PremiumChannel : ChannelTypeEnum.StandardChannel,
                    ExpirationDate = channel.Paid ? channel.CreatedUTC.AddYears(1) : channel.CreatedUTC,
                    MaximalQuotaInMB = channel.MaximalQuotaInMB,
                    CurrentQuotaInMB = currentQuotaInMB,
                    CanSynchronize = channel.Paid,
                    CanCreateCollection = true,
                    CanCreatePersonalAccess = channel.Paid,
                    CanUseTaggingService = channel.Paid,
                    CanExpandQuota = true,
                    CanExtendValidity = true,
                    CanExtendFeatures = true,
                    AllowedCollectionAccessTypes = new[] { CollectionAccessTypeEnum.PrivateAccess, CollectionAccessTypeEnum.LimitedAccess, CollectionAccessTypeEnum.PublicAccess },
                    ChannelOwnerDisplayName = user.UserName,
                    ManageChannelUrl = new Uri(m_host.BaseAddress, "channel/" + channelId + "/manage").ToString(),
                    UpgradeChannelUrl = new Uri(m_host.BaseAddress, "channel/" + channelId + "/upgrade").ToString()
                };
            }
        }

        public bool IsSynchroRequired(long channelId, DateTime lastSynchronizationUTC, string securityToken)
        {
            lock (Records.Lock)
            {
                ChannelRecord channel = SynchronizedChannel(UserOf(securityToken), channelId);
                DateTime since = lastSynchronizationUTC.ToUniversalTime();
                return channel.DeletedUTC > since
                    || Records.Collections.Values.Any(c => c.ChannelId == channel.Id && c.ModifiedUTC > since)
                    || Records.Documents.Values.Any(d => d.ChannelId == channel.Id && d.ModifiedUTC > since);
            }
        }

        /// <summary>An own channel that may synchronise; a fault PaymentRequired for an unpaid one.</summary>
        private ChannelRecord SynchronizedChannel(UserRecord user, long channelId)
        {
            ChannelRecord channel = OwnChannel(user, channelId);
            if (!channel.Paid)
            {
                throw Fault(RenmevikErrorCode.PaymentRequired);
            }
            return channel;
        }

        public PoolCollectionInfo[] GetPoolCollectionInfo(ContentPoolInfoServiceKind serviceKind, long[] rootNodeIds, int first, int count, string securityToken)
        {
            lock (Records.Lock)
            {
                UserRecord user = UserOf(securityToken);
                return Records.Collections.Values
                    .Where(c => rootNodeIds.Contains(c.ChannelId) && Records.Channels[c.ChannelId].OwnerAccountId == user.AccountId)
                    .OrderBy(c => c.Id).Skip(first).Take(count)
                    .Select(c => new PoolCollectionInfo { CollectionId = c.Id, CollectionName = c.Name, PoolId = c.ChannelId })
                    .ToArray();
            }
        }

        public CreateCollectionResult CreateCollection(CreateCollectionRequest request, string securityToken)
        {
            lock (Records.Lock)
            {
                ChannelRecord channel = OwnChannel(UserOf(securityToken), request.ChannelId);
                if (string.IsNullOrWhiteSpace(request.CollectionName))
                {
                    return new CreateCollectionResult { OperationStatus = CreateCollectionOperationStatusEnum.CollectionNameSyntaxInvalid, CollectionId = -1 };
                }
                if (Records.Collections.Values.Any(c => c.ChannelId == channel.Id && string.Equals(c.Name, request.CollectionName, StringComparison.OrdinalIgnoreCase)))
                {
                    return new CreateCollectionResult { OperationStatus = CreateCollectionOperationStatusEnum.CollectionAlreadyExists, CollectionId = -1 };
                }
                CollectionRecord collection = new CollectionRecord { Id = Records.NewId(), ChannelId = channel.Id, Name = request.CollectionName, Description = request.CollectionDescription, AccessType = request.CollectionAccessType };
                Records.Collections.Add(collection.Id, collection);
                return new CreateCollectionResult { OperationStatus = CreateCollectionOperationStatusEnum.Successful, CollectionId = collection.Id };
            }
        }
        #endregion

        #region Settings and documents
        public UploaderSettings GetUploaderSettings(long channelId, string securityToken)
        {
            lock (Records.Lock)
            {
                OwnChannel(UserOf(securityToken), channelId);
                UploaderSettings settings = m_host.UploaderSettings;
                EncodingProfiles profiles = new EncodingProfiles();
                foreach (var profile in settings.EncodingProfiles)
                {
                    profiles.Add(profile.Key, profile.Value);
                }
                return new UploaderSettings { AWSBucketName = m_host.S3Bucket, EncodingProfiles = profiles, ThumbnailSettings = settings.ThumbnailSettings };
            }
        }

        public string AddDocumentToCollection(long collectionId, string serializedDocument, string securityToken, bool useAmazonS3)
        {
            lock (Records.Lock)
            {
                CollectionRecord collection = Collection(collectionId);
                OwnChannel(UserOf(securityToken), collection.ChannelId);
                DocumentRecord document = AddDocument(collection.ChannelId, collectionId, useAmazonS3 ? LinkMediaToStorage(serializedDocument) : serializedDocument);
                return WebUrl(new DCPReference(collection.ChannelId, collectionId, document.Id));
            }
        }

        /// <summary>The body of a document of an own collection, or of a collection that is not private.</summary>
        public string GetDocumentFromCollection(long collectionId, long matchId, string securityToken)
        {
            lock (Records.Lock)
            {
                UserRecord user = UserOf(securityToken);
                CollectionRecord collection = Collection(collectionId);
                DocumentRecord document;
                if (!Records.Documents.TryGetValue(matchId, out document) || document.CollectionId != collectionId)
                {
                    throw Fault(RenmevikErrorCode.DCPInvalidToken);
                }
                if (collection.AccessType == CollectionAccessTypeEnum.PrivateAccess)
                {
                    OwnChannel(user, collection.ChannelId);
                }
                return document.Body;
            }
        }

        public string AddTaggingTemplateToChannel(long channelId, string serializedTemplate, string securityToken)
        {
            lock (Records.Lock)
            {
                OwnChannel(UserOf(securityToken), channelId);
                DocumentRecord template = AddDocument(channelId, -1, serializedTemplate);
                DCPReference reference = DCPReference.CreateTaggingTemplateReferenceForLocalId((int)template.Id);
                reference.PoolId = channelId;
                return WebUrl(reference);
            }
        }

        private CollectionRecord Collection(long collectionId)
        {
            CollectionRecord collection;
            if (!Records.Collections.TryGetValue(collectionId, out collection))
            {
                throw Fault(RenmevikErrorCode.DCPInvalidToken);
            }
            return collection;
        }

        /// <summary>Keeps a body that is well-formed XML.</summary>
        private DocumentRecord AddDocument(long channelId, long collectionId, string body)
        {
            try
            {
                System.Xml.Linq.XDocument.Parse(body);
            }
            catch (System.Xml.XmlException)
            {
                throw Fault(RenmevikErrorCode.Unknown);
            }
            DocumentRecord document = new DocumentRecord { Id = Records.NewId(), ChannelId = channelId, CollectionId = collectionId, Body = body };
            Records.Documents.Add(document.Id, document);
            Records.Channels[channelId].StoredBytes += body.Length;
            return document;
        }

        /// <summary>
        /// A body whose media were uploaded to the storage names them relative to its media folder
        /// ("mr"); the stand-in keeps them by their address in the storage's bucket (from the S3
        /// clients' setting AWS_ENDPOINT_URL_S3), where the importers download them.
        /// </summary>
        private string LinkMediaToStorage(string body)
        {
            XDocument document = XDocument.Parse(body);
            string folder = (string)document.Root.Element("mr");
            if (string.IsNullOrEmpty(folder))
            {
                return body;
            }
            Uri folderUri = MediaFolderUri(folder);
            string[] links = { "th", "tl", "lo", "pd", "iu" };
            foreach (XElement link in document.Descendants().Where(e => !e.HasElements && (links.Contains(e.Name.LocalName) || (e.Name.LocalName == "u" && (e.Parent.Name.LocalName == "ac" || e.Parent.Name.LocalName == "fd")))))
            {
                if (link.Value.Length != 0 && !Uri.IsWellFormedUriString(link.Value, UriKind.Absolute))
                {
                    link.Value = new Uri(folderUri, link.Value).AbsoluteUri;
                }
            }
            return document.ToString(SaveOptions.DisableFormatting);
        }

        /// <summary>The address of a media folder in the storage's bucket.</summary>
        private Uri MediaFolderUri(string folder)
        {
            string storage = Environment.GetEnvironmentVariable("AWS_ENDPOINT_URL_S3") ?? "https://s3." + m_host.S3Region + ".amazonaws.com";
            return new Uri(storage.TrimEnd('/') + "/" + m_host.S3Bucket + "/" + folder + "/");
        }

        /// <summary>Web address of an item, its content reference in the parameter CR.</summary>
        private string WebUrl(DCPReference contentReference)
        {
            return new WebLinkBuilder(m_host.BaseAddress.ToString()).BuildPresenterUrl(contentReference);
        }
        #endregion

        #region Upload contexts
        public CBSUploadContextAck CreateMediaUploadSessionContext(long collectionId, CBSUploadContextRequest request, string securityToken)
        {
            lock (Records.Lock)
            {
                UserRecord user = UserOf(securityToken);
                return NewUploadContext(OwnChannel(user, Collection(collectionId).ChannelId).Id, request);
            }
        }

        public CBSUploadContextAck CreateMediaUploadSessionContextForContentPool(long channelId, CBSUploadContextRequest request, string securityToken)
        {
            lock (Records.Lock)
            {
                return NewUploadContext(OwnChannel(UserOf(securityToken), channelId).Id, request);
            }
        }

        /// <summary>
        /// A direct upload gets the storage's bucket, region and keys; otherwise the media server
        /// (this host) with a session token and the key of the messages.
        /// </summary>
        private CBSUploadContextAck NewUploadContext(long channelId, CBSUploadContextRequest request)
        {
            UploadContextRecord context = NewUploadContextRecord(request.DocumentGuid, request.RootFolder);
            context.ChannelId = channelId;
            if (request.DirectUpload)
            {
                return new CBSUploadContextAck
                {
                    ValidatedRootFolder = context.RootFolder,
                    AWSBucket = m_host.S3Bucket,
                    MediaServerAddress = m_host.S3Region,
                    AWSCredentials = new CBSAWSCredentials { AWSAccessKeyId = m_host.S3AccessKeyId, AWSSecretAccessKey = m_host.S3SecretAccessKey, AWSSessionToken = context.Token.ToString("N") }
                };
            }
            return new CBSUploadContextAck
            {
                ValidatedRootFolder = context.RootFolder,
                MediaServerAddress = m_host.BaseAddress.Authority,
                SessionSecurityToken = context.Token,
                SymetricEncryptionKey = context.Key
            };
        }

        private UploadContextRecord NewUploadContextRecord(Guid documentGuid, string rootFolder)
        {
            UploadContextRecord context = new UploadContextRecord { Token = Guid.NewGuid(), Key = NewKey(), DocumentGuid = documentGuid, RootFolder = ValidateFolderName(rootFolder, documentGuid) };
            Records.UploadContexts.Add(context.Token, context);
            return context;
        }

        private static byte[] NewKey()
        {
            using (System.Security.Cryptography.Aes aes = System.Security.Cryptography.Aes.Create())
            {
                return aes.Key;
            }
        }

        /// <summary>Keeps letters, digits, '-' and '_'; an empty name becomes the document's id and the time.</summary>
        private static string ValidateFolderName(string name, Guid documentGuid)
        {
            string valid = new string((name ?? string.Empty).Where(c => char.IsLetterOrDigit(c) || c == '-' || c == '_').ToArray());
            return valid.Length != 0 ? valid : documentGuid.ToString("N") + "_" + DateTime.UtcNow.ToString("yyMMddHHmmssfff");
        }
        #endregion
    }
}
