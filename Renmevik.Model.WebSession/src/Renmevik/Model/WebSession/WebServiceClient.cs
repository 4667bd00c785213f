using System;
using System.ComponentModel;
using System.Configuration;
using System.ServiceModel;
using System.Threading;
using Renmevik.DCPSecurity.Base;
using Renmevik.Library.Web;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// Client of the cloud library's web service. Each XxxAsync call runs on a pool thread and ends
    /// with the XxxCompleted event, which carries the result or the error and the caller's state.
    /// The service is found at ServerBaseUrl, read from the setting ServerBaseUrlSetting.
    /// </summary>
    public partial class WebServiceClient
    {
        public const string ServerBaseUrlSetting = "Renmevik.CloudLibrary.ServerBaseUrl";
        public const string ServicePath = "LibraryService";

        private static string s_serverBaseUrl;

        /// <summary>
        /// Base address of the cloud library, e.g. http://host:port/.
        /// </summary>
        public static string ServerBaseUrl
        {
            get { return s_serverBaseUrl ?? ConfigurationManager.AppSettings[ServerBaseUrlSetting]; }
            set { s_serverBaseUrl = value; }
        }

        public static WebServiceClient Create()
        {
            return new WebServiceClient();
        }

        /// <summary>
        /// A channel of its own factory (Mono's WCF closes the factory of an aborted channel);
        /// closing or aborting the channel ends the factory too.
        /// </summary>
        internal static ICloudLibraryService CreateChannel()
        {
            ChannelFactory<ICloudLibraryService> factory = CreateFactory();
            ICloudLibraryService channel = factory.CreateChannel();
            ((IClientChannel)channel).Closed += (sender, e) => factory.Abort();
            ((IClientChannel)channel).Faulted += (sender, e) => factory.Abort();
            return channel;
        }

        private static ChannelFactory<ICloudLibraryService> CreateFactory()
        {
            if (string.IsNullOrEmpty(ServerBaseUrl))
            {
                throw new ConfigurationErrorsException("The setting " + ServerBaseUrlSetting + " is missing.");
            }
            BasicHttpBinding binding = new BasicHttpBinding
            {
                MaxReceivedMessageSize = int.MaxValue,
                MaxBufferSize = int.MaxValue,
                SendTimeout = TimeSpan.FromMinutes(5),
                ReceiveTimeout = TimeSpan.FromMinutes(5)
            };
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            EndpointAddress address = new EndpointAddress(new Uri(new Uri(ServerBaseUrl), ServicePath));
            return new ChannelFactory<ICloudLibraryService>(binding, address);
        }

        #region Sign-in
        public event EventHandler<AsyncCompletedEventArgs<CreateSecurityTokenResult>> CreateSecurityTokenCompleted;
        public event EventHandler<AsyncCompletedEventArgs<CreateSecurityTokenResult>> CreateAutomaticSecurityTokenCompleted;
        public event EventHandler<AsyncCompletedEventArgs> DeleteSecurityTokenCompleted;

        public void CreateSecurityTokenAsync(string userName, string password, ClientAppInfo clientAppInfo, object userState = null)
        {
            Invoke(s => s.CreateSecurityToken(userName, password, clientAppInfo), () => CreateSecurityTokenCompleted, userState);
        }

        public void CreateAutomaticSecurityTokenAsync(AutomaticLoginInfo automaticLoginInfo, object userState = null)
        {
            Invoke(s => s.CreateAutomaticSecurityToken(automaticLoginInfo), () => CreateAutomaticSecurityTokenCompleted, userState);
        }

        public void DeleteSecurityTokenAsync(string securityToken, object userState = null)
        {
            Invoke(s => s.DeleteSecurityToken(securityToken), () => DeleteSecurityTokenCompleted, userState);
        }
        #endregion

        #region Channels and documents
        public event EventHandler<AsyncCompletedEventArgs<ChannelStatus>> GetChannelStatusCompleted;
        public event EventHandler<AsyncCompletedEventArgs<bool>> IsSynchroRequiredCompleted;

        public void GetChannelStatusAsync(long channelId, string securityToken, object userState = null)
        {
            Invoke(s => s.GetChannelStatus(channelId, securityToken), () => GetChannelStatusCompleted, userState);
        }

        public void IsSynchroRequiredAsync(long channelId, DateTime lastSynchronizationUTC, string securityToken, object userState = null)
        {
            Invoke(s => s.IsSynchroRequired(channelId, lastSynchronizationUTC, securityToken), () => IsSynchroRequiredCompleted, userState);
        }

        public event EventHandler<AsyncCompletedEventArgs<CreateCollectionResult>> CreateCollectionCompleted;

        public void CreateCollectionAsync(CreateCollectionRequest request, string securityToken, object userState = null)
        {
            Invoke(s => s.CreateCollection(request, securityToken), () => CreateCollectionCompleted, userState);
        }

        public event EventHandler<AsyncCompletedEventArgs<UploaderSettings>> GetUploaderSettingsCompleted;
        public event EventHandler<AsyncCompletedEventArgs<string>> AddDocumentToCollectionCompleted;
        /// <summary>Subscribed by the document uploader beside AddDocumentToCollectionCompleted; no call of this client raises it.</summary>
        public event EventHandler<AsyncCompletedEventArgs<string>> AddNonPublicDocumentToCollectionCompleted;
        public event EventHandler<AsyncCompletedEventArgs<string>> GetDocumentFromCollectionCompleted;
        public event EventHandler<AsyncCompletedEventArgs<string>> AddTaggingTemplateToChannelCompleted;

        public void GetUploaderSettingsAsync(long channelId, string securityToken, object userState = null)
        {
            Invoke(s => s.GetUploaderSettings(channelId, securityToken), () => GetUploaderSettingsCompleted, userState);
        }

        public void AddDocumentToCollectionAsync(long collectionId, string serializedDocument, string securityToken, bool useAmazonS3, object userState = null)
        {
            Invoke(s => s.AddDocumentToCollection(collectionId, serializedDocument, securityToken, useAmazonS3), () => AddDocumentToCollectionCompleted, userState);
        }

        public void GetDocumentFromCollectionAsync(long collectionId, long matchId, string securityToken, object userState = null)
        {
            Invoke(s => s.GetDocumentFromCollection(collectionId, matchId, securityToken), () => GetDocumentFromCollectionCompleted, userState);
        }

        public void AddTaggingTemplateToChannelAsync(long channelId, string serializedTemplate, string securityToken, object userState = null)
        {
            Invoke(s => s.AddTaggingTemplateToChannel(channelId, serializedTemplate, securityToken), () => AddTaggingTemplateToChannelCompleted, userState);
        }
        #endregion

        #region Upload contexts
        public event EventHandler<AsyncCompletedEventArgs<CBSUploadContextAck>> CreateMediaUploadSessionContextCompleted;
        public event EventHandler<AsyncCompletedEventArgs<CBSUploadContextAck>> CreateMediaUploadSessionContextForContentPoolCompleted;

        public void CreateMediaUploadSessionContextAsync(long collectionId, CBSUploadContextRequest request, string securityToken, object userState = null)
        {
            Invoke(s => s.CreateMediaUploadSessionContext(collectionId, request, securityToken), () => CreateMediaUploadSessionContextCompleted, userState);
        }

        public void CreateMediaUploadSessionContextForContentPoolAsync(long channelId, CBSUploadContextRequest request, string securityToken, object userState = null)
        {
            Invoke(s => s.CreateMediaUploadSessionContextForContentPool(channelId, request, securityToken), () => CreateMediaUploadSessionContextForContentPoolCompleted, userState);
        }
        #endregion

        #region Implementation
        private void Invoke<T>(Func<ICloudLibraryService, T> call, Func<EventHandler<AsyncCompletedEventArgs<T>>> completed, object userState)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                T result = default(T);
                Exception error = Call(service => { result = call(service); });
                completed()?.Invoke(this, new AsyncCompletedEventArgs<T>(result, error, false, userState));
            });
        }

        private void Invoke(Action<ICloudLibraryService> call, Func<EventHandler<AsyncCompletedEventArgs>> completed, object userState)
        {
            ThreadPool.QueueUserWorkItem(state =>
            {
                Exception error = Call(call);
                completed()?.Invoke(this, new AsyncCompletedEventArgs(error, false, userState));
            });
        }

        private Exception Call(Action<ICloudLibraryService> call)
        {
            ICloudLibraryService channel = null;
            try
            {
                channel = CreateChannel();
                call(channel);
                ((IClientChannel)channel).Close();
                return null;
            }
            catch (Exception ex)
            {
                (channel as IClientChannel)?.Abort();
                return ex;
            }
        }
        #endregion
    }
}
