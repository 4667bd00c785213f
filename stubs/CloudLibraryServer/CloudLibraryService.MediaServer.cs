using System;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Renmevik.MediaServerUploadService.Core;
using Renmevik.WebService.Client.Security;

namespace Renmevik.Stubs.CloudLibraryServer
{
    /// <summary>
    /// The media server: upload contexts and files sent packet by packet, written under the
    /// storage folder in the context's root folder. Every message is encoded with the context's
    /// key; a call about an unknown context answers null (an expired context for the client).
    /// </summary>
    public partial class CloudLibraryService
    {
        private const int MAX_DATA_PACKET_SIZE = 256 * 1024;

        #region IUploadContextService
        public string CreateUploadContext(string credential, string securityMagic, string uploadRequest)
        {
            SecurityEncodingFull encoding = new SecurityEncodingFull(null, Convert.FromBase64String(securityMagic));
            UploadContextRequest request = new UploadContextRequest();
            request.CreateFromSerializedStringForm(encoding.Decode(uploadRequest, false));
            lock (Records.Lock)
            {
                UploadContextRecord context = NewUploadContextRecord(request.DocumentGuid, request.RootFolder);
                context.Key = Convert.FromBase64String(securityMagic);
                UploadContextAck ack = new UploadContextAck { ValidatedRootFolder = context.RootFolder, SessionSecurityToken = context.Token, SymetricEncryptionKey = context.Key, CreationTS = DateTime.UtcNow };
                return encoding.Encode(ack.GetSerializedStringForm(), false);
            }
        }

        public string EndUploadContext(Guid securityToken, string abortOrEndUploadContextRequest)
        {
            return CloseUploadContext(securityToken, abortOrEndUploadContextRequest, false);
        }

        public string AbortUploadContext(Guid securityToken, string abortOrEndUploadContextRequest)
        {
            return CloseUploadContext(securityToken, abortOrEndUploadContextRequest, true);
        }

        /// <summary>Ends a context; an abort also deletes the files it received.</summary>
        private string CloseUploadContext(Guid securityToken, string request, bool abort)
        {
            lock (Records.Lock)
            {
                UploadContextRecord context;
                if (!Records.UploadContexts.TryGetValue(securityToken, out context) || context.Ended)
                {
                    return null;
                }
                SecurityEncodingFull encoding = new SecurityEncodingFull(null, context.Key);
                new UploadContextEndOrAbortRequest().CreateFromSerializedStringForm(encoding.Decode(request, false));
                context.Ended = true;
                string folder = Path.Combine(m_storageFolder, context.RootFolder);
                if (abort && Directory.Exists(folder))
                {
                    Directory.Delete(folder, true);
                }
                return encoding.Encode(new UploadContextEndOrAbortAck().GetSerializedStringForm(), false);
            }
        }
        #endregion

        #region IUploadFileService
        public string StartFileUpload(Guid uploadSecurityToken, string fileUploadRequest)
        {
            lock (Records.Lock)
            {
                UploadContextRecord context;
                if (!Records.UploadContexts.TryGetValue(uploadSecurityToken, out context) || context.Ended)
                {
                    return null;
                }
                SecurityEncodingFull encoding = new SecurityEncodingFull(null, context.Key);
                FileUploadRequest request = new FileUploadRequest();
                request.CreateFromSerializedStringForm(encoding.Decode(fileUploadRequest));
                if (string.IsNullOrEmpty(request.FileName))
                {
                    return encoding.Encode(new FileUploadAck(MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_NO_FILENAME, "No file name").GetSerializedStringForm());
                }
                FileUploadRecord file = new FileUploadRecord { DescId = Guid.NewGuid(), Context = context, FileName = UniqueFileName(context, request.FileName) };
                Records.FileUploads.Add(file.DescId, file);
                return encoding.Encode(new FileUploadAck(file.DescId, file.FileName, MAX_DATA_PACKET_SIZE).GetSerializedStringForm());
            }
        }

        /// <summary>Takes the packets in order; a packet sent again is acknowledged without being written twice.</summary>
        public string UploadFileDataPacket(Guid fileUploadDescId, byte[] data, int packetNbr)
        {
            lock (Records.Lock)
            {
                FileUploadRecord file;
                if (!Records.FileUploads.TryGetValue(fileUploadDescId, out file))
                {
                    return null;
                }
                SecurityEncodingFull encoding = new SecurityEncodingFull(null, file.Context.Key);
                if (packetNbr > file.NextPacket)
                {
                    return encoding.Encode(new UploadFileDataPacketAck(MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_NOT_ENOUGH_PACKETS, "Packet " + file.NextPacket + " is missing").GetSerializedStringForm());
                }
                if (packetNbr == file.NextPacket)
                {
                    file.Data.Write(data, 0, data.Length);
                    file.NextPacket++;
                }
                return encoding.Encode(new UploadFileDataPacketAck().GetSerializedStringForm());
            }
        }

