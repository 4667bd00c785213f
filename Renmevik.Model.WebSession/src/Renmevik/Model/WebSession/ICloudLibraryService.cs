using System.ServiceModel;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Web;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// The cloud library's web service, as WebServiceClient calls it. A refused call is a
    /// FaultException whose reason is the error number, with a RenmevikLibraryServiceFault detail.
    /// </summary>
    [ServiceContract(Namespace = "http://www.renmevik.com/2007/12/LibrayCoreWebServices")]
    public interface ICloudLibraryService
    {
        [OperationContract]
        CreateSecurityTokenResult CreateSecurityToken(string userName, string password, ClientAppInfo clientAppInfo);

        [OperationContract]
        CreateSecurityTokenResult CreateAutomaticSecurityToken(AutomaticLoginInfo automaticLoginInfo);

        [OperationContract]
        void DeleteSecurityToken(string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        CBSUploadContextAck CreateMediaUploadSessionContext(long collectionId, CBSUploadContextRequest request, string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        CBSUploadContextAck CreateMediaUploadSessionContextForContentPool(long channelId, CBSUploadContextRequest request, string securityToken);
    }
}
