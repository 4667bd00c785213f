/*
 * Wraps the generated upload-context client so callers can create, end and abort a server-side
 * upload context and get typed results through events. Every call builds a fresh client for the
 * configured endpoint, attaches a completion handler, encrypts the request text and starts the
 * asynchronous call. Create uses the instance encoder built from the embedded RSA public key and
 * sends encrypted credentials with that encoder's symmetric key. End and abort take a security
 * token and symmetric key from the caller and build a one-off encoder from that key. Each handler
 * decodes the reply, turns a non-zero error code into an UploadServiceException and raises the
 * matching event.
 */
using System;
using System.ServiceModel;
using Renmevik.WebService.Client.Security;
using Renmevik.MediaServerUploadService.Core;

namespace Renmevik.Publishing.BackgroundTransferService
{
    /// <summary>
    /// Each instance holds one encoder for its create calls. The host address is static, so
    /// changing it affects the next call of every instance.
    /// </summary>
    public class UploadContextServiceClientAdapter
    {
        #region Private Members

        /// <summary>
        /// Static and settable through Hostaddress, so every client that CreateClient builds
        /// afterwards uses the new value, across all instances. Calls already started keep the
        /// endpoint they were built with.
        /// </summary>
        private static string g_hostaddress = "www.mediaupload.example";
        private static string g_hostname = "DFUploadService";
        private static string g_serviceName = "UploadContextService";

        /// <summary>
        /// Public key in the .NET RSA XML form, handed to SecurityEncodingFull. Only the create
        /// call uses an encoder built from it.
        /// </summary>
        private const string publicRSAKey = "<RSAKeyValue><Modulus>" +
"nNxGI/X4Nach+sZKv9AtQp/vbbcbrwRCnKDGJIjXrLcQXN/RABJyXr0Zpl" +
"8lBv71A1g08yqchn/ddntJbRcXUuA8gJbT82WuQMH/tpcvSvsjMXYiTBTW" +
"IjkAmvj2QztlKjx7MasBARYIV1DW4k8xt4Je6pLZJxCvXMit9Pwnc9DkPp" +
"yjZ4bvuqN2nepCzLZ7uj/At9mj7C5iVl0E+I0bXGd1gXulpgjwx4RF40pU" +
"GZY0eunzIYkQjxKmo5QAFcHm+p0RNeac6eBgtKSd4weWjV2Xxy1u9b0jys" +
"MlEqHEExZLQ9lTaISwIg8w11eevGeJ7zexEi3ZEeV5podvd7UISw==" +
"</Modulus>" +
"<Exponent>AQAB</Exponent>" +
"</RSAKeyValue>";

        /// <summary>
        /// Built once in the constructor and reused for every create call, both to encode the
        /// request and to decode the reply. The reply is therefore decoded by the same object whose
        /// SymetricKey was sent with the request.
        /// </summary>
        SecurityEncodingFull m_securityEncoding;

        #endregion

        #region Public Events

        /// <summary>
        /// Each argument object is built either from the decoded acknowledgement or from an
        /// exception, never from both. The caller's userState comes back unchanged in the
        /// argument's user state.
        /// </summary>
        public event EventHandler<UploadFileAsyncCompletedEventArgs<UploadContextAck>> CreateUploadContextCompleted;
        public event EventHandler<UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck>> AbortUploadContextCompleted;
        public event EventHandler<UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck>> EndUploadContextCompleted;

        #endregion

        #region Public Properties

        /// <summary>
        /// Global to the process, not per instance. Set it before starting calls, because
        /// CreateClient reads it each time a call begins.
        /// </summary>
        public static string Hostaddress
        {
            get { return g_hostaddress; }
            set { g_hostaddress = value; }
        }

        #endregion

        #region Construction & Disposition

        /// <summary>
        /// Passes the public key and a null symmetric key. The SymetricKey that create calls later
        /// send is read from this encoder.
        /// </summary>
        public UploadContextServiceClientAdapter()
        {
            m_securityEncoding = new SecurityEncodingFull(UploadContextServiceClientAdapter.publicRSAKey, null);
        }

        #endregion

        #region Proxy functions

