/*
 * Stand-in for the cloud library service: the contracts of the SOAP services that RemoteLibrary's proxies call
 * (RemoteSecurity.BasicHttpBinding_ILogin and BasicHttpBinding_IUploadNotifier, RemoteLibrary.BasicHttpBinding_ICBSAccessor),
 * written from those proxies: same namespaces, operations, parameter names and data members. The data types
 * are the service's own, as Mono's WCF serializes data contracts and not the proxies' XmlSerializer types.
 */
using System.Runtime.Serialization;
using System.ServiceModel;

namespace Renmevik.Stubs.CloudLibraryServer.RemoteServices
{
    internal static class Namespaces
    {
        public const string Security = "http://www.renmevik.com/2008/04/SecurityWebServices";
        public const string LibraryCore = "http://www.renmevik.com/2007/12/LibrayCoreWebServices";
        public const string DCPSpecific = "http://schema.renmevik.com/2007/10/DCPSpecific";
    }

    [ServiceContract(Namespace = Namespaces.Security)]
    public interface ILogin
    {
        /// <summary>Signs in; null when the sign-in is refused.</summary>
        [OperationContract]
        CBSAccessInfo GetCBSAccessInfo(string userName, string password);
    }

    [ServiceContract(Namespace = Namespaces.Security)]
    public interface IUploadNotifier
    {
        [OperationContract]
        void Notify(string userName, string password, long contentPoolId, string gameName, UploadStatus status, UploadNotificationContent content);
    }

    /// <summary>The library accessor; a pool is a channel. A refused call is a fault.</summary>
    [ServiceContract(Namespace = Namespaces.LibraryCore)]
    public interface ICBSAccessor
    {
        [OperationContract]
        void DeleteMatch(long matchId, SessionSecurityToken token);

        [OperationContract]
        void AssignMatchToCollection(long collectionId, long matchId, SessionSecurityToken token);

        [OperationContract]
        UploadParams GetUploadParams(long poolId, SessionSecurityToken token);

        [OperationContract]
        void SetZipFileDownloadURL(long matchId, string zipFileURL, SessionSecurityToken token);

        [OperationContract]
        KeywordTemplatesUploaderInfo GetKeywordTemplateForPool(long poolId, SessionSecurityToken token);

        [OperationContract]
        KeywordTemplatesUploaderInfo GetKeywordTemplateForCollection(long collectionId, SessionSecurityToken token);

        [OperationContract]
        string CreateDCPRedirectLink(long collectionId, long matchId, SessionSecurityToken token);

        [OperationContract]
        bool IsTokenStillValid(SessionSecurityToken token);

        [OperationContract]
        UploaderSettings GetUploaderSettings(long poolId, SessionSecurityToken token);

        [OperationContract]
        MatchInfo[] GetMatchesInfo(string contentPoolName, string inCollection, SessionSecurityToken token);

        [OperationContract]
        MatchInfo[] GetAnyMatchesInfo(string contentPoolName, string optionalFilter, SessionSecurityToken token);

        [OperationContract]
        bool IsMediaSizeQuotaExceeded(long poolId, SessionSecurityToken token);

        [OperationContract]
        int CountUploadableContentPoolInfo(SessionSecurityToken token);

        [OperationContract]
        ContentPoolUploadInfo[] GetUploadableContentPoolList(int startIndex, int endIndex, SessionSecurityToken token);

        [OperationContract]
        CollectionInfo GetCollectionInfoFromId(long collectionId, SessionSecurityToken securityToken);

        [OperationContract]
        int CountPoolCollectionUploadInfo(long[] poolIdList, SessionSecurityToken token);

        [OperationContract]
        PoolCollectionUploadInfo[] GetPoolCollectionUploadInfo(long[] poolIdList, int startIndex, int endIndex, SessionSecurityToken token);
    }

    [DataContract(Namespace = Namespaces.Security)]
    public class CBSAccessInfo
    {
        [DataMember] public string SecurityToken;
    }

    [DataContract(Namespace = Namespaces.Security)]
    public class UploadNotificationContent
    {
        [DataMember] public string Message;
    }

    public enum UploadStatus { Started, Completed, Failed }

    [DataContract(Namespace = Namespaces.DCPSpecific)]
    public class SessionSecurityToken
    {
        [DataMember] public string Id;
    }

    /// <summary>Members in the order of RemoteLibrary's UploadParams.</summary>
    [DataContract(Namespace = Namespaces.DCPSpecific)]
    public class UploadParams
    {
        [DataMember(Order = 0)] public string MediaBaseUploadUri;
        [DataMember(Order = 1)] public string ThumbnailBaseUploadUri;
        [DataMember(Order = 2)] public string UploadAccount;
        [DataMember(Order = 3)] public string UploadPassword;
        [DataMember(Order = 4)] public string ZipWebServiceUri;
        [DataMember(Order = 5)] public string ZipWebServiceAccount;
        [DataMember(Order = 6)] public string ZipWebServicePassword;
        [DataMember(Order = 7)] public string BitsManagementServiceURL;
        [DataMember(Order = 8)] public string BitsManagementServiceAccount;
        [DataMember(Order = 9)] public string BitsManagementServicePassword;
    }

    [DataContract(Namespace = Namespaces.DCPSpecific)]
    public class UploaderSettings
    {
    }

    [DataContract(Namespace = Namespaces.DCPSpecific)]
    public class KeywordTemplatesUploaderInfo
    {
    }

    [DataContract(Namespace = Namespaces.DCPSpecific)]
    public class MatchInfo
    {
        [DataMember] public long Id;
        [DataMember] public string Name;
    }

    [DataContract(Namespace = Namespaces.DCPSpecific)]
    public class ContentPoolUploadInfo
    {
        [DataMember] public long Id;
        [DataMember] public string Name;
    }

    [DataContract(Namespace = Namespaces.DCPSpecific)]
    public class CollectionInfo
    {
        [DataMember] public long Id;
        [DataMember] public string Name;
    }

    [DataContract(Namespace = Namespaces.DCPSpecific)]
    public class PoolCollectionUploadInfo
    {
        [DataMember] public long Id;
        [DataMember] public string Name;
    }
}
