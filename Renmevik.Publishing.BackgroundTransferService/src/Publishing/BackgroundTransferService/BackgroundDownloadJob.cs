using System;
using System.Collections.Generic;
using System.Linq;
using Renmevik.MediaServerUploadService.Core;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.IO;
using Renmevik.Common;
using Renmevik.Component.ReporterLib;

namespace Renmevik.Publishing.BackgroundTransferService
{
	internal class BackgroundDownloadJob : BackgroundTransferJob, IBackgroundTransferJob
    {
        private int TIMEOUT = 30; // 30 seconds

        public BackgroundDownloadJob(IComponentLogger logger)
            : base(logger)
        {
        }

        internal BackgroundDownloadJob(Guid sessionId, IComponentLogger logger)
            : base(sessionId, logger)
        {
        }

        public override void Assign(string source, string target)
        {
            base.Assign(source, target);

            // Pretty large assumption for the size of the file that will be pulled before passing it into the download
            // This allows to have a decent estimate of the overall progress for the download.
            // Performing a webrequest to get the content content length prior to do the download introduced unecessary delays before the actual download starts.
            m_jobProgress.BytesTotal = GetUpperBoundFileSize();

            // Kick an operation to retrieve the content length
            // This "non-concurrent" background task (operates in a "single thread") to avoid starvation in high concurrent download scenario.
            // Some http server takes a little longer to reply to "HEAD" requests. When 5 downloads occurs in parallel, it takes way too long to complete.
            BackgroundDownloadManager.Instance.NonConcurrentTaskFactory.StartNew(()=>
            {
                UInt64 size = GetRemoteFileSize();
                if (size != 0)
                {
                    m_jobProgress.BytesTotal = size;
                }
            });

            State = BackgroundWorkerState.Assigned;
        }

        protected UInt64 GetRemoteFileSize()
        {
            // Retrieve the file size by querying the content-length of the URL, using an HTTP request.
            LogInfo(String.Format("BackgroundDownloadJob: Getting file size of {0}", Source));

            System.Net.HttpWebRequest request = System.Net.WebRequest.Create(this.Source) as System.Net.HttpWebRequest;
            request.Credentials = this.Credentials?.NetworkCredentials;
            request.Proxy = null;
            request.Method = "HEAD";
            request.Timeout = 1000 * TIMEOUT; // timeout in msec
            UInt64 length = 0;
            try
            {
                using (var response = request.GetResponse() as System.Net.HttpWebResponse)
                {
                    UInt64.TryParse(response.Headers.Get("Content-Length"), out length);
                    response.Close();
                }
            }
            catch (Exception exc)
            {
                Exception error = new Exception("BackgroundDownloadJob: Unable to retrieve remote file size", exc);
                LogError(error);
            }

            LogInfo(String.Format("BackgroundDownloadJob: File size of {0} is {1} Kbytes", Source, (((float)length) / 1000)));
            return length;
        }

        protected UInt64 GetUpperBoundFileSize()
        {
            // Pretty large assumption for the size of the file that will be pulled before passing it into the download
            // This allows to have a decent estimate of the overall progress for the download.
            // Performing a webrequest to get the content content length prior to do the download introduced unecessary delays before the actual download starts.
            try
            {
                string ext = System.IO.Path.GetExtension(Source).ToLower();
                if (ext.Contains("jpg") || ext.Contains("png"))
                {
                    return 1 * 1000 * 1000;
                }
                else if (ext.Contains("mp4") || ext.Contains("wmv") || ext.Contains("avi"))
                {
                    return 50 * 1000 * 1000;
                }
                return 5 * 1000 * 1000;
            }
            catch (Exception)
            {
                return 5 * 1000 * 1000;
            }
        }


