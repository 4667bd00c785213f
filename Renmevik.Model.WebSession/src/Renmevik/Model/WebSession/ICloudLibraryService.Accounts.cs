using System.ServiceModel;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// The operations of the cloud library behind the publisher's screens: accounts, the personal
    /// channel, personal accesses, the user's channels, shared addresses and keyword templates.
    /// </summary>
    public partial interface ICloudLibraryService
    {
        [OperationContract]
        CreateAccountResult CreateAccount(CreateAccountRequest request);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        CreateChannelResult CreatePersonalChannel(CreateChannelRequest request, string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        CreatePersonalAccessResult CreatePersonalAccess(CreatePersonalAccessRequest request, string securityToken);

        /// <summary>The channels that the user may upload the kind of content to, items first to first + count - 1.</summary>
        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        ContentPoolShortInfo[] GetContentPoolShortInfo(ContentPoolInfoServiceKind serviceKind, int first, int count, string securityToken);

        /// <summary>The address under which an item (its content reference as text) is shared; a status tells why there is none.</summary>
        [OperationContract]
        GetSharedUrlResult GetSharedUrl(string contentReference, string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        KeywordTemplatesUploaderInfo GetKeywordTemplateForChannel(long channelId, string securityToken);
    }
}
