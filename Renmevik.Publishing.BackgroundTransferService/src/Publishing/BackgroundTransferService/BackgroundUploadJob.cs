/*
 * Uploads a local file to a remote upload service in numbered packets, on the background worker's
 * own thread. Assign records the file size; a run opens the file, starts an upload that returns an
 * id, a validated name and a maximum packet size, sends every packet by index, and ends the upload
 * with an MD5 of the whole file. Each service call is asynchronous: the worker resets the response
 * event, starts the call and blocks in WaitAsyncCallResponse until a completion handler
 * acknowledges. Handlers and worker share the success flags, the next packet index, the attempt
 * counter and Error. Network or timeout failures are retried, other failures set Error, and
 * HandleAsyncException then asks the service to abort.
 */
using Renmevik.Component.ReporterLib;
using Renmevik.MediaServerUploadService.Core;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.ServiceModel;
using Renmevik.Common;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.Publishing.BackgroundTransferService
{
    class BackgroundUploadJob : BackgroundTransferJob
    {
        internal BackgroundUploadJob(IComponentLogger logger) : base(logger)
        { 
        }

        internal BackgroundUploadJob(Guid sessionId, IComponentLogger logger) : base(sessionId, logger)
        {
        }

        /// <summary>
        /// Reads the source file's length into the job's byte total before handing source and
        /// target to the base class, so a missing or unreadable file fails here rather than on the
        /// worker thread.
        /// </summary>
        public override void Assign(string source, string target)
        {
            // Only the source is checked; an empty or null source is logged and rethrown as
            // ArgumentNullException, and target is passed on unchecked.
            if (string.IsNullOrEmpty(source))
            {
                ArgumentNullException ex = new ArgumentNullException("BackgroundTransferJob.Assign");
                LogError(ex);
                throw ex;
            }
            
            // FileInfo.Length throws for a file that does not exist; any such error is logged and
            // rethrown as a SourceFileError carrying the path.
            try
            {
                FileInfo fileInfo = new FileInfo(source);
                m_jobProgress.BytesTotal = (ulong) fileInfo.Length;
            }
            catch (Exception ex)
            {
                BackgroundTransferException btEx = new BackgroundTransferException(ex, BackgroundTransferExceptionCode.SourceFileError, new string[] { source });
                LogError("BackgroundUploadJob.Assign", ex);
                throw btEx;
            }

            // The base assignment runs only after the size has been read, so a failed Assign
            // leaves the job's source and target untouched.
            base.Assign(source, target);
        }

        protected override void PrepareWork()
        {
            base.PrepareWork();

            // Clear drops the client, so a run that follows a Clear builds a fresh client and
            // subscribes its four handlers once; subscribing again on a kept client would run each
            // handler twice per completion.
            if (m_fileUploadService == null)
            {
                m_fileUploadService = new UploadFileServiceClientAdapter();
                m_fileUploadService.UploadFileDataPacketCompleted += OnUploadFileDataPacketCompleted;
                m_fileUploadService.StartFileUploadCompleted += OnStartFileUploadCompleted;
                m_fileUploadService.AbortFileUploadCompleted += OnAbortFileUploadCompleted;
                m_fileUploadService.EndFileUploadCompleted += OnEndFileUploadCompleted;
            }

            // A new stopwatch is needed on each run because Clear sets it to null, and Transfer
            // starts it.
            m_stopWatch = new Stopwatch();
        }

        /// <summary>
        /// Called by the base class when the work ends, fails, or is cancelled while not running.
        /// It closes the source file and unsubscribes the handlers, so completions still arriving
        /// from the old client no longer touch this job.
        /// </summary>
        public override void Clear(bool nuke)
        {
            if (m_fileStream != null)
            {
                m_fileStream.Close();
                m_fileStream.Dispose();
                m_fileStream = null;
            }

            if (m_fileUploadService != null)
            {
                m_fileUploadService.UploadFileDataPacketCompleted -= OnUploadFileDataPacketCompleted;
                m_fileUploadService.StartFileUploadCompleted -= OnStartFileUploadCompleted;
                m_fileUploadService.AbortFileUploadCompleted -= OnAbortFileUploadCompleted;
                m_fileUploadService.EndFileUploadCompleted -= OnEndFileUploadCompleted;
                m_fileUploadService = null;
            }

            m_stopWatch = null;

            base.Clear(nuke);
        }

        /// <summary>
        /// The order is required: packets need the open file and the upload acknowledgement from
        /// the start call, and closing hashes the same open file.
        /// </summary>
        protected override void DoWorkInternal()
        {
            PrepareTransfer();
            Transfer();
            ConcludeTransfer();
        }

        private void PrepareTransfer()
        {
            // CheckUserRequest blocks while suspended and throws on a cancellation; setting
            // Running afterwards raises no notification when the state already is Running.
            CheckUserRequest();
            State = BackgroundWorkerState.Running;

            // Every run starts at packet 0 with a zero attempt counter, so a run after a failure
            // or a cancellation sends the whole file again.
            m_nextUploadPacket = 0;
            m_nbrOfAttemptsPerCall = 0;

            try
            {
                // The stream stays open for the whole run, for packet reads and the final hash,
                // and only Clear closes it; an open failure becomes a SourceFileError with the
                // path.
                m_fileStream = File.OpenRead(m_source);
                // Sizes in the log are in units of 1000 bytes.
                LogInfo(string.Format("Preparing transfer for {0} (file size is {1:f2} KB)", Source, ((float)m_fileStream.Length) / 1000.0));
            }
            catch (Exception ex)
            {
                throw new BackgroundTransferException(ex, BackgroundTransferExceptionCode.SourceFileError, new string[] { m_source });
            }

            CheckUserRequest();
            State = BackgroundWorkerState.Running;

            // The start call must succeed before Transfer, which needs its acknowledgement for
            // packet size and count.
            ServiceOpenTransfer();
        }

        private void Transfer()
        {
            LogInfo("BackgroundUploadJob: Transferring");

            CheckUserRequest();
            State = BackgroundWorkerState.Running;
            m_stopWatch.Start();

            // The count is fixed once from the file length at the start of the loop.
            int nbrOfPackets = GetPacketCount();
            // Only the data packet handler advances m_nextUploadPacket; on a retryable failure it
            // stays the same, so the same packet is sent again.
            while (m_nextUploadPacket < nbrOfPackets)
            {
                long bytesTransfered = ServiceTransferPacket(m_nextUploadPacket);

                CheckUserRequest();
                State = BackgroundWorkerState.Running;

                // ServiceTransferPacket returns 0 for a retried packet, so each packet adds its
                // bytes to progress once.
                m_jobProgress.BytesTransferred += (ulong)bytesTransfered;
                NotifyBackgroundWorkModified("Progress");

                // The handler has already reset the counter on success; a non-zero byte count
                // means a success here too.
                if (bytesTransfered != 0)
                    m_nbrOfAttemptsPerCall = 0;
            }

            m_stopWatch.Stop();
            // Rate is length over seconds times 1000; e.g. 2,560,000 bytes in 10 s logs 2560.00 KB
            // at 256.00 KB/s.
            LogInfo(string.Format("File transfer has taken {0} sec. for {1:f2} Kbytes ({2:f2} KB/s)", m_stopWatch.Elapsed.TotalSeconds, ((float)m_fileStream.Length) / 1000f,
                                  ((float)m_fileStream.Length) / (m_stopWatch.Elapsed.TotalSeconds * 1000.0)));
        }

        private void ConcludeTransfer()
        {
            CheckUserRequest();
            State = BackgroundWorkerState.Running;

            // The same suspension and cancellation check runs before the end call as before each
            // earlier phase.
            ServiceCloseTransfer();
        }

        private void ServiceOpenTransfer()
        {
            LogInfo("BackgroundUploadJob: Initiating transfer");

            FileUploadRequest request = new FileUploadRequest();

            // Only the file name part of Target is sent; the start handler replaces Target with
            // the name the service validated.
            request.FileName = Path.GetFileName(Target);
            request.FileSizeInBytes = m_fileStream.Length;

            // The host address is set on the adapter type rather than on the instance used below.
            UploadFileServiceClientAdapter.Hostaddress = m_backgroundTransferCredential.HostAddress;

            // The attempt counter is shared by the start, packet and end calls, so it is reset
            // before each of them.
            m_successStartFileUpload = false;
            m_nbrOfAttemptsPerCall = 0;

            //inefficient to do it that way.
            while (m_successStartFileUpload == false)
            {
                // Each pass makes one start call and blocks until the handler answers. The loop
                // ends when the handler sets the success flag, or when the wait throws: Error set
                // by a handler that gave up, or a cancellation.
                ResetAsyncCallResponse();
                m_fileUploadService.StartFileUploadAsync(m_backgroundTransferCredential.SecurityToken, m_backgroundTransferCredential.SymetricEncryptionKey, request);
                WaitAsyncCallResponse(true);
            }
        }

        /// <summary>
        /// Transfer a packet to the remote service.
        /// </summary>
        /// <param name="packetIndex"></param>
        /// <returns>The number of bytes sent to the service</returns>
        /// <exception cref="Renmevik.AddinExpress.WebService.WebServiceFault">If the call failed</exception>
        /// <exception cref="System.ServiceModel.FaultException">FaultException if the service generates an error</exception>
        /// <exception cref="System.TimeoutException">If a timeout occcured while waiting for the service</exception>
        /// <exception cref="System.ServiceModel.CommunicationException">If the service cannot be reached (e.g. if it is unplugged from the network)</exception>
        /// <exception cref="System.Net.WebException">If a network error occured.</exception>
        private long ServiceTransferPacket(int packetIndex)
        {
            // The attempt count in the message is 0 for the first try of a packet and rises with
            // each retry.
            string message = (string.Format("Transferring packet {0} for {1} (Nbr of attempts = {2}).",
                packetIndex, Target, m_nbrOfAttemptsPerCall));

            LogVerbose(message);

            // The packet is read again by index on every attempt, so a retry sends the same bytes.
            byte[] dataPacket = GetDataPacket(packetIndex);
            ResetAsyncCallResponse();
            m_fileUploadService.UploadFileDataPacketAsync(m_fileUploadAck.FileUploadDescId, m_backgroundTransferCredential.SymetricEncryptionKey, dataPacket, packetIndex);
            WaitAsyncCallResponse(true);

            // On success the handler has moved m_nextUploadPacket past packetIndex (e.g. 4 becomes
            // 5) and the packet length is returned; an unchanged index means a retried failure and
            // 0 bytes.
            if (m_nextUploadPacket == packetIndex)
                return 0;

            return dataPacket.Length;
        }

        /// <summary>
        /// Conclude the current transfer
        /// </summary>
        /// <exception cref="Renmevik.AddinExpress.WebService.WebServiceFault">If the service fails concluding the transfer</exception>
        /// <exception cref="System.ServiceModel.FaultException">FaultException if the service generates an error</exception>
        /// <exception cref="System.TimeoutException">If a timeout occcured while waiting for the service</exception>
        /// <exception cref="System.ServiceModel.CommunicationException">If the service cannot be reached (e.g. if it is unplugged from the network)</exception>
        /// <exception cref="System.Net.WebException">If a network error occured.</exception>
        private void ServiceCloseTransfer()
        {
            LogInfo("BackgroundUploadJob: Concluding transfer");

            FileUploadEndOrAbortRequest request = new FileUploadEndOrAbortRequest();
            // The end request carries a size of 0 and the MD5 of the whole file.
            request.FileSizeInBytes = 0;

            // Packet reads leave the stream at some other position, and ComputeHash reads from the
            // current position to the end, so the seek makes the hash cover the whole file.
            m_fileStream.Seek(0, SeekOrigin.Begin);
            using (MD5 md5 = MD5.Create())
                request.MD5Hash = md5.ComputeHash(m_fileStream);

            // The flag is the loop condition; only the end handler sets it true.
            m_successEndFileUpload = false;
            m_nbrOfAttemptsPerCall = 0;

            //inefficient to do it that way.
            while (m_successEndFileUpload == false)
            {
                // Same loop as the start call: it repeats on retryable failures and ends on
                // success, on a rethrown Error or on a cancellation.
                ResetAsyncCallResponse();
                m_fileUploadService.EndFileUploadAsync(m_fileUploadAck.FileUploadDescId, m_backgroundTransferCredential.SymetricEncryptionKey, request);
                WaitAsyncCallResponse(true);
            }
        }

        /// <summary>
        /// Abort the current transfer
        /// </summary>
        /// <exception cref="Renmevik.AddinExpress.WebService.WebServiceFault">If the service fails concluding the transfer</exception>
        /// <exception cref="System.ServiceModel.FaultException">FaultException if the service generates an error</exception>
        /// <exception cref="System.TimeoutException">If a timeout occcured while waiting for the service</exception>
        /// <exception cref="System.ServiceModel.CommunicationException">If the service cannot be reached (e.g. if it is unplugged from the network)</exception>
        /// <exception cref="System.Net.WebException">If a network error occured.</exception>
        private void ServiceAbortTransfer()
        {
            // The abort is sent once, with no retry loop, and carries the same size and MD5 fields
            // as the end request.
            LogInfo("BackgroundUploadJob: Aborting transfer");
            FileUploadEndOrAbortRequest request = new FileUploadEndOrAbortRequest();
            request.FileSizeInBytes = 0;

            // MD5 Hash

            m_fileStream.Seek(0, SeekOrigin.Begin);
            using (System.Security.Cryptography.MD5 md5 = System.Security.Cryptography.MD5.Create())
                request.MD5Hash = md5.ComputeHash(m_fileStream);

            ResetAsyncCallResponse();
            m_fileUploadService.AbortFileUploadAsync(m_fileUploadAck.FileUploadDescId, m_backgroundTransferCredential.SymetricEncryptionKey, request);

            LogVerbose("BackgroundUploadJob: Waiting Abort aknowledge");
            // With false, a set cancel event ends the wait at once without throwing, and otherwise
            // the wait ends after at most 1000 ms, so a cancelled job still reaches the failure
            // report quickly. If the response arrives while Error is set, the wait throws that
            // Error.
            WaitAsyncCallResponse(false);
            LogVerbose("BackgroundUploadJob: Received Abort aknowledge");
        }

        protected override void HandleAsyncException(Exception ex)
        {
            // The abort must run before the base handling, which calls Clear and so closes the
            // file and drops the client that the abort uses.
            LogError("Exception in BackgroundUploadJob worker thread", ex);

            try
            {
                // A start acknowledgement exists only once the service has opened an upload, so
                // failures before that send no abort.
                if (m_fileUploadAck != null)
                    ServiceAbortTransfer();
            }
            catch (Exception aex)
            {
                // Any exception from the abort, including one rethrown by its wait, is only logged
                // so that the failure is still reported below.
                LogError("Exception attempting to abort transfer", aex);
            }

            // Clearing the acknowledgement keeps a later failure from aborting an upload that no
            // longer exists.
            m_fileUploadAck = null;

            // The base keeps an Error already set by a handler over ex, but it chooses Cancelled
            // or Error from ex.
            base.HandleAsyncException(ex);
        }
        #region Completion data
        /// <summary>
        /// A network or timeout failure with the counter below MaxAttemptsOnNetworkFault is retried
        /// by acknowledging with the success flag false. E.g. with a limit of 3, failures at counts
        /// 0, 1 and 2 are retried and the fourth failure gives up.
        /// </summary>
        private void OnStartFileUploadCompleted(object sender, UploadFileAsyncCompletedEventArgs<FileUploadAck> e)
        {
            if (e.Error != null)
            {
                string error = string.Format("BackgroundUploadJob has failed initiating the file upload for {0}. Error is {1}", Target, e.Error);
                LogError(error);

                if (BackgroundTransferJobManager.IsNetworkException(e.Error) || BackgroundTransferJobManager.IsTimeOutException(e.Error))
                {
                    if (m_nbrOfAttemptsPerCall < MaxAttemptsOnNetworkFault)
                    {
                        error = string.Format("Error is due to a timeout or network problem. Retrying (attempt: {0} of {1})", m_nbrOfAttemptsPerCall, MaxAttemptsOnNetworkFault);
                        LogWarning(error);

                        m_successStartFileUpload = false;
                        m_nbrOfAttemptsPerCall++;


                        //Attempt retry before returning control and will attempt again until no more
                        //attempets allowed.
                        if (BackgroundTransferJobManager.IsNetworkException(e.Error))
                        {
                            error = string.Format("Error is network problem. Waiting before retrying");
                            LogWarning(error);

                            // The pause runs on the handler's thread before the acknowledgement,
                            // so the worker stays blocked through it; a cancellation cuts it
                            // short. Timeouts retry without a pause.
                            WaitBeforeRetry();
                        }
                        AcknowledgeAsyncCallResponse();
                        return;
                    }
                }

                error = string.Format("Error is either not due to a timeout/network problem or max. nbr. of attempts exceeded (attempt: {0} of {1}). Giving up", m_nbrOfAttemptsPerCall, MaxAttemptsOnNetworkFault);
                // Error is set before the acknowledgement so that WaitAsyncCallResponse on the
                // worker throws it and the start loop ends.
                Exception webServiceException = BackgroundTransferException.GetWebResultException(e);
                LogError(error, webServiceException);
                Error = webServiceException;
            }
            else
            {
                // The acknowledgement supplies the upload id and maximum packet size used by every
                // later call.
                m_fileUploadAck = e.Result;
                Target = m_fileUploadAck.ValidatedFileName;

                m_successStartFileUpload = true;
                m_nbrOfAttemptsPerCall = 0;
            }

            AcknowledgeAsyncCallResponse();
        }

        /// <summary>
        /// Success advances the next packet index, which lets the transfer loop move on; a
        /// retryable failure leaves the index unchanged and acknowledges, so the loop sends the
        /// same packet again.
        /// </summary>
        private void OnUploadFileDataPacketCompleted(object sender, UploadFileAsyncCompletedEventArgs<UploadFileDataPacketAck> e)
        {
            if (e.Error != null)
            {
                string error = string.Format("BackgroundUploadJob has failed transferring a packet for {0}. Error is {1}", Target, e.Error);
                LogError(error);

                if (BackgroundTransferJobManager.IsNetworkException(e.Error) || BackgroundTransferJobManager.IsTimeOutException(e.Error))
                {
                    if (m_nbrOfAttemptsPerCall < MaxAttemptsOnNetworkFault)
                    {
                        // m_nextUploadPacket is still the failing packet's index here, because
                        // only a success advances it.
                        error = string.Format(
                            "Error is a timeout or network exception in transferring packet {0} (attempt: {1} of {2}). Retrying. ",
                            m_nextUploadPacket, m_nbrOfAttemptsPerCall, MaxAttemptsOnNetworkFault);
                        LogWarning(error);

                        m_nbrOfAttemptsPerCall++;

                        //Attempt retry before returning control and will attempt again until no more
                        //attempets allowed.
                        if (BackgroundTransferJobManager.IsNetworkException(e.Error))
                        {
                            error = string.Format("Error is a network exception. Waiting before retrying.");
                            LogWarning(error);

                            WaitBeforeRetry();
                        }
                        AcknowledgeAsyncCallResponse();
                        return;
                    }
                }

                error = string.Format("Error is either not a timeout/network exception or max. nbr of retries exceeded (attempt: {0} of {1}). Giving up.",
                    m_nbrOfAttemptsPerCall, MaxAttemptsOnNetworkFault);
                Exception webServiceException = BackgroundTransferException.GetWebResultException(e);
                LogError(error, webServiceException);
                // Setting Error before the acknowledgement makes the worker's wait throw, which
                // ends Transfer.
                Error = webServiceException;
            }
            else
            {
                m_nextUploadPacket++;
                m_nbrOfAttemptsPerCall = 0;
            }

            AcknowledgeAsyncCallResponse();
        }


        /// <summary>
        /// Mirrors the start handler for the end call: a retryable failure leaves the success flag
        /// false for another pass, and giving up sets Error for the wait to throw.
        /// </summary>
        private void OnEndFileUploadCompleted(object sender, UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck> e)
        {
            if (e.Error != null)
            {
                string error = string.Format("BackgroundUploadJob has failed closing the file transfer for {0}. Error is {1}", Target, e.Error);
                LogError(error);

                if (BackgroundTransferJobManager.IsNetworkException(e.Error) || BackgroundTransferJobManager.IsTimeOutException(e.Error))
                {
                    if (m_nbrOfAttemptsPerCall < MaxAttemptsOnNetworkFault)
                    {
                        error = string.Format("Error is due to a timeout or a network problem (attempt: {0} of {1}). Retrying.", m_nbrOfAttemptsPerCall, MaxAttemptsOnNetworkFault);
                        LogWarning(error);

                        m_successEndFileUpload = false;
                        m_nbrOfAttemptsPerCall++;

                        if (BackgroundTransferJobManager.IsNetworkException(e.Error))
                        {
                            error = string.Format("Error is network problem. Waiting before retrying");
                            LogWarning(error);

                            WaitBeforeRetry();
                        }
                        AcknowledgeAsyncCallResponse();
                        return;
                    }
                }

                error = string.Format("Error is either not due to a network problem or max. nbr. of attempts exceeded (attempt: {0} of {1}). Giving up", m_nbrOfAttemptsPerCall, MaxAttemptsOnNetworkFault);
                Exception webServiceException = BackgroundTransferException.GetWebResultException(e);
                LogError(error, webServiceException);
                Error = webServiceException;
            }
            else
            {
                // Setting the flag ends the loop in ServiceCloseTransfer.
                m_successEndFileUpload = true;
                m_nbrOfAttemptsPerCall = 0;
            }

            AcknowledgeAsyncCallResponse();
        }

        /// <summary>
        /// Abort failures are never retried; an Error already present is kept, so the report shows
        /// the failure that led to the abort.
        /// </summary>
        private void OnAbortFileUploadCompleted(object sender, UploadFileAsyncCompletedEventArgs<FileUploadEndOrAbortAck> e)
        {
            if (e.Error != null)
            {
                string error = string.Format("BackgroundUploadJob has failed aborting the file transfer for {0}.", Target);
                Exception webServiceException = BackgroundTransferException.GetWebResultException(e);
                LogError(error, webServiceException);

                if (Error == null)
                    Error = webServiceException;
            }

            AcknowledgeAsyncCallResponse();
        }
        #endregion

        /// <summary>
        /// Needs the open file and, through GetPacketSize, the start acknowledgement; otherwise it
        /// throws InvalidOperationException.
        /// </summary>
        private byte[] GetDataPacket(int dataPacketIndex)
        {
            if (m_fileStream == null)
                throw new InvalidOperationException();

            int packetSize = GetPacketSize();
            // The multiplication is done in long; e.g. index 10,000 times 262,144 is
            // 2,621,440,000, past int.MaxValue.
            long offset = (long)dataPacketIndex * packetSize;
            m_fileStream.Seek(offset, SeekOrigin.Begin);
            byte[] dataPacket = new byte[packetSize];
            // For a 600,000-byte file with 262,144-byte packets, packet 2 starts at 524,288 and
            // reads only 75,712 bytes.
            int resultSize = m_fileStream.Read(dataPacket, 0, packetSize);
            if (resultSize < packetSize)
            {
                // Because we read only what was available in the stream, the last packet needs to be reduced to the number 
                // of bytes actually read to avoid transferring extra bytes not read from the file
                byte[] reducedPacket = new byte[resultSize];
                Array.Copy(dataPacket, reducedPacket, resultSize);
                return reducedPacket;
            }
            return dataPacket;
        }

        /// <summary>
        /// Returns the smaller of 262,144 and the service's maximum; e.g. a maximum of 4,194,304
        /// gives 262,144, and a maximum of 65,536 gives 65,536.
        /// </summary>
        private int GetPacketSize()
        {
            if (m_fileUploadAck == null)
                throw new InvalidOperationException();

            // To avoid some transfer issues, we use 256K packet size rather than Azure's 4M
            if (PACKET_SIZE >= m_fileUploadAck.MaxDataPacketSize)
                return m_fileUploadAck.MaxDataPacketSize;

            return PACKET_SIZE;
        }

        /// <summary>
        /// Rounds the file length up to whole packets, e.g. 600,000 bytes over 262,144 gives 2 with
        /// a remainder, so 3. An empty file is refused with EmptySourceFile instead of uploading
        /// zero packets.
        /// </summary>
        private int GetPacketCount()
        {
            if (m_fileUploadAck == null || m_fileStream == null)
                throw new InvalidOperationException("BackgroundUploadJob.GetPacketCount");

            if (m_fileStream.Length == 0)
                throw new BackgroundTransferException(BackgroundTransferExceptionCode.EmptySourceFile, new string[] { m_source });

            long nbrOfPackets = m_fileStream.Length / GetPacketSize();

            if ((m_fileStream.Length % GetPacketSize()) != 0)
                nbrOfPackets++;

            return (int)nbrOfPackets;
        }

        /// <summary>
        /// Opened in PrepareTransfer and closed only by Clear.
        /// </summary>
        private System.IO.FileStream m_fileStream;

        /// <summary>
        /// Retries made for the current service call; the handlers compare it with
        /// MaxAttemptsOnNetworkFault.
        /// </summary>
        private int m_nbrOfAttemptsPerCall;
        /// <summary>
        /// Loop conditions for the end and start calls; only the matching handler sets them true.
        /// </summary>
        private bool m_successEndFileUpload;
        private bool m_successStartFileUpload;
        private UploadFileServiceClientAdapter m_fileUploadService;
        /// <summary>
        /// Null until a start call succeeds, and null again after HandleAsyncException; packet size
        /// and count depend on it.
        /// </summary>
        private FileUploadAck m_fileUploadAck;
        private const int PACKET_SIZE = 256 * 1024;

        /// <summary>
        /// Index of the next packet to send; reset to 0 at the start of each run.
        /// </summary>
        private int m_nextUploadPacket;
        private Stopwatch m_stopWatch;
    }
}
