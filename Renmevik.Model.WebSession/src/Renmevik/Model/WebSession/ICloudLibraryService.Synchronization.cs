using System;
using System.ServiceModel;
using Renmevik.DCPSecurity.Base;
using Renmevik.LibraryCore.WebServices;

namespace Renmevik.Model.WebSession
{
    /// <summary>
    /// The operations that synchronise a local library with the user's channel. A channel whose
    /// subscription does not allow synchronisation refuses each of them (PaymentRequired, "31").
    /// Each write is stamped with the time that the caller gives (the server's time of the snapshot
    /// that the caller's pass works from).
    /// </summary>
    public partial interface ICloudLibraryService
    {
        /// <summary>The channel's documents (itemType 0) or collections (itemType 1) now.</summary>
        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        SynchSnapshot GetLibraryItemSynchInfo(long channelId, int itemType, string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        CollectionFullSynchData[] GetCollectionForSynchronization(long[] collectionIds, string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        CollUploadUpdateSynchData AddSynchronizedCollection(long channelId, CollUploadSynchData collectionSynchData, string securityToken);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        void SynchronizeCollection(long collectionId, CollUploadSynchData collectionSynchData, string securityToken);

        /// <summary>Deletes the collection; its documents leave it at documentsModifiedUTC.</summary>
        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        void DeleteSynchronizedCollection(long collectionId, string securityToken, DateTime documentsModifiedUTC);

        /// <summary>Adds a document (its body) to collections; answers its id and modified date.</summary>
        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        DocUploadUpdateSynchData AddDocumentToCollectionsWithSynch(long[] collectionIds, string serializedDocument, string securityToken, bool directMediaUpload);

        /// <summary>The body of a document, with its id and modified date.</summary>
        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        string GetDocumentForSynchronization(long documentId, string securityToken);

        /// <summary>Replaces the body of the document whose id the body holds.</summary>
        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        DocUploadUpdateSynchData SynchronizeDocument(string serializedDocument, string securityToken, bool directMediaUpload);

        /// <summary>Deletes a document from the channel unless it changed after snapshotUTC.</summary>
        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        void DeleteDocumentInPool(long documentId, string securityToken, DateTime snapshotUTC);

        [OperationContract]
        [FaultContract(typeof(RenmevikLibraryServiceFault))]
        void SynchronizeDocumentCollectionLinks(CollDocLinksUpdateSynchInfo linksUpdate, string securityToken);
    }
}