        /// <summary>
        /// Returns as soon as the call is started. The outcome arrives only through
        /// CreateUploadContextCompleted, and an error in transport, in decoding or in the server's
        /// code all land in that same event.
        /// </summary>
        public void CreateUploadContextAsync(string cbsAccount, string cbsPswd, UploadContextRequest uploadContextRequest, object userState)
        {
            UploadContextServiceClient client = CreateClient();

            // Registering for CreateUploadContextCompleted of our IUploadContextService service 
            client.CreateUploadContextCompleted += new EventHandler<CreateUploadContextCompletedEventArgs>((sender, e) =>
            {
                CloseClient(client);
                // The handler is attached to the fresh client before the call starts, so the
                // completion cannot be missed. With no subscriber, the reply is dropped without
                // being decoded.
                if (null != CreateUploadContextCompleted)
                {
                    UploadFileAsyncCompletedEventArgs<UploadContextAck> eventArg;

                    if (e.Error == null)
                    {
                        // Success at transport level still needs the decoded acknowledgement's
                        // ErrorCode checked.
                        UploadContextAck uploadContextAck = new UploadContextAck();
                        try
                        {
                            uploadContextAck.CreateFromSerializedStringForm(m_securityEncoding.Decode(e.Result, false));
                        }
                        catch (Exception ex)
                        {
                            CreateUploadContextCompleted(this, new UploadFileAsyncCompletedEventArgs<UploadContextAck>(ex, e.Cancelled, e.UserState));
                            return;
                        }

                        // Only ERR_NOTHING (zero) counts as success. Any other code, for example
                        // ERR_INVALID_PASSWORD at 0x00010002, becomes an UploadServiceException
                        // that carries the server's code and message.
                        if (MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_NOTHING == uploadContextAck.ErrorCode)
                        {
                            eventArg = new UploadFileAsyncCompletedEventArgs<UploadContextAck>(uploadContextAck, e.Cancelled, e.UserState);
                        }
                        else
                        {
                            eventArg = new UploadFileAsyncCompletedEventArgs<UploadContextAck>(new UploadServiceException(uploadContextAck.ErrorCode, uploadContextAck.ErrorMsg), e.Cancelled, e.UserState);
                        }

                        CreateUploadContextCompleted(this, eventArg);
                    }
                    else
                    {
                        // A WCF transport or service fault arrives in e.Error and is passed on as
                        // the event's error; the reply is never read in that case.
                        UploadFileAsyncCompletedEventArgs<UploadContextAck> eventArgs = new UploadFileAsyncCompletedEventArgs<UploadContextAck>(e.Error, e.Cancelled, e.UserState);
                        CreateUploadContextCompleted(this, eventArgs);
                    }
                }
            });

            // BuildCryptedCredentials encrypts the account and password, and Encode encrypts the
            // request's serialized text. The three strings map in order to the credential,
            // securityMagic and uploadRequest parameters of
            // IUploadContextService.CreateUploadContext.
            client.CreateUploadContextAsync(
                m_securityEncoding.BuildCryptedCredentials(cbsAccount, cbsPswd),
                m_securityEncoding.SymetricKey,
                m_securityEncoding.Encode(uploadContextRequest.GetSerializedStringForm(), false),
                userState);
        }

        /// <summary>
        /// Unlike create, the caller supplies the token and the symmetric key. Both are used only
        /// for this call and are not stored on the instance.
        /// </summary>
        public void AbortUploadContextAsync(Guid securityToken, byte[] symetricKey, UploadContextEndOrAbortRequest abortUploadContextRequest, object userState)
        {
            UploadContextServiceClient client = CreateClient();

            // One-off encoder with no RSA key, only the caller's symmetric key. It encodes this
            // request and decodes its reply.
            SecurityEncodingFull securityEncoding = new SecurityEncodingFull(null, symetricKey);
            
            // Registering for AbortUploadContextCompleted of our IUploadContextService service 
            client.AbortUploadContextCompleted += new EventHandler<AbortUploadContextCompletedEventArgs>( (sender, e) =>
            {
                CloseClient(client);
                if (null != AbortUploadContextCompleted)
                {
                    if (e.Error == null)
                    {
                        // A null reply with no error is reported as ERR_CONTEXTSESSION_EXPIRED
                        // (value 20) instead of being decoded. The create path has no such check.
                        if (e.Result == null)
                        {
                            UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck> eventArg = new UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck>(
                                new UploadServiceException(MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_CONTEXTSESSION_EXPIRED, "Upload context session has expired"), e.Cancelled, e.UserState); 
                            AbortUploadContextCompleted(this, eventArg);
                        }
                        else
                        {
                            UploadContextEndOrAbortAck abortUploadContextAck = new UploadContextEndOrAbortAck();
                            abortUploadContextAck.CreateFromSerializedStringForm(securityEncoding.Decode(e.Result, false));

                            UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck> eventArg;

                            // As in create, a decoded code other than ERR_NOTHING is reported as
                            // an exception, not as an acknowledgement.
                            if (MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_NOTHING == abortUploadContextAck.ErrorCode)
                                eventArg = new UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck>(abortUploadContextAck, e.Cancelled, e.UserState);
                            else
                                eventArg = new UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck>(new UploadServiceException(abortUploadContextAck.ErrorCode, abortUploadContextAck.ErrorMsg), e.Cancelled, e.UserState);

                            AbortUploadContextCompleted(this, eventArg);
                        }
                    }
                    else
                    {
                        UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck> eventArgs = new UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck>(e.Error, e.Cancelled, e.UserState);
                        AbortUploadContextCompleted(this, eventArgs);
                    }
                }
            });

            // Only the request text is encoded; the security token goes as a plain Guid in the
            // first contract parameter.
            string abortUploadContextRequestStr = securityEncoding.Encode(abortUploadContextRequest.GetSerializedStringForm(), false);
            client.AbortUploadContextAsync(securityToken, abortUploadContextRequestStr, userState);
        }

