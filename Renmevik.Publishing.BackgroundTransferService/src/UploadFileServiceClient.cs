using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;

/// <summary>
/// WCF client of IUploadFileService with event-based asynchronous calls: each XxxAsync runs the
/// call on a pool thread and raises XxxCompleted.
/// </summary>
public class UploadFileServiceClient : ClientBase<IUploadFileService>
{
    public UploadFileServiceClient(Binding binding, EndpointAddress remoteAddress)
        : base(binding, remoteAddress)
    {
    }

    public event EventHandler<StartFileUploadCompletedEventArgs> StartFileUploadCompleted;
    public event EventHandler<UploadFileDataPacketCompletedEventArgs> UploadFileDataPacketCompleted;
    public event EventHandler<EndFileUploadCompletedEventArgs> EndFileUploadCompleted;
    public event EventHandler<AbortFileUploadCompletedEventArgs> AbortFileUploadCompleted;

    public void StartFileUploadAsync(Guid uploadSecurityToken, string fileUploadRequest, object userState)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            string result = null;
            Exception error = null;
            try { result = Channel.StartFileUpload(uploadSecurityToken, fileUploadRequest); } catch (Exception ex) { error = ex; }
            StartFileUploadCompleted?.Invoke(this, new StartFileUploadCompletedEventArgs(result, error, false, userState));
        });
    }

    public void UploadFileDataPacketAsync(Guid fileUploadDescId, byte[] data, int packetNbr, object userState)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            string result = null;
            Exception error = null;
            try { result = Channel.UploadFileDataPacket(fileUploadDescId, data, packetNbr); } catch (Exception ex) { error = ex; }
            UploadFileDataPacketCompleted?.Invoke(this, new UploadFileDataPacketCompletedEventArgs(result, error, false, userState));
        });
    }

    public void EndFileUploadAsync(Guid fileUploadDescId, string uploadEndOrAbortRequest, object userState = null)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            string result = null;
            Exception error = null;
            try { result = Channel.EndFileUpload(fileUploadDescId, uploadEndOrAbortRequest); } catch (Exception ex) { error = ex; }
            EndFileUploadCompleted?.Invoke(this, new EndFileUploadCompletedEventArgs(result, error, false, userState));
        });
    }

    public void AbortFileUploadAsync(Guid fileUploadDescId, string uploadEndOrAbortRequest, object userState = null)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            string result = null;
            Exception error = null;
            try { result = Channel.AbortFileUpload(fileUploadDescId, uploadEndOrAbortRequest); } catch (Exception ex) { error = ex; }
            AbortFileUploadCompleted?.Invoke(this, new AbortFileUploadCompletedEventArgs(result, error, false, userState));
        });
    }
}
