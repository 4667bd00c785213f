using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Renmevik.Common;
using Renmevik.Model.WebSession;
using Renmevik.Publishing.BackgroundTransferService;
using Xunit;

namespace Renmevik.Tests.Cloud
{
    [Collection("Cloud")]
    public class S3TransferTests
    {
        private const int MB = 1024 * 1024;
        private readonly CloudFixture m_cloud;

        public S3TransferTests(CloudFixture cloud)
        {
            m_cloud = cloud;
        }

        private Guid OpenUploadSession(string user)
        {
            WebSessionManager session = m_cloud.SignIn(user);
            Guid sessionId = Guid.NewGuid();
            AmazonS3UploadManager.Instance.OpenSession(sessionId, Guid.NewGuid(), m_cloud.CreateCollection(session, "Uploads"), session.SecurityToken);
            return sessionId;
        }

        [Fact]
        public void UploadReportsProgressStopsWhenSuspendedAndCompletesWhenResumed()
        {
            IBackgroundUploadManager manager = AmazonS3UploadManager.Instance;
            Guid sessionId = Guid.NewGuid();
            WebSessionManager session = m_cloud.SignIn("s3-uploader");
            IBackgroundTransferJob job = manager.CreateJobInSession(sessionId);
            string file = m_cloud.MakeFile("clip.mp4", 24 * MB);
            job.Assign(file, "clip.mp4");
            Assert.NotEqual(BackgroundWorkerState.Idle, job.State);

            // The session's credentials reach the job: it is ready for the contractor to start it.
            manager.OpenSession(sessionId, Guid.NewGuid(), m_cloud.CreateCollection(session, "Clips"), session.SecurityToken);
            Assert.Equal(BackgroundWorkerState.Idle, job.State);

            Task suspension = null;
            bool completed = false;
            job.BackgroundWorkModified += (worker, property) =>
            {
                if (property == "Progress" && suspension == null)
                {
                    suspension = Task.Run(() => job.Suspend());
                }
            };
            job.BackgroundWorkCompleted += worker => completed = true;
            job.Resume();
            Assert.Equal(BackgroundWorkerState.Working, job.State);

            CloudFixture.WaitFor(() => suspension != null && suspension.IsCompleted);
            Assert.Equal(BackgroundWorkerState.Suspended, job.State);
            ulong transferred = job.TransferProgress.BytesTransferred;
            System.Threading.Thread.Sleep(300);
            Assert.Equal(transferred, job.TransferProgress.BytesTransferred);
            Assert.False(completed);

            job.Resume();
            CloudFixture.WaitFor(() => completed);
            Assert.Equal(BackgroundWorkerState.Completed, job.State);
            Assert.Equal(100, job.TransferProgress.Percent);
            string key = ((AmazonS3UploadJob)job).CloudFileKey;
            Assert.EndsWith(".mp4", key);
            Assert.Equal(File.ReadAllBytes(file), m_cloud.ReadObject(CloudFixture.MediaBucket, key));
            manager.CloseSession(sessionId);
            manager.RemoveJobsOfSession(sessionId);
        }

        [Fact]
        public void CancelledUploadEndsAsAFailureOfTheUsersRequest()
        {
            Guid sessionId = OpenUploadSession("s3-canceller");
            IBackgroundTransferJob job = AmazonS3UploadManager.Instance.CreateJobInSession(sessionId);
            job.Assign(m_cloud.MakeFile("long.mp4", 24 * MB), "long.mp4");

            bool cancelRequested = false;
            IBackgroundWorker failed = null;
            job.BackgroundWorkModified += (worker, property) =>
            {
                if (property == "Progress" && !cancelRequested)
                {
                    cancelRequested = true;
                    Task.Run(() => job.Cancel());
                }
            };
            job.BackgroundWorkFailed += worker => failed = worker;
            job.Resume();

            CloudFixture.WaitFor(() => failed != null);
            Assert.Equal(BackgroundWorkerState.Terminated, job.State);
            Assert.Equal(BackgroundTransferExceptionCode.UserCancelRequest, ((BackgroundTransferException)job.Error).Code);
            AmazonS3UploadManager.Instance.RemoveJobsOfSession(sessionId);
        }

