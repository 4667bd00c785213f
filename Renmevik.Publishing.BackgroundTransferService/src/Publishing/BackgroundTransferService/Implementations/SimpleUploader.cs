/*
 * Uploads one local file to a fixed S3 bucket and region with caller-supplied temporary
 * credentials, and blocks until the transfer ends. PublishFile builds the client, the transfer
 * utility and the request. It copies percent progress from the request's event into LastProgress,
 * then unhooks the request and disposes the utility. Abort cancels through the token source that
 * PublishFile created, so it only has an effect while another thread is inside PublishFile.
 */
using System.IO;
using Renmevik.Library.Web;
using Amazon;
using Amazon.S3;
using Amazon.S3.Transfer;
using System.Threading;

namespace Renmevik.Publishing.BackgroundTransferService.Implementations
{
    public class SimpleUploader
    {
        static private readonly RegionEndpoint bucketRegion = RegionEndpoint.EUWest1;
        const string bucketName = "renmevik-ds-crashlogs";

        CancellationTokenSource m_cancellationTokenSource;        
        TransferUtilityUploadRequest m_uploadRequest;
        TransferUtility m_fileTransferUtility;
        AmazonS3Client m_s3Client;
        
        public SimpleUploader()
        {
            LastProgress = 0;
        }

        public void PublishFile(string filePath, string uniqueId, CBSAWSCredentials awsCredentials)
        {
            m_s3Client = new AmazonS3Client(awsCredentials.AWSAccessKeyId, awsCredentials.AWSSecretAccessKey, 
                awsCredentials.AWSSessionToken, bucketRegion);

            m_fileTransferUtility = new TransferUtility(m_s3Client);

            // Spaces in the base name become underscores, and the unique id is added before the
            // extension. For example, "My Clip.mp4" with id "42" gives the key "My_Clip_42.mp4".
            string dstFileName = Path.GetFileNameWithoutExtension(filePath).Replace(" ", "_") + "_" + uniqueId + Path.GetExtension(filePath);

            // Configure the file transfer (File name, Bucket Name, key Name)
            m_uploadRequest = new TransferUtilityUploadRequest()
            {
                BucketName = bucketName,
                FilePath = filePath,
                Key = dstFileName
            };

            // Done to subscribe to Upload progress event
            m_uploadRequest.UploadProgressEvent += M_uploadRequest_UploadProgressEvent;


            // A new source is made for each upload. Wait blocks this thread, so Abort must come
            // from another thread. A failure or a cancellation comes out of Wait as an
            // AggregateException.
            m_cancellationTokenSource = new CancellationTokenSource();
            LastProgress = 0;
            try
            {
                // Upload file Async
                m_fileTransferUtility.UploadAsync(m_uploadRequest, m_cancellationTokenSource.Token).Wait();
            }
            finally
            {
                if (m_uploadRequest != null)
                {
                    m_uploadRequest.UploadProgressEvent -= M_uploadRequest_UploadProgressEvent;
                    m_uploadRequest = null;
                }

                if (m_fileTransferUtility != null)
                {
                    m_fileTransferUtility.Dispose();
                    m_fileTransferUtility = null;
                }
            }
        }

        public void Abort()
        {
            if (m_cancellationTokenSource != null)
            {
                m_cancellationTokenSource.Cancel();
            }
        }

        public int LastProgress
        {
            get;
            private set;
        }

        private void M_uploadRequest_UploadProgressEvent(object sender, UploadProgressArgs e)
        {
            // PercentDone runs from 0 to 100. PublishFile resets LastProgress to 0 before each
            // upload starts.
            LastProgress = e.PercentDone;
        }
    }
}
