using System;
using System.IO;
using System.Net;
using System.Threading;
using Renmevik.Common;
using Renmevik.Library.Web;
using Renmevik.Model.WebSession;
using Renmevik.Publishing.BackgroundTransferService;
using Renmevik.Publishing.BackgroundTransferService.Implementations;
using Xunit;

namespace Renmevik.Tests.Cloud
{
    [Collection("Cloud")]
    public class TransferTests
    {
        private readonly CloudFixture m_cloud;

        public TransferTests(CloudFixture cloud)
        {
            m_cloud = cloud;
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void HttpDownloadResumesWhereTheConnectionWasCut(bool serverHonoursRange)
        {
            byte[] content = File.ReadAllBytes(m_cloud.MakeFile("served.mp4", 900 * 1024));
            int port = CloudFixture.FreePort();
            int gets = 0;
            string range = null;
            HttpListener server = new HttpListener();
            server.Prefixes.Add("http://127.0.0.1:" + port + "/");
            server.Start();
            Thread serving = new Thread(() =>
            {
                try
                {
                    while (server.IsListening)
                    {
                        HttpListenerContext context = server.GetContext();
                        int from = 0;
                        if (serverHonoursRange && context.Request.Headers["Range"] != null)
                        {
                            range = context.Request.Headers["Range"];
                            from = int.Parse(range.Substring("bytes=".Length).TrimEnd('-'));
                            context.Response.StatusCode = 206;
                        }
                        context.Response.ContentLength64 = content.Length - from;
                        if (context.Request.HttpMethod == "HEAD")
                        {
                            context.Response.Close();
                            continue;
                        }
                        if (++gets == 1)
                        {
                            // The first answer is cut after a third of the file.
                            context.Response.OutputStream.Write(content, 0, content.Length / 3);
                            context.Response.OutputStream.Flush();
                            context.Response.Abort();
                            continue;
                        }
                        context.Response.OutputStream.Write(content, from, content.Length - from);
                        context.Response.Close();
                    }
                }
                catch (Exception)
                {
                }
            }) { IsBackground = true };
            serving.Start();

            try
            {
                string target = Path.Combine(m_cloud.Storage, Guid.NewGuid().ToString("N") + ".mp4");
                IBackgroundTransferJob job = BackgroundDownloadManager.Instance.CreateJob();
                job.WaitRetryTimeOut = 100;
                job.Assign("http://127.0.0.1:" + port + "/served.mp4", target);
                Assert.Equal(BackgroundWorkerState.Idle, job.State);
                bool completed = false;
                job.BackgroundWorkCompleted += worker => completed = true;
                job.Resume();

                CloudFixture.WaitFor(() => completed);
                Assert.Equal(2, gets);
                Assert.NotEqual("bytes=0-", range);
                Assert.Equal(content, File.ReadAllBytes(target));
                Assert.Equal(100, job.TransferProgress.Percent);
                BackgroundDownloadManager.Instance.RemoveJob(job.Id);
            }
            finally
            {
                server.Close();
            }
        }

        [Fact]
        public void CrashLogIsPublishedToTheCrashLogBucket()
        {
            string log = m_cloud.MakeFile("My Crash.log", 200 * 1024);
            SimpleUploader uploader = new SimpleUploader();

            uploader.PublishFile(log, "42", new CBSAWSCredentials { AWSAccessKeyId = "test", AWSSecretAccessKey = "test", AWSSessionToken = "session" });

            Assert.Equal(100, uploader.LastProgress);
            Assert.Equal(File.ReadAllBytes(log), m_cloud.ReadObject(CloudFixture.CrashLogBucket, "My_Crash_42.log"));
        }

        [Fact]
        public void MediaServerUploadSendsTheFileInPacketsAndClosesTheSession()
        {
            WebSessionManager session = m_cloud.SignIn("media-server-uploader");
            IBackgroundUploadManager manager = BackgroundUploadManager.Instance;
            Guid sessionId = Guid.NewGuid();
            Guid documentId = Guid.NewGuid();
            manager.OpenSession(sessionId, documentId, m_cloud.CreateCollection(session, "Media server"), session.SecurityToken);
            Assert.True(manager.IsSessionOpened(sessionId));

            string file = m_cloud.MakeFile("clip.mp4", 700 * 1024);
            IBackgroundTransferJob job = manager.CreateJobInSession(sessionId);
            job.Assign(file, "clip.mp4");
            Assert.Equal(BackgroundWorkerState.Idle, job.State);
            bool completed = false;
            int progressReports = 0;
            job.BackgroundWorkCompleted += worker => completed = true;
            job.BackgroundWorkModified += (worker, property) => { if (property == "Progress") progressReports++; };
            job.Resume();

            CloudFixture.WaitFor(() => completed);
            Assert.Equal(3, progressReports);
            manager.CloseSession(sessionId);
            Assert.False(manager.IsSessionOpened(sessionId));
            string stored = Path.Combine(m_cloud.Storage, "server", documentId.ToString(), "clip.mp4");
            Assert.Equal(File.ReadAllBytes(file), File.ReadAllBytes(stored));
            manager.RemoveJobsOfSession(sessionId);
        }
    }
}
