/*
 * Uploads one local file to an Amazon S3 bucket. A file that fits in one 5 MiB part goes up as a
 * single PutObject; a larger one goes up as a multipart upload of 5 MiB parts, which are then
 * joined by their ETags. Assign and the Credentials setter can run in either order; whichever runs
 * second derives the cloud key and marks the job Pending. PrepareWork then opens the file and
 * builds the S3 client, and DoWorkInternal drives the upload. Each SDK call starts asynchronously,
 * and its continuation records the outcome and acknowledges a wait, so the worker thread blocks on
 * each call in turn and rethrows its failure to the retry wrapper. Cancel trips the shared token,
 * and HandleAsyncException aborts a multipart upload once one has been initiated.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Diagnostics;

using Amazon;
using Amazon.S3;
using Amazon.S3.Model;
using Amazon.Runtime;
using System.IO;
using System.Threading.Tasks;
using Renmevik.Common;

namespace Renmevik.Publishing.BackgroundTransferService
{
    internal class AmazonS3PausableUploadJob : BackgroundTransferJob
    {
        /// <summary>
        /// One-based number of the part being sent. Transfer advances it, and UploadPart's log
        /// lines and OnMultiPartUploadProgress read it, so it has to stay on the in-flight part
        /// until that part's response is handled.
        /// </summary>
        private int m_partNumber = 1;
        private const int MinDataPartSize = 5242880;
        /// <summary>
        /// Fixed part size of 5 MiB (5242880 bytes). It is used to count parts, to size each part,
        /// to compute stream offsets and to turn part progress into file progress.
        /// </summary>
        private const int PART_SIZE = 5 * 1024 * 1024;

        /// <summary>
        /// Backing field of Credentials. The setter throws for any non-null value of another
        /// credential type before this field changes.
        /// </summary>
        private AmazonS3TransferCredentials m_amazonTransferCredential;
        /// <summary>
        /// Source file, opened read-only in PrepareWork and closed in Clear. Part counting, part
        /// sizing and every upload request share it, and each request repositions it before
        /// reading.
        /// </summary>
        private FileStream m_fileStream;

        /// <summary>
        /// Built in PrepareWork from the validated credentials and disposed in Clear.
        /// </summary>
        IAmazonS3 m_amazonS3Client = null;
        /// <summary>
        /// Copy of Credentials taken in PrepareWork after validation; every request reads its
        /// bucket name from here.
        /// </summary>
        AmazonS3TransferCredentials m_amazonCredentials = null;
        /// <summary>
        /// Token passed to every asynchronous SDK call. Cancel trips it, and the continuations read
        /// IsCancellationRequested to tell a requested cancel from a failure. Only the constructors
        /// create one; Clear disposes it and sets the field to null.
        /// </summary>
        CancellationTokenSource m_cancellationTokenSource;
        /// <summary>
        /// Set by InitiateMultipartUpload and used by parts, completion and abort. A non-empty
        /// value is what makes HandleAsyncException abort the upload.
        /// </summary>
        private string m_amazonUploadId;
        /// <summary>
        /// Times only the transfer phase of PerformUpload, for the throughput log line.
        /// </summary>
        private Stopwatch m_stopWatch;

        internal AmazonS3PausableUploadJob(Renmevik.Component.ReporterLib.IComponentLogger logger)
            : base(logger)
        {
            m_cancellationTokenSource = new CancellationTokenSource();
        }

        internal AmazonS3PausableUploadJob(Guid sessionId, Renmevik.Component.ReporterLib.IComponentLogger logger)
            : base(sessionId, logger)
        {
            m_cancellationTokenSource = new CancellationTokenSource();
        }

        public string CloudFileKey { get; private set; }
        /// <summary>
        /// Both this setter and Assign derive the cloud key. Whichever of the two runs last, with
        /// the other already in place, completes the setup and moves the job to Pending.
        /// </summary>
        public override IBackgroundTransferCredentials Credentials
        {
            get { return m_amazonTransferCredential; }
            set
            {
                // Null is accepted to clear the credentials. A non-null value of any other
                // credential type is logged and rejected.
                if ((value != null) && !(value is AmazonS3TransferCredentials))
                {
                    Exception ex = new BackgroundTransferException(BackgroundTransferExceptionCode.InvalidCredentialsFormat);
                    LogError(ex);
                    throw ex;
                }
                m_amazonTransferCredential = value as AmazonS3TransferCredentials;
                // The key is derived here only once a source exists; otherwise Assign performs
                // this step when it runs.
                if ((value != null) && (m_source != null))
                {
                    AmazonS3TransferCredentials cred = (AmazonS3TransferCredentials)Credentials;
                    CloudFileKey = cred.GenerateCloudKeyForFile(m_target);
                    // m_target becomes the key minus the validated root folder and one separator
                    // character. For example, with root folder "docs" and key "docs/a/b.txt" it
                    // becomes "a/b.txt".
                    m_target = CloudFileKey.Substring(cred.ValidatedRootFolder.Length + 1);
                    State = Common.BackgroundWorkerState.Pending;
                }
            }
        }

        /// <summary>
        /// Reads the file size before base.Assign is reached, so a missing or unreadable source
        /// fails here with SourceFileError.
        /// </summary>
        public override void Assign(string source, string target)
        {
            // Only null or empty paths are rejected here; a path to a missing file fails when
            // FileInfo.Length is read below.
            if (String.IsNullOrEmpty(source))
            {
                Exception ex = new ArgumentNullException("AmazonS3PausableUploadJob.Assign");
                LogError(ex);
                throw ex;
            }
            try
            {
                FileInfo info = new FileInfo(source);
                // BytesTotal is the total that the progress counters and the progress log lines
                // report against.
                m_jobProgress.BytesTotal = (ulong)info.Length;
            }
            catch (Exception ex)
            {
                BackgroundTransferException btex = new BackgroundTransferException(ex, BackgroundTransferExceptionCode.SourceFileError, source);
                LogError("BackgroundUploadJob.Assign", ex);
                throw btex;
            }

            base.Assign(source, target);
            // If credentials were set before the source, the key is derived now in the same way
            // the Credentials setter does it.
            if (Credentials != null)
            {
                var amazonCredentials = (AmazonS3TransferCredentials)Credentials;
                CloudFileKey = amazonCredentials.GenerateCloudKeyForFile(target);
                m_target = CloudFileKey.Substring(amazonCredentials.ValidatedRootFolder.Length + 1);
                State = Common.BackgroundWorkerState.Pending;
            }
        }

        /// <summary>
        /// Validates the cloud key and credentials, opens the source file and builds the S3 client.
        /// PerformUpload relies on the stream, client and stopwatch created here, so this must run
        /// first.
        /// </summary>
        protected override void PrepareWork()
        {
            base.PrepareWork();

            // check preconditions
            if (String.IsNullOrEmpty(CloudFileKey))
            {
                // An empty key means neither Assign nor the Credentials setter has completed key
                // derivation.
                Exception ex = new BackgroundTransferException(BackgroundTransferExceptionCode.TargetFileError, State.ToString(), "AmazonS3PausableUploadJob.Resume");
                LogError(ex);
                throw ex;
            }

            m_amazonCredentials = (AmazonS3TransferCredentials)Credentials;
            // The session token is not required; it only decides which credential type is built
            // below.
            if ((m_amazonCredentials == null) || String.IsNullOrEmpty(m_amazonCredentials.AWSAccessKeyId) || String.IsNullOrEmpty(m_amazonCredentials.AWSSecretAccessKey))
            {
                Exception ex = new BackgroundTransferException(BackgroundTransferExceptionCode.InvalidCredentialsFormat, State.ToString(), "AmazonS3PausableUploadJob.Resume");
                LogError(ex);
                throw ex;
            }

            try
            {
                // The stream stays open until Clear, because GetPartCount, GetPartSizeFor and the
                // upload requests read it later.
                m_fileStream = File.OpenRead(m_source);
                // Sizes are logged in units of 1000 bytes, so a 12582912-byte file shows as
                // 12582.91 KB.
                LogInfo(String.Format("Preparing transfer for {0} (file size is {1:f2} KB)", Source, m_fileStream.Length / 1000.0f));
            }
            catch (Exception ex)
            {
                throw new BackgroundTransferException(ex, BackgroundTransferExceptionCode.SourceFileError, m_source);
            }

            // The SDK's own retry count is set to MaxAttemptsOnNetworkFault, and each call is also
            // wrapped in RetryOnExceptionType with that same limit. One logical call may therefore
            // reach S3 several times per wrapper attempt.
            var config = new AmazonS3Config
            {
                RegionEndpoint = m_amazonCredentials.RegionEndPoint,
                Timeout = TimeSpan.FromMinutes(2),
                MaxErrorRetry = MaxAttemptsOnNetworkFault
            };

            AWSCredentials amazonCredentials = null;
            // A non-null session token means temporary credentials, which need all three values;
            // otherwise the access key and secret alone are used.
            if (m_amazonCredentials.AWSSessionToken != null)
            {
                amazonCredentials = new SessionAWSCredentials(m_amazonCredentials.AWSAccessKeyId, m_amazonCredentials.AWSSecretAccessKey, m_amazonCredentials.AWSSessionToken);
            }
            else
            {
                amazonCredentials = new BasicAWSCredentials(m_amazonCredentials.AWSAccessKeyId, m_amazonCredentials.AWSSecretAccessKey);
            }
            m_amazonS3Client = new AmazonS3Client(amazonCredentials, config);

            m_stopWatch = new Stopwatch();
        }

        /// <summary>
        /// Releases the stream, token source and client, each only if present, before the base
        /// cleanup. The token source is not recreated here, so it stays null afterwards.
        /// </summary>
        public override void Clear(bool nuke)
        {
            if (m_fileStream != null)
            {
                m_fileStream.Close();
                m_fileStream.Dispose();
                m_fileStream = null;
            }
            if (m_cancellationTokenSource != null)
            {
                m_cancellationTokenSource.Dispose();
                m_cancellationTokenSource = null;
            }
            if (m_amazonS3Client != null)
            {
                m_amazonS3Client.Dispose();
                m_amazonS3Client = null;
            }

            m_stopWatch = null;

            base.Clear(nuke);
        }

        protected override void DoWorkInternal()
        {
            PerformUpload();
        }

        /// <summary>
        /// Runs the whole transfer on the worker thread. CheckUserRequest runs first so a pending
        /// user request can stop the job before any network call; then the part count picks the
        /// upload path.
        /// </summary>
        private void PerformUpload()
        {
            LogInfo("AmazonS3PausableUploadJob: Transferring");
            
            // Preconditions
            CheckUserRequest();

            // Execute
            State = Common.BackgroundWorkerState.Progressing;
            m_stopWatch.Start();
            // GetPartCount throws for an empty file, and one part holds up to 5242880 bytes. A
            // file of exactly 5242880 bytes therefore goes through PutObject, while 5242881 bytes
            // takes the multipart path with 2 parts.
            if (GetPartCount() <= 1)
            {
                TransferSinglePart();
            }
            else
            {
                TransferMultipart();
            }
            // The stopwatch is stopped and the timing is logged only when the chosen path returns;
            // an exception leaves before both.
            m_stopWatch.Stop();
            // The rate is bytes divided by milliseconds, which equals KB/s with 1000-byte KB. For
            // example, 12582912 bytes in 4 s logs 3145.73 KB/s.
            LogInfo(String.Format("File transfer has taken {0} sec. for {1:f2} Kbytes ({2:f2} KB/s)", m_stopWatch.Elapsed.TotalSeconds, m_fileStream.Length / 1000.0f, m_fileStream.Length / (m_stopWatch.Elapsed.TotalSeconds * 1000.0f)));
        }

        /// <summary>
        /// Sends the whole file in one PutObject, retried as a unit. IsAnyException accepts every
        /// non-null exception, so every failure counts toward MaxAttemptsOnNetworkFault.
        /// </summary>
        protected void TransferSinglePart()
        {
            Action action = () => UploadSinglePart(m_fileStream);
            RetryOnExceptionType(action, IsAnyException, null, MaxAttemptsOnNetworkFault);
        }

        /// <summary>
        /// Blocks until one PutObject call ends. A fault or an unrequested cancellation is turned
        /// into an exception so the caller's retry sees it; a cancellation requested through the
        /// token returns without throwing.
        /// </summary>
        protected void UploadSinglePart(System.IO.Stream inputStream)
        {
            // AutoCloseStream is false so the SDK leaves the shared file stream open; retries and
            // the length read in PerformUpload's final log still need it.
            PutObjectRequest request = new PutObjectRequest
            {
                BucketName = m_amazonCredentials.BucketName,
                Key = this.CloudFileKey,
                AutoCloseStream = false
            };
            // Rewinding before each attempt makes a retry resend from the first byte. The stream
            // rewound is m_fileStream, which is also the stream TransferSinglePart passes in.
            m_fileStream.Seek(0, System.IO.SeekOrigin.Begin);
            request.InputStream = inputStream; 
            request.StreamTransferProgress += new EventHandler<StreamTransferProgressArgs>(OnSinglePartUploadProgress);

            // Call Amazon Async function
            ResetAsyncCallResponse();
            LogInfo(String.Format("AmazonS3PausableUploadJob: starting the single-part upload task"));
            Task<PutObjectResponse> AmazonPutTask = this.m_amazonS3Client.PutObjectAsync(request, m_cancellationTokenSource.Token);
            // Every branch of the continuation ends in AcknowledgeAsyncCallResponse, so each call
            // pairs one acknowledgement with the WaitAsyncCallResponse below.
            AmazonPutTask.ContinueWith((e) =>
            {
                if (AmazonPutTask.Exception != null)
                {
                    // A fault after the token was cancelled counts as the user's cancel. Calling
                    // Cancel again now takes its branch that hands off to base.Cancel.
                    if (m_cancellationTokenSource.IsCancellationRequested)
                        Cancel();
                    else
                        LogError(String.Format("AmazonS3PausableUploadJob: an error occured during a single-part upload"), AmazonPutTask.Exception);
                }
                else if (AmazonPutTask.IsCanceled)
                {
                    if (m_cancellationTokenSource.IsCancellationRequested)
                    {
                        LogWarning(String.Format("AmazonS3PausableUploadJob: a single-part upload task has been canceled by client"));
                        Cancel();
                    }
                    else
                    {
                        // Only a warning here; the Status check after the wait turns this case
                        // into an exception.
                        LogWarning(String.Format("AmazonS3PausableUploadJob: a single-part upload task has been canceled by itself (without exception)"));
                    }
                }
                else
                {
                    LogInfo(String.Format("AmazonS3PausableUploadJob: the single-part upload task has completed successfully ({0})", AmazonPutTask.Status));
                    PutObjectResponse response = AmazonPutTask.Result;
                }

                AcknowledgeAsyncCallResponse();
            });
            WaitAsyncCallResponse(true);
            // Only faults not caused by a requested cancel are rethrown, and the task's
            // AggregateException is thrown as is.
            if ((AmazonPutTask.Exception != null) && !m_cancellationTokenSource.IsCancellationRequested)
                throw AmazonPutTask.Exception;
            // Covers a cancellation nobody requested, which has no exception to rethrow.
            if (AmazonPutTask.Status != TaskStatus.RanToCompletion && !m_cancellationTokenSource.IsCancellationRequested)
                throw new Exception("AmazonS3PausableUploadJob: a single-part upload task has been interrupted by itself (without exception)");
        }


        /// <summary>
        /// The SDK's TransferredBytes counts bytes sent so far in this request, so it becomes the
        /// job's transferred total directly.
        /// </summary>
        private void OnSinglePartUploadProgress(object sender, Amazon.Runtime.StreamTransferProgressArgs args)
        {
            LogInfo(String.Format("AmazonS3PausableUploadJob: Progress report Single-part upload {0} of {1}", args.TransferredBytes, m_jobProgress.BytesTotal));

            // The value is replaced, not added, so after a retry the count restarts from the new
            // request's own progress.
            m_jobProgress.BytesTransferred = (ulong)args.TransferredBytes;
            NotifyBackgroundWorkModified("Progress");
        }

        /// <summary>
        /// Runs the three multipart phases in order: initiate to get the upload id, send each part
        /// and collect its ETag, then complete with the ETag list. Each phase is retried
        /// separately, so a failed part is resent alone rather than restarting the whole upload.
        /// </summary>
        protected void TransferMultipart()
        {
            PrepareTransfer();

            // Check here to avoid creating parts list if no need
            CheckUserRequest();

            List<PartETag> etags = Transfer();

            // Check here to avoid creating the file content when not needed
            CheckUserRequest();
            ConcludeTransfer(etags);
        }

        protected void PrepareTransfer()
        {
            Action action = () => InitiateMultipartUpload();
            RetryOnExceptionType(action, IsAnyException, null, MaxAttemptsOnNetworkFault);
        }

        protected void ConcludeTransfer(List<PartETag> etags)
        {
            Action action = () => CompleteMultipartUpload(etags);
            // Completion is retried with the same ETag list and upload id.
            RetryOnExceptionType(action, IsAnyException, null, MaxAttemptsOnNetworkFault);
        }

        /// <summary>
        /// Sends parts 1 through the part count in order and returns their ETags in that same
        /// order. CompleteMultipartUpload passes that list on as the part list.
        /// </summary>
        protected List<PartETag> Transfer()
        {
            // Resetting to 1 means a second call to Transfer resends every part instead of
            // continuing after the last one.
            m_partNumber = 1;
            var eTagList = new List<PartETag>();
            var maxPart = GetPartCount();
            while (m_partNumber <= maxPart)
            {
                int partSize = GetPartSizeFor(m_partNumber);
                // The lambda reads the field m_partNumber when it is invoked, not when it is
                // created. The field only advances after a response, so every retry of this
                // delegate uploads the same part with the size computed for it.
                Func<UploadPartResponse> addAction = ()
                                                        => UploadPart(m_partNumber, partSize, m_fileStream);
                var response = RetryOnExceptionType(addAction, IsAnyException, null, MaxAttemptsOnNetworkFault);
                if (response != null)
                {
                    LogInfo(String.Format("Adding etag {0} for part {1}", response.ETag, m_partNumber));
                    // Each entry pairs the one-based part number with the ETag S3 returned for
                    // that part.
                    eTagList.Add(new PartETag(m_partNumber, response.ETag));
                }
                else
                {
                    // A null response comes from an UploadPart call that ended cancelled without
                    // throwing. CheckUserRequest gets to report a user request before the generic
                    // error is thrown.
                    CheckUserRequest();
                    var exmsg = String.Format("Part upload of part {0} has completed without proper response", m_partNumber);
                    LogError(exmsg);
                    throw new Exception(exmsg);
                }
                ++m_partNumber;
                // Checked after each part, so a user request stops the loop between parts.
                CheckUserRequest();
            }

            return eTagList;
        }

        /// <summary>
        /// Starts a multipart upload for the cloud key and stores the upload id that later part,
        /// completion and abort calls use. It waits for the call and rethrows failures in the same
        /// pattern as UploadSinglePart.
        /// </summary>
        private void InitiateMultipartUpload()
        {
            var request = new InitiateMultipartUploadRequest { BucketName = m_amazonCredentials.BucketName, Key = this.CloudFileKey };
            ResetAsyncCallResponse();
            LogInfo(String.Format("AmazonS3PausableUploadJob: initiating the multi-part upload"));

            // Call Amazon Async function
            Task<InitiateMultipartUploadResponse> AmazonInitMPTask = this.m_amazonS3Client.InitiateMultipartUploadAsync(request, m_cancellationTokenSource.Token);
            AmazonInitMPTask.ContinueWith((e) =>
            {
                if (AmazonInitMPTask.Exception != null)
                {
                    if (m_cancellationTokenSource.IsCancellationRequested)
                        Cancel();
                    else
                        LogError(String.Format("AmazonS3PausableUploadJob: an error occured during the initialization of a multi-part upload"), AmazonInitMPTask.Exception);
                }
                else if (AmazonInitMPTask.IsCanceled)
                {
                    if (m_cancellationTokenSource.IsCancellationRequested)
                    {
                        LogWarning(String.Format("AmazonS3PausableUploadJob: the initialization of a multi-part upload has been canceled by client"));
                        Cancel();
                    }
                    else
                    {
                        LogWarning(String.Format("AmazonS3PausableUploadJob: the initialization of a multi-part upload has been canceled by itself (without exception)"));
                    }
                }
                else
                {
                    InitiateMultipartUploadResponse result = AmazonInitMPTask.Result;
                    LogInfo(String.Format("AmazonS3PausableUploadJob: the initialization of the multi-part upload has successfully completed ({0})", AmazonInitMPTask.Status));
                    // Written inside the continuation before the acknowledgement, so the id is set
                    // by the time the caller passes the wait.
                    m_amazonUploadId = result.UploadId;
                }

                AcknowledgeAsyncCallResponse();
            });
            WaitAsyncCallResponse(true);
            if ((AmazonInitMPTask.Exception != null) && !m_cancellationTokenSource.IsCancellationRequested)
                throw AmazonInitMPTask.Exception;
            if (AmazonInitMPTask.Status != TaskStatus.RanToCompletion && !m_cancellationTokenSource.IsCancellationRequested)
                throw new Exception("AmazonS3PausableUploadJob: the initialization of a multi-part upload has been canceled by itself (without exception)");

        }

        /// <summary>
        /// Uploads one part from the shared stream and returns S3's response, or null when the call
        /// ended in a requested cancellation.
        /// </summary>
        private UploadPartResponse UploadPart(int partNumber, long partSize, System.IO.Stream inputStream)
        {
            // Part offsets are fixed multiples of 5242880 bytes; for example, part 3 starts at
            // byte 10485760. Only partSize makes the last part shorter.
            long seek = ((long)(partNumber - 1) * GetPartSize());
            inputStream.Seek(seek, System.IO.SeekOrigin.Begin);

            // PartSize limits how many bytes the SDK reads from the stream after the seek, so each
            // request carries only its own slice of the file.
            var request = new UploadPartRequest()
                              {
                                  BucketName = m_amazonCredentials.BucketName,
                                  Key = CloudFileKey,
                                  PartNumber = partNumber,
                                  PartSize = partSize,
                                  UploadId = m_amazonUploadId,
                              };
            request.StreamTransferProgress += new EventHandler<StreamTransferProgressArgs>(OnMultiPartUploadProgress);
            request.InputStream = inputStream; 
            UploadPartResponse response = null;

            ResetAsyncCallResponse();
            LogInfo(String.Format("AmazonS3PausableUploadJob: starting upload of part {0} of {1} bytes", m_partNumber, partSize));
            LogInfo(String.Format("AmazonS3PausableUploadJob: starting upload of part {0} of {1} bytes (seek = {2})", partNumber, GetPartSize(), seek));
            
            Task<UploadPartResponse> AmazonPartTask = this.m_amazonS3Client.UploadPartAsync(request, m_cancellationTokenSource.Token);
            AmazonPartTask.ContinueWith((e) =>
            {
                if (AmazonPartTask.Exception != null)
                {
                    if (m_cancellationTokenSource.IsCancellationRequested)
                        Cancel();
                    else
                        LogError(String.Format("AmazonS3PausableUploadJob: an error occured during the upload of part {0}", m_partNumber), AmazonPartTask.Exception);
                }
                else if (AmazonPartTask.IsCanceled)
                {
                    if (m_cancellationTokenSource.IsCancellationRequested)
                    {
                        LogWarning(String.Format("AmazonS3PausableUploadJob: the upload of part {0} has been canceled by client", m_partNumber));
                        Cancel();
                    }
                    else
                    {
                        LogWarning(String.Format("AmazonS3PausableUploadJob: the upload of part {0} has been canceled by itself (without exception)", m_partNumber));
                    }
                }
                else
                {
                    LogInfo(String.Format("AmazonS3PausableUploadJob: the upload of part {0} has completed successfully ({1})", m_partNumber, AmazonPartTask.Status));
                    // Assigned before the acknowledgement, so the return below sees the result
                    // once the wait ends.
                    response = AmazonPartTask.Result;
                }
                
                AcknowledgeAsyncCallResponse();
            });
            WaitAsyncCallResponse(true);
            if ((AmazonPartTask.Exception != null) && !m_cancellationTokenSource.IsCancellationRequested)
                throw AmazonPartTask.Exception;
            if (AmazonPartTask.Status != TaskStatus.RanToCompletion && !m_cancellationTokenSource.IsCancellationRequested)
                throw new Exception( String.Format("AmazonS3PausableUploadJob: the upload of part {0} has been canceled by itself (without exception)", m_partNumber));
            return response;

        }

        
       
        /// <summary>
        /// Converts per-part progress into whole-file progress by adding the full size of every
        /// earlier part.
        /// </summary>
        private void OnMultiPartUploadProgress(object sender, StreamTransferProgressArgs args)
        {
            LogInfo(String.Format("AmazonS3PausableUploadJob: Progress report multi-part upload {0} bytes of part {1} out of a total of {2} bytes", args.TransferredBytes, m_partNumber, m_jobProgress.BytesTotal));

            // For example, 1000 bytes into part 2 gives 1 × 5242880 + 1000 = 5243880 bytes
            // transferred.
            m_jobProgress.BytesTransferred = (ulong)(m_partNumber - 1) * (ulong)GetPartSize() + (ulong)args.TransferredBytes;
            NotifyBackgroundWorkModified("Progress");
        }

        /// <summary>
        /// Asks S3 to assemble the uploaded parts, listed by their ETags, into the final object. It
        /// waits and rethrows in the same pattern as the other calls.
        /// </summary>
        private void CompleteMultipartUpload(List<PartETag> etags)
        {
            LogInfo(String.Format("AmazonS3PausableUploadJob: CompleteMultipartUpload. Joining {0} etags", etags.Count));
            var compRequest = new CompleteMultipartUploadRequest { BucketName = m_amazonCredentials.BucketName, Key = this.CloudFileKey, UploadId = m_amazonUploadId, PartETags = etags };

            ResetAsyncCallResponse();
            Task<CompleteMultipartUploadResponse> AmazonComplMPTask = this.m_amazonS3Client.CompleteMultipartUploadAsync(compRequest, m_cancellationTokenSource.Token);
            AmazonComplMPTask.ContinueWith((e) =>
            {
                if (AmazonComplMPTask.Exception != null)
                {
                    if (m_cancellationTokenSource.IsCancellationRequested)
                        Cancel();
                    else
                        LogError(String.Format("AmazonS3PausableUploadJob: an error occured during the completion of a multi-part upload"), AmazonComplMPTask.Exception);
                }
                else if (AmazonComplMPTask.IsCanceled)
                {
                    if (m_cancellationTokenSource.IsCancellationRequested)
                    {
                        LogWarning(String.Format("AmazonS3PausableUploadJob: completion of upload task has been canceled by client"));
                        Cancel();
                    }
                    else
                    {
                        LogWarning(String.Format("AmazonS3PausableUploadJob: completion of upload task has been canceled by itself (without exception)"));
                    }
                }
                else
                {
                    LogInfo(String.Format("AmazonS3PausableUploadJob: the completion of the multi-part upload has successfully completed ({0})", AmazonComplMPTask.Status));
                    CompleteMultipartUploadResponse response = AmazonComplMPTask.Result;
                }

                AcknowledgeAsyncCallResponse();
            });
            WaitAsyncCallResponse(true);
            if ((AmazonComplMPTask.Exception != null) && !m_cancellationTokenSource.IsCancellationRequested)
                throw AmazonComplMPTask.Exception;
            if (AmazonComplMPTask.Status != TaskStatus.RanToCompletion && !m_cancellationTokenSource.IsCancellationRequested)
                throw new Exception("AmazonS3PausableUploadJob: completion of upload task has been canceled by itself (without exception)");
        }

        /// <summary>
        /// Asks S3 to discard the multipart upload with the current upload id, so the uploaded
        /// parts of an upload that will not be completed are dropped.
        /// </summary>
        protected void AbortMultipartUpload()
        {
            LogInfo("AmazonS3PausableUploadJob: aborting multi-part upload");
            var request = new AbortMultipartUploadRequest { BucketName = m_amazonCredentials.BucketName, Key = this.CloudFileKey, UploadId = m_amazonUploadId };

            ResetAsyncCallResponse();
            // The synchronous SDK call runs on a task without the job's token, so it still
            // proceeds when that token is already cancelled, as it is when an abort follows a user
            // cancel.
            Task<AbortMultipartUploadResponse> AmazonAbortMPTask = Task.Factory.StartNew(() => this.m_amazonS3Client.AbortMultipartUpload(request));
            AmazonAbortMPTask.ContinueWith((e) =>
            {
                if (AmazonAbortMPTask.Exception != null)
                {
                    LogError(String.Format("AmazonS3PausableUploadJob: an error occured during the abort of the multipart upload"), AmazonAbortMPTask.Exception);
                }
                else if (AmazonAbortMPTask.IsCanceled)
                {
                    LogWarning(String.Format("AmazonS3PausableUploadJob: Abort operation has been cancelled (which should not happen)"));
                }
                else
                {
                    AbortMultipartUploadResponse response = AmazonAbortMPTask.Result;
                    LogInfo(String.Format("AmazonS3PausableUploadJob: the abort multi-part upload has completed successfully"));
                }

                AcknowledgeAsyncCallResponse();
            });
            // Faults and cancellation are rethrown regardless of the token; the retry wrapper and
            // catch block in HandleAsyncException take them.
            WaitAsyncCallResponse(false);
            if (AmazonAbortMPTask.Exception != null)
                throw AmazonAbortMPTask.Exception;
            if (AmazonAbortMPTask.IsCanceled)
                throw new Exception("AmazonS3PausableUploadJob: Abort operation has been canceled (which should not happen)");
        }

        /// <summary>
        /// Receives the exception that ended the worker. It logs the exception unless it is a user
        /// cancel, aborts the multipart upload if one was initiated, and then hands over to the
        /// base handling.
        /// </summary>
        protected override void HandleAsyncException(Exception ex)
        {
            if (!BackgroundWorkerException.IsUserCancelException(ex))
            {
                LogError("Exception in AmazonS3PausableUploadJob worker thread", ex);
                // remove the multi-part resulting object
            }
            // Any failure of the abort, even after all retries, is swallowed so the base handler
            // still runs with the original exception.
            try
            {
                // The single-part path never sets the id, so only multipart uploads are aborted.
                if (!String.IsNullOrEmpty(m_amazonUploadId))
                {
                    Action abortAction = () => AbortMultipartUpload();
                    RetryOnExceptionType(abortAction, IsAnyException, null, MaxAttemptsOnNetworkFault);
                }
            }
            catch (Exception)
            {
            }
            base.HandleAsyncException(ex);
        }

        #region cancellation
        /// <summary>
        /// Cancellation happens in two stages. The first call only trips the token, which stops the
        /// running SDK call; that call's continuation then calls Cancel again, and the second call,
        /// seeing the request, runs the base cancellation.
        /// </summary>
        public override void Cancel()
        {
            // When Error is already set, the token is left alone and the base cancellation runs at
            // once.
            if (m_cancellationTokenSource.IsCancellationRequested || (Error != null))
            {
                LogInfo("AmazonPausableUploadJob. Continue cancelling/cleaning job");
                base.Cancel();
                return;
            }
            else
            {
                // Cancel(true) is the throwOnFirstException overload, so an exception from a
                // registered token callback propagates out of this call immediately.
                LogInfo("AmazonPausableUploadJob. Cancel was called - cancel currently running operation"); 

                // cancel current Amazon operation (if any in progress)
                m_cancellationTokenSource.Cancel(true);
            }
        }
        #endregion
        #region partition methods
        /// <summary>
        /// Method which is called as a parameter of a retry construct and delegated to in case no exception handling is required.
        /// </summary>
        /// <param name="exception"></param>
        /// <returns>true whenever an exception is not null</returns>
        protected bool IsAnyException(Exception exception)
        {
            return (exception != null);
        }

        /// <summary>
        /// Reads the part at a zero-based index into a new array, trimmed to the bytes actually
        /// read. For example, index 2 of a 12582912-byte file seeks to 10485760 and returns 2097152
        /// bytes.
        /// </summary>
        private byte[] GetDataPacket(int partIndex)
        {
            if (m_fileStream == null)
            {
                throw new InvalidOperationException();
            }
            int partSize = GetPartSize();
            long seek = (long)partIndex * partSize;
            m_fileStream.Seek(seek, System.IO.SeekOrigin.Begin);
            var buffer = new byte[partSize];

            // A single Read call fills the buffer; a count below partSize marks the final, shorter
            // part.
            int nRead = m_fileStream.Read(buffer, 0, partSize);

            // last part might not be 5 MB = smaller than default part size
            if (nRead < partSize)
            {
                byte[] block = new byte[nRead];
                Array.Copy(buffer, block, nRead);
                return block;
            }
            else
            {
                return buffer;
            }
        }

        private int GetPartSize() { return PART_SIZE; }

        /// <summary>
        /// Returns part size for given part index
        /// </summary>
        /// <param name="partIndex">part index</param>
        /// <returns>part size</returns>
        /// <exception cref="System.ArgumentOutOfRangeException">Wrong part index</exception>
        private int GetPartSizeFor(int partIndex)
        {
            int partSize;

            int partCount = GetPartCount();
            long fileSize = m_fileStream.Length;
            if (partIndex > GetPartCount() || partIndex < 0)
            {
                throw new ArgumentOutOfRangeException("AmazonS3PausableUploadJob.GetPartSizeFor");
            }
            // Only the last part can be shorter. A 12582912-byte file has 3 parts, and part 3
            // covers 12582912 - 2 × 5242880 = 2097152 bytes; with exactly 10485760 bytes, 2 ×
            // 5242880 is not larger than the file, so part 2 stays full size.
            if (partIndex == partCount && (((long)partCount * GetPartSize()) > fileSize))
            {
                partSize = (int)(fileSize - ((long)(partIndex - 1) * GetPartSize()));
            }
            else
            {
                partSize = GetPartSize();
            }
            return partSize;
        }

        /// <summary>
        /// Returns part count
        /// </summary>
        /// <returns>part count</returns>
        /// <exception cref="System.InvalidOperationException">object is in wrong state to complete this operation</exception>
        /// <exception cref="BackgroundTransferException">source file is empty</exception>
        private int GetPartCount()
        {
            // Returns the file length divided by 5242880, rounded up, after rejecting a missing
            // stream and an empty file.
            if (m_fileStream == null)
            {
                throw new InvalidOperationException("AmazonS3PausableUploadJob.GetPartCount");
            }
            if (m_fileStream.Length == 0)
            {
                // An empty file fails here, so neither upload path ever runs for zero bytes.
                throw new BackgroundTransferException(BackgroundTransferExceptionCode.EmptySourceFile, m_source);
            }
            long partCount = m_fileStream.Length / GetPartSize();
            // For example, 12582912 / 5242880 is 2 with remainder 2097152, so the count becomes 3.
            if ((m_fileStream.Length % GetPartSize()) != 0) partCount++;
            return (int)partCount;
        }
        #endregion
    }
}