		private string GetUniqueFilePath(string filepath)
		{
			if (System.IO.File.Exists(filepath))
			{
				var ext = System.IO.Path.GetExtension(filepath);
				var radical = filepath.Substring(0, filepath.Length - ext.Length);
				long index = 1;
				while (true)
				{
					var testFileName = String.Format("{0}({1}){2}", radical, index, ext);
					if (!File.Exists(testFileName))
						return testFileName;
					index++;
				}
			}
			return filepath;
		}

        private FileStream m_fileStream;
        private int m_nbrOfAttemptsForPacket;
        private int m_nbrOfAttemptsForPrepare;
        private WebRequestState m_webRequestState;
        private int m_nextDownloadPacket;
        private Stopwatch m_stopWatch;
        private long m_remoteFileSize;


		protected override void PrepareWork()
		{
			base.PrepareWork();
            if (m_stopWatch == null)
            {
                m_stopWatch = new Stopwatch();
            }
            if (m_webRequestState == null)
            {
                m_webRequestState = new WebRequestState();
            }
		}

		protected override void DoWorkInternal()
		{
			LogVerbose(String.Format("BackgroundDownloadJob: DoWorkInternal"));
			PrepareDownload();
			Transfer();
		}

		private void PrepareDownload() // run in this Thread
		{
			CheckUserRequest();
			this.State = BackgroundWorkerState.Working;

			// initialize parameters
			m_nextDownloadPacket = 0;
            m_nbrOfAttemptsForPacket = 0;
            m_nbrOfAttemptsForPrepare = 0;
			m_target = GetUniqueFilePath(m_target);

            // open the target file for write
            try
            {
                m_fileStream = System.IO.File.OpenWrite(m_target);
                LogInfo(String.Format("BackgroundDownloadJob: Preparing download of {0}", Target));
            }
            catch (Exception exc)
            {
                throw new BackgroundTransferException(exc, BackgroundTransferExceptionCode.TargetFileError, m_target);
            }

            CheckUserRequest();
            this.State = BackgroundWorkerState.Working;

            // set up the download request
            PrepareRequest();
        }


        void Transfer()
        {
            LogInfo("BackgroundDownloadJob: Transferring");
            CheckUserRequest();
            State = BackgroundWorkerState.Working;

			// get the stopwatch to see how much time it really take
            m_stopWatch.Start();

            // while there is still data to download
            long bufferReadCount = -1;

            while (bufferReadCount != 0)
            {
                // download the next partial file
                bufferReadCount = DownloadNextPacket();
                CheckUserRequest();
                State = BackgroundWorkerState.Working;

                // notify progress
                if (bufferReadCount != -1)
                {
                    m_jobProgress.BytesTransferred += (ulong)bufferReadCount;
                }
                LogVerbose(String.Format("BackgroundDownloadJOb Notifying progress {0} of {1} ({2})", m_jobProgress.BytesTransferred, m_jobProgress.BytesTotal, m_jobProgress.Percent));
                NotifyBackgroundWorkModified("Progress");
            }

            // stop the watch and log information about this run
            m_stopWatch.Stop();
            LogInfo(String.Format("BackgroundDownloadJob: File transfer has taken {0} sec. for {1:f2} Kbytes ({2:f2} KB/s)", m_stopWatch.Elapsed.TotalSeconds, m_fileStream.Length / 1000f, (float)m_fileStream.Length / (m_stopWatch.Elapsed.TotalSeconds * 1000d)));
        }

