/*
 * Wraps the generated UploadFileServiceClient for the four per-file upload operations: start an
 * upload, send a data packet, end it and abort it. Each call builds a fresh client and encodes the
 * request with a SecurityEncodingFull made from the caller's symmetric key. It then attaches a
 * completion handler that closes the client, decodes the reply into the matching ack and raises
 * the adapter's own event. A non-zero ack error code becomes an UploadServiceException, and a null
 * result becomes a session-expired error. The static Hostaddress must be set first, and one lock
 * serializes starting calls with raising events.
 */
using Renmevik.MediaServerUploadService.Core;
using Renmevik.WebService.Client.Security;
using System;
using System.Collections.Generic;
using System.ServiceModel;

public class UploadFileServiceClientAdapter
{
    /// <summary>
    /// Shared by every adapter instance and read by CreateClient on each call. It is null until
    /// set, and while it is null or empty every operation throws.
    /// </summary>
    static string g_hostaddress = null;
    /// <summary>
    /// These two names become the path segments after the host address in the plain HTTP endpoint
    /// that CreateClient builds.
    /// </summary>
    static string g_hostname = "DFUploadService";
    static string g_serviceName = "UploadFileServiceBin";

    public static string Hostaddress { 
        get
        {
            return g_hostaddress;
        }
        set
        {
            g_hostaddress = value;
        }
    }

    /// <summary>
    /// StartFileUploadAsync adds one entry per call, mapping that call's new request id to the
    /// symmetric key it used.
    /// </summary>
    Dictionary<Guid, byte[]> m_symetricKeys;
    /// <summary>
    /// Held while a call sets up its client, and held again while a completion handler raises an
    /// event. Events are therefore raised one at a time and never in the middle of another call's
    /// setup. C# lock is reentrant, so a handler that completes on the calling thread does not
    /// deadlock.
    /// </summary>
    object m_mutex = new object();

    public UploadFileServiceClientAdapter()
    {
        m_symetricKeys = new Dictionary<Guid, byte[]>();
    }

    #region StartFileUploadAsync
    public event System.EventHandler<UploadFileAsyncCompletedEventArgs<FileUploadAck>> StartFileUploadCompleted;

    public void StartFileUploadAsync(Guid uploadSecurityToken, byte[] symetricKey, FileUploadRequest fileUploadRequest)
    {
        lock (m_mutex)
        {
            // A new client for each call. The completion handler closes it, so no client is reused
            // across operations.
            UploadFileServiceClient client = CreateClient();
            // Captured by the handler below, so the reply is decoded with the same key that
            // encoded the request.
            SecurityEncodingFull securityEncoding = new SecurityEncodingFull(null, symetricKey);
            client.StartFileUploadCompleted += (object sender, StartFileUploadCompletedEventArgs e) =>
            {
                // Closed before taking the lock and before the subscriber check, so the channel is
                // released even when nobody listens.
                CloseClient(client);
                lock (m_mutex)
                {
                    // With no subscriber, the reply is neither decoded nor reported.
                    if (StartFileUploadCompleted != null)
                    {
                        UploadFileAsyncCompletedEventArgs<FileUploadAck> eventArgs;

                        if ((e.Error == null))
                        {
                            if (e.Result != null)
                            {
                                FileUploadAck ack = new FileUploadAck();
                                ack.CreateFromSerializedStringForm(securityEncoding.Decode(e.Result));
                                // Zero means success here. Any other code is reported as an
                                // UploadServiceException carrying the server's code and message,
                                // and the ack itself is not passed on.
                                if (ack.ErrorCode == 0)
                                {
                                    eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadAck>(ack, e.Cancelled, e.UserState);
                                }
                                else
                                {
                                    eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadAck>(new UploadServiceException(ack.ErrorCode, ack.ErrorMsg), e.Cancelled, e.UserState);
                                }
                            }
                            else
                            {
                                // A call that succeeded but returned a null result is treated as
                                // an expired upload context session.
                                eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadAck>(new UploadServiceException(MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_CONTEXTSESSION_EXPIRED, "Upload context session has expired"), e.Cancelled, e.UserState);
                            }
                            StartFileUploadCompleted(this, eventArgs);
                        }
                        else
                        {
                            // Transport or service faults are passed on unchanged, with no attempt
                            // to decode anything.
                            eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadAck>(e.Error, e.Cancelled, e.UserState);
                            StartFileUploadCompleted(this, eventArgs);
                        }
                    }
                }
            };

            // The fresh id is passed as the last argument of the client call and is also the key
            // under which the symmetric key is stored.
            Guid reqId = Guid.NewGuid();
            m_symetricKeys.Add(reqId, symetricKey);
            // The request is serialized to its string form and encoded with the key before
            // sending. The security token is sent alongside it as given.
            string sEncoded = securityEncoding.Encode(fileUploadRequest.GetSerializedStringForm());

            client.StartFileUploadAsync(uploadSecurityToken, sEncoded, reqId);
        }
    }
    #endregion //StartFileUploadAsync

