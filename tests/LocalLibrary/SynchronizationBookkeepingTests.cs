using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Renmevik.Library;
using Renmevik.LibraryCore.WebServices;
using Xunit;
using Status = Renmevik.Library.ItemLocalSynchInfo.SynchStatusEnum;

namespace Renmevik.Tests.LocalLibrary
{
    /// <summary>
    /// The repository's synchronisation bookkeeping, on a database of its own: what each side must
    /// do with collections, documents and their links against a snapshot of the cloud library.
    /// </summary>
    public sealed class SynchronizationBookkeepingTests : IDisposable
    {
        private const int Account = 7;
        private static readonly DateTime Before = DateTime.UtcNow.AddHours(-2);
        private static readonly DateTime LastPass = DateTime.UtcNow.AddHours(-1);
        private static readonly DateTime Later = DateTime.UtcNow.AddHours(1);
        private readonly string m_folder = Path.Combine(Path.GetTempPath(), "rsync" + Guid.NewGuid().ToString("N"));
        private readonly Repository m_repository = new Repository();

        public SynchronizationBookkeepingTests()
        {
            m_repository.InitializeAndOpenSessionExtended(TimeSpan.FromSeconds(5), m_folder);
        }

        public void Dispose()
        {
            m_repository.CloseSession();
            Directory.Delete(m_folder, true);
        }

        private static SynchSnapshot Snapshot(int itemType, DateTime time, params SynchItemInfo[] items)
        {
            return new SynchSnapshot { ItemType = itemType, SynchUTCTSRemote = new DateTimeOffset(time), Items = items };
        }

        private static SynchItemInfo Item(long remoteId, DateTime modified, params long[] collectionIds)
        {
            return new SynchItemInfo { RemoteDBId = remoteId, ModifiedDate = modified, CollectionIds = collectionIds };
        }

        private int RemoteCollection(long remoteId, string name)
        {
            return m_repository.AddNewSynchronizedCollection(Account, new CollectionFullSynchData { RemoteDBId = remoteId, Name = name, ModifiedDate = Before });
        }

        private void Rename(int collectionId)
        {
            ICollection collection = m_repository.GetCollection(collectionId);
            collection.Name += " renamed";
            collection.ModifiedDate = DateTime.UtcNow;
            m_repository.UpdateCollection(collection);
        }

        private Dictionary<long, Status> Eval(SynchSnapshot snapshot)
        {
            return m_repository.EvalLocalFullSynchStatus(Account, snapshot).ToDictionary(i => i.RemoteDBId != 0 ? i.RemoteDBId : -i.LocalDBId, i => i.SynchStatus);
        }

