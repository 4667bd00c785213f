using System;
using System.Collections.Generic;
using System.IO;
using Renmevik.DCPSecurity.Base;

namespace Renmevik.Stubs.CloudLibraryServer
{
    public class UserRecord
    {
        public int AccountId;
        public string UserName;
        public string AutomaticLoginId;
        /// <summary>-1 for a user who has no personal channel yet.</summary>
        public long PersonalChannelId;
        public string Email;
    }

    public class ChannelRecord
    {
        public long Id;
        public string Name;
        public int OwnerAccountId;
        /// <summary>Never set by the stand-in itself: only test code makes a channel paid.</summary>
        public bool Paid;
        /// <summary>The keywords that the channel asks of what is published to it; none unless set.</summary>
        public Renmevik.LibraryCore.WebServices.KeywordTemplatesUploaderInfo KeywordTemplates;
        public DateTime CreatedUTC = DateTime.UtcNow;
        public long MaximalQuotaInMB = 2048;
        public long StoredBytes;
        /// <summary>When the channel last lost a synchronised collection or document.</summary>
        public DateTime DeletedUTC;
    }

    public class CollectionRecord
    {
        public long Id;
        public long ChannelId;
        public string Name;
        public string Description;
        public CollectionAccessTypeEnum AccessType;
        public DateTime CreatedUTC = DateTime.UtcNow;
        public DateTime ModifiedUTC = DateTime.UtcNow;
    }

    /// <summary>A published document, or a tagging template of a channel (CollectionId -1).</summary>
    public class DocumentRecord
    {
        public long Id;
        public long ChannelId;
        /// <summary>The collections that hold the document (a synchronised one may be in several); none for a template.</summary>
        public readonly List<long> CollectionIds = new List<long>();
        public string Body;
        public DateTime ModifiedUTC = DateTime.UtcNow;

        /// <summary>The first collection that holds the document, -1 for none; setting it moves the document there.</summary>
        public long CollectionId
        {
            get { return CollectionIds.Count != 0 ? CollectionIds[0] : -1; }
            set
            {
                CollectionIds.Clear();
                if (value != -1)
                {
                    CollectionIds.Add(value);
                }
            }
        }
    }

    /// <summary>An upload context: for the storage (S3) or for the media server.</summary>
    public class UploadContextRecord
    {
        public Guid Token;
        public byte[] Key;
        public string RootFolder;
        public Guid DocumentGuid;
        public long ChannelId = -1;
        public bool Ended;
    }

    /// <summary>A file being sent to the media server, packet by packet.</summary>
    public class FileUploadRecord
    {
        public Guid DescId;
        public UploadContextRecord Context;
        public string FileName;
        public MemoryStream Data = new MemoryStream();
        public int NextPacket;
    }

    /// <summary>
    /// What the stand-in holds. Every access is under Lock.
    /// </summary>
    public class Records
    {
        public readonly object Lock = new object();
        public readonly Dictionary<string, UserRecord> Users = new Dictionary<string, UserRecord>(StringComparer.OrdinalIgnoreCase);
        public readonly Dictionary<Guid, UserRecord> Tokens = new Dictionary<Guid, UserRecord>();
        public readonly Dictionary<long, ChannelRecord> Channels = new Dictionary<long, ChannelRecord>();
        public readonly Dictionary<long, CollectionRecord> Collections = new Dictionary<long, CollectionRecord>();
        public readonly Dictionary<long, DocumentRecord> Documents = new Dictionary<long, DocumentRecord>();
        public readonly Dictionary<Guid, UploadContextRecord> UploadContexts = new Dictionary<Guid, UploadContextRecord>();
        public readonly Dictionary<Guid, FileUploadRecord> FileUploads = new Dictionary<Guid, FileUploadRecord>();
        private long m_lastId;

        public long NewId()
        {
            return ++m_lastId;
        }
    }
}
