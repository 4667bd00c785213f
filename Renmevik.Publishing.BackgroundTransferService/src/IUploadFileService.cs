using System;
using System.CodeDom.Compiler;
using System.ServiceModel;

[GeneratedCode("System.ServiceModel", "4.0.0.0")]
[ServiceContract(Namespace = "http://www.renmevik.com/2012/03/MediaServerUploadService", ConfigurationName = "IUploadFileService")]
public interface IUploadFileService
{
    [OperationContract(Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/StartFileUpload", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/StartFileUploadResponse")]
    string StartFileUpload(Guid uploadSecurityToken, string fileUploadRequest);

    [OperationContract(AsyncPattern = true, Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/StartFileUpload", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/StartFileUploadResponse")]
    IAsyncResult BeginStartFileUpload(Guid uploadSecurityToken, string fileUploadRequest, AsyncCallback callback, object asyncState);
    
    string EndStartFileUpload(IAsyncResult result);

    [OperationContract(Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/UploadFileDataPacket", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/UploadFileDataPacketResponse")]
    string UploadFileDataPacket(Guid fileUploadDescId, byte[] data, int packetNbr);

    [OperationContract(AsyncPattern = true, Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/UploadFileDataPacket", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/UploadFileDataPacketResponse")]
    IAsyncResult BeginUploadFileDataPacket(Guid fileUploadDescId, byte[] data, int packetNbr, AsyncCallback callback, object asyncState);
    
    string EndUploadFileDataPacket(IAsyncResult result);
    
    [OperationContract(Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/EndFileUpload", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/EndFileUploadResponse")]
    string EndFileUpload(Guid fileUploadDescId, string uploadEndOrAbortRequest);

    [OperationContract(AsyncPattern = true, Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/EndFileUpload", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/EndFileUploadResponse")]
    IAsyncResult BeginEndFileUpload(Guid fileUploadDescId, string uploadEndOrAbortRequest, AsyncCallback callback, object asyncState);
    
    string EndEndFileUpload(IAsyncResult result);
    
    [OperationContract(Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/AbortFileUpload", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/AbortFileUploadResponse")]
    string AbortFileUpload(Guid fileUploadDescId, string uploadEndOrAbortRequest);

    [OperationContract(AsyncPattern = true, Action = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/AbortFileUpload", ReplyAction = "http://www.renmevik.com/2012/03/MediaServerUploadService/IUploadFileService/AbortFileUploadResponse")]
    IAsyncResult BeginAbortFileUpload(Guid fileUploadDescId, string uploadEndOrAbortRequest, AsyncCallback callback, object asyncState);
    
    string EndAbortFileUpload(IAsyncResult result);
}