        [Fact]
        public void PausableUploadSendsPartsAndWaitsBetweenThemWhileSuspended()
        {
            Guid sessionId = OpenUploadSession("s3-multipart");
            AmazonS3PausableUploadJob job = new AmazonS3PausableUploadJob(null);
            job.WaitRetryTimeOut = 100;
            job.Credentials = ((AmazonS3UploadManager)AmazonS3UploadManager.Instance).GetCredentialsFor(sessionId);
            string file = m_cloud.MakeFile("match.mp4", 12 * MB);
            job.Assign(file, "match.mp4");
            Assert.Equal(BackgroundWorkerState.Idle, job.State);

            bool suspended = false;
            bool completed = false;
            job.BackgroundWorkModified += (worker, property) =>
            {
                if (property == "Progress" && !suspended && job.TransferProgress.BytesTransferred > 0)
                {
                    suspended = true;
                    job.Suspend();
                }
            };
            job.BackgroundWorkCompleted += worker => completed = true;
            job.Resume();

            CloudFixture.WaitFor(() => job.State == BackgroundWorkerState.Suspended);
            ulong transferred = job.TransferProgress.BytesTransferred;
            Assert.True(transferred <= 5 * MB);
            System.Threading.Thread.Sleep(300);
            Assert.Equal(transferred, job.TransferProgress.BytesTransferred);

            job.Resume();
            CloudFixture.WaitFor(() => completed);
            Assert.Equal(File.ReadAllBytes(file), m_cloud.ReadObject(CloudFixture.MediaBucket, job.CloudFileKey));
            job.Clear(false);
        }

        [Fact]
        public void PausableUploadCancelledDuringAPartEndsCancelled()
        {
            Guid sessionId = OpenUploadSession("s3-multipart-canceller");
            AmazonS3PausableUploadJob job = new AmazonS3PausableUploadJob(null);
            job.Credentials = ((AmazonS3UploadManager)AmazonS3UploadManager.Instance).GetCredentialsFor(sessionId);
            job.Assign(m_cloud.MakeFile("cancelled.mp4", 12 * MB), "cancelled.mp4");

            bool cancelRequested = false;
            bool failed = false;
            bool completed = false;
            job.BackgroundWorkModified += (worker, property) =>
            {
                if (property == "Progress" && !cancelRequested)
                {
                    cancelRequested = true;
                    Task.Run(() => job.Cancel());
                }
            };
            job.BackgroundWorkFailed += worker => failed = true;
            job.BackgroundWorkCompleted += worker => completed = true;
            job.Resume();

            CloudFixture.WaitFor(() => failed || completed);
            Assert.Equal(BackgroundWorkerState.Cancelled, job.State);
        }

        [Fact]
        public void DownloadWritesTheObjectOfTheSessionOverTheLocalFile()
        {
            WebSessionManager session = m_cloud.SignIn("s3-downloader");
            AmazonS3DownloadManager manager = (AmazonS3DownloadManager)AmazonS3DownloadManager.Instance;
            Guid sessionId = Guid.NewGuid();
            manager.OpenSession(sessionId, Guid.NewGuid(), m_cloud.CreateCollection(session, "Downloads"), session.SecurityToken);
            string remote = m_cloud.MakeFile("remote.mp4", 3 * MB);
            using (var s3 = m_cloud.S3())
            {
                s3.PutObject(new Amazon.S3.Model.PutObjectRequest { BucketName = CloudFixture.MediaBucket, Key = manager.GetCredentialsFor(sessionId).ValidatedRootFolder + "/match.mp4", FilePath = remote });
            }
            string local = m_cloud.MakeFile("local.mp4", 10);

            IBackgroundTransferJob job = manager.CreateJobInSession(sessionId);
            job.Assign(local, "match.mp4");
            bool completed = false;
            job.BackgroundWorkCompleted += worker => completed = true;
            job.Resume();

            CloudFixture.WaitFor(() => completed);
            Assert.Equal(File.ReadAllBytes(remote), File.ReadAllBytes(local));
            Assert.Equal((ulong)(3 * MB), job.TransferProgress.BytesTotal);
            manager.RemoveJobsOfSession(sessionId);
        }

        [Fact]
        public void DownloadCreatesALocalFileThatDoesNotExistYet()
        {
            WebSessionManager session = m_cloud.SignIn("s3-new-downloader");
            AmazonS3DownloadManager manager = (AmazonS3DownloadManager)AmazonS3DownloadManager.Instance;
            Guid sessionId = Guid.NewGuid();
            manager.OpenSession(sessionId, Guid.NewGuid(), m_cloud.CreateCollection(session, "New downloads"), session.SecurityToken);
            string remote = m_cloud.MakeFile("remote.mp4", MB);
            using (var s3 = m_cloud.S3())
            {
                s3.PutObject(new Amazon.S3.Model.PutObjectRequest { BucketName = CloudFixture.MediaBucket, Key = manager.GetCredentialsFor(sessionId).ValidatedRootFolder + "/new.mp4", FilePath = remote });
            }
            string local = Path.Combine(m_cloud.Storage, Guid.NewGuid().ToString("N") + ".mp4");

            IBackgroundTransferJob job = manager.CreateJobInSession(sessionId);
            job.Assign(local, "new.mp4");
            bool completed = false;
            job.BackgroundWorkCompleted += worker => completed = true;
            job.Resume();

            CloudFixture.WaitFor(() => completed);
            Assert.Equal(File.ReadAllBytes(remote), File.ReadAllBytes(local));
            manager.RemoveJobsOfSession(sessionId);
        }
    }
}
