using System;
using System.ServiceModel;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Web;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// The cloud library's web service, as WebServiceClient calls it. A refused call is a
    /// FaultException whose reason is the error number, with a RenmevikLibraryServiceFault detail.
    /// </summary>
    [ServiceContract(Namespace = "http://www.renmevik.com/2007/12/LibrayCoreWebServices")]
    public partial interface ICloudLibraryService
    {
        [OperationContract]
        CreateSecurityTokenResult CreateSecurityToken(string userName, string password, ClientAppInfo clientAppInfo);

        [OperationContract]
        CreateSecurityTokenResult CreateAutomaticSecurityToken(AutomaticLoginInfo automaticLoginInfo);

        [OperationContract]
        void DeleteSecurityToken(string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        PoolCollectionInfo[] GetPoolCollectionInfo(ContentPoolInfoServiceKind serviceKind, long[] rootNodeIds, int first, int count, string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        CreateCollectionResult CreateCollection(CreateCollectionRequest request, string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        ChannelStatus GetChannelStatus(long channelId, string securityToken);

        /// <summary>True when the channel's collections or documents changed after the given time.</summary>
        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        bool IsSynchroRequired(long channelId, DateTime lastSynchronizationUTC, string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        UploaderSettings GetUploaderSettings(long channelId, string securityToken);

        /// <summary>Adds a published document to a collection and answers its web address.</summary>
        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        string AddDocumentToCollection(long collectionId, string serializedDocument, string securityToken, bool useAmazonS3);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        string GetDocumentFromCollection(long collectionId, long matchId, string securityToken);

        /// <summary>Adds a tagging template to a channel and answers its web address.</summary>
        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        string AddTaggingTemplateToChannel(long channelId, string serializedTemplate, string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        CBSUploadContextAck CreateMediaUploadSessionContext(long collectionId, CBSUploadContextRequest request, string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        CBSUploadContextAck CreateMediaUploadSessionContextForContentPool(long channelId, CBSUploadContextRequest request, string securityToken);
    }
}
