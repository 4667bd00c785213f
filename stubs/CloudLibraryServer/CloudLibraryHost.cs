using System;
using System.IO;
using System.ServiceModel;
using System.ServiceModel.Channels;
using Renmevik.LibraryCore.WebServices;
using Renmevik.Model.WebSession;

namespace Renmevik.Stubs.CloudLibraryServer
{
    /// <summary>
    /// Hosts the stand-in services on http://127.0.0.1:port/: the cloud library at
    /// WebServiceClient.ServicePath and the media server under DFUploadService/.
    /// </summary>
    public class CloudLibraryHost : IDisposable
    {
        private ServiceHost m_host;

        public CloudLibraryHost(int port, string storageFolder)
        {
            BaseAddress = new Uri("http://127.0.0.1:" + port + "/");
            Directory.CreateDirectory(storageFolder);
            Service = new CloudLibraryService(this, storageFolder);
        }

        public Uri BaseAddress { get; private set; }

        /// <summary>The service and the records it holds.</summary>
        public CloudLibraryService Service { get; private set; }

        public string S3Bucket { get; set; }
        public string S3Region { get; set; }
        public string S3AccessKeyId { get; set; }
        public string S3SecretAccessKey { get; set; }

        /// <summary>Encoding profiles (publishing, and the uploader's preview) and thumbnail sizes given to the uploader (the bucket is S3Bucket).</summary>
        public UploaderSettings UploaderSettings { get; } = new UploaderSettings
        {
            EncodingProfiles = new EncodingProfiles
            {
                { EncodeProfileEnum.VideoAudioEncodingProfile, System.Text.Encoding.UTF8.GetBytes("<VideoAudioEncodingProfile Id=\"publishing\" Name=\"Publishing\" MediaContainerType=\"QuickTime960x540\" Width=\"960\" Height=\"540\" VideoKbps=\"1500\" AudioKbps=\"64\" KeyFrameInterval=\"30\"/>") },
                { EncodeProfileEnum.PREVIEW, System.Text.Encoding.UTF8.GetBytes("<VideoAudioEncodingProfile Id=\"preview\" Name=\"Preview\" MediaContainerType=\"Mpeg4\" Width=\"640\" Height=\"360\" VideoKbps=\"800\" AudioKbps=\"64\" KeyFrameInterval=\"30\"/>") }
            },
            ThumbnailSettings = new ThumbnailSettings
            {
                ThumbnailMatchSizeWidth = 480, ThumbnailMatchSizeHeight = 270, ThumbnailMatchQuality = 80,
                ThumbnailSceneSizeWidth = 480, ThumbnailSceneSizeHeight = 270, ThumbnailSceneQuality = 80,
                ThumbnailSegmentSizeWidth = 480, ThumbnailSegmentSizeHeight = 270, ThumbnailSegmentQuality = 80,
                ThumbnailMediaSizeWidth = 480, ThumbnailMediaSizeHeight = 270, ThumbnailMediaQuality = 80,
                ThumbnailPrintWidth = 1280, ThumbnailPrintHeight = 720, ThumbnailPrintQuality = 90
            }
        };

        public void Start()
        {
            m_host = new ServiceHost(Service, BaseAddress);
            m_host.AddServiceEndpoint(typeof(ICloudLibraryService), CreateBinding(), WebServiceClient.ServicePath);
            m_host.AddServiceEndpoint(typeof(IUploadContextService), CreateBinding(), "DFUploadService/UploadContextService");
            m_host.AddServiceEndpoint(typeof(IUploadFileService), new CustomBinding(new MtomEncodingBindingElement(), new HttpTransportBindingElement { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue }), "DFUploadService/UploadFileServiceBin");
            m_host.AddServiceEndpoint(typeof(RemoteServices.ILogin), CreateBinding(), CloudLibraryService.LoginPath);
            m_host.AddServiceEndpoint(typeof(RemoteServices.IUploadNotifier), CreateBinding(), CloudLibraryService.UploadNotifierPath);
            m_host.AddServiceEndpoint(typeof(RemoteServices.ICBSAccessor), CreateBinding(), CloudLibraryService.AccessorPath);
            m_host.Open();
        }

        private static BasicHttpBinding CreateBinding()
        {
            BasicHttpBinding binding = new BasicHttpBinding { MaxReceivedMessageSize = int.MaxValue, MaxBufferSize = int.MaxValue };
            binding.ReaderQuotas.MaxStringContentLength = int.MaxValue;
            binding.ReaderQuotas.MaxArrayLength = int.MaxValue;
            return binding;
        }

        public void Dispose()
        {
            if (m_host != null)
            {
                try { m_host.Close(); } catch (Exception) { m_host.Abort(); }
                m_host = null;
            }
        }
    }
}
