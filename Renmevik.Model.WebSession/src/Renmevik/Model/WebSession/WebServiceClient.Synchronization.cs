using System;
using System.ComponentModel;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// The synchronisation operations of the cloud library (see ICloudLibraryService).
    /// </summary>
    public partial class WebServiceClient
    {
        public event EventHandler<AsyncCompletedEventArgs<SynchSnapshot>> GetLibraryItemSynchInfoCompleted;
        public event EventHandler<AsyncCompletedEventArgs<CollectionFullSynchData[]>> GetCollectionForSynchronizationCompleted;
        public event EventHandler<AsyncCompletedEventArgs<CollUploadUpdateSynchData>> AddSynchronizedCollectionCompleted;
        public event EventHandler<AsyncCompletedEventArgs> SynchronizeCollectionCompleted;
        public event EventHandler<AsyncCompletedEventArgs> DeleteSynchronizedCollectionCompleted;
        public event EventHandler<AsyncCompletedEventArgs<DocUploadUpdateSynchData>> AddDocumentToCollectionsWithSynchCompleted;
        public event EventHandler<AsyncCompletedEventArgs<string>> GetDocumentForSynchronizationCompleted;
        public event EventHandler<AsyncCompletedEventArgs<DocUploadUpdateSynchData>> SynchronizeDocumentCompleted;
        public event EventHandler<AsyncCompletedEventArgs> DeleteDocumentInPoolCompleted;
        public event EventHandler<AsyncCompletedEventArgs> SynchronizeDocumentCollectionLinksCompleted;

        public void GetLibraryItemSynchInfoAsync(long channelId, int itemType, string securityToken, object userState = null)
        {
            Invoke(s => s.GetLibraryItemSynchInfo(channelId, itemType, securityToken), () => GetLibraryItemSynchInfoCompleted, userState);
        }

        public void GetCollectionForSynchronizationAsync(long[] collectionIds, string securityToken, object userState = null)
        {
            Invoke(s => s.GetCollectionForSynchronization(collectionIds, securityToken), () => GetCollectionForSynchronizationCompleted, userState);
        }

        public void AddSynchronizedCollectionAsync(long channelId, CollUploadSynchData collectionSynchData, string securityToken, object userState = null)
        {
            Invoke(s => s.AddSynchronizedCollection(channelId, collectionSynchData, securityToken), () => AddSynchronizedCollectionCompleted, userState);
        }

        public void SynchronizeCollectionAsync(long collectionId, CollUploadSynchData collectionSynchData, string securityToken, object userState = null)
        {
            Invoke(s => s.SynchronizeCollection(collectionId, collectionSynchData, securityToken), () => SynchronizeCollectionCompleted, userState);
        }

        public void DeleteSynchronizedCollectionAsync(long collectionId, string securityToken, DateTime documentsModifiedUTC, object userState = null)
        {
            Invoke(s => s.DeleteSynchronizedCollection(collectionId, securityToken, documentsModifiedUTC), () => DeleteSynchronizedCollectionCompleted, userState);
        }

        public void AddDocumentToCollectionsWithSynchAsync(long[] collectionIds, string serializedDocument, string securityToken, bool directMediaUpload, object userState = null)
        {
            Invoke(s => s.AddDocumentToCollectionsWithSynch(collectionIds, serializedDocument, securityToken, directMediaUpload), () => AddDocumentToCollectionsWithSynchCompleted, userState);
        }

        public void GetDocumentForSynchronizationAsync(long documentId, string securityToken, object userState = null)
        {
            Invoke(s => s.GetDocumentForSynchronization(documentId, securityToken), () => GetDocumentForSynchronizationCompleted, userState);
        }

        public void SynchronizeDocumentAsync(string serializedDocument, string securityToken, bool directMediaUpload, object userState = null)
        {
            Invoke(s => s.SynchronizeDocument(serializedDocument, securityToken, directMediaUpload), () => SynchronizeDocumentCompleted, userState);
        }

        public void DeleteDocumentInPoolAsync(long documentId, string securityToken, DateTime snapshotUTC, object userState = null)
        {
            Invoke(s => s.DeleteDocumentInPool(documentId, securityToken, snapshotUTC), () => DeleteDocumentInPoolCompleted, userState);
        }

        public void SynchronizeDocumentCollectionLinksAsync(CollDocLinksUpdateSynchInfo linksUpdate, string securityToken, object userState = null)
        {
            Invoke(s => s.SynchronizeDocumentCollectionLinks(linksUpdate, securityToken), () => SynchronizeDocumentCollectionLinksCompleted, userState);
        }
    }
}