        /// <summary>
        /// Same flow as abort, differing only in the service operation and the event raised. A
        /// change to one usually needs the same change in the other.
        /// </summary>
        public void EndUploadContextAsync(Guid securityToken, byte[] symetricKey, UploadContextEndOrAbortRequest endUploadContextRequest, object userState)
        {
            UploadContextServiceClient client = CreateClient();

            SecurityEncodingFull securityEncoding = new SecurityEncodingFull(null, symetricKey);

            
            // Registering for EndUploadContextCompleted of our IUploadContextService service 
            client.EndUploadContextCompleted += new EventHandler<EndUploadContextCompletedEventArgs>( (sender, e) =>
            {
                CloseClient(client);
                if (null != EndUploadContextCompleted)
                {
                    if (e.Error == null)
                    {
                        // As in abort, a null reply without an error is treated as an expired
                        // context session and mapped to ERR_CONTEXTSESSION_EXPIRED.
                        if (e.Result == null)
                        {
                            UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck> eventArg = new UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck>(
                                new UploadServiceException(MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_CONTEXTSESSION_EXPIRED, "Upload context session has expired"), e.Cancelled, e.UserState);
                            EndUploadContextCompleted(this, eventArg);
                        }
                        else
                        {
                            UploadContextEndOrAbortAck endUploadContextAck = new UploadContextEndOrAbortAck();
                            endUploadContextAck.CreateFromSerializedStringForm(securityEncoding.Decode(e.Result, false));

                            UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck> eventArg;

                            if (MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_NOTHING == endUploadContextAck.ErrorCode)
                                eventArg = new UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck>(endUploadContextAck, e.Cancelled, e.UserState);
                            else
                                eventArg = new UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck>(new UploadServiceException(endUploadContextAck.ErrorCode, endUploadContextAck.ErrorMsg), e.Cancelled, e.UserState);

                            EndUploadContextCompleted(this, eventArg);
                        }
                    }
                    else
                    {
                        UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck> eventArgs = new UploadFileAsyncCompletedEventArgs<UploadContextEndOrAbortAck>(e.Error, e.Cancelled, e.UserState);
                        EndUploadContextCompleted(this, eventArgs);
                    }
                }
            });
            
            string endUploadContextRequestStr = securityEncoding.Encode(endUploadContextRequest.GetSerializedStringForm(), false);
            client.EndUploadContextAsync(securityToken, endUploadContextRequestStr, userState);
        }

        #endregion

        #region Private functions
        /// <summary>
        /// Every call gets its own client and binding, so concurrent calls share no channel state.
        /// </summary>
        static UploadContextServiceClient CreateClient()
        {
            EndpointAddress remoteAddress = new EndpointAddress("http://" + Hostaddress + "/" + g_hostname + "/" + g_serviceName);

            // Here we return a basicHttpBinding.  Another example could be a 
            // basicHttpsBinding, (which would require an https url)
            BasicHttpBinding bhb = new BasicHttpBinding();
            // Int32.MaxValue lifts the binding's default size limits so large replies are not
            // rejected. In the default buffered transfer mode, BasicHttpBinding needs
            // MaxBufferSize equal to MaxReceivedMessageSize, so change the two together.
            int iMaxSize = Int32.MaxValue; 
            bhb.MaxBufferSize = iMaxSize;
            bhb.MaxReceivedMessageSize = iMaxSize;
            // Five minutes each way. A send or reply that takes longer faults the call, and the
            // fault reaches the handler as e.Error.
            bhb.SendTimeout = new TimeSpan(0, 5, 0); // Five minutes timeout
            bhb.ReceiveTimeout = new TimeSpan(0, 5, 0); // Five minutes timeout

            return new UploadContextServiceClient(bhb, remoteAddress);
        }

        private static void CloseClient(UploadContextServiceClient client)
        {
            try
            {
                ((ICommunicationObject)client).Close();
            }
            catch (Exception)
            {
                ((ICommunicationObject)client).Abort();
            }
        }
        #endregion
    }
    
}
