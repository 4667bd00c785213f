using System;
using System.Linq;
using System.Xml.Linq;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Base;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Stubs.CloudLibraryServer
{
    /// <summary>
    /// The stand-in's accounts, personal channels and accesses, channel lists, shared addresses and
    /// keyword templates, worked out from the request and its records.
    /// </summary>
    public partial class CloudLibraryService
    {
        /// <summary>A new account has no personal channel; its name and email must be free.</summary>
        public CreateAccountResult CreateAccount(CreateAccountRequest request)
        {
            lock (Records.Lock)
            {
                CreateAccountOperationStatusEnum status =
                    string.IsNullOrWhiteSpace(request.UserName) ? CreateAccountOperationStatusEnum.UserNameSyntaxInvalid
                    : Records.Users.ContainsKey(request.UserName) ? CreateAccountOperationStatusEnum.UserNameAlreadyExists
                    : string.IsNullOrWhiteSpace(request.EmailAddress) || !request.EmailAddress.Contains("@") ? CreateAccountOperationStatusEnum.EmailSyntaxInvalid
                    : Records.Users.Values.Any(u => string.Equals(u.Email, request.EmailAddress, StringComparison.OrdinalIgnoreCase)) ? CreateAccountOperationStatusEnum.EmailAlreadyExists
                    : string.IsNullOrEmpty(request.Password) ? CreateAccountOperationStatusEnum.PasswordSyntaxInvalid
                    : CreateAccountOperationStatusEnum.Successful;
                if (status != CreateAccountOperationStatusEnum.Successful)
                {
                    return new CreateAccountResult { OperationStatus = status };
                }
                UserRecord user = new UserRecord { AccountId = (int)Records.NewId(), UserName = request.UserName, Email = request.EmailAddress, AutomaticLoginId = Guid.NewGuid().ToString("N"), PersonalChannelId = -1 };
                Records.Users.Add(user.UserName, user);
                return new CreateAccountResult { OperationStatus = status, UserName = user.UserName, AutomaticLoginId = user.AutomaticLoginId };
            }
        }

        /// <summary>Opens the user's (unpaid) personal channel with its first collection.</summary>
        public CreateChannelResult CreatePersonalChannel(CreateChannelRequest request, string securityToken)
        {
            lock (Records.Lock)
            {
                UserRecord user = UserOf(securityToken);
                if (user.PersonalChannelId != -1)
                {
                    return new CreateChannelResult { OperationStatus = CreateChannelOperationStatusEnum.ChannelAlreadyExists, ChannelId = -1 };
                }
                if (string.IsNullOrWhiteSpace(request.ChannelName) || string.IsNullOrWhiteSpace(request.DefaultCollectionName))
                {
                    return new CreateChannelResult { OperationStatus = CreateChannelOperationStatusEnum.ChannelNameSyntaxInvalid, ChannelId = -1 };
                }
                ChannelRecord channel = new ChannelRecord { Id = Records.NewId(), Name = request.ChannelName, OwnerAccountId = user.AccountId };
                Records.Channels.Add(channel.Id, channel);
                CollectionRecord collection = new CollectionRecord { Id = Records.NewId(), ChannelId = channel.Id, Name = request.DefaultCollectionName, AccessType = CollectionAccessTypeEnum.LimitedAccess };
                Records.Collections.Add(collection.Id, collection);
                user.PersonalChannelId = channel.Id;
                return new CreateChannelResult { OperationStatus = CreateChannelOperationStatusEnum.Successful, ChannelId = channel.Id };
            }
        }

        /// <summary>A paid channel gives the member a private collection of his own.</summary>
        public CreatePersonalAccessResult CreatePersonalAccess(CreatePersonalAccessRequest request, string securityToken)
        {
            lock (Records.Lock)
            {
                ChannelRecord channel = OwnChannel(UserOf(securityToken), request.ChannelId);
                if (!channel.Paid)
                {
                    throw Fault(RenmevikErrorCode.PaymentRequired);
                }
                if (string.IsNullOrWhiteSpace(request.MemberEmail))
                {
                    return new CreatePersonalAccessResult { OperationStatus = CreatePersonalAccessOperationStatusEnum.FailureUnknown, CollectionId = -1 };
                }
                CollectionRecord collection = new CollectionRecord { Id = Records.NewId(), ChannelId = channel.Id, Name = string.IsNullOrWhiteSpace(request.MemberFullName) ? request.MemberEmail : request.MemberFullName, Description = request.MemberKeywords, AccessType = CollectionAccessTypeEnum.PrivateAccess };
                Records.Collections.Add(collection.Id, collection);
                return new CreatePersonalAccessResult { OperationStatus = CreatePersonalAccessOperationStatusEnum.Successful, CollectionId = collection.Id };
            }
        }

        /// <summary>The user's own channels, which take any kind of content.</summary>
        public ContentPoolShortInfo[] GetContentPoolShortInfo(ContentPoolInfoServiceKind serviceKind, int first, int count, string securityToken)
        {
            lock (Records.Lock)
            {
                UserRecord user = UserOf(securityToken);
                return Records.Channels.Values.Where(c => c.OwnerAccountId == user.AccountId).OrderBy(c => c.Id).Skip(first).Take(count)
                    .Select(c => new ContentPoolShortInfo { Id = c.Id, Name = c.Name }).ToArray();
            }
        }

        /// <summary>
        /// The presenter address of a collection or of a document in it, and the document's
        /// thumbnail; a private collection of another user, or no user, has no access right.
        /// </summary>
        public GetSharedUrlResult GetSharedUrl(string contentReference, string securityToken)
        {
            lock (Records.Lock)
            {
                Guid token;
                UserRecord user;
                if (!Guid.TryParse(securityToken, out token) || !Records.Tokens.TryGetValue(token, out user))
                {
                    return new GetSharedUrlResult { OperationStatus = GetSharedUrlOperationStatusEnum.OperationStatusInvalidSessionSecurityToken };
                }
                DCPReference reference = new DCPReference(contentReference);
                CollectionRecord collection;
                DocumentRecord document = null;
                if (!(reference.IsCollection || reference.IsMatch) || !Records.Collections.TryGetValue(reference.CollectionId, out collection)
                    || (reference.IsMatch && (!Records.Documents.TryGetValue(reference.MatchId, out document) || document.CollectionId != collection.Id)))
                {
                    return new GetSharedUrlResult { OperationStatus = GetSharedUrlOperationStatusEnum.OperationStatusContentNotFound };
                }
                if (collection.AccessType == CollectionAccessTypeEnum.PrivateAccess && Records.Channels[collection.ChannelId].OwnerAccountId != user.AccountId)
                {
                    return new GetSharedUrlResult { OperationStatus = GetSharedUrlOperationStatusEnum.OperationStatusInvalidSessionSecurityToken };
                }
                return new GetSharedUrlResult
                {
                    OperationStatus = GetSharedUrlOperationStatusEnum.OperationStatusSuccessful,
                    SharedUrl = WebUrl(new DCPReference(collection.ChannelId, collection.Id) { MatchId = reference.IsMatch ? reference.MatchId : 0 }),
                    ThumbnailUrl = document != null ? (string)XDocument.Parse(document.Body).Root.Element("th") : null
                };
            }
        }

        public KeywordTemplatesUploaderInfo GetKeywordTemplateForChannel(long channelId, string securityToken)
        {
            lock (Records.Lock)
            {
                return OwnChannel(UserOf(securityToken), channelId).KeywordTemplates;
            }
        }
    }
}
