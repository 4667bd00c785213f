using System;
using System.ServiceModel;
using System.ServiceModel.Channels;
using System.Threading;

/// <summary>
/// WCF client of IUploadContextService with event-based asynchronous calls: each XxxAsync runs
/// the call on a pool thread and raises XxxCompleted.
/// </summary>
public class UploadContextServiceClient : ClientBase<IUploadContextService>
{
    public UploadContextServiceClient(Binding binding, EndpointAddress remoteAddress)
        : base(binding, remoteAddress)
    {
    }

    public event EventHandler<CreateUploadContextCompletedEventArgs> CreateUploadContextCompleted;
    public event EventHandler<AbortUploadContextCompletedEventArgs> AbortUploadContextCompleted;
    public event EventHandler<EndUploadContextCompletedEventArgs> EndUploadContextCompleted;

    public void CreateUploadContextAsync(string credential, string securityMagic, string uploadRequest, object userState)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            string result = null;
            Exception error = null;
            try { result = Channel.CreateUploadContext(credential, securityMagic, uploadRequest); } catch (Exception ex) { error = ex; }
            CreateUploadContextCompleted?.Invoke(this, new CreateUploadContextCompletedEventArgs(result, error, false, userState));
        });
    }

    public void AbortUploadContextAsync(Guid securityToken, string abortOrEndUploadContextRequest, object userState)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            string result = null;
            Exception error = null;
            try { result = Channel.AbortUploadContext(securityToken, abortOrEndUploadContextRequest); } catch (Exception ex) { error = ex; }
            AbortUploadContextCompleted?.Invoke(this, new AbortUploadContextCompletedEventArgs(result, error, false, userState));
        });
    }

    public void EndUploadContextAsync(Guid securityToken, string abortOrEndUploadContextRequest, object userState)
    {
        ThreadPool.QueueUserWorkItem(state =>
        {
            string result = null;
            Exception error = null;
            try { result = Channel.EndUploadContext(securityToken, abortOrEndUploadContextRequest); } catch (Exception ex) { error = ex; }
            EndUploadContextCompleted?.Invoke(this, new EndUploadContextCompletedEventArgs(result, error, false, userState));
        });
    }
}