    #region UploadFileDataPacketAsync
    public event System.EventHandler<UploadFileAsyncCompletedEventArgs<UploadFileDataPacketAck>> UploadFileDataPacketCompleted;

    /// <summary>
    /// Same flow as StartFileUploadAsync, except nothing is encoded on the way out. The packet
    /// bytes and number go to the client as given, with packetNbr filling both of the last two
    /// arguments, and the key only decodes the reply.
    /// </summary>
    public void UploadFileDataPacketAsync(Guid fileUploadDescId, byte[] symetricKey, byte[] data, int packetNbr)
    {
        lock (m_mutex)
        {
            UploadFileServiceClient client = CreateClient();
            SecurityEncodingFull securityEncoding = new SecurityEncodingFull(null, symetricKey);
            client.UploadFileDataPacketCompleted += (object sender, UploadFileDataPacketCompletedEventArgs e) =>
            {
                // As in the other operations, the client is closed first and the reply is mapped
                // the same way: an ack on code zero, an UploadServiceException on any other code,
                // and a session-expired error on a null result.
                CloseClient(client);
                lock (m_mutex)
                {
                    if (UploadFileDataPacketCompleted != null)
                    {
                        UploadFileAsyncCompletedEventArgs<UploadFileDataPacketAck> eventArgs;

                        if ((e.Error == null))
                        {
                            if (e.Result != null)
                            {
                                UploadFileDataPacketAck ack = new UploadFileDataPacketAck();
                                ack.CreateFromSerializedStringForm(securityEncoding.Decode(e.Result));

                                if (ack.ErrorCode == 0)
                                {
                                    eventArgs = new UploadFileAsyncCompletedEventArgs<UploadFileDataPacketAck>(ack, e.Cancelled, e.UserState);
                                }
                                else
                                {
                                    eventArgs = new UploadFileAsyncCompletedEventArgs<UploadFileDataPacketAck>(new UploadServiceException(ack.ErrorCode, ack.ErrorMsg), e.Cancelled, e.UserState);
                                }
                            }
                            else
                            {
                                eventArgs = new UploadFileAsyncCompletedEventArgs<UploadFileDataPacketAck>(new UploadServiceException(MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_CONTEXTSESSION_EXPIRED, "Upload context session has expired"), e.Cancelled, e.UserState);
                            }
                            UploadFileDataPacketCompleted(this, eventArgs);
                        }
                        else
                        {
                            eventArgs = new UploadFileAsyncCompletedEventArgs<UploadFileDataPacketAck>(e.Error, e.Cancelled, e.UserState);
                            UploadFileDataPacketCompleted(this, eventArgs);
                        }
                    }
                }
            };

            client.UploadFileDataPacketAsync(fileUploadDescId, data, packetNbr, packetNbr);
        }
    }
    #endregion //UploadFileDataPacketAsync

    #region EndFileUploadAsync
    public event System.EventHandler<UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck>> EndFileUploadCompleted;

    /// <summary>
    /// Sends the encoded end request for the upload identified by fileUploadDescId, with the same
    /// client lifecycle and reply mapping as the other operations.
    /// </summary>
    public void EndFileUploadAsync(Guid fileUploadDescId, byte[] symetricKey, FileUploadEndOrAbortRequest uploadEndOrAbortRequest)
    {
        lock (m_mutex)
        {
            UploadFileServiceClient client = CreateClient();
            SecurityEncodingFull securityEncoding = new SecurityEncodingFull(null, symetricKey);
            client.EndFileUploadCompleted += (object sender, EndFileUploadCompletedEventArgs e) =>
            {
                CloseClient(client);
                lock (m_mutex)
                {
                    if (EndFileUploadCompleted != null)
                    {
                        UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck> eventArgs;

                        if ((e.Error == null))
                        {
                            if (e.Result != null)
                            {

                                FileUploadEndOrAbortAck ack = new FileUploadEndOrAbortAck();
                                ack.CreateFromSerializedStringForm(securityEncoding.Decode(e.Result));
                                if (ack.ErrorCode == 0)
                                {
                                    eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck>(ack, e.Cancelled, e.UserState);
                                }
                                else
                                {
                                    eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck>(new UploadServiceException(ack.ErrorCode, ack.ErrorMsg), e.Cancelled, e.UserState);
                                }
                            }
                            else
                            {
                                eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck>(new UploadServiceException(MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_CONTEXTSESSION_EXPIRED, "Upload context session has expired"), e.Cancelled, e.UserState);
                            }
                            EndFileUploadCompleted(this, eventArgs);
                        }
                        else
                        {
                            eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck>(e.Error, e.Cancelled, e.UserState);
                            EndFileUploadCompleted(this, eventArgs);
                        }
                    }
                }
            };

            // The request's fs element and optional md element are serialized and encoded with the
            // key before the call.
            string sEncoded = securityEncoding.Encode(uploadEndOrAbortRequest.GetSerializedStringForm());
            client.EndFileUploadAsync(fileUploadDescId, sEncoded);
        }
    }
    #endregion //EndFileUploadAsync