        /// <summary>Writes the file when the MD5 hash of what was received is the client's.</summary>
        public string EndFileUpload(Guid fileUploadDescId, string uploadEndOrAbortRequest)
        {
            lock (Records.Lock)
            {
                FileUploadRecord file;
                if (!Records.FileUploads.TryGetValue(fileUploadDescId, out file))
                {
                    return null;
                }
                SecurityEncodingFull encoding = new SecurityEncodingFull(null, file.Context.Key);
                FileUploadEndOrAbortRequest request = new FileUploadEndOrAbortRequest();
                request.CreateFromSerializedStringForm(encoding.Decode(uploadEndOrAbortRequest));
                byte[] data = file.Data.ToArray();
                using (MD5 md5 = MD5.Create())
                {
                    if (request.MD5Hash == null || !md5.ComputeHash(data).SequenceEqual(request.MD5Hash))
                    {
                        return encoding.Encode(new FileUploadEndOrAbortAck(MediaServerUploadServiceCoreErrors.ErrorCodes.ERR_BAD_FILE_HASH, "The file's hash differs").GetSerializedStringForm());
                    }
                }
                string folder = Path.Combine(m_storageFolder, file.Context.RootFolder);
                Directory.CreateDirectory(folder);
                File.WriteAllBytes(Path.Combine(folder, file.FileName), data);
                ChannelRecord channel;
                if (Records.Channels.TryGetValue(file.Context.ChannelId, out channel))
                {
                    channel.StoredBytes += data.Length;
                }
                Records.FileUploads.Remove(fileUploadDescId);
                return encoding.Encode(new FileUploadEndOrAbortAck().GetSerializedStringForm());
            }
        }

        public string AbortFileUpload(Guid fileUploadDescId, string uploadEndOrAbortRequest)
        {
            lock (Records.Lock)
            {
                FileUploadRecord file;
                if (!Records.FileUploads.TryGetValue(fileUploadDescId, out file))
                {
                    return null;
                }
                Records.FileUploads.Remove(fileUploadDescId);
                return new SecurityEncodingFull(null, file.Context.Key).Encode(new FileUploadEndOrAbortAck().GetSerializedStringForm());
            }
        }

        private string UniqueFileName(UploadContextRecord context, string fileName)
        {
            string name = fileName;
            for (int index = 1; File.Exists(Path.Combine(m_storageFolder, context.RootFolder, name)) || Records.FileUploads.Values.Any(f => f.Context == context && f.FileName == name); index++)
            {
                name = Path.GetFileNameWithoutExtension(fileName) + "(" + index + ")" + Path.GetExtension(fileName);
            }
            return name;
        }
        #endregion

        #region Asynchronous forms of the contracts
        public IAsyncResult BeginCreateUploadContext(string credential, string securityMagic, string uploadRequest, AsyncCallback callback, object asyncState) { return Begin(() => CreateUploadContext(credential, securityMagic, uploadRequest), callback, asyncState); }
        public string EndCreateUploadContext(IAsyncResult result) { return End(result); }
        public IAsyncResult BeginAbortUploadContext(Guid securityToken, string request, AsyncCallback callback, object asyncState) { return Begin(() => AbortUploadContext(securityToken, request), callback, asyncState); }
        public string EndAbortUploadContext(IAsyncResult result) { return End(result); }
        public IAsyncResult BeginEndUploadContext(Guid securityToken, string request, AsyncCallback callback, object asyncState) { return Begin(() => EndUploadContext(securityToken, request), callback, asyncState); }
        public string EndEndUploadContext(IAsyncResult result) { return End(result); }
        public IAsyncResult BeginStartFileUpload(Guid uploadSecurityToken, string fileUploadRequest, AsyncCallback callback, object asyncState) { return Begin(() => StartFileUpload(uploadSecurityToken, fileUploadRequest), callback, asyncState); }
        public string EndStartFileUpload(IAsyncResult result) { return End(result); }
        public IAsyncResult BeginUploadFileDataPacket(Guid fileUploadDescId, byte[] data, int packetNbr, AsyncCallback callback, object asyncState) { return Begin(() => UploadFileDataPacket(fileUploadDescId, data, packetNbr), callback, asyncState); }
        public string EndUploadFileDataPacket(IAsyncResult result) { return End(result); }
        public IAsyncResult BeginEndFileUpload(Guid fileUploadDescId, string request, AsyncCallback callback, object asyncState) { return Begin(() => EndFileUpload(fileUploadDescId, request), callback, asyncState); }
        public string EndEndFileUpload(IAsyncResult result) { return End(result); }
        public IAsyncResult BeginAbortFileUpload(Guid fileUploadDescId, string request, AsyncCallback callback, object asyncState) { return Begin(() => AbortFileUpload(fileUploadDescId, request), callback, asyncState); }
        public string EndAbortFileUpload(IAsyncResult result) { return End(result); }

        private static IAsyncResult Begin(Func<string> call, AsyncCallback callback, object asyncState)
        {
            Task<string> task = Task.Factory.StartNew(state => call(), asyncState);
            if (callback != null)
            {
                task.ContinueWith(t => callback(t));
            }
            return task;
        }

        private static string End(IAsyncResult result)
        {
            return ((Task<string>)result).Result;
        }
        #endregion
    }
}
