using System.Linq;
using V3 = Renmevik.LibraryCore.WebServices;

namespace Renmevik.Library.Synchronization.RemoteDocumentToCreate
{
    public partial class RemoteDocumentToCreateSyncJob
    {
        /// <summary>
        /// Each collection that the document goes to must still be in the cloud library; one that is
        /// gone there fails the job for good (RemoteCollectionDoesNoExist).
        /// </summary>
        void CheckDestinationCollection()
        {
            V3.CollectionFullSynchData[] collections = RetryOnExceptionType(GetRemoteCollectionInfo, IsNetworkException, IsNetworkException, 3);
            if (collections == null || m_destinationCollectionIds.Any(id => !collections.Any(c => c.RemoteDBId == id)))
            {
                throw new SynchronizationException(SynchronizationExceptionCode.RemoteCollectionDoesNoExist);
            }
        }
    }
}
