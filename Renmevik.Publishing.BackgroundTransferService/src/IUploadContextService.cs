using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(Namespace = "http://www.renmevik.com/2012/03/MediaServerUploadService", ConfigurationName = "IUploadContextService")]
public interface IUploadContextService
{
    
    [OperationContract(Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/CreateUploadContext", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/CreateUploadContextResponse")]
    string CreateUploadContext(string credential, string securityMagic, string uploadRequest);
    
    [OperationContract(AsyncPattern = true, Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/CreateUploadContext", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/CreateUploadContextResponse")]
    IAsyncResult BeginCreateUploadContext(string credential, string securityMagic, string uploadRequest, AsyncCallback callback, object asyncState);
    
    string EndCreateUploadContext(IAsyncResult result);
    
    [OperationContract(Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/AbortUploadContext", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/AbortUploadContextResponse")]
    string AbortUploadContext(Guid securityToken, string abortOrEndUploadContextRequest);
    
    [OperationContract(AsyncPattern = true, Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/AbortUploadContext", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/AbortUploadContextResponse")]
    IAsyncResult BeginAbortUploadContext(Guid securityToken, string abortOrEndUploadContextRequest, AsyncCallback callback, object asyncState);
    
    string EndAbortUploadContext(IAsyncResult result);
    
    [OperationContract(Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/EndUploadContext", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/EndUploadContextResponse")]
    string EndUploadContext(Guid securityToken, string abortOrEndUploadContextRequest);
    
    [OperationContract(AsyncPattern = true, Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/EndUploadContext", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadContextService/EndUploadContextResponse")]
    IAsyncResult BeginEndUploadContext(Guid securityToken, string abortOrEndUploadContextRequest, AsyncCallback callback, object asyncState);
    
    string EndEndUploadContext(IAsyncResult result);
}