		private void PrepareRequest() // run in this Thread
		{
            LogInfo("BackgroundDownloadJob: BackgroundDownloadJob: Prepare request");
            State = BackgroundWorkerState.Working;

            try
            {
                CheckUserRequest();

                // close the request from the previous call if any
                CloseRequest();

                // get the local file position --> we need this to resume from the point we were
                long nextDownloadPosition = m_fileStream.Position;

                // construct the request
                m_webRequestState.Request = System.Net.WebRequest.Create(this.Source) as System.Net.HttpWebRequest;
                m_webRequestState.Request.Credentials = this.Credentials?.NetworkCredentials;
                m_webRequestState.Request.Proxy = null;
                m_webRequestState.Request.Timeout = 1000 * TIMEOUT; // timeout in msec

                // get only what we haven't downloaded
                if (nextDownloadPosition != 0)
                {
                    m_webRequestState.Request.AddRange(nextDownloadPosition);
                }

                // Get the response stream
                m_webRequestState.Response = m_webRequestState.Request.GetResponse() as System.Net.HttpWebResponse;
                m_webRequestState.StreamResponse = m_webRequestState.Response.GetResponseStream();

                // the server sent the whole content instead of the requested range: restart the local file
                if (nextDownloadPosition != 0 && m_webRequestState.Response.StatusCode != System.Net.HttpStatusCode.PartialContent)
                {
                    m_fileStream.SetLength(0);
                    m_fileStream.Position = 0;
                    m_jobProgress.BytesTransferred = 0;
                }

                if(nextDownloadPosition ==0)
                {
                    m_remoteFileSize = m_webRequestState.Response.ContentLength;
                    if (m_remoteFileSize >= 0 && m_remoteFileSize != (long)m_jobProgress.BytesTotal)
                    {
                        m_jobProgress.BytesTotal = (ulong)m_remoteFileSize;
                        NotifyBackgroundWorkModified("Progress");
                        LogInfo(String.Format("BackgroundDownloadJob: File size of {0} is {1} Kbytes", Source, m_remoteFileSize / 1000f));
                    }
                }


                // call successfull: reset attemps count
                m_nbrOfAttemptsForPrepare = 0;
            }
            catch (Exception exc)
            {
                if (BackgroundDownloadManager.IsNetworkException(exc) && m_nbrOfAttemptsForPrepare < MaxAttemptsOnNetworkFault)
                {
                    string msg = String.Format("BackgroundDownloadJob: Network exception while preparing download request for {0} (Attempt {1}). Retrying in {2} msec.", Source, m_nbrOfAttemptsForPrepare, WaitRetryTimeOut);
                    LogWarning(msg);
                    m_nbrOfAttemptsForPrepare++;
                    WaitBeforeRetry();
                    PrepareRequest();
                }
                else
                {
                    string addMsg = String.Format("BackgroundDownloadJob: Either not a network exception or max. attempst exceeded in preparing transfer for {0} (Nbr of attempts = {1}). Details: {2}. Giving up.", Source, m_nbrOfAttemptsForPrepare, exc.Message);
                    LogError(addMsg, exc);
                    throw new BackgroundTransferException(exc, BackgroundTransferExceptionCode.DownloadSourceFileError, Source);
                }
            }
        }

