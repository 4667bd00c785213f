using System;
using System.IO;
using System.Net;
using System.Threading;
using Renmevik.Common;
using Renmevik.Publishing.BackgroundTransferService;
using Xunit;

namespace Renmevik.Tests.Cloud
{
    [Collection("Cloud")]
    public class TransferRuleTests
    {
        private readonly CloudFixture m_cloud;

        public TransferRuleTests(CloudFixture cloud)
        {
            m_cloud = cloud;
        }

        [Fact]
        public void UploadSessionRefusedForAnInvalidTokenIsRecognisedAsSuch()
        {
            long collection = m_cloud.CreateCollection(m_cloud.SignIn("token-owner"), "Refused");

            Exception refusal = Assert.ThrowsAny<Exception>(() => AmazonS3UploadManager.Instance.OpenSession(Guid.NewGuid(), Guid.NewGuid(), collection, Guid.NewGuid().ToString()));

            Assert.True(BackgroundTransferJobManager.IsInvalidTokenError(refusal));
        }

        /// <summary>A server that sends its file slowly, or answers 404 for other paths.</summary>
        private static HttpListener Serve(int port, byte[] content)
        {
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            new Thread(() =>
            {
                while (server.IsListening)
                {
                    try
                    {
                        HttpListenerContext context = server.GetContext();
                        if (context.Request.Url.AbsolutePath != "/slow.bin")
                        {
                            context.Response.StatusCode = 404;
                            context.Response.Close();
                            continue;
                        }
                        context.Response.ContentLength64 = content.Length;
                        for (int offset = 0; offset < content.Length && context.Request.HttpMethod == "GET"; offset += 4096)
                        {
                            context.Response.OutputStream.Write(content, offset, System.Math.Min(4096, content.Length - offset));
                            Thread.Sleep(20);
                        }
                        context.Response.Close();
                    }
                    catch (Exception)
                    {
                    }
                }
            }) { IsBackground = true }.Start();
            return server;
        }

        [Fact]
        public void HttpDownloadEndsAsAFailureWhenCancelledOrWhenTheSourceIsMissing()
        {
            int port = CloudFixture.FreePort();
            HttpListener server = Serve(port, new byte[2 * 1024 * 1024]);
            try
            {
                IBackgroundTransferJob cancelled = BackgroundDownloadManager.Instance.CreateJob();
                cancelled.Assign("http://127.0.0.1:" + port + "/slow.bin", Path.Combine(m_cloud.Storage, Guid.NewGuid().ToString("N")));
                bool failed = false;
                cancelled.BackgroundWorkFailed += worker => failed = true;
                cancelled.BackgroundWorkModified += (worker, property) =>
                {
                    if (property == "Progress" && worker.State == BackgroundWorkerState.Running)
                    {
                        worker.Cancel();
                    }
                };
                cancelled.Resume();
                CloudFixture.WaitFor(() => failed);
                Assert.Equal(BackgroundWorkerState.Cancelled, cancelled.State);
                Assert.True(BackgroundWorkerException.IsUserCancelException(cancelled.Error));

                IBackgroundTransferJob missing = BackgroundDownloadManager.Instance.CreateJob();
                missing.WaitRetryTimeOut = 10;
                missing.Assign("http://127.0.0.1:" + port + "/missing.bin", Path.Combine(m_cloud.Storage, Guid.NewGuid().ToString("N")));
                bool missingFailed = false;
                missing.BackgroundWorkFailed += worker => missingFailed = true;
                missing.Resume();
                CloudFixture.WaitFor(() => missingFailed);
                Assert.Equal(BackgroundWorkerState.Failed, missing.State);
                Assert.Equal(BackgroundTransferExceptionCode.DownloadSourceFileError, ((BackgroundTransferException)missing.Error).Code);
            }
            finally
            {
                server.Close();
            }
        }
    }
}
