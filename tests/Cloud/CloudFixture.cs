using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Renmevik.DCPSecurity.Base;
using Renmevik.Model.WebSession;
using Renmevik.Stubs.CloudLibraryServer;
using Xunit;

namespace Renmevik.Tests.Cloud
{
    [CollectionDefinition("Cloud")]
    public class CloudCollection : ICollectionFixture<CloudFixture>
    {
    }

    /// <summary>
    /// The cloud library stand-in hosted in-process and moto (S3) started as a process, each on a
    /// free loopback port; the clients find them through their settings.
    /// </summary>
    public class CloudFixture : IDisposable
    {
        public const string MediaBucket = "renmevik-media";
        public const string CrashLogBucket = "renmevik-ds-crashlogs";
        private readonly Process m_moto;

        public CloudFixture()
        {
            Storage = Path.Combine(Path.GetTempPath(), "cloudtests-" + Guid.NewGuid().ToString("N"));
            Host = new CloudLibraryHost(FreePort(), Path.Combine(Storage, "server"))
            {
                S3Bucket = MediaBucket,
                S3Region = "eu-west-1",
                S3AccessKeyId = "test",
                S3SecretAccessKey = "test"
            };
            // Mono's ServiceHost.Open leaves an ambient transaction on the thread that opens it, which the
            // local library's database connections would join: the host opens on a thread of its own.
            Thread opening = new Thread(Host.Start);
            opening.Start();
            opening.Join();
            WebServiceClient.ServerBaseUrl = Host.BaseAddress.ToString();

            int motoPort = FreePort();
            m_moto = Process.Start(new ProcessStartInfo("sh", "-c \"exec python3 -m moto.server -H 127.0.0.1 -p " + motoPort + " > /dev/null 2>&1\"") { UseShellExecute = false });
            Environment.SetEnvironmentVariable("AWS_ENDPOINT_URL_S3", "http://127.0.0.1:" + motoPort);
            WaitFor(() => CanConnect(motoPort), 30);

            using (AmazonS3Client s3 = S3())
            {
                s3.PutBucket(MediaBucket);
                // Published media are public: anyone reads them by their address (moto checks a HEAD as an action of its own).
                s3.PutBucketPolicy(MediaBucket, "{\"Version\":\"2012-10-17\",\"Statement\":[{\"Effect\":\"Allow\",\"Principal\":\"*\",\"Action\":[\"s3:GetObject\",\"s3:HeadObject\"],\"Resource\":\"arn:aws:s3:::" + MediaBucket + "/*\"}]}");
                s3.PutBucket(CrashLogBucket);
            }
        }

        public CloudLibraryHost Host { get; private set; }

        public string Storage { get; private set; }

        public AmazonS3Client S3()
        {
            return new AmazonS3Client("test", "test", RegionEndpoint.EUWest1);
        }

        public byte[] ReadObject(string bucket, string key)
        {
            using (AmazonS3Client s3 = S3())
            using (GetObjectResponse response = s3.GetObject(bucket, key))
            using (MemoryStream data = new MemoryStream())
            {
                response.ResponseStream.CopyTo(data);
                return data.ToArray();
            }
        }

        /// <summary>Signs a new user in with a password and returns the session.</summary>
        public WebSessionManager SignIn(string userName)
        {
            WebSessionManager session = new WebSessionManager();
            session.Login(userName, "secret");
            WaitFor(() => session.IsUserLoggedIn);
            return session;
        }

        public long CreateCollection(WebSessionManager session, string name)
        {
            CreateCollectionResult result = new WebServiceClientRenmevikSoftwareAdapter().CreateCollection(
                new CreateCollectionRequest { ChannelId = session.UserInfo.PersonalChannelId, CollectionName = name }, session.SecurityToken);
            Assert.Equal(CreateCollectionOperationStatusEnum.Successful, result.OperationStatus);
            return result.CollectionId;
        }

        public string MakeFile(string name, int size)
        {
            string path = Path.Combine(Storage, Guid.NewGuid().ToString("N"), name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            byte[] data = new byte[size];
            new Random(size).NextBytes(data);
            File.WriteAllBytes(path, data);
            return path;
        }

        public static int FreePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        public static void WaitFor(Func<bool> condition, int seconds = 60)
        {
            DateTime end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "Timed out");
                Thread.Sleep(20);
            }
        }

        private static bool CanConnect(int port)
        {
            try
            {
                using (TcpClient client = new TcpClient())
                {
                    client.Connect(IPAddress.Loopback, port);
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        public void Dispose()
        {
            if (!m_moto.HasExited)
            {
                m_moto.Kill();
            }
            m_moto.WaitForExit();
            m_moto.Dispose();
            Host.Dispose();
            try { Directory.Delete(Storage, true); } catch (IOException) { }
        }
    }
}