    #region AbortFileUploadAsync
    public event System.EventHandler<UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck>> AbortFileUploadCompleted;

    /// <summary>
    /// Identical to EndFileUploadAsync except that it calls the service's abort operation and
    /// raises AbortFileUploadCompleted. Both operations use FileUploadEndOrAbortRequest and
    /// FileUploadEndOrAbortAck.
    /// </summary>
    public void AbortFileUploadAsync(Guid fileUploadDescId, byte[] symetricKey, FileUploadEndOrAbortRequest uploadEndOrAbortRequest)
    {
        lock (m_mutex)
        {
            UploadFileServiceClient client = CreateClient();
            SecurityEncodingFull securityEncoding = new SecurityEncodingFull(null, symetricKey);
            client.AbortFileUploadCompleted += (object sender, AbortFileUploadCompletedEventArgs e) =>
            {
                CloseClient(client);
                lock (m_mutex)
                {
                    if (AbortFileUploadCompleted != null)
                    {
                        UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck> eventArgs;

                        if ((e.Error == null))
                        {
                            if (e.Result != null)
                            {

                                FileUploadEndOrAbortAck ack = new FileUploadEndOrAbortAck();
                                ack.CreateFromSerializedStringForm(securityEncoding.Decode(e.Result));
                                if (ack.ErrorCode == 0)
                                {
                                    eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck>(ack, e.Cancelled, e.UserState);
                                }
                                else
                                {
                                    eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck>(new UploadServiceException(ack.ErrorCode, ack.ErrorMsg), e.Cancelled, e.UserState);
                                }
                            }
                            else
                            {
                                eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck>(new UploadServiceException(MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_CONTEXTSESSION_EXPIRED, "Upload context session has expired"), e.Cancelled, e.UserState);
                            }
                            AbortFileUploadCompleted(this, eventArgs);
                        }
                        else
                        {
                            eventArgs = new UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck>(e.Error, e.Cancelled, e.UserState);
                            AbortFileUploadCompleted(this, eventArgs);
                        }
                    }
                }
            };

            string sEncoded = securityEncoding.Encode(uploadEndOrAbortRequest.GetSerializedStringForm());
            client.AbortFileUploadAsync(fileUploadDescId, sEncoded);
        }
    }
    #endregion //AbortFileUploadAsync

    /// <summary>
    /// Builds a client for the configured endpoint over BasicHttpBinding with MTOM. It throws
    /// UploadServiceException with ERR_INTERNAL_ERROR when Hostaddress is null or empty. Callers
    /// invoke it first inside their lock, so that exception reaches the caller synchronously and no
    /// handler is attached.
    /// </summary>
    private static UploadFileServiceClient CreateClient()
    {
        if (string.IsNullOrEmpty(Hostaddress))
        {
            throw new UploadServiceException(MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_INTERNAL_ERROR, "The host address of file upload service has not been properly initialized");
        }

        EndpointAddress serverAddress = new EndpointAddress("http://" + Hostaddress + "/" + g_hostname + "/" + g_serviceName);

        BasicHttpBinding httpBinding = new BasicHttpBinding();

        // Both limits are raised to int.MaxValue so large packets and replies are not rejected for
        // size. In buffered mode, BasicHttpBinding requires MaxBufferSize to equal
        // MaxReceivedMessageSize.
        int max = int.MaxValue; 
        httpBinding.MaxBufferSize = max;
        httpBinding.MaxReceivedMessageSize = max;
        // On the client, SendTimeout bounds a whole request and its reply, here five minutes.
        httpBinding.SendTimeout = new TimeSpan(0, 5, 0);
        httpBinding.ReceiveTimeout = new TimeSpan(0, 5, 0);
        // MTOM sends binary content such as packet bytes as raw MIME parts instead of Base64 text,
        // keeping large packets smaller on the wire.
        httpBinding.MessageEncoding = WSMessageEncoding.Mtom;

        UploadFileServiceClient client = new UploadFileServiceClient(httpBinding, serverAddress);
        return client;
    }

    /// <summary>
    /// Tries a graceful Close and falls back to Abort if Close throws, for instance on a faulted
    /// channel. This keeps any exception from escaping into the completion handler.
    /// </summary>
    private static void CloseClient(UploadFileServiceClient client)
    {
        ICommunicationObject channel = (ICommunicationObject)client;
        try
        {
            channel.Close();
        }
        catch (Exception)
        {
            channel.Abort();
        }
    }
}