		// return 0: no more data to transfer
		private long DownloadNextPacket() // run in this Thread
		{
			int bytesRead = -1; 
			try
			{
				string msg = String.Format("BackgroundDownloadJob: Downloading packet {0} for {1} (Attempt {2}).", m_nextDownloadPacket, Source, m_nbrOfAttemptsForPacket);
				LogVerbose(msg);

				// read the next packet from the socket
				System.IO.Stream stream = m_webRequestState.StreamResponse;
				stream.ReadTimeout = TIMEOUT * 1000;
				bytesRead = stream.Read(m_webRequestState.Buffer, 0, m_webRequestState.Buffer.Length);

				// write the next packet to the local file
				if (m_fileStream != null)
				{
					m_fileStream.Write(m_webRequestState.Buffer, 0, bytesRead);
					m_fileStream.Flush();
				}

				// empty stream but not all data downloaded --> no exception thrown, should be catch here
				if (bytesRead == 0 && m_remoteFileSize > m_fileStream.Length)
				{
					LogWarning(String.Format("Response stream returned 0 while download is not complete Expected: {0}, Effective: {1}", m_remoteFileSize, m_fileStream.Length));
					throw new IOException("Response stream returned 0 while download is not complete");
				}
			}
			catch (Exception exc) // Exception while read a portion of the file...decide a strategy
			{
                string msg = String.Format("BackgroundDownloadJob: Exception while downloading packet {0} for {1} (Attempt {2} Byte downloaded {3} out of {4}).", m_nextDownloadPacket, Source, m_nbrOfAttemptsForPacket, m_fileStream.Length, m_remoteFileSize);
                LogError(msg, exc);

				// exception might be raised after we have downloaded the entire file (concurrency issue, refresh token)
				if (m_fileStream.Length == m_remoteFileSize) // all downloaded
				{
					msg = String.Format("BackgroundDownloadJob: exception should not be since the end of stream has been reached --> complete download");
					LogWarning(msg);
					m_nbrOfAttemptsForPacket = 0;
					m_nextDownloadPacket++;
					return 0;
				}

				// file not downloaded entirely
				// check first if network exception
				else
				{
					// if network failure and we haven't hit the retry limit= wait and call again PrepareRequest()
					if (BackgroundDownloadManager.IsNetworkException(exc) && m_nbrOfAttemptsForPacket < MaxAttemptsOnNetworkFault)
					{
						msg = String.Format("BackgroundDownloadJob: Exception is a network exception. Retrying in {0} msec.", WaitRetryTimeOut);
						LogWarning(msg);
						m_nbrOfAttemptsForPacket++;
						WaitBeforeRetry();
						PrepareRequest();
						return -1;
					}

					// either not a network exception or too many attempts --> throw
					msg = String.Format("BackgroundDownloadJob: Exception is either not a network exception or max. nbr of attempts exceeded (Attempt {0} of {1}). Details follow. Giving up.", m_nbrOfAttemptsForPacket, MaxAttemptsOnNetworkFault);
					LogError(msg, exc);
					msg = String.Format("BackgroundDownloadJob: Exception while downloading packet {0} for {1} (Attempt {2}).", m_nextDownloadPacket, Source, m_nbrOfAttemptsForPacket);
					throw new Exception(msg, exc);
				}
			}

			// call successfull: reset attemps count
			m_nbrOfAttemptsForPacket = 0;

			m_nextDownloadPacket++; // next packet
			string msg1 = String.Format("BackgroundDownloadJob: {0} bytes read, pos in file {1}, length of file {2}", bytesRead, m_fileStream.Position, m_fileStream.Length);
			LogVerbose(msg1);
			return bytesRead;
		}

        void CloseRequest()
        {
            if (m_webRequestState != null && m_webRequestState.Response != null)
            {
                m_webRequestState.Response.Close();
                m_webRequestState.Response.Dispose();
                m_webRequestState.Response = null;
            }

            if (m_webRequestState != null && m_webRequestState.StreamResponse != null)
            {
                m_webRequestState.StreamResponse.Close();
                m_webRequestState.StreamResponse.Dispose();
                m_webRequestState.StreamResponse = null;
            }

            if (m_webRequestState != null)
            {
                m_webRequestState.Request = null;
            }
        }

        public override void Clear(bool nuke)
        {
            base.Clear(nuke);

            // dispose of the file stream
            if (m_fileStream != null)
            {
                m_fileStream.Close();
                m_fileStream.Dispose();
                m_fileStream = null;
            }

            // dispose of stopwatch
            m_stopWatch = null;

            CloseRequest();

            if (m_webRequestState != null && m_webRequestState.Buffer != null)
            {
                m_webRequestState.Buffer = null;
            }
            m_webRequestState = null;
        }

        public override IBackgroundTransferCredentials Credentials { get; set; }
    }

    public class WebRequestState
    {
        const int PACKET_SIZE = 256 * 1024; // 256KB
        byte[] m_buffer = new byte[PACKET_SIZE];

        public byte[] Buffer {
            get
            {
                return m_buffer;
            }
            internal set
            {
                m_buffer = value;
            }
        }

        public System.Net.HttpWebRequest Request { get; set; }
        public System.Net.HttpWebResponse Response { get; set; }
        public System.IO.Stream StreamResponse { get; set; }
        public int BytesRead { get; set; }
    }
}