        [Fact]
        public void ItemsStayInStepUntilOneSideChangesOrDeletesThem()
        {
            int localOnly = (int)m_repository.AddNewCollection(Account, "Local only");
            m_repository.AddNewCollection(Account + 1, "Another account's");
            RemoteCollection(101, "Kept");
            int editedHere = RemoteCollection(102, "Edited here");
            int editedThere = RemoteCollection(103, "Edited there");
            int editedBoth = RemoteCollection(104, "Edited on both sides");
            int deletedThere = RemoteCollection(105, "Deleted there");
            int deletedHere = RemoteCollection(106, "Deleted here");
            int deletedHereEditedThere = RemoteCollection(107, "Deleted here, edited there");
            m_repository.MarkSynchronizationTimestamp(Account, Snapshot(SynchSnapshot.CollectionItemType, LastPass,
                Item(101, Before), Item(102, Before), Item(103, Before), Item(104, Before), Item(105, Before), Item(106, Before), Item(107, Before)));

            Rename(editedHere);
            Rename(editedBoth);
            m_repository.DeleteSynchronizedCollection(deletedHere);
            m_repository.DeleteSynchronizedCollection(deletedHereEditedThere);
            SynchSnapshot snapshot = Snapshot(SynchSnapshot.CollectionItemType, Later,
                Item(101, Before), Item(102, Before), Item(103, Later), Item(104, Later), Item(106, Before), Item(107, Later), Item(108, Later));
            Assert.Equal(new Dictionary<long, Status>
            {
                { -localOnly, Status.NotRemote },
                { 102, Status.RemoteMustBeUpdated },
                { 103, Status.LocalMustBeUpdated },
                { 104, Status.LocalAndRemoteBothEdited },
                { 105, Status.LocalMustBeDeleted },
                { 106, Status.RemoteMustBeDeleted },
                { 107, Status.NotLocal },
                { 108, Status.NotLocal }
            }, Eval(snapshot));

            // The jobs write what they did, stamped with the snapshot's time, and the pass ends without error.
            m_repository.UpdateCollectionWithUploadSynchData(localOnly, snapshot.SynchUTCTSRemote, new CollUploadUpdateSynchData { RemoteDBId = 109 });
            m_repository.UpdateCollectionWithUploadSynchData(editedHere, snapshot.SynchUTCTSRemote, null);
            m_repository.UpdateSynchronizedCollection(editedThere, new CollectionFullSynchData { RemoteDBId = 103, Name = "Edited there", ModifiedDate = Later });
            m_repository.UpdateSynchronizedCollection(editedBoth, new CollectionFullSynchData { RemoteDBId = 104, Name = "Edited there too", ModifiedDate = Later });
            m_repository.DeleteSynchronizedCollection(deletedThere);
            RemoteCollection(107, "Edited there after its deletion here");
            RemoteCollection(108, "New there");
            m_repository.MarkSynchronizationTimestamp(Account, snapshot);
            Assert.Empty(Eval(Snapshot(SynchSnapshot.CollectionItemType, Later.AddMinutes(1),
                Item(101, Before), Item(102, Later), Item(103, Later), Item(104, Later), Item(107, Later), Item(108, Later), Item(109, Later))));

            // A deleted item is forgotten once the cloud no longer holds it.
            m_repository.MarkSynchronizationTimestamp(Account, Snapshot(SynchSnapshot.CollectionItemType, Later, Item(101, Before)));
            Assert.Equal(Status.NotLocal, Eval(Snapshot(SynchSnapshot.CollectionItemType, Later, Item(106, Before)))[106]);
        }

        [Fact]
        public void UploadedDocumentIsInStepAndItsLinksFollowTheSideThatChanged()
        {
            int collectionA = RemoteCollection(301, "A");
            int collectionB = RemoteCollection(302, "B");
            RemoteCollection(303, "C");
            IDocument first = Factory.Document.CreateDocument();
            IDocument second = Factory.Document.CreateDocument();
            m_repository.AddNewSynchronizedDocument(first, Account, new List<int> { collectionA, collectionB });
            m_repository.AddNewSynchronizedDocument(second, Account, new List<int> { collectionA });
            Assert.Equal(new[] { Status.NotRemote, Status.NotRemote }, Eval(Snapshot(SynchSnapshot.DocumentItemType, Before)).Values.ToArray());
            m_repository.UpdateDocumentWithUploadSynchData(first, new DocUploadUpdateSynchData { RemoteDBId = 201, ModifiedDate = Before });
            m_repository.UpdateDocumentWithUploadSynchData(second, new DocUploadUpdateSynchData { RemoteDBId = 202, ModifiedDate = Before });
            Assert.Equal(201, first.RemoteDBId);
            SynchSnapshot uploaded = Snapshot(SynchSnapshot.DocumentItemType, LastPass, Item(201, Before, 301, 302), Item(202, Before, 301));
            m_repository.MarkSynchronizationTimestamp(Account, uploaded);
            Assert.Empty(Eval(uploaded));

            // The first changed here only (links local wins), the second in the cloud (its links win).
            CollDocLinkSynchInfoSet links = m_repository.EvalLocalCollDocLinksSynchStatus(Account,
                Snapshot(SynchSnapshot.DocumentItemType, Later, Item(201, Before, 301, 303), Item(202, Later, 302)));
            Assert.Equal(new[] { 302L }, links.RemoteToCreate[201]);
            Assert.Equal(new[] { 303L }, links.RemoteToDelete[201]);
            Assert.Equal(new[] { 302L }, links.LocalToCreate[(int)second.Id]);
            Assert.Equal(new[] { collectionA }, links.LocalToDelete[(int)second.Id]);

            m_repository.UpdateLocalLinksWithSynchData(Account, links);
            Assert.Equal(new Dictionary<int, long> { { collectionB, 302 } }, m_repository.GetCollectionIdMappingForDocument((int)second.Id));
        }
    }
}
